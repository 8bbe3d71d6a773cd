/*
 * Carries one hero team as a plain map from slot to hero id, together with its number, defensive
 * flag and name. TransformActorHeroTeam flattens an ActorHeroTeam's members into that map, keyed
 * by each member's slot rather than by the source key.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroTeamVO
{
    public HeroTeamVO()
    {

    }

    public HeroTeamVO(int teamSn, Dictionary<int, long> members, bool isDefensive, string teamName)
    {
        this.teamSn = teamSn;
        this.members = members;
        this.isDefensive = isDefensive;
        this.teamName = teamName;
    }

    public int teamSn { get; set; }

    public Dictionary<int, long> members { get; set; }

    public bool isDefensive { get; set; }

    public string teamName { get; set; }

    public static HeroTeamVO TransformActorHeroTeam(ActorHeroTeam aht)
    {
        HeroTeamVO htvo = new HeroTeamVO();
        Dictionary<int, long> members = new Dictionary<int, long>();
        // A null team gives a view object with default fields and an empty members map; the map is
        // never null.
        if (aht != null)
        {
            htvo.teamSn = aht.teamSn;
            htvo.isDefensive = aht.defensive;
            htvo.teamName = aht.teamName;
            if (aht.members != null)
            {
                foreach (KeyValuePair<int, ActorHeroTeamMember> kv in aht.members)
                {
                    // Keyed by slot, so if two members claim the same slot, the later one
                    // enumerated stays in the map.
                    members[kv.Value.slot] = kv.Value.actorHeroId;
                }
            }
        }

        htvo.members = members;     

        return htvo;
    }
}
