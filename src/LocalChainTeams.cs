/*
 * Stores chain challenge teams locally in PlayerPrefs as JSON, with one map per actor keyed by
 * team number. Save(int, HeroTeamVO) reads the stored map, creating it if missing. It converts the
 * view team into an ActorHeroTeam with one member per slot, replaces the entry for the given
 * number, and writes the whole map back. GetChainTeamByTeamSn reads the map back, returning null
 * when nothing is stored or the number is absent.
 */
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;

public class LocalChainTeams
{
	public LocalChainTeams ()
	{
	}
    public IntJsonMap<ActorHeroTeam> chainTeams { get; set; }

    /// <summary>
    /// Computed on each access, so it follows the current actor id.
    /// </summary>
    static string key{ get { return GameData.actor.id + "localChainTeams"; } }

    public static void Save(int teamSn, HeroTeamVO teamVO)
    {
        LocalChainTeams localChainTeams = GetLocalTeams();
        IntJsonMap<ActorHeroTeam> chainTeams; 
        if (localChainTeams != null)
        {
            chainTeams = localChainTeams.chainTeams;
            // A stored object may decode with no map, so one is attached before use.
            if (chainTeams == null)
            {
                chainTeams = new IntJsonMap<ActorHeroTeam>();
                localChainTeams.chainTeams = chainTeams;
            }
        }
        else {
            localChainTeams = new LocalChainTeams();
            localChainTeams.chainTeams = new IntJsonMap<ActorHeroTeam>();
        }

        ActorHeroTeam actorTeam = new ActorHeroTeam();
        actorTeam.actorId = GameData.actor.id;
        actorTeam.teamName = teamVO.teamName;
        actorTeam.teamSn = teamVO.teamSn;
        actorTeam.defensive = teamVO.isDefensive;

        IntJsonMap<ActorHeroTeamMember> members = new IntJsonMap<ActorHeroTeamMember>();
        // teamVO.members must not be null. Each slot key becomes both the map key and the member's
        // slot.
        foreach (KeyValuePair<int, long> kv in teamVO.members)
        {
            ActorHeroTeamMember member = new ActorHeroTeamMember();
            member.actorId = GameData.actor.id;
            member.actorHeroId = kv.Value;
            member.slot = kv.Key;
            member.teamSn = teamVO.teamSn;
            // Add cannot meet a duplicate here, because the keys come from a Dictionary and are
            // already unique.
            members.Add(kv.Key, member);
        }

        actorTeam.members = members;
        
        // The entry is stored under the teamSn argument, which can differ from the teamVO.teamSn
        // written inside the team.
        localChainTeams.chainTeams[teamSn] = actorTeam;

        Save(localChainTeams);
    }

    public static void Save(LocalChainTeams localChainTeams)
    {
        PlayerPrefs.SetString(key, JSON.Encode(localChainTeams));
    }

    public static LocalChainTeams GetLocalTeams()
    {
        string json = PlayerPrefs.GetString(key);

        if (string.IsNullOrEmpty(json))
        {
            return null;
        }

        return JSON.Decode<LocalChainTeams>(json);
    }

    public static ActorHeroTeam GetChainTeamByTeamSn(int sn)
    {
        ActorHeroTeam actorHeroTeam = null;
        LocalChainTeams localActorHeroTeam = GetLocalTeams();
        if (localActorHeroTeam != null)
        {
            if (localActorHeroTeam.chainTeams != null && localActorHeroTeam.chainTeams.TryGetValue(sn, out actorHeroTeam))
            {
                return actorHeroTeam;
            }
        }

        return actorHeroTeam;
    }
}
