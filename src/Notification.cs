/// <summary>
/// 通知模型。
/// </summary>
public class Notification : CModel
{
    /// <summary>
    /// 通知编号。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 发送时间。
    /// </summary>
    public string time { get; set; }

    /// <summary>
    /// 延迟时间。
    /// </summary>
    public int delay { get; set; }

    /// <summary>
    /// 通知类型。
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 标题。
    /// </summary>
    public string title { get; set; }

    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 背景。
    /// </summary>
    public string background { get; set; }

    /// <summary>
    /// 图标。
    /// </summary>
    public string icon { get; set; }
}
