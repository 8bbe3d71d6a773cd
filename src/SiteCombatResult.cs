using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日关卡战斗结果。
/// </summary>
public class SiteCombatResult
{
    /// <summary>
    /// 战斗状态。
    /// </summary>
    public int status { get; set; }
    /// <summary>
    /// 普通结算。
    /// </summary>
    public List<Acquisition> rewards { get; set; }
    /// <summary>
    /// 随机结算。
    /// </summary>
    public List<Acquisition> bonus { get; set; }
    /// <summary>
    /// 活动线值。
    /// </summary>
    public ActorDailyValue dailyValue { get; set; }
}
