/*
 * Links a hero to a skill category and records, for each skill level, the star the hero needs.
 * requireStar is a semicolon list in which position gives the level, starting at 1, so '1;3;5'
 * means level 1 needs star 1, level 2 needs star 3 and level 3 needs star 5. The skills themselves
 * come from the RoleSkillCategory looked up by categoryId on every read.
 */
using System.Collections.Generic;

public class HeroSkill : CModel
{
    public int heroId { get; set; }
    public int categoryId { get; set; }
    public Dictionary<int, HeroSkillLevel> skillLevels { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        if( key == "requireStar" )
        {
            // Each requireStar value builds a new map, replacing any earlier one.
            skillLevels = new Dictionary<int, HeroSkillLevel>();
            int[] ints = FieldTransform.IntArrayTransform(val as string);
            for( int i = 0; i < ints.Length; ++i )
            {
                HeroSkillLevel skill = new HeroSkillLevel() { skillLevel = i + 1, requiredStar = ints[i] };
                skillLevels[i + 1] = skill;
            }
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }

    public RoleSkillCategory roleSkillCategory
    {
        get
        {
            return DataHelper.GetRoleSkillCategory(categoryId);
        }
    }

    public RoleSkill GetSkill(int level)
    {
        RoleSkill item;
        // Returns null when the category has no skill at that level.
        return roleSkillCategory.skills.TryGetValue(level, out item) ? item : null;
    }

    public Dictionary<RoleSkill, HeroSkillLevel> GetSkills()
    {
        Dictionary<RoleSkill, HeroSkillLevel> dictionary = new Dictionary<RoleSkill, HeroSkillLevel>();
        // Walks levels 1 to the category's skill count and pairs each RoleSkill with the
        // HeroSkillLevel at the same level; a null skill entry is logged instead of added.
        for(int i = 0; i < roleSkillCategory.skills.Count; ++i)
        {
            if(roleSkillCategory.skills[i + 1] != null)
            {
                dictionary[roleSkillCategory.skills[i + 1]] = skillLevels[i + 1];
            }
            else
            {
                Log.Error(string.Format("role_skill_category {0} data erroe!!!", roleSkillCategory.id));
            }
            
        }

        return dictionary;
    }
}

/// <summary>
/// Level number paired with the star required to unlock it.
/// </summary>
public class HeroSkillLevel
{
    public int skillLevel { get; set; }
    public int requiredStar { get; set; }
}
