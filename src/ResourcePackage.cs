/// <summary>
/// 资源包。
/// </summary>
public class ResourcePackage
{
    /// <summary>
    /// 包名。
    /// </summary>
    public string pack { get; set; }
    /// <summary>
    /// 渠道。
    /// </summary>
    public string channel { get; set; }
    /// <summary>
    /// 文版。
    /// </summary>
    public string language { get; set; }
    /// <summary>
    /// 下载URI。
    /// </summary>
    public string uri { get; set; }
    /// <summary>
    /// 版本。
    /// </summary>
    public string version { get; set; }
    /// <summary>
    /// 强制安装标识。
    /// </summary>
    public bool restart { get; set; }
}
