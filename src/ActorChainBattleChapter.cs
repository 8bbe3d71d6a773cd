/*
 * Progress through a chain battle chapter: the heroes' combat states, and per-site records holding
 * each team member's state.
 */
using System.Collections.Generic;

public class ActorChainBattleChapter : Model
{
	public long actorId {get; set;}

	public int chapterId {get; set;}

	public long battleStartTime {get; set;}

	public int status {get; set;}

	/// <summary>
	/// One map of hero combat states per list entry.
	/// </summary>
	public List<IntJsonMap<ActorHeroCombatStates>> heroes {get; set;}

	public long combatId {get; set;}

	public IntJsonMap<ActorChainBattleSite> sites {get; set;}
}


public class ActorChainBattleSite : Model
{
	public int actorId {get; set;}

	public int chapterId {get; set;}

	public int siteSn {get; set;}

	public int status {get; set;}

	// team member, status
	public IntJsonMap<CombatTeamMemberStates> members {get; set;}
}
