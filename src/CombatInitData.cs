/*
 * Assembles the starting data for a battle from a site id: the attacker and defender teams, the
 * map, a fixed random number list and the site's round limit. The static builders start fresh
 * battles. The arena builder takes its defenders from an arena team, and the chain builders take
 * them from the site's own defender setup. The instance methods change an object that is already
 * built between battles. They either swap in the next site's defenders and map, or rebuild a team
 * from the previous fight's final status so that damage carries over.
 */
using System.Collections.Generic;
using System.Linq;
using GameDataMock;
using UnityEngine;

public class CombatInitData
{
    public CombatInitTeam initTeamAttack { get; set; }

    public CombatInitTeam initTeamDefense { get; set; }

    public CombatInitMap initMap { get; set; }

    public List<float> randomNumberList { get; set; }

    public int roundLimit { get; set; }

    public string model { get; set; }

    public float expFactor { get; set; }

    public float spFactor { get; set; }

    /// <summary>
    /// The attack team comes from the locally saved hero team and is placed on the site's attacker
    /// base points.
    /// </summary>
    public static CombatInitData InitArenaCombatData(int siteId, ArenaActorHeroTeam team)
    {

        var site = DataHelper.GetSite(siteId);
        var attackTeam = LocalTeams.GetLocalTeams().GetActorHeroTeam();

        var data = new CombatInitData();
        data.initTeamAttack = CombatInitTeam.CreateAttackTeam(site.id, attackTeam.members.Values.ToList());
        data.initTeamDefense = CombatInitTeam.CreateDefenderTeam(site.id, team.members.Values.ToList());
        data.initMap = CombatInitMap.TransformFromSiteMap(site.id, site.siteMap);
        // Each builder uses the same two-value random list instead of one drawn per battle.
        data.randomNumberList = new List<float>() {0.1f, 0.2f};
        data.roundLimit = site.roundLimit;
        return data;
    }

    public static CombatInitData InitChainFirstSiteData(int siteId)
    {
        var site = DataHelper.GetSite(siteId);
        var attackTeam = LocalTeams.GetLocalTeams().GetActorHeroTeam();
        var data = new CombatInitData();
        data.initTeamAttack = CombatInitTeam.CreateAttackTeam(site.id, attackTeam.members.Values.ToList());
        data.initTeamDefense = CombatInitTeam.CreateDefenderTeamFromSite(site);
        data.initMap = CombatInitMap.TransformFromSiteMap(site.id, site.siteMap);
        data.randomNumberList = new List<float>() { 0.1f, 0.2f };
        data.roundLimit = site.roundLimit;
        return data;
    }

    public static CombatInitData InitChainSiteCombatData(int siteId)
    {
        var site = DataHelper.GetSite(siteId);
        var attackTeam = LocalTeams.GetLocalTeams().GetActorHeroTeam();
        var data = new CombatInitData();
        data.initTeamAttack = CombatInitTeam.CreateAttackTeam(site.id, attackTeam.members.Values.ToList());
        data.initTeamDefense = CombatInitTeam.CreateDefenderTeamFromSite(site);
        data.initMap = CombatInitMap.TransformFromSiteMap(site.id, site.siteMap);
        data.randomNumberList = new List<float>() { 0.1f, 0.2f};
        data.roundLimit = site.roundLimit;
        return data;
    }

    public void SetNewAttackTeamData(int siteId, IntJsonMap<ActorHeroTeamMember> members)
    {

        var site = DataHelper.GetSite(siteId);
        this.initTeamAttack = CombatInitTeam.CreateAttackTeam(site.id, members.Values.ToList());

    }

    /// <summary>
    /// Leaves initTeamAttack untouched, so the current attackers carry on into the next site.
    /// </summary>
    public void SetNewSiteInitData(int siteId)
    {
        var site = DataHelper.GetSite(siteId);
        this.initTeamDefense = CombatInitTeam.CreateDefenderTeamFromSite(site);
        this.initMap = CombatInitMap.TransformFromSiteMap(site.id, site.siteMap);
        this.randomNumberList = new List<float>() { 0.1f, 0.2f};
        this.roundLimit = site.roundLimit;
    }

    /// <summary>
    /// Only attackers with hp above zero make it into the rebuilt team, and they keep their final
    /// hp and cd.
    /// </summary>
    public void UpdateAttackTeamData(int siteId, List<CombatRoleFinalStatus> attackRolesFinalData)
    {
        Log.Debug("设置为旧的进攻队伍的血量");
        this.initTeamAttack = CombatInitTeam.CreateAttackTeamByFinalStatus(siteId,attackRolesFinalData);

    }

    /// <summary>
    /// Keeps only the site's defenders that have a matching final status with hp above zero, and
    /// gives them that hp and cd.
    /// </summary>
    public void UpdateDefenceTeamData(int siteId, List<CombatRoleFinalStatus> defenseRoleFinalData)
    {
        Log.Debug("设置为旧的防守队伍的血量");
        this.initTeamDefense = CombatInitTeam.CreateDefenderTeamByLastRoleData(siteId,defenseRoleFinalData);

    }


}
