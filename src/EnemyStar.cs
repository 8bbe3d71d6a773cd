/*
 * Star row for an enemy. figureId is normalized through Utils.CheckInt, and skillId is parsed as a
 * semicolon list of skill ids into RoleSkill objects; ids that resolve to null are dropped.
 */
using System.Collections.Generic;

public class EnemyStar:FigureStar
{
    public List<RoleSkill> exclusiveSkills { get; set; }

    public int skillAmount { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch(key)
        {
        case "figureId":
            figureId = Utils.CheckInt(val);
            break;
        case "skillId":
            exclusiveSkills = FieldTransform.SkillsTransform(val.ToString());
            break;
        default:
            base.SetValueForKey(key, val);
            break;
        }
    }
}
