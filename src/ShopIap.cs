/*
 * A shop top-up item whose type is forced to Crystal and whose rewards are looked up by
 * rewardCode.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 商店充值模型。
/// </summary>
public class ShopIap : IapItem
{
    /// <summary>
    /// 奖励编码。
    /// </summary>
    public string rewardCode { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        base.SetValueForKey(key, val);
        // Set after every key, so any iapType coming from the data is overwritten.
        iapType = IapType.Crystal;
    }

    public List<Reward> rewards{
        get{
            return DataHelper.GetRewards(rewardCode);
        }
    }

    public override long GetTotalAmount(){
        // The total is the amount of the first reward only.
        return rewards[0].amount;
    }
}
