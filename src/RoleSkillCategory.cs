/*
 * Describes one skill category row: a skill type, its skills indexed by level, and optional color,
 * weapon and arm restrictions. SetValueForKey turns the row's semicolon-separated text columns
 * into arrays and looks up each skill through DataHelper. GetSkill then reads one level from that
 * map.
 */
using System.Collections.Generic;


/// <summary>
/// 技能分类模型。
/// </summary>
public class RoleSkillCategory : CModel {
    /// <summary>
    /// 唯一排序ID。
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// 技能类型。<see cref="RoleSkillType"/>。
    /// </summary>
    public int skillType { get; set; }

    /// <summary>
    /// 技能列表（技能等级，技能ID）。
    /// </summary>
    public Dictionary<int, RoleSkill> skills { get; private set; }

    /// <summary>
    /// 颜色限定列表。
    /// </summary>
    public int[] colors { get; set; }

    /// <summary>
    /// 武器限定列表。
    /// </summary>
    public int[] weapons { get; set; }

    /// <summary>
    /// 战术限定列表。
    /// </summary>
    public int[] arms { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch (key)
            {
                case "skillId":
                    // The map is replaced on each skillId value, not merged. Levels are 1-based
                    // positions in the list: for "101;102", skills[1] is skill 101 and skills[2]
                    // is skill 102.
                    skills = new Dictionary<int, RoleSkill>();
                    int[] skillIdsArr = FieldTransform.IntArrayTransform(val.ToString(),';');
                    for (int i = 0;i<skillIdsArr.Length; i++)
                    {
                        // Whatever GetRoleSkill returns for an id is stored under that level.
                        skills[i+1] =  DataHelper.GetRoleSkill(skillIdsArr[i]);
                    }
                    break;
                case "colors":
                    var colorsValue = val as string;
                    // An empty or non-string value leaves the restriction null rather than an
                    // empty array.
                    colors = !string.IsNullOrEmpty(colorsValue) ? FieldTransform.IntArrayTransform(val.ToString(),';') : null;
                    break;
                case "weapons":
                    var weaponsValue = val as string;
                    weapons = !string.IsNullOrEmpty(weaponsValue) ? FieldTransform.IntArrayTransform(val.ToString(),';') : null;
                    break;
                case "arms":
                    var armsValue = val as string;
                    arms = !string.IsNullOrEmpty(armsValue) ? FieldTransform.IntArrayTransform(val.ToString(),';') : null;
                    break;
                default:
                    base.SetValueForKey(key, val);
                    break;
            }
    }

    /// <summary>
    /// 获取特定等级的技能。
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public RoleSkill GetSkill(int level)
    {
        RoleSkill skill;
        // A level with no entry gives null.
        return !skills.TryGetValue(level, out skill) ? null : skill;
    }
}
