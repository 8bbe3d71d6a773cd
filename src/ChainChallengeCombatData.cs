/*
 * Tracks the state of a chain challenge run: the chapter, the latest combat start result, the
 * 1-based chainSn of the next site, the team in use (chainTeamSn) and the actor heroes already
 * used. It is built either from the first combat result or rebuilt by site id from saved values.
 * Later combats replace the start result through UpdateCombatStartResult and add heroes through
 * UpdateUsedActorHeroIds. The check methods compare the counters with the chapter's site list and
 * chain limit.
 */
using System;
using System.Collections.Generic;

public class ChainChallengeCombatData
{
    public ChainChapterVO chainChapterVO;
    public CombatStartResult combatStartResult;
    /// <summary>
    /// Ids of the actor heroes already sent into this chain; UpdateUsedActorHeroIds adds an id only
    /// if it is not already present.
    /// </summary>
    public List<long> usedActorHeroIDs;
    public int chainSn;
    public int chainSiteCount;
    public int chainTeamSn;
    public bool chainSiteCombatEnd;
    public bool openChangeChainTeam;

    public ChainChallengeCombatData()
    {
    }

    /// <summary>
    /// ChainSn：1
    /// chainTeamSn：1
    /// 挑战结束状态：false
    /// 关卡数
    /// 已用英雄集合：战斗结果中的英雄
    /// </summary>
    public ChainChallengeCombatData(ChainChapterVO chainChapterVO, CombatStartResult firstCombatResult)
    {
        this.chainChapterVO = chainChapterVO;
        this.combatStartResult = firstCombatResult;
        this.chainSn = 1;
        this.chainTeamSn = 1;
        this.chainSiteCombatEnd = false;
        this.chainSiteCount = chainChapterVO.siteDetailVOList.Count;

        this.usedActorHeroIDs = new List<long>();

        // Seeds the used list with the instance id of each attacking member of the first combat.
        List<CombatInitRole> members = firstCombatResult.initData.initTeamAttack.members;
        for (int i = 0; i < members.Count; i++)
        {
            CombatInitRole role = members[i];

            this.usedActorHeroIDs.Add(role.instanceId);
        }
    }

    public static ChainChallengeCombatData Initialize(ChainChapterVO chainChapterVO,
        CombatStartResult firstCombatResult)
    {
        return new ChainChallengeCombatData(chainChapterVO, firstCombatResult);
    }

    /// <summary>
    /// 根据状态变更结果构建连战战斗数据
    /// </summary>
    public static ChainChallengeCombatData Initialize(int siteId, CombatStartResult startResult, int chainSn,
        int chainTeamSn, bool chainSiteCombatEnd, bool openChangeChainTeam, List<long> usedActorHeroIDs)
    {
        ChainChallengeCombatData vo = new ChainChallengeCombatData();
        // The chapter view is rebuilt from the site's chapter, so a null site from the lookup
        // would throw here.
        Site site = DataHelper.GetSite(siteId);
        Chapter chapter = DataHelper.GetChapter(site.chapterId);
        var chainChapterVO = ChainChapterVO.TransformChapter(chapter);
        vo.chainChapterVO = chainChapterVO;
        vo.combatStartResult = startResult;
        vo.chainSn = chainSn;
        vo.chainSiteCount = chainChapterVO.siteDetailVOList.Count;
        vo.chainTeamSn = chainTeamSn;
        vo.chainSiteCombatEnd = chainSiteCombatEnd;
        vo.openChangeChainTeam = openChangeChainTeam;
        // The caller's list object is stored as it is, so later additions through
        // UpdateUsedActorHeroIds also appear in that list.
        vo.usedActorHeroIDs = usedActorHeroIDs;

        return vo;
    }



    public bool CheckLastChainSite(int siteId)
    {
        return chainChapterVO.CheckLastChainSite(siteId);
    }

    /// <summary>
    /// Returns true once chainTeamSn reaches chainLimit; for example, with chainLimit 3, teams 1
    /// and 2 give false and team 3 gives true.
    /// </summary>
    public bool CheckMaxChainLimit()
    {
        if (chainTeamSn < chainChapterVO.chainLimit)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 返回下一关卡
    /// </summary>
    public SiteDetailVO GetNextSiteDetailVO()
    {
        //chainSn从1开始
        List<SiteDetailVO> myList = chainChapterVO.siteDetailVOList;
        // chainSn must be at least 1: chainSn 1 returns the first site, and a chainSn greater than
        // the site count returns null.
        if (myList.Count > (chainSn - 1))
        {
            return myList[chainSn - 1];
        }
        return null;
    }

    public void UpdateUsedActorHeroIds(List<IntJsonMap<ActorHeroCombatStates>> heroTeams)
    {
        for (int i = 0; i < heroTeams.Count; i++)
        {
            IntJsonMap<ActorHeroCombatStates> t = heroTeams[i];
            // Empty team maps are skipped, and a hero that appears in several teams is recorded
            // once.
            if (!Utils.IsEmpty(t))
            {
                foreach (KeyValuePair<int, ActorHeroCombatStates> kvp in t)
                {
                    long actorHeroId = kvp.Value.actorHeroId;
                    if (!usedActorHeroIDs.Contains(actorHeroId))
                    {
                        usedActorHeroIDs.Add(actorHeroId);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加连战挑战开始成功后的数据
    /// </summary>
    public void UpdateCombatStartResult(CombatStartResult startResult, bool attackBackToBack, bool defenseBackToBack)
    {
        combatStartResult = startResult;
        //替换战斗对象是不是后排
        try
        {
            // Overwrites backToBack on every attacking and defending role with the given flags and
            // skips empty member lists. Any exception, such as missing init data, is only logged,
            // and the new start result stays stored.
            if (!Utils.IsEmpty(combatStartResult.initData.initTeamAttack.members))
            {
                List<CombatInitRole> members = combatStartResult.initData.initTeamAttack.members;
                foreach (CombatInitRole role in members)
                {
                    role.backToBack = attackBackToBack;
                }
            }

            if (!Utils.IsEmpty(combatStartResult.initData.initTeamDefense.members))
            {
                List<CombatInitRole> members = combatStartResult.initData.initTeamDefense.members;
                foreach (CombatInitRole role in members)
                {
                    role.backToBack = defenseBackToBack;
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex);
        }
    }
}
