using UnityEngine;
/// <summary>
/// 卡牌召唤概率模型。
/// </summary>
public class SummonRate
{
    /// <summary>
    /// 阶
    /// </summary>
    public int star { get; set; }

    /// <summary>
    /// 是否重点
    /// </summary>
    public bool focus { get; set; }

    /// <summary>
    /// 概率Rate
    /// </summary>
    public int rate { get; set; }
}
