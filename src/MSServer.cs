/// <summary>
///  MSGameServer(游戏服务器列表)模型。
/// </summary>
public class MSServer
{
    /// <summary>
    /// ID.
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// Code.
    /// </summary>
    public string code { get; set; }

    /// <summary>
    /// 名称。
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// URL。
    /// </summary>
    public string url { get; set; }

    /// <summary>
    /// 语言。
    /// </summary>
    public string language { get; set; }

    /// <summary>
    /// 地区。
    /// </summary>
    public string region { get; set; }

    /// <summary>
    /// 状态。
    /// </summary>
    public int status { get; set; }

    /// <summary>
    /// 推荐标识。
    /// </summary>
    public int recommend { get; set; }

    /// <summary>
    /// 服务器来源。
    /// </summary>
    public MSValue source { get; set; }

    /// <summary>
    /// 游戏类型。
    /// </summary>
    public MSValue game { get; set; }

    /// <summary>
    /// 重写了ToString()方法，格式id|name。
    /// </summary>
    /// <returns>返回字符串。</returns>
    public override string ToString()
    {
        // Format is "id|name", the same as MSPlayer.ToString, so the two can be logged side by
        // side.
        return string.Format("{0}|{1}", id, name);
    }

    public object Clone()
    {
        // Shallow copy: source and game are shared with the original, so changing a field on them
        // affects both copies.
        return MemberwiseClone();
    }
}
