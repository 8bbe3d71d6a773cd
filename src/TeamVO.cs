/*
 * A team's id, display name, AI flag and role members, decoded from JSON.
 */
using System.Collections.Generic;

public class TeamVO
{
    public TeamVO()
    {
    }

    public int id
    {
        get;
        set;
    }

    public string displayName
    {
        get;
        set;
    }

    public bool useAIDecider
    {
        get;
        set;
    }

    public List<Role> members
    {
        get;
        set;
    }

    /// <summary>
    /// Only decodes teamJson with JSON.Decode; members and every other field come straight from
    /// that JSON.
    /// </summary>
    public static TeamVO Initialize(string teamJson)
    {
        TeamVO vo = JSON.Decode<TeamVO>(teamJson);
        return vo;
    }
}
