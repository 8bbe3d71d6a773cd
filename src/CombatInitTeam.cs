/*
 * Builds the attacker and defender teams for a battle, giving each role a grid position and a
 * teamIndex. Attackers come from player heroes, with positions given per unit or taken from the
 * site's attacker base points. Defenders come either from an arena team placed on the defender
 * base points or from the site map's own team. The final-status builders rebuild a team after a
 * fight, keeping only units with hp above zero and marking them backToBack.
 */
using System.Collections.Generic;
using GameDataMock;
using UnityEngine;

public class CombatInitTeam
{
    public int id { get; set; }

    public string displayName { get; set; }

    public bool useAIDecider { get; set; }

    public List<CombatInitRole> members { get; set; }

    public int maxMember { get; set; }

    /// <summary>
    /// Positions come straight from each unit, and teamIndex is the unit's place in the list.
    /// </summary>
    public static CombatInitTeam CreateAttackTeam(List<CombatFormUnit> units, bool useAIDecider = false)
    {

        var team = new CombatInitTeam();
        team.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
        team.useAIDecider = useAIDecider;
        team.displayName = "ATTACKER";

        team.members = Utils.Map(units, (unit, i) =>
        {
            var ah = GameData.actor.GetActorHero(unit.actorHeroId);
            var role = CombatInitRole.TransformFromActorHero(ah);
            role.x = unit.x;
            role.y = unit.y;
            role.teamIndex = i;
            return role;
        });

        return team;
    }

    public static CombatInitTeam CreateAttackTeam(int siteId, List<ActorHeroTeamMember> units, bool useAIDecider = false)
    {

        var team = new CombatInitTeam();
        team.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
        team.useAIDecider = useAIDecider;
        team.displayName = "ATTACKER";
        var site = DataHelper.GetSite(siteId);
        var points = site.siteMap.attackerBase;

        team.members = Utils.Map(units, unit =>
        {
            var ah = GameData.actor.GetActorHero(unit.actorHeroId);
            var role = CombatInitRole.TransformFromActorHero(ah);
            // Slots are one-based: slot 1 uses points[0] and keeps teamIndex 1.
            var point = points[unit.slot - 1];
            role.x = point.x;
            role.y = point.y;
            role.teamIndex = unit.slot;

            return role;
        });

        return team;
    }

    public static CombatInitTeam CreateAttackTeamByFinalStatus(int siteId,List<CombatRoleFinalStatus> attackRolesFinalData, bool useAIDecider = false)
    {

        var team = new CombatInitTeam();
        team.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
        team.useAIDecider = useAIDecider;
        team.displayName = "ATTACKER";
        var site = DataHelper.GetSite(siteId);
        var points = site.siteMap.attackerBase;
        // i counts survivors only, so survivors fill the base points from the first one. With hp
        // values 0, 50 and 30, the second unit takes points[0] with teamIndex 0 and the third
        // takes points[1].
        var i = 0;
        team.members = new List<CombatInitRole>();
        foreach (var status in attackRolesFinalData)
        {
            if (status.hp > 0)
            {
                var point = points[i];

                var role = CombatInitRole.TransformFromRoleFinalStatus(status);
                role.backToBack = true;
                role.x = point.x;
                role.y = point.y;
                role.teamIndex = i;

                team.members.Add(role);
                i++;
            }

        }

        return team;
    }

    public static CombatInitTeam CreateDefenderTeam(int siteId, List<ArenaActorHero> units, bool useAIDecider = false)
    {

        var team = new CombatInitTeam();

        var site = DataHelper.GetSite(siteId);
        team.id = CombatConstant.COMBAT_TEAM_TYPE_DEFENSE;
        team.useAIDecider = true;
        team.displayName = "DEFENDER";
        var points = site.siteMap.defenderBase;

        team.members = Utils.Map(units, (unit, i) =>
        {
            // siteType is passed as the combat type, so when it is 5 the defender ids carry the
            // team-type suffix.
            var role = CombatInitRole.TransformFromActorHero(unit, site.siteType, CombatConstant.COMBAT_TEAM_TYPE_DEFENSE);
            var point = points[i];
            role.x = point.x;
            role.y = point.y;
            role.teamIndex = i;
            return role;
        });
        return team;
    }

    public static CombatInitTeam CreateDefenderTeamFromSite(Site site)
    {

        var team = new CombatInitTeam();
        // The team id is the site's defender team id, not the defense constant that
        // CreateDefenderTeam uses.
        team.id = site.defenderTeamId;
        team.displayName = "DEFENDER";
        team.useAIDecider = true;
        team.members = site.siteMap.GetCombatTeamMembers(site.defenderTeamId);

        return team;
    }

    public static CombatInitTeam CreateDefenderTeamByLastRoleData(int siteId, List<CombatRoleFinalStatus> defenseRoleFinalData)
    {

        var site = DataHelper.GetSite(siteId);
        var team = new CombatInitTeam();
        team.id = site.defenderTeamId;
        team.displayName = "DEFENDER";
        team.useAIDecider = true;
        var members = site.siteMap.GetCombatTeamMembers(site.defenderTeamId);

        
        var temp = new List<CombatInitRole>();

        for (int i = 0; i < members.Count; i++)
        {
            var member = members[i];
            member.backToBack = true;
            CombatRoleFinalStatus status = null;
            // If several statuses share the member's id, the last one wins.
            foreach (var roleFinalStatus in defenseRoleFinalData)
            {
                if (roleFinalStatus.id == member.id)
                {
                    status = roleFinalStatus;
                }
            }

            // Members with no matching status, or with hp at or below zero, are left out.
            // Survivors keep their site positions but take hp and cd from the status.
            if (status != null && status.hp > 0)
            {
                member.hp = status.hp;
                member.cd = status.cd;
                temp.Add(member);
            }

        }

        team.members = temp;

        return team;
    }
}
