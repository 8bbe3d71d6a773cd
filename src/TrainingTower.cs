/*
 * A training tower row holding the enemy level, day of week, fixed reward codes, a bonus reward
 * code and a resource looked up by code. SetValueForKey splits fixRewardCode into a list and
 * leaves other keys to CModel.
 */
using System.Collections.Generic;
/// <summary>
/// 试炼之塔模型。
/// </summary>
public class TrainingTower : CModel
{

    public int enemyLevel { get; set; }
    public int dayOfWeek { get; set; }
    public List<string> fixRewardCode { get; set; }
    public string bonusRewardCode { get; set; }

    public string resourceCode { get; set; }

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
            case "fixRewardCode":
                string[] reward = FieldTransform.StringArrayTransform(val as string);
                // Rebuilt from scratch, so each call replaces any earlier codes.
                fixRewardCode = new List<string>();
                foreach (var str in reward)
                {
                    fixRewardCode.Add(str);
                }
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }



    }
}
