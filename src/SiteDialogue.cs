using UnityEngine;

/// <summary>
/// 关卡战斗对话模型。
/// </summary>
public class SiteDialogue : CModel
{
    /// <summary>
    /// 关卡编号。
    /// </summary>
    public int siteId { get; set; }

    /// <summary>
    /// 排序顺序。
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 对话类型。
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 对话出现的回合条件。
    /// </summary>
    public int round { get; set; }

    /// <summary>
    /// 关联角色。
    /// </summary>
    public int heroId { get; set; }

    /// <summary>
    /// 显示文字。
    /// </summary>
    public string content { get; set; }

    /// <summary>
    /// 脚本。
    /// </summary>
    public string script { get; set; }

    /// <summary>
    /// 面部情绪。
    /// </summary>
    public int emotionType { get; set; }
}
