/*
 * Describes a focused summon event: its group, title, time window, heroes with weights, star rates
 * inside and outside the focus period, and rate step counts. SetValueForKey turns the text columns
 * into maps and lists. For the map columns, each entry is split on '|' into an integer key and
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 精灵召唤重点模型
/// </summary>
public class SummonFocus : IdName
{

    /// <summary>
    /// 所属召唤组
    /// </summary>
    public int groupId { get; set; }


    /// <summary>
    /// 召唤名称
    /// </summary>
    public string title { get; set; }


    /// <summary>
    /// 召唤描述
    /// </summary>
    public string description { get; set; }


    /// <summary>
    /// 开始时间；*必须通过 startTime 和 endTime 组成的日期判断召唤是否处于活动时段。
    /// </summary>
    public string startTime { get; set; }


    /// <summary>
    /// 结束时间*必须通过 startTime 和 endTime 组成的日期判断召唤是否处于活动时段。
    /// </summary>
    public string endTime { get; set; }


    /// <summary>
    /// 召唤中的卡牌、foocsrate是概率的分子，分母是这个字段的值之和
    /// </summary>
    public Dictionary<int, int> hero { get; set; }


    /// <summary>
    ///活动周期内的重点标星概率
    /// </summary>
    public Dictionary<int, int> focusRate { get; set; }


    /// <summary>
    /// 活动周期外的普通标星卡牌概率
    /// </summary>
    public Dictionary<int, int> commonRate { get; set; }

    /// <summary>
    /// 重点活动開始后，累计召唤计数達到以下的倍数時，倍率会变更
    /// </summary>
    public List<int> step { get; set; }


    /// <summary>
    /// 资源编号。
    /// </summary>
    public string resourceCode { get; set; }

    /// <summary>
    /// 资源。
    /// </summary>
    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }
    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "hero":
                // The outer split uses FieldTransform's default separator. Each resulting entry
                // must have at least two '|' parts, since indexes 0 and 1 are read.
                string[] heros = FieldTransform.StringArrayTransform(val as string);
                // The map is rebuilt on each call for this key. For example, entries 1001|5 and
                // 1002|15 give hero[1001] = 5 and hero[1002] = 15.
                hero = new Dictionary<int, int>();
                foreach (var heroStr in heros)
                {
                    int[] heroAttrs = FieldTransform.IntArrayTransform(heroStr, '|');
                    // Add throws on a repeated key, so each hero id may appear only once in the
                    // column.
                    hero.Add(heroAttrs[0], heroAttrs[1]);
                }
                break;
            case "focusRate":
                string[] focusRates = FieldTransform.StringArrayTransform(val as string);
                focusRate = new Dictionary<int, int>();
                foreach (var focusRateStr in focusRates)
                {
                    int[] focusRateVals = FieldTransform.IntArrayTransform(focusRateStr, '|');
                    // Parsed the same way as hero; for example, 5|30 sets the rate for key 5 to
                    // 30.
                    focusRate.Add(focusRateVals[0], focusRateVals[1]);
                }
                break;
            case "commonRate":
                string[] commonRates = FieldTransform.StringArrayTransform(val as string);
                commonRate = new Dictionary<int, int>();
                foreach (var commonRateStr in commonRates)
                {
                    int[] commonRateVals = FieldTransform.IntArrayTransform(commonRateStr, '|');
                    // Same key|value parsing. Both rate maps are keyed and filled independently,
                    // so they may list different keys.
                    commonRate.Add(commonRateVals[0], commonRateVals[1]);
                }
                break;
            case "step":
                // Split with the default separator only; the values keep their original order in
                // the list.
                int[] steps = FieldTransform.IntArrayTransform(val as string);
                step = new List<int>();
                foreach (var stepStr in steps)
                {
                    step.Add(stepStr);
                }
                break;
            default:
                // Other columns use the base CModel handling.
                base.SetValueForKey(key, val);
                break;
        }
    }
}
