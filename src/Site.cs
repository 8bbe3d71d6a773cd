using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡。
/// </summary>
public class Site : IdName
{
    /// <summary>
    /// 章节编号。
    /// </summary>
    public int chapterId { get; set; }

    /// <summary>
    /// 顺序。
    /// </summary>
    public int sn { get; set; }

    /// <summary>
    /// 类型。
    /// </summary>
    public int siteType { get; set; }

    /// <summary>
    /// 难度。
    /// </summary>
    public int siteDifficult { get; set; }

    /// <summary>
    /// 描述。
    /// </summary>
    public string description { get; set; }

    /// <summary>
    /// 消耗体力。
    /// </summary>
    public int consumeStamina { get; set; }

    /// <summary>
    /// 攻击编队编号。初始化角色1。
    /// </summary>
    public int attackerTeamId { get; set; }

    /// <summary>
    /// 攻击方角色上限。
    /// </summary>
    public int attackerMemberLimit { get; set; }

    /// <summary>
    /// 防守编队编号。
    /// </summary>
    public int defenderTeamId { get; set; }

    /// <summary>
    /// 防守方角色上限。
    /// </summary>
    public int defenderMemberLimit { get; set; }

    /// <summary>
    /// 关卡模型。
    /// </summary>
    public string model { get; set; }

    /// <summary>
    /// 战斗地图编号。
    /// </summary>
    public int mapId { get; set; }

    /// <summary>
    /// 回合上限。
    /// </summary>
    public int roundLimit { get; set; }

    /// <summary>
    /// 奖励编码。
    /// </summary>
    public string rewardCode { get; set; }

    /// <summary>
    /// 客户端关卡检查通过后增加
    /// </summary>
    public string clientCheck { get; set; }

    /// <summary>
    /// 关卡解锁功能
    /// </summary>
    public string unlockFunction { get; set; }


    public SiteMap siteMap
    {
        get
        {
            // Looked up on each access, so every read goes through DataHelper again.
            return DataHelper.GetSiteMap(mapId);
        }
    }

    public List<Reward> GetRewards()
    {
        // Looked up on each call and not cached.
        return DataHelper.GetRewards(rewardCode);
    }

    /// <summary>
    /// 防守方角色列表。
    /// </summary>
    public List<CombatTeamMember> defenderTeamMembers
    {
        // Each access looks the team up again. SiteMap.GetCombatTeamMembers sorts this list in
        // place.
        get { return DataHelper.GetCombatTeamMembers(defenderTeamId); }
    }

    /// <summary>
    /// 章节。
    /// </summary>
    public Chapter chapter{
		get{
			// Looked up on each access and not cached.
			return DataHelper.GetChapter (chapterId);
		}
	}
		
}
