/*
 * Keeps the player's arena state on the client and turns it into data for the arena screens.
 * Server calls through GameService (dashboard fetch, matching, abort, buying chances) and the
 * BATTLE_END and dashboard-changed notifications all overwrite the shared arenaDashboard. Most
 * getters read that field and return zero, or a "not in" status, while it or its record is null.
 * GetShowData combines DataHelper config tables with the current record to build three reward
 * tables: attack score, defence score and season tier. StartArenaCombat prepares a local fight
 * against a chosen opponent, and the result of a finished duel is kept in arenaCombatResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaViewModel :ViewModel
{
    /// <summary>
    /// Latest dashboard received from the server or from a notification. It stays null until the
    /// first one arrives, so anything reading it directly must run after a load.
    /// </summary>
    public ActorArenaDashboard arenaDashboard;
    /// <summary>
    /// 竞技场战斗结果数据
    /// </summary>
    public ArenaDuelCombatResult arenaCombatResult;

    /// <summary>
    /// These hold the win count and current attack score captured just before a BATTLE_END result
    /// replaces the dashboard, so a result screen can compare the old values with the new ones.
    /// </summary>
    public int preWinCount;
    public int preSumScore;

    public event Action<List<AwardVO>> OnCombatEnd;

    /// <summary>
    /// These are the notification names this view model subscribes to, and HandleNotification has a
    /// case for each of them.
    /// </summary>
    public override string[] InterestedNotifications()
    {
        return new string[]
            {
            "ACTOR_ARENA_DUEL_DASHBOARD_CHANGED",
            "BATTLE_END"
            };
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);

        switch (notice.Name)
        {
            case "ACTOR_ARENA_DUEL_DASHBOARD_CHANGED":
                {
                    // The body is cast directly, so a notice carrying any other type throws
                    // InvalidCastException. The chance-changed notice is re-sent because the
                    // challenge count lives inside the dashboard record.
                    arenaDashboard = (ActorArenaDashboard)notice.Body;
                    //发通知
                    GameData.actor.Notify("ACTOR_ARENA_DUELING_CHANCE_CHANGED", null);
                }
                break;
            case "BATTLE_END":
                {
                    // Only arena duel results are handled here, and a BATTLE_END carrying any
                    // other body is ignored.
                    if (notice.Body is ArenaDuelCombatResult)
                    {
                        ArenaDuelCombatResult chapterSiteCombatResult = (ArenaDuelCombatResult)notice.Body;
                        // Order matters here: the previous values must be read from the old
                        // dashboard before it is replaced a few lines below, or they would equal
                        // the new values.
                        preWinCount = GetCurrentWinCount();
                        preSumScore = GetCurrentAttackScore();
                        arenaCombatResult = chapterSiteCombatResult;
                        arenaDashboard = chapterSiteCombatResult.dashboard;
                        //发通知
                        GameData.actor.Notify("ACTOR_ARENA_DUELING_CHANCE_CHANGED", null);
                        // The result view is opened last, so it sees the new dashboard and
                        // arenaCombatResult when it reads them.
                        Game.ViewManager.OpenArenaResultView();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 获取玩家竞技场面板数据
    /// </summary>
    /// <param name="callBack"></param>
    public void GetActorArenaDashboard(Action callBack)
    {
        // The loading overlay is removed first thing in the callback, whether or not the response
        // succeeds.
        HUDView.Show(null, false);
        GameService.ArenaDuelDashboard((response) =>
        {
            HUDView.Remove();
            // On a failed response nothing is stored and callBack is never invoked.
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                Result<ActorArenaDashboard> result = response.message as Result<ActorArenaDashboard>;

                arenaDashboard = result.result;
                // The callback runs before the award popup, the notification and the actor update,
                // so at that point it sees the new dashboard but not yet the updated actor state.
                callBack?.Invoke();

                //先弹领奖界面,再发通知刷新界面
                if (arenaDashboard.reward != null)
                {
                    // Acquisitions from a pending reward are converted to award VOs and shown
                    // right after the dashboard loads.
                    List<AwardVO> awardVOs = GameUtil.InitializeCombatAcquisition(arenaDashboard.reward.acquisitions);
                    GameUtil.ShowCombatAwards(awardVOs);
                }

                //发通知
                GameData.actor.Notify("ACTOR_ARENA_DUEL_DASHBOARD_CHANGED", result.result);

                //玩家内部state更改
                if (result.result.reward != null)
                {
                    // The reward is applied to the actor last, after listeners have been notified
                    // of the new dashboard.
                    GameData.actor.UpdateWithChanges(result.result.reward);
                }

            }
        });
    }

    public void GetArenaOpponents(Action callBack)
    {
        HUDView.Show();
        //开始匹配对手
        LocalTeams localTeams = LocalTeams.GetLocalTeams();
        // The default local team index is sent to the server as the team used for matching.
        int defIndex = localTeams.defaultIndex;
        GameService.StartDuelMatch(defIndex, (response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                Result<ActorArenaDashboard> result = response.message as Result<ActorArenaDashboard>;
                arenaDashboard = result.result;

                // LocalArena is rebuilt from the new record. The two flags are true/true here,
                // false/true on abort and true/false when combat starts.
                LocalArena.Initialize(result.result.record, true, true);
                //发通知
                GameData.actor.Notify("ACTOR_ARENA_DUEL_DASHBOARD_CHANGED", result.result);

                callBack?.Invoke();

                // The analytics event is sent only on success and only after the callback returns.
                Game.DDNAManager.SendGameFlow("arena_match");
            }
        });
    }
    /// <summary>
    /// 退出匹配对手
    /// </summary>
    /// <param name="callBack"></param>
    public void AbortDuelMatch(Action callBack)
    {
        HUDView.Show();
        GameService.AbortDuelMatch((response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                Result<ActorArenaDashboard> result = response.message as Result<ActorArenaDashboard>;

                // Unlike matching, the response here is not assigned to arenaDashboard directly.
                // It only goes to LocalArena and the notification.
                LocalArena.Initialize(result.result.record, false, true);

                //发通知
                GameData.actor.Notify("ACTOR_ARENA_DUEL_DASHBOARD_CHANGED", result.result);

                callBack?.Invoke();
                Game.DDNAManager.SendGameFlow("arena_quit_match");
            }
        });
    }

    /// <summary>
    /// 购买竞技场挑战次数
    /// </summary>
    /// <param name="callBack"></param>
    public void BuyArenaChance(string type, Action callBack)
    {
        HUDView.Show();
        GameService.BuyDuelChance(type, (response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && response.ok)
            {
                Result<TimeValue> result = response.message as Result<TimeValue>;
                //更新
                arenaDashboard.record.duelingChance = result.result;

                callBack?.Invoke();
            }
        });
    }

    /// <summary>
    /// Returns 0 when no dashboard has been loaded yet.
    /// </summary>
    public long GetEndTime()
    {
        if (arenaDashboard != null)
        {
            return arenaDashboard.currentSeason.endTime;
        }
        return 0;
    }

    public int GetCurrentSeasonTier()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.tier;
        }
        return 0;
    }

    public int GetPreSeasonTier()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.preTier;
        }
        return 0;
    }

    /// <summary>
    /// 竞技场挑战次数：当前玩家竞技场剩余挑战次数
    /// </summary>
    /// <returns></returns>
    public int GetArenaCount()
    {
        // Reads the value of the TimeValue that the buy request replaces.
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.duelingChance.value;
        }
        return 0;
    }

    /// <summary>
    /// 玩家匹配信息
    /// </summary>
    /// <returns></returns>
    public int GetArenaStatus()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.status;
        }
        // Without a record, the player is reported with the "not in" arena status constant.
        return GameConstant.ACTOR_ARENA_STATUS_NOT_IN;
    }

    /// <summary>
    /// 攻击分
    /// </summary>
    /// <returns></returns>
    public int GetAttackScore()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.attackScore;
        }
        return 0;
    }

    /// <summary>
    /// This reads currentAttackScore, which BATTLE_END saves into preSumScore. The reward table
    /// uses attackScore from GetAttackScore instead.
    /// </summary>
    public int GetCurrentAttackScore()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.currentAttackScore;
        }
        return 0;
    }
    /// <summary>
    /// 防守分
    /// </summary>
    /// <returns></returns>
    public int GetDefenceScore()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.defenseScore;
        }
        return 0;
    }

    /// <summary>
    /// 当前赛季胜场
    /// </summary>
    /// <returns></returns>
    public int GetCurrentWinCount()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.currentWinCount;
        }
        return 0;
    }

    public int[] GetSeasonHeros()
    {
        // There is no null check, so this throws if called before a dashboard is loaded.
        int[] heroIds = arenaDashboard.currentSeason.bonusHeroes;
        return heroIds;
    }

    public int GetCurrentRank()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.ranking;
        }
        return 0;
    }

    public int GetGroupSize()
    {
        if (arenaDashboard != null && arenaDashboard.record != null)
        {
            return arenaDashboard.record.groupSize;
        }
        return 0;
    }

    /// <summary>
    /// 获取新增竞技场奖励 至少三个或者至少两个
    /// </summary>
    /// <returns></returns>
    public List<Acquisition> GetArenaResultAwards()
    {
        // Returns null rather than an empty list when there is no result or it has no rewards.
        if (arenaCombatResult != null && arenaCombatResult.rewards != null)
        {
            return arenaCombatResult.rewards;
        }
        return null;
    }

    /// <summary>
    /// 获取匹配对手数据 
    /// </summary>
    /// <returns></returns>
    public List<ArenaOpponentVO> GetArenaOpponentDatas()
    {
        // Counts the filled slots in the player's local hero team. The count is passed to every
        // opponent VO.
        int count = 0;
        var playerTeam = LocalTeams.GetLocalTeams().GetActorHeroTeam();
        foreach (var item in playerTeam.members)
        {
            if (item.Value != null)
                count++;
        }

        if (arenaDashboard.record != null && arenaDashboard.record.matchInfo != null)
        {
            List<ArenaActor> opponents = arenaDashboard.record.matchInfo.opponents;
            // Sorts the dashboard's own opponent list in place by team power, ascending. This
            // reorders arenaDashboard's data as well, and the loop index becomes the power rank.
            opponents.Sort((ArenaActor a, ArenaActor b) =>
            {
                return a.team.power.CompareTo(b.team.power);
            });
            List<ArenaOpponentVO> datas = new List<ArenaOpponentVO>();
            for (int i = 0; i < opponents.Count; i++)
            {
                Log.Debug("ArenaActor" + i + ">>>>>>>>>>>>>>>>>>>>>>>>> " + JSON.Encode(opponents[i]));
                // Opponents with no team members are skipped, but they still take up an index i.
                if (opponents[i].team.members != null)
                {
                    ArenaOpponentVO vo = ArenaOpponentVO.TransformArenaActor(opponents[i], i, count);
                    datas.Add(vo);
                }
            }
            // The final order is by the diff value computed inside ArenaOpponentVO, ascending.
            datas.Sort((ArenaOpponentVO a,ArenaOpponentVO b) => 
            {
                return a.diff.CompareTo(b.diff);
            });
            return datas;
        }
        // Returns null when there is no record or match info. A null arenaDashboard throws
        // instead.
        return null;
    }

    /// <summary>
    /// 获取积分对应的奖励数据
    /// </summary>
    /// <returns></returns>
    private List<ArenaAwardTypeVO> GetAttackScoreData()
    {
        // Each config row starts a band that ends one below the next row's threshold, and the last
        // band is open-ended. Example: thresholds 0, 100, 300 and a score of 150 give bands 0~99,
        // 100~299 and 300~, with the second marked current. Rows are expected in ascending order.
        List<ArenaAtkScore> arenaAtkScores = DataHelper.GetArenaAtkScores();
        List<ArenaAwardTypeVO> datas = new List<ArenaAwardTypeVO>();
        int score = GetAttackScore();
        for (int i = 0; i < arenaAtkScores.Count; i++)
        {
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeAttackScoreVO();
            vo.minScore = arenaAtkScores[i].atkScore;
            if (i < arenaAtkScores.Count - 1)
            {
                vo.scoreRange = arenaAtkScores[i].atkScore + "~" + (arenaAtkScores[i + 1].atkScore -1);
                vo.maxScore = arenaAtkScores[i+1].atkScore -1;
                if (score >= vo.minScore && score <= vo.maxScore)
                {
                    vo.isCurrent = true;
                }
            }
            else
            {
                vo.scoreRange = arenaAtkScores[i].atkScore + "~";
                // For the last band, maxScore is set to its own threshold, so the current check
                // becomes score >= threshold.
                vo.maxScore = arenaAtkScores[i].atkScore;
                if (score >= vo.maxScore)
                {
                    vo.isCurrent = true;
                }
            }
            List<Reward> rewards = arenaAtkScores[i].rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });

            datas.Add(vo);
        }
        // The highest band comes first.
        datas.Sort((ArenaAwardTypeVO a,ArenaAwardTypeVO b) => 
        {
            return b.minScore.CompareTo(a.minScore);
        });
        return datas;
    }

    /// <summary>
    /// 获取防守分
    /// </summary>
    /// <returns></returns>
    private List<ArenaAwardTypeVO> GetDefenceScoreData()
    {
        // Uses the same banding as the attack table, with the defence thresholds and
        // GetDefenceScore.
        List<ArenaDefScore> arenaDefScores = DataHelper.GetArenaDefScores();
        int score = GetDefenceScore();
        List<ArenaAwardTypeVO> datas = new List<ArenaAwardTypeVO>();
        for (int i = 0; i < arenaDefScores.Count; i++)
        {
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeDefenceScoreVO();
            vo.minScore = arenaDefScores[i].defScore;
            if (i < arenaDefScores.Count - 1)
            {
                vo.scoreRange = arenaDefScores[i].defScore + "~" + (arenaDefScores[i + 1].defScore -1);
                vo.maxScore = arenaDefScores[i + 1].defScore - 1;
                if (score >= vo.minScore && score <= vo.maxScore)
                {
                    vo.isCurrent = true;
                }
            }
            else
            {
                vo.scoreRange = arenaDefScores[i].defScore + "~";
                vo.maxScore = arenaDefScores[i].defScore;
                if (score >= vo.maxScore)
                {
                    vo.isCurrent = true;
                }
            }
            List<Reward> rewards = arenaDefScores[i].rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });

            datas.Add(vo);
        }
        datas.Sort((ArenaAwardTypeVO a, ArenaAwardTypeVO b) =>
        {
            return b.minScore.CompareTo(a.minScore);
        });
        return datas;
    }

    /// <summary>
    /// 获取赛季结算奖励
    /// </summary>
    /// <returns></returns>
    private List<ArenaAwardTypeVO> GetRankData()
    {
        // Builds one row for each non-zero cumulative percentage cut-off on the current tier's
        // grade: up three, up two, up one, stay and down one. Each row runs from the previous
        // non-zero cut-off to its own. Example: gradeUpThree 0, gradeUpTwo 5, gradeUpOne 20,
        // gradeStay 70 gives 0~5% with tier+2 rewards, 5~20% with tier+1 rewards and 20~70% with
        // the current tier's rewards.
        List<ArenaAwardTypeVO> datas = new List<ArenaAwardTypeVO>();
        int tier = GetCurrentSeasonTier();
        ArenaGrade arenaGrade = DataHelper.GetArenaGrade(tier);
        // A zero cut-off means that outcome does not exist for this tier, so no row is added for
        // it.
        if(arenaGrade.gradeUpThree != 0)
        {
            // Rewards and the displayed tier come from the grade the player would reach, not from
            // the current grade.
            ArenaGrade curArenaGrade = DataHelper.GetArenaGrade(tier + 3);
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeRankVO();
            List<Reward> rewards = curArenaGrade.rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });
            vo.tier = curArenaGrade.grade;
            vo.minPercent = 0;
            vo.maxPercent = arenaGrade.gradeUpThree;
            SetArenaAwardTypeVORankRange(vo);
            SetArenaAwardTypeVOPercentRange(vo);
            datas.Add(vo);
        }
        if (arenaGrade.gradeUpTwo != 0)
        {
            ArenaGrade curArenaGrade = DataHelper.GetArenaGrade(tier + 2);
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeRankVO();
            List<Reward> rewards = curArenaGrade.rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });
            vo.tier = curArenaGrade.grade;
            // The lower bound looks back only one step. If that step is zero, the row starts at
            // 0%.
            if (arenaGrade.gradeUpThree != 0)
            {
                vo.minPercent = arenaGrade.gradeUpThree;
            }
            else
            {
                vo.minPercent = 0;
            }
            vo.maxPercent = arenaGrade.gradeUpTwo;
            SetArenaAwardTypeVORankRange(vo);
            SetArenaAwardTypeVOPercentRange(vo);
            datas.Add(vo);
        }
        if (arenaGrade.gradeUpOne != 0)
        {
            ArenaGrade curArenaGrade = DataHelper.GetArenaGrade(tier + 1);
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeRankVO();
            List<Reward> rewards = curArenaGrade.rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });
            vo.tier = curArenaGrade.grade;
            if (arenaGrade.gradeUpTwo != 0)
            {
                vo.minPercent = arenaGrade.gradeUpTwo;
            }
            else
            {
                vo.minPercent = 0;
            }
            vo.maxPercent = arenaGrade.gradeUpOne;
            SetArenaAwardTypeVORankRange(vo);
            SetArenaAwardTypeVOPercentRange(vo);
            datas.Add(vo);
        }
        if (arenaGrade.gradeStay != 0)
        {
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeRankVO();
            // The stay row uses the current grade's own rewards and tier.
            List<Reward> rewards = arenaGrade.rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });
            vo.tier = arenaGrade.grade;
            if (arenaGrade.gradeUpOne != 0)
            {
                vo.minPercent = arenaGrade.gradeUpOne;
            }
            else
            {
                vo.minPercent = 0;
            }
            vo.maxPercent = arenaGrade.gradeStay;
            SetArenaAwardTypeVORankRange(vo);
            SetArenaAwardTypeVOPercentRange(vo);
            datas.Add(vo);
        }
        if (arenaGrade.gradeDownOne != 0)
        {
            ArenaGrade curArenaGrade = DataHelper.GetArenaGrade(tier - 1);
            ArenaAwardTypeVO vo = ArenaAwardTypeVO.InitializeRankVO();
            List<Reward> rewards = curArenaGrade.rewards;
            vo.awards = new List<AwardVO>();
            rewards.ForEach((Reward reward) =>
            {
                AwardVO awardVO = AwardVO.Initialize(reward);
                vo.awards.Add(awardVO);
            });
            vo.tier = curArenaGrade.grade;
            if (arenaGrade.gradeStay != 0)
            {
                vo.minPercent = arenaGrade.gradeStay;
            }
            else
            {
                // When there is no stay band, the down row starts at gradeUpOne.
                vo.minPercent = arenaGrade.gradeUpOne;
            }
            vo.maxPercent = arenaGrade.gradeDownOne;
            SetArenaAwardTypeVORankRange(vo);
            SetArenaAwardTypeVOPercentRange(vo);
            datas.Add(vo);
        }
        // Rows are ordered with the highest target tier first.
        datas.Sort((ArenaAwardTypeVO a, ArenaAwardTypeVO b) =>
        {
            return b.tier.CompareTo(a.tier);
        });
        return datas;
    }

    private void SetArenaAwardTypeVOPercentRange(ArenaAwardTypeVO vo)
    {
        // Example outputs: min 0 and max 5 give "~5%", min 5 and max 20 give "5%~20%", and min 70
        // and max 100 give "70~%".
        if (vo.minPercent == 0)
        {
            vo.percentRange = string.Format("~{0}%", vo.maxPercent);
        }
        else
        {
            vo.percentRange = string.Format("{0}%~{1}%", vo.minPercent, vo.maxPercent);
            if (vo.maxPercent == 100)
            {
                vo.percentRange = string.Format("{0}~%", vo.minPercent);
            }
            else
            {
                vo.percentRange = string.Format("{0}%~{1}%", vo.minPercent, vo.maxPercent);
            }
        }
    }

    private void SetArenaAwardTypeVORankRange(ArenaAwardTypeVO vo)
    {
        int groupSize = GetGroupSize();
        int rank = GetCurrentRank();
        // Converts percentages to ranks within the group. Example: groupSize 50 with 5% to 20%
        // gives minRank ceil(2.5)+1 = 4 and maxRank ceil(10) = 10, shown as "4~10". A 0% lower
        // bound always gives minRank 1.
        vo.minRank = (int)Math.Ceiling((double)groupSize * vo.minPercent / 100d) + 1;
        vo.maxRank = (int)Math.Ceiling((double)groupSize * vo.maxPercent / 100d);
        // Only maxRank is formatted with thousands separators ("N0").
        vo.rankRange = string.Format("{0}~{1}", vo.minRank, vo.maxRank.ToString("N0"));
        // The row is flagged current when the player's ranking falls inside it. The flag is only
        // ever set here, never cleared.
        if (rank >= vo.minRank && rank <= vo.maxRank)
        {
            vo.isCurrent = true;
        }
    }

    /// <summary>
    /// The outer list has a fixed order: attack table, defence table, season rank table.
    /// </summary>
    public List<List<ArenaAwardTypeVO>> GetShowData()
    {
        List<List<ArenaAwardTypeVO>> datas = new List<List<ArenaAwardTypeVO>>();
        datas.Add(GetAttackScoreData());
        datas.Add(GetDefenceScoreData());
        datas.Add(GetRankData());
        
        return datas;
    }

    public ArenaActor GetArenaActorById(long arenaActorId)
    {
        ArenaActor arenaActor = null;
        // The scan does not stop at the first hit, so if ids repeat, the last match wins. Returns
        // null when no opponent matches.
        foreach (var item in arenaDashboard.record.matchInfo.opponents)
        {
            if(item.actor.id == arenaActorId)
            {
                arenaActor = item;
            }
        }
        return arenaActor;
    }

    public void StartArenaCombat(ArenaActor arenaActor, ArenaOpponentVO opponentVo)
    {
        CombatStartResult combatStartResult = new CombatStartResult();
        combatStartResult.combatId = 111111;

        // The battlefield comes from the chapter stored under key 1 of the first chapters returned
        // by DataHelper.
        Dictionary<int, Chapter> tmpChao = DataHelper.GetChapters(0,5);
        Dictionary<int, Site> sites = DataHelper.GetChapterSites(tmpChao[1].id);

        int siteCount = sites.Count;
        // Random.Range with int arguments excludes the maximum, so ram is in 1..siteCount. This
        // relies on site keys running from 1 to the count.
        int ram = UnityEngine.Random.Range(0, siteCount) + 1;
        Site site = sites[ram];
        // The opponent's team is placed on the chosen site to build the combat init data.
        combatStartResult.initData = CombatInitData.InitArenaCombatData(site.id, arenaActor.team);

        SiteDetailVO vo = SiteDetailVO.Initialize(site.id, Game.LOC_TEXT("ARENA_TEXT_01"), opponentVo.firstHeroName);
        HUDView.Show();
        // Views switch only after combat resources finish loading, while the analytics event below
        // is sent immediately.
        Game.ViewManager.LoadCombatResources(() =>
        {
            HUDView.Remove();
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<SitePreludeView>(vo, false, true);
            CombatManager.GetInstance().Initialize(combatStartResult, arenaActor);
            // LocalArena is initialised with the current record after CombatManager has been set
            // up.
            LocalArena.Initialize(arenaDashboard.record, true, false);
        });
        Game.DDNAManager.SendGameFlow("start_arena_combat", string.Empty, opponentVo.maxScore.ToString(), string.Empty, string.Empty);
    }
}
