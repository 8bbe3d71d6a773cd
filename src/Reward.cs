using UnityEngine;

/// <summary>
/// 奖励模型。
/// </summary>
public class Reward : CModel
{
    /// <summary>
    /// 奖励编码。
    /// </summary>
    public string code { get; set; }

    /// <summary>
    /// 显示顺序。
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 目标类型。
    /// </summary>
    public int targetType { get; set; }

    /// <summary>
    /// 目标编号。
    /// </summary>
    public int targetId { get; set; }

    /// <summary>
    /// 资源数量。
    /// </summary>
    public int amount { get; set; }
}
