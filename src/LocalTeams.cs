/*
 * Persists the player's hero teams and default team number in PlayerPrefs as JSON, under a key
 * built from the actor id, so each account keeps its own copy. Initialize and Update rebuild the
 * stored copy from GameData.actor.heroTeams, keeping any saved default index. The instance Save
 * writes back teams edited as HeroTeamVO, and the CombatForm getters turn the default team into
 * formation units.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LocalTeams 
{

	public int defaultIndex { get; set; }
	public IntJsonMap<ActorHeroTeam> heroTeams { get; set; }

	/// <summary>
	/// In both branches the actor's current team data replaces the stored teams; only defaultIndex
	/// survives, falling back to 1 when nothing was saved.
	/// </summary>
	public static void Initialize ()
	{
		LocalTeams teams = GetLocalTeams();

		if(teams != null){
			LocalTeams newTeams = new LocalTeams();
			newTeams.defaultIndex = teams.defaultIndex;
			newTeams.heroTeams = GameData.actor.heroTeams; 
			teams = newTeams;
		}else{
			teams = new LocalTeams();
			teams.defaultIndex = 1;
			teams.heroTeams = GameData.actor.heroTeams; 
		}

		Save(teams);
	}

	/// <summary>
	/// Same outcome as Initialize, written as one conditional.
	/// </summary>
	public static void Update ()
	{
		LocalTeams teams = GetLocalTeams();
		LocalTeams newTeams = new LocalTeams();
		newTeams.defaultIndex = teams == null ? 1 : teams.defaultIndex;
		newTeams.heroTeams = GameData.actor.heroTeams; 
		teams = newTeams;
		Save(teams);
	}

	/// <summary>
	/// Needs saved teams, since GetLocalTeams returns null when none exist. Each team is scanned
	/// for the first slot holding actorHeroId, and that slot key is removed.
	/// </summary>
	public static void RemoveMemberFromLocalTeam(long actorHeroId)
	{
		LocalTeams teams = GetLocalTeams();
		foreach(KeyValuePair<int,ActorHeroTeam> eachTeam in teams.heroTeams){
			ActorHeroTeam eachTeam2 = eachTeam.Value;
			if(eachTeam2 != null && eachTeam2.members != null){
				int index = 0;
				foreach(KeyValuePair<int,ActorHeroTeamMember> member in eachTeam2.members){
					if(member.Value.actorHeroId == actorHeroId){
						index = member.Key;
						break;
					}
				}
				if(eachTeam2.members.ContainsKey(index))
					eachTeam2.members.Remove(index);
			}
		}
		Save(teams);
	}

	// 转换为 Dictionary 类型返回
	public Dictionary<int, HeroTeamVO> teams { 
		// Built fresh on each read, so edits to the returned dictionary reach storage only through
		// Save(index, teams).
		get {
			var dict = new Dictionary<int, HeroTeamVO>();
			foreach (var entry in heroTeams) {
				var heroTeam = HeroTeamVO.TransformActorHeroTeam(entry.Value);
				dict[entry.Key] = heroTeam;
			}
			return dict;
		} 
	}

	/// <summary>
	/// 保存队伍到本地，并设定默认队伍编号
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="teams">Teams.</param>
	public void Save(int index, Dictionary<int, HeroTeamVO> teams)
	{
		// Rebuilds ActorHeroTeam records from view data: each member entry maps slot to
		// actorHeroId, so {1: {2: 5001}} yields team 1 with slot 2 holding hero 5001, stamped with
		// the current actor id and the team serial.
		var map = new IntJsonMap<ActorHeroTeam>();
		foreach (var entry in teams) {
			var heroTeam = new ActorHeroTeam();
			heroTeam.actorId = GameData.actor.id;
			var value = entry.Value;
			heroTeam.teamName = value.teamName;
			heroTeam.teamSn = value.teamSn;
			heroTeam.defensive = value.isDefensive;
			var members = new IntJsonMap<ActorHeroTeamMember>();
			foreach (var member in value.members) {
				var teamMember = new ActorHeroTeamMember();
				teamMember.actorId = GameData.actor.id;
				teamMember.actorHeroId = member.Value;
				teamMember.slot = member.Key;
				teamMember.teamSn = value.teamSn;
				members.Add(member.Key, teamMember);
			}
			heroTeam.members = members;
			map.Add(entry.Key, heroTeam);
		}
		defaultIndex = index;
		heroTeams = map;
		Save(this);
	}

	public static void Save(LocalTeams localTeams)
	{
		UnityEngine.PlayerPrefs.SetString(key,JSON.Encode(localTeams));
	}

	/// <summary>
	/// Returns null when nothing is stored under this actor's key.
	/// </summary>
	public static LocalTeams GetLocalTeams()
	{
		string localTeams = UnityEngine.PlayerPrefs.GetString(key);
		return string.IsNullOrEmpty(localTeams) ? null : JSON.Decode<LocalTeams>(localTeams);
	}

	public ActorHeroTeam GetActorHeroTeam()
	{
		return heroTeams[defaultIndex];
	}

	/// <summary>
	/// Reads GameData.actor.id on each use, so the key follows whichever actor is current.
	/// </summary>
	private static string key {
		get {
			return GameData.actor.id + "localteams";
		}
	}

	public CombatForm GetCombatActorHeroFormBySiteId (int siteId)
	{
		// 获取场景的复杂矩阵
		var site = DataHelper.GetSite(siteId);
		var siteMap = site.siteMap;
		//获取默认队伍成员信息
		var team = heroTeams[defaultIndex];
		// A missing or empty member map yields null rather than an empty form.
		if (team.members == null || team.members.Count <= 0) {
			return null;
		}
		// Member slots are 1-based while attackerBase is indexed from 0, so slot 1 takes
		// attackerBase[0]; a slot past its end throws.
		var arrackBase = siteMap.attackerBase;
		var form = team.members.Map(entry => {
			var unit = new CombatFormUnit();
			unit.actorId = entry.Value.actorId;
			unit.actorHeroId = entry.Value.actorHeroId;
			unit.actorHero = StageActorHero.Initialize(entry.Value.actorHeroId, 0, 0);
			unit.x = arrackBase[entry.Key - 1].x;
			unit.y = arrackBase[entry.Key - 1].y;
			return unit;
		});
		var combatForm = new CombatForm();
		combatForm.teamSn = defaultIndex;
		combatForm.form = form;
		return combatForm;
	}

	public CombatForm GetCombatActorHeroForm ()
	{
		//获取默认队伍成员信息
		var team = heroTeams[defaultIndex];
		if (team.members == null || team.members.Count <= 0) {
			return null;
		}
		// Unlike the site version, units get no coordinates and keep the default x and y.
		var form = team.members.Map(entry => {
			var unit = new CombatFormUnit();
			unit.actorId = entry.Value.actorId;
			unit.actorHeroId = entry.Value.actorHeroId;
			unit.actorHero = StageActorHero.Initialize(entry.Value.actorHeroId, 0, 0);
			return unit;
		});
		var combatForm = new CombatForm();
		combatForm.teamSn = defaultIndex;
		combatForm.form = form;
		return combatForm;
	}


	/// <summary>
	/// Also needs saved teams; it goes through the teams property, converting every team, and stops
	/// at the first team listing the id.
	/// </summary>
	public static bool CheckTeamsContainsActorHeroId(long actorHeroId)
	{
		bool contains = false;
		LocalTeams teams = LocalTeams.GetLocalTeams();
		foreach(KeyValuePair<int, HeroTeamVO> kv in teams.teams)
		{
			if(kv.Value.members.ContainsValue(actorHeroId))
			{
				contains = true;
				break;
			}
		}
		return contains;
	}

}
