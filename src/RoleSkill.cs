using UnityEngine;

/// <summary>
/// 技能模型。
/// </summary>
public class RoleSkill : IdName, IYAttribute
{
    /// <summary>
    /// 威力。
    /// </summary>
    public int power { get; set; }

    /// <summary>
    /// 属性：力量。
    /// </summary>
    public int hp { get; set; }

    /// <summary>
    /// 属性：敏捷。
    /// </summary>
    public int atk { get; set; }

    /// <summary>
    /// 属性：速度。
    /// </summary>
    public int spd { get; set; }

    /// <summary>
    /// 属性：灵力。
    /// </summary>
    public int def { get; set; }

    /// <summary>
    /// 属性：魔攻。
    /// </summary>
    public int res { get; set; }

    /// <summary>
    /// 冷却时间。
    /// </summary>
    public int cd { get; set; }

    /// <summary>
    /// sp消耗。
    /// <para>弃用（已由动态修正值替代）</para>
    /// </summary>
    public int sp { get; set; }

    /// <summary>
    /// 遗传因子。
    /// </summary>
    public int inherit { get; set; }

    /// <summary>
    /// 技能范围。
    /// </summary>
    public int range { get; set; }

    /// <summary>
    /// 前提技能集合（分隔）。
    /// </summary>
    public int[] preSkill { get; set; }

    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 技能类型。
    /// </summary>    
    public int skillType { get; set; }

    /// <summary>
    /// 资源编号。
    /// </summary>
    public string resourceCode { get; set; }

    /// <summary>
    /// 参数。
    /// </summary>   
    public string parameters { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        // Only preSkill needs parsing from text. Any other key goes to the base setter.
        if (key == "preSkill")
        {
            // A non-string value becomes null here before it is parsed. Unlike the other models,
            // this uses the default separator of IntArrayTransform.
            string preSkillStr = val as string;
            preSkill = FieldTransform.IntArrayTransform(preSkillStr);
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }

    /// <summary>
    /// 资源。
    /// </summary>
    public Resource resource
    {
        get
        {
            // Looked up on each access and not cached.
            return DataHelper.GetResource(resourceCode);
        }
    }
}
