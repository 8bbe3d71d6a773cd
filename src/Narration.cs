/// <summary>
/// 剧情模型。
/// </summary>
public class Narration : CModel
{
    /// <summary>
    /// 剧情编号。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 剧情显示顺序编号。
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 字符串列表。
    /// </summary>
    public string str { get; set; }
    
    /// <summary>
    /// No unit for this value is given here.
    /// </summary>
    public float time { get; set; }
}
