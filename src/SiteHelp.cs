using UnityEngine;

/// <summary>
/// 战斗帮助。
/// </summary>
public class SiteHelp : CModel
{
    /// <summary>
    /// 关卡编号。
    /// </summary>
    public int siteId { get; set; }

    /// <summary>
    /// 回合数。
    /// </summary>
    public int turn { get; set; }

    /// <summary>
    /// 帮助键
    /// </summary>
    public string helpKey { get; set; }
}
