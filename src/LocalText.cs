/// <summary>
/// 本地文本
/// </summary>
public class LocalText : CModel
{
    /// <summary>
    /// 文本KEY
    /// (文本所属表名／预留字符串／文本ID)
    /// </summary>
    public string key { get; set; }

    /// <summary>
    /// 文本
    /// </summary>
    public string text { get; set; }

    /// <summary>
    /// 复制本地化文本
    /// </summary>
    /// <returns></returns>
    public LocalText Clone()
    {
        // Makes a shallow copy of key and text. The strings are shared, but changing the copy's
        // properties does not affect the original.
        var result = new LocalText();
        result.key = this.key;
        result.text = this.text;
        return result;
    }
}
