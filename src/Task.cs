using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 任务。
/// </summary>
public class Task : IdName
{
    /// <summary>
    /// 类型。常规/天/周/月
    /// </summary>
    public int type { get; set; }

    /// <summary>
    /// 序列。
    /// </summary>
    public int series { get; set; }

    /// <summary>
    /// 序列中的編號。
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 标题。
    /// </summary>
    public string title { get; set; }

    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 达成称号跳转连接。
    /// </summary>
    public string path { get; set; }

    /// <summary>
    /// 奖励编码。
    /// </summary>
    public string rewardCode { get; set; }

    /// <summary>
    /// 进度模板。
    /// </summary>
    public string progressTemplate { get; set; }

    /// <summary>
    /// 任务进度达成要求。
    /// </summary>
    public int progressRequirement { get; set; }

    /// <summary>
    /// 结束时间。
    /// </summary>
    public long endTime { get; set; }

    public List<Reward> rewards
    {
        get
        {
            // Looked up on each access and not cached.
            return DataHelper.GetRewards(rewardCode);
        }
    }
}
