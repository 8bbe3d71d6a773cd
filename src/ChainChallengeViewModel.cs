/*
 * Builds the chain-challenge lists for the player by combining static chapter data from DataHelper
 * with the actor's per-chapter progress in GameData.actor, and starts or abandons chain battles.
 * GetChainChallengeVos and GetChainChapterVos keep only entries the actor has an ActorChapter for,
 * and sort them by sn in descending order. StartChainChallengeCombat checks that a saved team
 * exists and that stamina covers the first site's cost. If either check fails it shows an alert or
 * BuyStaminaConsumeView; otherwise it calls StartChainFirstSiteCombat, which sends the start
 * request and, on success, loads combat resources, clears the open views and hands the combat data
 * to CombatManager. CheckChainChallengeGiveUp abandons any recorded chain battle on the server
 * before running its callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainChallengeViewModel : ViewModel {

	#region 链地图
	/// <summary>
	/// 获取关卡信息
	/// </summary>
	/// <param name="type">0为曹操传 1为刘备传</param>
	/// <returns></returns>
	public List<ChainChallengeVO> GetChainChallengeVos(int type, int worldId){
		// One VO per chain returned by DataHelper for this type and world, kept only if the actor
		// has progress in at least one of its chapters.
		List<ChainChallengeVO> list = new List<ChainChallengeVO>();
		Dictionary<int, ChainChallenge> chainChallengeMap = DataHelper.GetChainChallenges(type, worldId);
		foreach(KeyValuePair<int, ChainChallenge> kvp in chainChallengeMap){
			ChainChallenge c = kvp.Value;
			ChainChallengeVO chainChallengeVO = ChainChallengeVO.TransformChainChallenge(c);
			Dictionary<int, Chapter> chapterMap = DataHelper.GetChaptersByChainId(kvp.Value.id);

			// Becomes true once any chapter of the chain has an ActorChapter; chains left false
			// are dropped at the check below.
			bool have = false;
			// The chain's status ends as the status of the last owned chapter visited, unless an
			// owned chapter with status 0 is met first, which sets 0 and stops the scan. Example:
			// owned statuses 2 then 1 give 1; 2, 0, 1 give 0.
			foreach (KeyValuePair<int, Chapter> kvv in chapterMap) {
				Chapter chapter = kvv.Value;
				ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
				if (actorChapter != null) {
					have = true;
					if(actorChapter.status == 0){	//有关卡未解锁
						chainChallengeVO.status = 0;
						break;
					}else{
						chainChallengeVO.status = actorChapter.status;
					}
				}
			}
			if (have) {
				list.Add(chainChallengeVO);
			}
		}
		// vo2 is compared to vo1, so the order is descending: sn values 3, 1, 2 come out as 3, 2,
		// 1.
		list.Sort(delegate(ChainChallengeVO vo1, ChainChallengeVO vo2) {
			return vo2.sn.CompareTo(vo1.sn);
		});
		return list;
	}
	/// <summary>
	/// 获取关卡下的章节信息
	/// </summary>
	/// <param name="chainChallengeId">关卡ID</param>
	/// <returns></returns>
	public List<ChainChapterVO> GetChainChapterVos(int chainChallengeId){
		List<ChainChapterVO> list = new List<ChainChapterVO>();
		Dictionary<int, Chapter> chapterMap = DataHelper.GetChaptersByChainId(chainChallengeId);
		// Chapters without an ActorChapter are skipped, and each kept chapter takes its status
		// from the actor's record rather than from the static data.
		foreach(KeyValuePair<int, Chapter> kvp in chapterMap){
			Chapter chapter = kvp.Value;
			ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
			if (actorChapter != null) {
				ChainChapterVO chainChapter = ChainChapterVO.TransformChapter(chapter);
				chainChapter.status = actorChapter.status;
				list.Add(chainChapter);
			}
		}
		// Descending by sn, as in GetChainChallengeVos.
		list.Sort(delegate(ChainChapterVO vo1, ChainChapterVO vo2) {
			return vo2.sn.CompareTo(vo1.sn);
		});
		return list;
	}
	/// <summary>
	/// 获取连成挑战队伍数量限制
	/// </summary>
	public int GetChainTeamLimit(ChainChapterVO chainChapterVO){
		// A null VO yields a limit of 0.
		int limit = 0;
		if (chainChapterVO != null) {
			limit = chainChapterVO.chainLimit;
		}
		return limit;
	}
	/// <summary>
	/// 获取章节中所有战斗
	/// </summary>
	/// <returns>The chain mes.</returns>
	/// <param name="chainChapterVO">Chain chapter VO.</param>
	public int GetChainNum(ChainChapterVO chainChapterVO){
		// An empty or missing site list counts as zero battles.
		if (!Utils.IsEmpty(chainChapterVO.siteDetailVOList)) {
			return chainChapterVO.siteDetailVOList.Count;
		}
		return 0;
	}
	/// <summary>
	/// 获取章节体力信息
	/// </summary>
	public CostVO GetChainCostVO(ChainChapterVO chainChapterVO) {
		return chainChapterVO.GetChainCostVO();
	}
	/// <summary>
	/// 获取章节奖励信息
	/// </summary>
    public List<AwardVO> GetAwardVOs(ChainChapterVO chainChapterVO) {
        return chainChapterVO.GetAwardVOs();
	}
    /// <summary>
    /// 连成挑战战斗开始请求
    /// </summary>
    public void StartChainChallengeCombat(ChainChapterVO chainChapterVO) {
        // The first site of the chapter decides both which saved team is looked up and what
        // stamina the start costs.
        SiteDetailVO siteDetailVO = chainChapterVO.GetFirstSiteDetailVO();
        CombatForm form = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(siteDetailVO.siteId);
        // With no saved team, or an empty formation, an alert is shown and nothing is sent.
        if (form == null || form.form.Count <= 0) {
            AlertView alert = Game.ViewManager.ShowView<AlertView>(null, false, true);
            alert.SetTile(Game.LOC_TEXT_N("SITE_TEXT_05")).SetBlueLabel(Game.LOC_TEXT_N("BTN_01"));
            return;
        }
        int stamina = GameData.actor.stamina.value;
        // Stamina below the first site's cost opens BuyStaminaConsumeView instead of starting.
        // Example: cost 5 with stamina 3 opens the view, while stamina 5 goes on to the start
        // request.
        if (stamina < siteDetailVO.costVo.amount) {
            ObjectValue<Article> exchangeStaminaCost = ConfigValue.GetExchangeStaminaCost();
            ActorArticle actorArticle = GameData.actor.GetActorArticle(exchangeStaminaCost.obj.id);
            // "article" mode is chosen when the actor holds at least the configured amount of the
            // exchange item; otherwise "money" mode is used. Both modes pass the site and team
            // along.
            if (actorArticle != null && actorArticle.amount >= exchangeStaminaCost.value) {
				object[] args=new object[]{"article", siteDetailVO, form, null};
                Game.ViewManager.ShowView<BuyStaminaConsumeView>(args, false, true);
            } else {
				object[] args=new object[]{"money", siteDetailVO, form, null};
                Game.ViewManager.ShowView<BuyStaminaConsumeView>(args, false, true);
            }
            return;
        }
        // Only the chapter id is passed, because StartChainFirstSiteCombat rebuilds its own
        // ChainChapterVO from DataHelper and can therefore be called with an id alone.
        StartChainFirstSiteCombat(chainChapterVO.chapterId);
    }

    /// <summary>
    /// 连成挑战第一个战斗
    /// </summary>
    public void StartChainFirstSiteCombat(int chapterId) {
        Chapter chapter = DataHelper.GetChapter(chapterId);
        // A fresh VO is built from static data, so this method does not depend on any VO the
        // caller holds.
        ChainChapterVO chainChapterVO = ChainChapterVO.TransformChapter(chapter);

        SiteDetailVO firstSiteDateilVO = chainChapterVO.GetFirstSiteDetailVO();
        CombatForm combatForm = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(firstSiteDateilVO.siteId);
        // The team check is repeated because this method can be entered directly, without going
        // through StartChainChallengeCombat.
        if (combatForm == null || combatForm.form.Count <= 0) {
            AlertView alert = Game.ViewManager.ShowView<AlertView>(null, false, true);
            alert.SetTile(Game.LOC_TEXT_N("SITE_TEXT_05")).SetBlueLabel(Game.LOC_TEXT_N("BTN_01"));
            return;
        }
        // The enemy formation comes from the first site's id.
        CombatEnemyForm enemyForm = CombatEnemyForm.TransFormEnemyFromCombatTeamMembers(firstSiteDateilVO.siteId);
        HUDView.Show(null, false);
        GameService.StartSiteCombat(chapterId, firstSiteDateilVO.sn, combatForm, enemyForm, new ServiceResponseHandler(
           (ServiceResponse response) => {
               // The HUD is removed before the response is checked, so it is cleared on failure
               // too; a failed response ends the flow here with no further action.
               HUDView.Remove();
               if (GameUtil.CheckResponse(response, true) && response.ok) {
				   Result<CombatStartResult> result = response.message as Result<CombatStartResult>;
                   CombatStartResult combatStartResult = result.result;


                   // The combat data is built once, here, and is captured by the resource-load
                   // callback below.
                   ChainChallengeCombatData chainCombatData = ChainChallengeCombatData.Initialize(chainChapterVO, combatStartResult);

                   // The HUD is shown again for the resource load and is removed inside the load
                   // callback.
                   HUDView.Show(null, false);

                   Game.ViewManager.LoadCombatResources(new System.Action(() => {
                       HUDView.Remove();
                       // All views are removed and the ViewManager is disposed before
                       // SitePreludeView opens and the first combat is initialized, so no earlier
                       // UI survives into combat.
                       Game.ViewManager.RemoveAllView();
                       Game.ViewManager.Dispose();
                       // Stamina is set from the value the server returned with the start result.
                       GameData.actor.UpdateTimeAttribute(combatStartResult.stamina);
                       SiteDetailVO fsd = chainChapterVO.GetFirstSiteDetailVO();
                       Game.ViewManager.ShowView<SitePreludeView>(fsd, false, true);
                       CombatManager.GetInstance().InitializeChainChallengeFirstCombat(chainCombatData);
                   }
                    ));

                   // Both analytics events are sent right after the load is requested, not after
                   // it finishes.
                   Game.DDNAManager.SendGameFlow("start_chain_combat", string.Empty, chapterId.ToString(), string.Empty, string.Empty);
                   Game.DDNAManager.SendGameFlow("start_site_combat", string.Empty, firstSiteDateilVO.siteId.ToString(), string.Empty, string.Empty);
               }
           })
        );
    }

    /// <summary>
    /// 检测战役中是否有放弃的连城挑战
    /// </summary>
    /// <param name="callback">通过回调通知逻辑正确</param>
    public void CheckChainChallengeGiveUp(System.Action callback) {
        // With no recorded chain battle the callback runs at once. Otherwise a give-up request is
        // sent, and the callback runs only after a successful response has replaced the record
        // with the server's value.
        if (GameData.actor.chainBattleChapter != null) {
            ActorChainBattleChapter cbc = GameData.actor.chainBattleChapter;
            HUDView.Show(null, false);
            GameService.GiveUpChainBattle(cbc.chapterId, new ServiceResponseHandler(
               (ServiceResponse response) => {
                   HUDView.Remove();
                   if (GameUtil.CheckResponse(response, true) && response.ok) {
					   Result<ActorChainBattleChapter> result = response.message as Result<ActorChainBattleChapter>;
                       GameData.actor.chainBattleChapter = result.result;
                       callback();
                   }
               })
            );
        } else {
            callback();
        }
    }
	#endregion
}
