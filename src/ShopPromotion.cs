/*
 * Plain data for a shop promotion: display fields, end time, reward code and price. The awards and
 * resource properties are assigned from outside; this class does not derive them from rewardCode
 * or resourceCode.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPromotion {

    public int id { get; set; }
    public int sn { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string resourceCode { get; set; }
    public long endTime { get; set; }
    public string rewardCode { get; set; }
    public string priceType { get; set; }
    public string price { get; set; }
    /// <summary>
    /// 初始化后值。
    /// </summary>
    public Dictionary<string,Acquisition> awards{ get; set; }
    public Resource resource{ get; set; }
}
