/*
 * Client-side record of one combat request and its outcome: ids, the attacking formation, an error
 * code, chain-combat progress and the raw report string. Initialize creates it and looks up the
 * formation for the site. SetErrorMessage, UpdateLocalChainCombatData and UpdateReport fill in
 * later results, and combatReport decodes the stored string when it is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatLog
{
	public CombatLog()
	{
	}

	public long combatId { get; set; }

	public int siteId { get; set; }

	public int type { get; set; }

	public string reportStr { get; set; }

	public ArenaActor arenaActor { get; set; }

	public string error { get; set; }

	public int code { get; set; }

	public CombatForm atkForm { get; set; }

	public int cost1 { get; set; }

	public int cost2 { get; set; }
	// --对应CombatRequestVO里的，chainsn和mainTeamNumber
	public int chainSn { get; set; }
	public int chainTeamSn { get; set; }
	public List<long> usedActorHeroIDs { get; set; }
	public bool chainSiteCombatEnd { get; set; }
	public bool openChangeChainTeam { get; set; }
	/// <summary>
	/// 收到完成战斗返回
	/// </summary>
	/// <value><c>true</c> if received finish site response; otherwise, <c>false</c>.</value>
	public bool receivedFinishSiteResponse { get; set; }

	public static CombatLog Initialize(long id, int siteId, int type, ArenaActor arenaActor=null)
	{
		CombatLog combatLog = new CombatLog();
		combatLog.combatId = id;
		combatLog.siteId = siteId;
		combatLog.type = type;
		combatLog.arenaActor = arenaActor;
		// This lookup needs siteId, so it has to run after siteId is assigned above.
		combatLog.atkForm = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(combatLog.siteId);
		return combatLog;
	}

	public void SetErrorMessage(int code, string error)
	{
		this.code = code;
		this.error = error;
	}

	public void UpdateLocalChainCombatData(int chainSn, int chainTeamSn, List<long> usedActorHeroIDs, bool chainSiteCombatEnd, bool openChangeChainTeam)
	{
		this.chainSn = chainSn;
		this.chainTeamSn = chainTeamSn;
		this.usedActorHeroIDs = usedActorHeroIDs;
		this.chainSiteCombatEnd = chainSiteCombatEnd;
		this.openChangeChainTeam = openChangeChainTeam;
	}

	public void UpdateReport(string reportstr)
	{
		reportStr = reportstr;
	}
    
	/// <summary>
	/// Decodes reportStr again on every read and has no setter, so changes made to the returned
	/// report are never written back to reportStr.
	/// </summary>
	public CombatReport combatReport { get { return JSON.Decode<CombatReport>(reportStr); } }
}
