/*
 * Parsers that turn delimited config strings into arrays, vectors, Money values and skill lists.
 * Every higher-level parser builds on StringArrayTransform and IntArrayTransform. Semicolons
 * separate list entries by default, and vertical bars separate the parts of one pair.
 */
using System.Collections.Generic;
using UnityEngine;

public static class FieldTransform
{
    public const char SEPARATE_SEMICOLON = ';';
    public const char SEPARATE_COMMA = ',';
    public const char SEPARATE_VERTICAL_BAR = '|';

    /// <summary>
    /// A null or empty field yields an empty array rather than an array holding one empty string.
    /// </summary>
    public static string[] StringArrayTransform(string field,char separate = SEPARATE_SEMICOLON)
    {
        if(!string.IsNullOrEmpty(field))
        {
            return field.Split(separate);
        }
        else
        {
            return new string[]{ };
        }
    }

    public static int[] IntArrayTransform(string field,char separate = SEPARATE_SEMICOLON)
    {
        string[] strs = StringArrayTransform(field,separate);
        int[] ints = new int[strs.Length];

        for(int i = 0;i < strs.Length;++i)
        {
            // TryParse writes 0 when it fails, so a part that cannot be parsed becomes 0: '3;x;5'
            // gives [3,0,5].
            int.TryParse(strs[i],out ints[i]);
        }

        return ints;
    }

    public static Vector2 Vector2Transform(string field,char separate = SEPARATE_VERTICAL_BAR)
    {
        int[] ints = IntArrayTransform(field,separate);
        return new Vector2(ints[0],ints[1]);
    }

    public static Money MoneyTransform(string field)
    {
        int[] ints = IntArrayTransform(field,SEPARATE_VERTICAL_BAR);
        // A field with fewer than two numbers returns null, so '7' gives null. Any numbers after
        // the second are ignored, so '1|100|9' uses only 1 and 100.
        if(ints.Length < 2)
        {
            return null;
        }
        int id = ints[0];
        int amount = ints[1];
        Money monery = new Money();
        monery.currency = DataHelper.GetCurrency(id);
        monery.amount = amount;
        return monery;
    }

    public static List<Money> MoniesTransform(string field)
    {
        string[] strs = StringArrayTransform(field);
        // Each semicolon entry is passed to MoneyTransform, so '1|100;2|50' gives a list of two
        // Money values.
        return strs.Map(MoneyTransform);
    }

    public static List<RoleSkill> SkillsTransform(string field)
    {
        int[] ints = IntArrayTransform(field);
        List<RoleSkill> skills = new List<RoleSkill>(ints.Length);

        // Ids whose skill lookup returns null are skipped, so the list can be shorter than the
        // number of ids.
        for(int i = 0;i < ints.Length;++i)
        {
            RoleSkill skill = DataHelper.GetRoleSkill(ints[i]);
            if(null != skill)
            {
                skills.Add(skill);
            }
        }
        return skills;
    }
}
