/*
 * Runs one battle from start to result upload and keeps it resumable. An Initialize method waits
 * for the prelude and dialogue views, then PreStart loads the site, help texts, log and
 * BattleMapView, and Start asks CombatBridge to create and initialise a combat. The bridge returns
 * a step as JSON, which is decoded into _stepVo; Next and DoAction take its actions one at a time
 * and pass each to the map view. The map calls the public operation methods back, and each of them
 * replaces _stepVo. When the combat-over action arrives, the result is uploaded in a way that
 * depends on the site type, and a chain challenge goes on to its next fight. The log, with the
 * report so far, is written to PlayerPrefs under a per-actor key, so CheckUnFinishedCombat and
 * RestartUnFinishedCombat can replay an interrupted fight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One shared instance, reached through GetInstance because the constructor is private, holds the
/// state of the fight in progress. Cleanup nulls _log, _operations, _imap, _stepVo and _site. It
/// leaves _chainData, _siteHelps, _storyVo, the cost counters and _combatReport alone, and the next
/// PreStart or restart overwrites them.
/// </summary>
public class CombatManager {
    /// <summary>
    /// Coroutines started for the current fight, such as view waits and the chain opening
    /// animation, so that Cleanup can stop them all.
    /// </summary>
    protected readonly List<Coroutine> _coroutines = new List<Coroutine>();
    /// <summary>
    /// Handles returned by Utils.SetTimeout for delayed steps such as resurrection; Cleanup cancels
    /// each one through Utils.ClearTimeout.
    /// </summary>
    protected readonly List<long> _timers = new List<long>();

    /// <summary>
    /// Map view returned when BattleMapView is shown. Every action is played through it, so it must
    /// be set before the first Next call and is null after Cleanup.
    /// </summary>
    private IMap _imap;
    /// <summary>
    /// Current step from the bridge, used as a queue of actions. DoAction removes the first action,
    /// and every bridge reply that carries a step replaces the whole object.
    /// </summary>
    private CombatStepVO _stepVo;
    private Site _site;
    private StoryVO _storyVo;
    private CombatLog _log;
    /// <summary>
    /// Recorded user operations from a saved report that have not yet been fed back to the bridge;
    /// DoOperation takes them from the front.
    /// </summary>
    private List<UserOperation> _operations;
    private static CombatManager _instance;
    /// <summary>
    /// Number of revives paid with a sage stone in this fight. It is copied into _log.cost1 and
    /// sent with FinishSiteCombat and FinishChainCombat.
    /// </summary>
    private int _cost1;
    /// <summary>
    /// Number of revives paid with gold ingots, mirrored into _log.cost2 in the same way as _cost1.
    /// </summary>
    private int _cost2;
    /// <summary>
    /// Set when a fight has been torn down or its result handled, so that Logout skips a second
    /// cleanup. Each Initialize variant and each restart clears it.
    /// </summary>
    private bool _battleEnd = false;
    /// <summary>
    /// Target of the latest GetAttackInfo request; a bridge reply is delivered only while this
    /// still matches the target that reply was requested for.
    /// </summary>
    private string _targeterId = string.Empty;
    /// <summary>
    /// Help entries keyed by round number. The map is filled from site data only while the actor
    /// has not completed the site, and is empty otherwise.
    /// </summary>
    private Dictionary<int, SiteHelp> _siteHelps;
    private ChainChallengeCombatData _chainData;
    /// <summary>
    /// Status taken from the combat-over action; SendFinishChainCombat treats 1 as a chain win when
    /// it reports the chain's end.
    /// </summary>
    private int _combatResult;
    /// <summary>
    /// Latest full report JSON from the bridge. The chain follow-up fights read the final status of
    /// the attackers or defenders from it.
    /// </summary>
    private string _combatReport;

    private CombatManager() { }

    /// <summary>
    /// Key for the saved unfinished-fight record. It is built from the actor id, so actor 42 gives
    /// "42_unfinished_combat_report", and it is string.Empty when no actor is loaded.
    /// </summary>
    private static string PREFS_KEY {
        get { return GameData.actor == null ? string.Empty : string.Format("{0}_unfinished_combat_report", GameData.actor.id); }
    }

    /// <summary>
    /// Creates the instance on first use without any locking, so it is meant to be called from
    /// Unity's main thread, like the rest of this class.
    /// </summary>
    public static CombatManager GetInstance() {
        if (_instance == null)
            _instance = new CombatManager();
        return _instance;
    }

    /// <summary>
    /// Entry point for ordinary sites. It waits for the prelude view to close, then shows the
    /// type-1 dialogue for round 1. If the site has no such dialogue, PreStart runs at once, unless
    /// the SDK reports a logout in the meantime.
    /// </summary>
    public void Initialize(CombatStartResult result) {
        _battleEnd = false;
        // The coroutine is recorded so that Cleanup can stop the wait if the fight is abandoned
        // before it starts.
        _coroutines.Add(Game.Mono.StartCoroutine(WaitSitePreludeViewAnimationEnd(delegate () {
            ShowDialogueView(result.initData.initMap.siteId, 1, () => {
                if (TPSDK.IsLogout)
                    return;
                PreStart(result);
            }, 1);
        })));
    }

    /// <summary>
    /// Arena entry point. There is no opening dialogue, and arenaActor is passed on so the log
    /// carries the opponent, which the arena upload and give-up paths need later.
    /// </summary>
    public void Initialize(CombatStartResult result, ArenaActor arenaActor) {
        _battleEnd = false;
        _coroutines.Add(Game.Mono.StartCoroutine(WaitSitePreludeViewAnimationEnd(delegate () {
            if (TPSDK.IsLogout)
                return;
            PreStart(result, arenaActor);
        })));
    }

    /// <summary>
    /// First fight of a chain challenge. It stores the chain data before anything else, because
    /// SetLog and SaveCombatReport read _chainData for chain sites.
    /// </summary>
    public void InitializeChainChallengeFirstCombat(ChainChallengeCombatData chainData) {
        _battleEnd = false;
        _chainData = chainData;
        CombatStartResult startResult = _chainData.combatStartResult;

        _coroutines.Add(Game.Mono.StartCoroutine(WaitSitePreludeViewAnimationEnd(delegate () {
            ShowDialogueView(startResult.initData.initMap.siteId, 1, () => {
                if (TPSDK.IsLogout) {
                    return;
                }
                PreStart(startResult);
            }, 1);
        })));
    }

    /// <summary>
    /// Later chain fights, started after combat resources were reloaded and every view was removed.
    /// There is no prelude view to wait for, so only the opening dialogue is shown.
    /// </summary>
    public void InitializeChainChallengeCombat(ChainChallengeCombatData chainData) {
        _battleEnd = false;
        _chainData = chainData;
        CombatStartResult startResult = _chainData.combatStartResult;
        ShowDialogueView(startResult.initData.initMap.siteId, 1, () => {
            if (TPSDK.IsLogout) {
                return;
            }
            PreStart(startResult);
        }, 1);
    }

    /// <summary>
    /// Besides loading the site, this builds a fresh StoryVO for it. That object later collects
    /// rewards and tips for the view opened by BackToChapterView.
    /// </summary>
    private Site SetSite(int siteId) {
        _site = DataHelper.GetSite(siteId);
        _storyVo = StoryVO.Initialize(_site, false);
        return _site;
    }

    /// <summary>
    /// Help texts apply only while the site is unfinished. If the actor has no record for the site,
    /// or its status is anything but COMPLETED, the site's helps are loaded.
    /// </summary>
    private void SetSiteHelps(Site site) {
        ActorSite actorSite = GameData.actor.GetActorSite(site);
        if (actorSite == null || actorSite.status != (int)SiteStatus.COMPLETED)
            _siteHelps = DataHelper.GetSiteHelps(_site.id);
        else
            _siteHelps = new Dictionary<int, SiteHelp>();
    }

    /// <summary>
    /// Showing BattleMapView with the init data is what produces the IMap that every action handler
    /// calls.
    /// </summary>
    private void SetImp(CombatInitData initData) {
        _imap = Game.ViewManager.ShowView<BattleMapView>(initData);
    }

    /// <summary>
    /// Starts a new log for this combat id. For a chain challenge the record is written to
    /// PlayerPrefs at once, together with the chain position, so a crash before the first report
    /// save can still be resumed at the right chain step.
    /// </summary>
    private void SetLog(long combatId, Site site, ArenaActor arenaActor = null) {
        Log.Debug("combatId>>>>>>>>>>>>", combatId);
        _log = CombatLog.Initialize(combatId, site.id, site.siteType, arenaActor);
        _log.receivedFinishSiteResponse = false;
        // chain challenge site logic new added
        if (site.siteType == (int)HomeItemType.ChainChallenge) {
            _log.UpdateLocalChainCombatData(_chainData.chainSn, _chainData.chainTeamSn, _chainData.usedActorHeroIDs, _chainData.chainSiteCombatEnd, _chainData.openChangeChainTeam);
            PlayerPrefs.SetString(PREFS_KEY, JSON.Encode(_log));
        }
    }

    private void ResetCosts() {
        _cost1 = _cost2 = 0;
    }

    /// <summary>
    /// The order matters. _site must exist before SetSiteHelps and SetLog read it, _log before
    /// Start's callback saves the report, and _imap before Start's callback plays the first action
    /// through Next. Costs are reset so that revives from an earlier fight are not uploaded again.
    /// </summary>
    private void PreStart(CombatStartResult result, ArenaActor arenaActor = null) {
        Site site = SetSite(result.initData.initMap.siteId);
        SetSiteHelps(site);
        SetLog(result.combatId, site, arenaActor);
        SetImp(result.initData);
        ResetCosts();
        Start(result.initData);
        CheckGuide();
    }

    /// <summary>
    /// Only turns on the map's auto-battle button.
    /// </summary>
    private void CheckGuide() {
        _imap.ShowAutoButton(true);
    }

    /// <summary>
    /// Polls every frame until the prelude view, fetched once when the coroutine starts, reports
    /// Closed. It then closes that view and runs the callback. Subclasses can override this wait.
    /// </summary>
    protected virtual IEnumerator WaitSitePreludeViewAnimationEnd(System.Action callback) {
        SitePreludeView view = Game.ViewManager.GetView<SitePreludeView>();
        yield return new WaitUntil(() => view != null && view.Closed);
        Game.ViewManager.CloseView<SitePreludeView>();
        callback();
    }

    /// <summary>
    /// Creates a new bridge combat and then initialises it with the JSON-encoded teams, map, random
    /// numbers, round limit and the site's model. The first step the bridge returns is played at
    /// once, and the report is saved so that a resume point exists from the beginning.
    /// </summary>
    private void Start(CombatInitData data) {
        CombatBridge.Instance().NewCombatManager(delegate () {
            CombatBridge.Instance().InitCombat(JSON.Encode(data.initTeamAttack), JSON.Encode(data.initTeamDefense),
            JSON.Encode(data.initMap), JSON.Encode(data.randomNumberList), data.roundLimit, _site.model, delegate (string stepvostr) {
                    _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
                    Next(false);
                    SaveCombatReport();
                });
        });
    }

    /// <summary>
    /// Plays at most one action per call. When the current step is missing or empty, the bridge is
    /// asked for the next step, with auto passed through. An empty reply stops the chain of calls
    /// without playing anything. Otherwise the next queued action is played at once.
    /// </summary>
    public void Next(bool auto) {
        if (_stepVo == null || _stepVo.actions.Count <= 0) {
            CombatBridge.Instance().NextStep(auto, delegate (string stepvostr) {
                if (string.IsNullOrEmpty(stepvostr))
                    return;
                _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
                DoAction();
            });
        } else {
            DoAction();
        }
    }

    /// <summary>
    /// Removes the first action of the current step and sends it to a handler chosen by its type
    /// code. An unknown type is only logged, so nothing is played and the queue moves on by one
    /// action.
    /// </summary>
    public void DoAction() {
        CombatActionVO action = _stepVo.ShiftAction();

        if (action.type == CombatConstant.COMBAT_ACTION_COMBAT_START) {
            Log.Debug("-> 战斗开始 - ActionCombatStart");
            ActionCombatStart(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_COMBAT_OVER) {
            Log.Debug("-> 战斗结束 - ActionCombatOver");
            ActionCombatOver(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_NEW_ROUND) {
            Log.Debug("-> 进攻方回合开始 - ActionNewRound");
            ActionNewRound(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_NEW_DEFENSE_ROUND) {
            Log.Debug("-> 防守方回合开始 - ActionNewRound");
            DefenderNewRound(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_ROLE_JOIN) {
            Log.Debug("-> 加入新角色 - ActionRoleJoin");
            ActionRoleJoin(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR) {
            Log.Debug("-> 下一动作 - ActionNextExecutor");
            ActionNextExecutor(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_SYNC) {
            Log.Debug("-> 数据同步 - ActionSync");
            ActionSync(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_SYNC_CD) {
            Log.Debug("-> 同步CD - ActionSyncCD");
            ActionSyncCD(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_SYNC_EXP) {
            Log.Debug("-> Exp同步 - ActionSyncExp");
            ActionSyncExp(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_ATTACK_OPEN) {
            Log.Debug("-> 500 打开战斗场景 - OpenCombatScene");
            OpenCombatScene(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_ATTACK_END) {
            Log.Debug("-> 501 关闭战斗场景 - CloseCombatScene");
            CloseCombatScene(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_RESURRECTION) {
            Log.Debug("-> 31 复活死亡角色 - ActionReviveRoles");
            ActionReviveRoles(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_DEFENSE) {
            Log.Debug("-> 防御");
            ActionDefense(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_MOVE) {
            Log.Debug(TimeUtil.Milliseconds, "-> 开始移动 - ActionMove");
            ActionMove(action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_SKILL) {
            Log.Debug("-> 使用技能 - ActionSkill");
            // The skill branch casts here rather than in its handler, because ActionSkill needs
            // the skill fields to look up linked actions in the same step.
            ActionSkill((CombatActionSkillVO)action);
        }
        else if (action.type == CombatConstant.COMBAT_ACTION_TRAP) {
            Log.Debug("-> 攻击预测 ActionTrapVO");
            // Trap actions are shown as an attack prediction on the map.
            ActionAttackResult(action);
        }
        else {
            Log.Debug("未定义 action 类型:" + action.type);
        }
    }

    private void ActionCombatStart(CombatActionVO action) {
        // Each handler below casts the action to the concrete VO for its type; an action whose
        // type code does not match its class throws InvalidCastException.
        _imap.CombatStart((CombatActionCombatStartVO)action);
    }

    /// <summary>
    /// Keeps the final status, shows the report view with it and waits until that view is
    /// deactivated. Then a guide fight runs its scripted ending, and any other fight uploads its
    /// result.
    /// </summary>
    private void ActionCombatOver(CombatActionVO action) {
        _combatResult = ((CombatActionCombatOverVO)action).status;
        CombatReportView view = Game.ViewManager.ShowView<CombatReportView>(_combatResult);
        _coroutines.Add(Game.Mono.StartCoroutine(OnReportViewClosed(view, () => {
            if (GameData.GuideEnable) {
                OnGuideCombatOver();
            }
            else {
                SendCombatOverRequest();
            }
        })));
    }

    /// <summary>
    /// Looks up the help key for this attacker round, then shows the type-2 dialogue for that
    /// round, if there is one, before the round starts. Round 1 of a chain challenge first plays
    /// the chain opening through a coroutine.
    /// </summary>
    private void ActionNewRound(CombatActionVO action) {
        CombatActionNewRoundVO actionVo = (CombatActionNewRoundVO)action;
        string helpKey = GetHelpKey(actionVo.round);
        ShowDialogueView(_site.id, 2, () => {
            if (_site.siteType == (int)HomeItemType.ChainChallenge && actionVo.round == 1) {
                _coroutines.Add(Game.Mono.StartCoroutine(PlayChainCombatStartAnimation(actionVo, helpKey)));
            }
            else {
                _imap.NewRoundStart(actionVo, helpKey);
            }
        }, actionVo.round);
    }

    /// <summary>
    /// Starts the chain opening on the map and starts the round 1.8 seconds later, so the two do
    /// not overlap.
    /// </summary>
    private IEnumerator PlayChainCombatStartAnimation(CombatActionNewRoundVO actionVo, string helpKey) {
        _imap.ChainCombatStart(_chainData);
        yield return new WaitForSeconds(1.8f);
        _imap.NewRoundStart(actionVo, helpKey);
    }

    /// <summary>
    /// Defender rounds get no dialogue and no help text.
    /// </summary>
    private void DefenderNewRound(CombatActionVO action) {
        CombatActionNewRoundVO actionVo = (CombatActionNewRoundVO)action;
        _imap.DefenderRoundStart(actionVo, string.Empty);
    }

    /// <summary>
    /// Returns null when the round has no help entry, for example on every round once the site is
    /// completed, because _siteHelps is then empty.
    /// </summary>
    private string GetHelpKey(int round) {
        SiteHelp site_help;
        return _siteHelps.TryGetValue(round, out site_help) ? site_help.helpKey : null;
    }

    private void ActionRoleJoin(CombatActionVO action) {
        _imap.JoinRole((CombatActionRoleJoinVO)action);
    }

    private void ActionNextExecutor(CombatActionVO action) {
        // The map receives the guest flag of the current game user with the executor change. The
        // report is saved after every change, so the stored record keeps up with each turn.
        _imap.NextExecutor((CombatActionNextExecutorVO)action, GameData.msGameUserInitData.gameUser.guest);
        SaveCombatReport();
    }

    private void OpenCombatScene(CombatActionVO action) {
        _imap.OpenCombatScene((CombatActionAttackSceneVO)action);
    }

    private void CloseCombatScene(CombatActionVO action) {
        _imap.CloseCombatScene((CombatActionAttackSceneVO)action);
    }

    private void ActionAttackResult(CombatActionVO action) {
        _imap.ShowAttackPrediction((CombatActionAttackResultVO)action);
    }

    private void ActionSync(CombatActionVO action) {
        _imap.SyncRole((CombatActionSyncVO)action);
    }

    private void ActionSyncCD(CombatActionVO action) {
        _imap.SyncCD((CombatActionCDVO)action);
    }

    private void ActionSyncExp(CombatActionVO action) {
        _imap.SyncExp((CombatActionSyncExpVo)action);
    }

    private void ActionDefense(CombatActionVO action) {
        _imap.DoDefense((CombatActionDefenseVO)action);
    }

    private void ActionMove(CombatActionVO action) {
        _imap.Move((CombatActionMoveVO)action);
    }

    private void ActionReviveRoles(CombatActionVO action) {
        _imap.ReviveRole((CombatActionRoleReviveVO)action);
    }

    /// <summary>
    /// In a group fight, where the actor is not the target, the step's CD sync action and second
    /// skill action are taken along so that Attack can play them with this skill. Otherwise both
    /// stay null.
    /// </summary>
    private void ActionSkill(CombatActionSkillVO action) {
        CombatActionCDVO cdAction = null;
        CombatActionSkillVO exe2Action = null;
        // 如果是群战就可能会有第二个主动技能
        if (action.actorId != action.targetId) {
            cdAction = (CombatActionCDVO)_stepVo.GetSyncCDAction();
            exe2Action = (CombatActionSkillVO)_stepVo.GetSecondSkillAction(action);
        }
        _imap.Attack(action, cdAction, exe2Action);
    }

    /// <summary>
    /// Sends a position swap to the bridge. The step it returns replaces _stepVo before callback
    /// runs, so a Next call from the callback plays the swap's results.
    /// </summary>
    public void DoSwapSpacesJson(List<RolePositionVO> list, System.Action callback) {
        CombatBridge.Instance().DoSwapSpacesJson(list, (string stepvostr) => {
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            callback();
        });
    }

    /// <summary>
    /// Ends the current round in the bridge. As with swaps, _stepVo is replaced before callback
    /// runs.
    /// </summary>
    public void EndRoundJson(System.Action callback) {
        CombatBridge.Instance().EndRoundJson((string stepvostr) => {
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            callback();
        });
    }

    /// <summary>
    /// Asks the bridge for the step that results from moving unit id to tp, and stores it before
    /// calling callback.
    /// </summary>
    public void GetMoveOperationJson(string id, Vector5 tp, System.Action callback) {
        CombatBridge.Instance().GetMoveOperationJson(id, tp, (string stepvostr) => {
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            callback();
        });
    }

    /// <summary>
    /// Passes a null path to callback when the bridge returns an empty string, and a decoded list
    /// of points otherwise.
    /// </summary>
    public void GetMovingPath(string id, Vector5 currenttp, System.Action<List<Vector5>> callback) {
        CombatBridge.Instance().GetMovingPath(id, currenttp, (string pathstr) => {
            List<Vector5> path = string.IsNullOrEmpty(pathstr) ? null : JSON.Decode<List<Vector5>>(pathstr);
            callback(path);
        });
    }

    /// <summary>
    /// Stores the step for an attack from tp on targettp. The move action in it is dropped before
    /// callback, so the attack's actions are played without that move.
    /// </summary>
    public void GetAttackOperationJson(string id, Vector5 tp, Vector5 targettp, System.Action callback) {
        CombatBridge.Instance().GetAttackOperationJson(id, tp, targettp, (string stepvostr) => {
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            _stepVo.RemoveMoveAction();
            callback();
        });
    }

    /// <summary>
    /// Passes through the bridge's attack test, with the isTest flag, and decodes the result for
    /// callback without touching _stepVo.
    /// </summary>
    public void TestAttackJson(string executorId, Vector5 executorTp, Vector5 targetTp, bool isTest, System.Action<AttackResultVO> callback) {
        CombatBridge.Instance().TestAttackJson(executorId, executorTp, targetTp, isTest, (string vostr) => {
            AttackResultVO vo = JSON.Decode<AttackResultVO>(vostr);
            callback(vo);
        });
    }

    /// <summary>
    /// Sends an analytics flow event for the site, then asks the bridge to build a surrender
    /// operation. When it returns, an arena achievement event is logged with the current season
    /// tier and attack score, and then the step is stored and the map is told. The event is sent
    /// whatever the site type.
    /// </summary>
    public void Surrender() {
        // DDNA event
        Game.DDNAManager.SendGameFlow("site_surround", string.Empty, _site.id.ToString(), string.Empty, string.Empty);
        CombatBridge.Instance().CreateSurrenderOperationJson((string stepvostr) => {
            FBUtils.LogUnlockedAchievementEvent(Game.ViewModelManager.arenaViewModel.GetCurrentSeasonTier(), "Arena_Waive", Game.ViewModelManager.arenaViewModel.GetCurrentAttackScore().ToString());
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            _imap.Surrender();
        });
    }

    /// <summary>
    /// Only the latest request is answered. Each call overwrites _targeterId, and a reply is handed
    /// on only while _targeterId still equals its own target, which is then cleared. For example,
    /// after requests for A and then B, A's reply gets null and B's reply gets the result. A
    /// repeated reply for B after that also gets null.
    /// </summary>
    public void GetAttackInfo(string executorId, string targeterId, Vector5 executorTp, Vector5 targetTp, bool isTest, System.Action<AttackResultVO> callback) {
        _targeterId = targeterId;
        CombatBridge.Instance().TestAttackJson2(executorId, executorTp, targetTp, isTest, (string vostr) => {
            AttackResultVO vo = JSON.Decode<AttackResultVO>(vostr);
            if (_targeterId == targeterId) {
                _targeterId = string.Empty;
                callback(vo);
            } else {
                callback(null);
            }
        });
    }

    /// <summary>
    /// When the site has no dialogue of this type for this round, callback runs at once, in the
    /// same call. Otherwise it runs once the dialogue view is deactivated.
    /// </summary>
    private void ShowDialogueView(int siteId, int type, System.Action callback, int round = 1) {
        SiteDialoguesVO vo = SiteDialoguesVO.Initialize(siteId, type, round);
        if (vo == null) {
            callback();
            return;
        }
        DialogueView view = Game.ViewManager.ShowView<DialogueView>(vo);
        _coroutines.Add(Game.Mono.StartCoroutine(OnDialogueViewClosed(view, callback)));
    }

    // 战报请求
    private void SendCombatOverRequest() {
        // Arena and chain challenge each have their own upload; every other site type uses the
        // site upload.
        if (_site.siteType == (int)HomeItemType.Arena)
            SendArenaCombatOverRequest();
        else if (_site.siteType == (int)HomeItemType.ChainChallenge)
            ChainChallengeSiteCombatOver();
        else
            SendSiteCombatOverRequest();
    }

    // 引导的情况下完成引导战斗的处理
    private void OnGuideCombatOver() {
        // Guide fights skip the server. Two after-combat dialogues are shown, with the map closed
        // between them, and then the value 1 is handed to BackToChapterView as the result.
        ShowDialogueView(_site.id, (int)DialogType.AfterCombat, delegate () {
            // 关闭战斗界面，打开第二组对话界面
            Game.ViewManager.CloseView<BattleMapView>();
            ShowDialogueView(_site.id, (int)DialogType.AfterCombat2, delegate () {
                // 回到剧情界面
                BackToChapterView(1);
            }, 1);
        });
    }

    // 正常情况下退出发送战斗胜利请求
    private void SendSiteCombatOverRequest() {
        // Fetches the full report, shows the loading HUD and uploads the report with the revive
        // costs. On success it updates daily values and runs the unlock, tip and review-prompt
        // checks, then either shows the two victory dialogues or returns at once. On failure the
        // error alert offers to run this whole method again, which fetches the report anew.
        CombatBridge.Instance().GetCombatReport(delegate (string combatReport) {
            // 获取战斗报告数据完成，开始进行战斗结果的上传，并先显示加载HUD
            HUDView.Show();
            _combatReport = combatReport;
            // 记录当前关卡
            int siteId = _site.id;
            // 获取当前关卡stage状态， 副本类型没有这个字段值
            int lastSiteStatus = -1;
            if (_site.siteType != (int)HomeItemType.TrainingTower) {
                // The status is read before the upload so that CheckSiteStatus can tell afterwards
                // whether it changed. Training tower sites keep -1.
                lastSiteStatus = GameData.actor.GetActorSite(siteId).status;
            }
            GameService.FinishSiteCombat(_log.combatId, combatReport, _cost1, _cost2, delegate (ServiceResponse response) {
                // 上传战斗报告结束，移除HUD
                HUDView.Remove();
                // 检查返回过来的是上传成功了还是失败了
                if (GameUtil.CheckResponse(response)) {
                    // The `as` cast yields null when the message is another Result type, and the
                    // next line would then throw.
                    Result<SiteCombatResult> result = response.message as Result<SiteCombatResult>;
                    // 更新本地的每日数值
                    if (result.result.dailyValue != null) {
                        GameData.actor.dailyValue = result.result.dailyValue;
                    }
                    // 检查是否有通知服务端的数据
                    CheckSendSiteData(result.changes);
                    // 检查是否通关解锁了功能 - 如果战斗胜利才需要检查
                    GameFunction unlockFunction = CheckSiteStatus(siteId, lastSiteStatus);
                    // 检查是否解锁了新大章
                    List<string> tipList = CheckInNewChapterOpenTips(result.changes);
                    // 引导评论电话 - 需要检查通关后是否存在电话评论
                    bool showGuideScore = CheckGuideScore(result.changes);
                    // 刷新上传成功， 检查是战斗胜利还是战斗失败
                    if (result.result.status == (int)SiteCombatStatus.Success) {
                        // Only victories play the after-combat dialogues. BackToChapterView runs
                        // in the second dialogue's callback, after the map has been closed.
                        ShowDialogueView(siteId, (int)DialogType.AfterCombat, delegate () {
                            // 关闭战斗界面，打开第二组对话界面
                            Game.ViewManager.CloseView<BattleMapView>();
                            ShowDialogueView(siteId, (int)DialogType.AfterCombat2, delegate () {
                                // 回到剧情界面
                                BackToChapterView(result.result, result.changes, tipList, showGuideScore, unlockFunction);
                            }, 1);
                        });
                        // DDNA event - 完成战斗胜利
                        Game.DDNAManager.SendGameFlow("end_site_combat", string.Empty, siteId.ToString(), "win", string.Empty);
                    }
                    else {
                        // 战斗失败 - 直接退回章节界面
                        BackToChapterView(result.result, result.changes, tipList, showGuideScore, unlockFunction);
                        // DDNA event - 战斗失败退出
                        Game.DDNAManager.SendGameFlow("end_site_combat", string.Empty, siteId.ToString(), "lose", string.Empty);
                    }
                }
                else {
                    OnSendReportError(SendSiteCombatOverRequest);
                }
            });
        });
    }

    /// <summary>
    /// Builds the tips shown after the fight from changed chapters. A newly created Hard chapter
    /// with sn Second, whose site 1 is open, adds STORY_TEXT_07. A newly created Extra chapter with
    /// sn First outside world 1, whose site 1 is open, adds STORY_TEXT_08. An opened Normal or Hard
    /// chapter with sn 13 sets the new-difficulty flag on _storyVo. The list is empty, not null,
    /// when nothing matches.
    /// </summary>
    private List<string> CheckInNewChapterOpenTips(ActorChanges changes) {
        List<string> tips = new List<string>();
        if (changes.chapters != null) {
            List<ActorChapter> actorChapters = changes.chapters;
            for (int i = 0; i < actorChapters.Count; i++) {
                if (actorChapters[i].status == (int)ChapterStatus.CREATED) {
                    Chapter chapter = DataHelper.GetChapter(actorChapters[i].chapterId);
                    if (chapter.chapterType == (int)ChapterType.Hard && chapter.sn == (int)NormalChapterSn.Second) {
                        ActorSite actorSite;
                        if (actorChapters[i].sites.TryGetValue(1, out actorSite)) {
                            if (actorSite.status == (int)SiteStatus.OPENED) {
                                string tip = Game.LOC_TEXT("STORY_TEXT_07");
                                tips.Add(tip);
                            }
                        }
                    }
                    else if (chapter.worldId != 1 && chapter.chapterType == (int)ChapterType.Extra && chapter.sn == (int)ExtraChapterSn.First) {
                        ActorSite actorSite;
                        if (actorChapters[i].sites.TryGetValue(1, out actorSite)) {
                            if (actorSite.status == (int)SiteStatus.OPENED) {
                                string tip = Game.LOC_TEXT("STORY_TEXT_08");
                                tips.Add(tip);
                            }
                        }
                    }
                }
                else if (actorChapters[i].status == (int)ChapterStatus.OPENED) {
                    Chapter chapter = DataHelper.GetChapter(actorChapters[i].chapterId);
                    // 第一次打开故事模式框
                    if (chapter.sn == 13) {
                        if (chapter.chapterType == (int)ChapterType.Normal || chapter.chapterType == (int)ChapterType.Hard) {
                            _storyVo.SetNewDiffOpened(true);
                        }
                    }
                }
            }
        }
        return tips;
    }

    /// <summary>
    /// Returns true only when the channel has a review URL and the changes contain chapter 1001,
    /// newly created and with site 1 open. It stops at the first match.
    /// </summary>
    private bool CheckGuideScore(ActorChanges changes) {
        // 默认电话评论关闭
        bool showGuideScore = false;
        // 测试包不显示
        if (string.IsNullOrEmpty(GameConfig.Channel.guideScoreUrl)) {
            return showGuideScore;
        }

        if (changes.chapters != null) {
            List<ActorChapter> actorChapters = changes.chapters;
            for (int i = 0; i < actorChapters.Count; i++) {
                if (actorChapters[i].chapterId == 1001) {
                    ActorChapter chapter = actorChapters[i];
                    if (chapter.status == (int)ChapterStatus.CREATED) {
                        Chapter scheme = DataHelper.GetChapter(chapter.chapterId);
                        ActorSite actorSite;
                        if (chapter.sites.TryGetValue(1, out actorSite)) {
                            if (actorSite.status == (int)SiteStatus.OPENED) {
                                showGuideScore = true;
                                return showGuideScore;
                            }
                        }
                    }
                }
            }
        }
        return showGuideScore;
    }

    /// <summary>
    /// Records milestones from changed chapters. For opened Normal chapters with sn First, Second
    /// or Third, a completed site 5 sets the matching account SDK value, and the third chapter also
    /// logs an analytics event. A newly created Normal chapter with sn Seventh and a completed site
    /// 1 logs an event as well. Event names join the prefix and the site id, so site 305 gives
    /// "site_complete305".
    /// </summary>
    private void CheckSendSiteData(ActorChanges changes) {
        if (changes.chapters != null) {
            List<ActorChapter> actorChapters = changes.chapters;
            for (int i = 0; i < actorChapters.Count; i++) {
                if (actorChapters[i].status == (int)ChapterStatus.OPENED) {
                    Chapter chapter = DataHelper.GetChapter(actorChapters[i].chapterId);
                    // 一上章节
                    if (chapter.chapterType == (int)ChapterType.Normal) {
                        ActorSite actorSite;
                        // 1-5章节
                        if (chapter.sn == (int)NormalChapterSn.First) {
                            if (actorChapters[i].sites.TryGetValue(5, out actorSite)) {
                                if (actorSite.status == (int)SiteStatus.COMPLETED) {
                                    Log.Debug("完成关卡0-5");
                                    Game.sdk.accountSdk.SetExtData("levels_achieved_c1s5");
                                }
                            }
                        }
                        else if (chapter.sn == (int)NormalChapterSn.Second) {
                            if (actorChapters[i].sites.TryGetValue(5, out actorSite)) {
                                if (actorSite.status == (int)SiteStatus.COMPLETED) {
                                    Log.Debug("完成关卡1-5");
                                    Game.sdk.accountSdk.SetExtData("levels_achieved_c2s5");
                                }
                            }
                        }
                        else if (chapter.sn == (int)NormalChapterSn.Third) {
                            if (actorChapters[i].sites.TryGetValue(5, out actorSite)) {
                                if (actorSite.status == (int)SiteStatus.COMPLETED) {
                                    Log.Debug("完成关卡2-5");
                                    Game.sdk.accountSdk.SetExtData("levels_achieved_c3s5");
                                    AnalyticsUtils.LogEvent("site_complete" + actorSite.siteId.ToString());
                                }
                            }
                        }
                    }
                }
                else if (actorChapters[i].status == (int)ChapterStatus.CREATED) {
                    Chapter chapter = DataHelper.GetChapter(actorChapters[i].chapterId);
                    ActorSite actorSite;
                    if (chapter.chapterType == (int)ChapterType.Normal && chapter.sn == (int)NormalChapterSn.Seventh && actorChapters[i].sites.TryGetValue(1, out actorSite)) {
                        if (actorSite.status == (int)SiteStatus.COMPLETED) {
                            Log.Debug("完成关卡6-1");
                            AnalyticsUtils.LogEvent("site_complete" + actorSite.siteId.ToString());
                        }
                    }
                }
            }
        }
    }

     // ------------------------ 20170327 - 需求更改 start ---------------------//
    private GameFunction CheckSiteStatus(int siteId, int lastStatus) {
        // 过滤外传关
        Site site = DataHelper.GetSite(siteId);
        // Returns the function a site unlocks, or null, and skips training tower sites. A function
        // is returned only when the actor's status for the site is now different from lastStatus,
        // the site names an unlock function and that function exists. A status that was already
        // final before the fight therefore unlocks nothing again.
        if (site.siteType != (int)HomeItemType.TrainingTower) {
            ActorSite actorSite = GameData.actor.GetActorSite(siteId);
            if (actorSite != null && actorSite.status != lastStatus) {
                // 检查是否有解锁功能
                if (!string.IsNullOrEmpty(actorSite.site.unlockFunction)) {
                    GameFunction gf = DataHelper.GetGameFunction(actorSite.site.unlockFunction);
                    if (gf != null) {
                        return gf;
                    }
                }
            }
        }
        return null;
    }

    // 编队自动上新产生的武将
    private void AutoFormation(ActorChanges changes) {
        // For each acquisition with targetType 3, it looks among the modified heroes for one with
        // the acquired hero id, level 1 and exp 0, and hands that hero's key to
        // CheckInFirstSummonHeroTeams. Nothing happens when changes, its acquisitions or its
        // heroes are null.
        if (changes != null && changes.acquisitions != null) {
            List<Acquisition> acs = changes.acquisitions;
            ActorHeroChanges ahc = null;
            if (changes.heroes != null) {
                ahc = changes.heroes;
            }

            if (ahc != null) {
                for (int i = 0; i < acs.Count; i++) {
                    if (acs[i].targetType == 3) {
                        Utils.Each(ahc.modified, delegate (KeyValuePair<long, ActorHero> entry) {
                            if (entry.Value.heroId == acs[i].targetId && entry.Value.level == 1 && entry.Value.exp == 0) {
                                GameUtil.CheckInFirstSummonHeroTeams(entry.Key);
                            }
                        });
                    }
                }
            }
        }
    }
    // ------------------------ 20170327 - 需求更改 end ---------------------//

    // 竞技场的上传
    private void SendArenaCombatOverRequest() {
        // Arena upload. The attacking form comes from the local teams and the defending form from
        // the opponent stored in the log. On success it sends the win or loss event, stores the
        // new arena record and leaves the battle, then logs an achievement event with the new
        // attack score. On failure the error alert can run this method again.
        CombatBridge.Instance().GetCombatReport(delegate (string combatReport) {
            // 获取战斗报告数据完成，开始进行战斗结果的上传，并先显示加载HUD
            HUDView.Show();
            _combatReport = combatReport;
            CombatForm form = LocalTeams.GetLocalTeams().GetCombatActorHeroForm();
            CombatForm tform = _log.arenaActor.team.GetCombatActorHeroForm();
            GameService.ArenaDuel(_log.arenaActor.actor.id, form, tform, combatReport, delegate (ServiceResponse response) {
                // 上传战斗报告结束，移除HUD
                HUDView.Remove();
                // 检查返回过来的是上传成功了还是失败了
                if (GameUtil.CheckResponse(response)) {
                    Result<ArenaDuelCombatResult> result = (Result<ArenaDuelCombatResult>)response.message;
                    // 胜利
                    if (result.result.status == (int)SiteCombatStatus.Success) {
                        // DDNA event - 竞技场战斗胜利事件
                        Game.DDNAManager.SendGameFlow("end_arena_combat", string.Empty, "win", string.Empty, string.Empty);
                    }
                    // 非胜利
                    else {
                        // DDNA event - 竞技场战斗失败事件
                        Game.DDNAManager.SendGameFlow("end_arena_combat", string.Empty, "lose", string.Empty, string.Empty);
                    }
                    // 设置竞技场积分
                    LocalArena.Initialize(result.result.dashboard.record, false);
                    BackToChapterView(result.result, result.changes);
                    // 发送战斗完成的小成就
                    int score = result.result.dashboard.record.currentAttackScore;
                    string eventToken = (result.result.status == (int)SiteCombatStatus.Success) ? "Arena_Win" : "Arena_Defeated";
                    FBUtils.LogUnlockedAchievementEvent(Game.ViewModelManager.arenaViewModel.GetCurrentSeasonTier(), eventToken, score.ToString());
                }
                else {
                    OnSendReportError(SendArenaCombatOverRequest);
                }
            });
        });
    }

    /// <summary>
    /// The blue button runs callback, which is the upload method that failed, so the retry starts
    /// over from fetching the report. The red button closes the battle, unloads its resources and
    /// logs out.
    /// </summary>
    private void OnSendReportError(System.Action callback) {
        AlertView alert = Game.ViewManager.ShowView<AlertView>();
        alert.SetContent(Game.LOC_TEXT("BATTLE_TEXT_17")).SetBlueLabel(Game.LOC_TEXT("BATTLE_TEXT_18")).SetRedLabel(Game.LOC_TEXT("BATTLE_TEXT_19")).SetRedBtnHandler(delegate () {
            Game.ViewManager.CloseView<BattleMapView>();
            Game.ViewManager.UnloadBattleResources();
            Game.sdk.Logout(LoginAsync.LogoutOver);
        }).SetBlueBtnHandler(callback);
    }

    /// <summary>
    /// Closes the map, unloads battle resources and opens the screen that fits the site type. The
    /// story site types cast result to SiteCombatResult. Every branch except chain challenge then
    /// sets _battleEnd, deletes the saved record and cleans up. The chain branch only cleans up,
    /// because its record has already been handled by ChainCombatOver.
    /// </summary>
    private void BackToChapterView(object result, ActorChanges changes = null, List<string> tips = null, bool showGuideScore = false, GameFunction gf = null) {
        Game.ViewManager.CloseView<BattleMapView>();
        Game.ViewManager.UnloadBattleResources();
        // 战斗的奖励情况
        List<Acquisition> acquisitions = null;
        if (changes != null)
            acquisitions = changes.acquisitions;
        // 大章的类型要求类型
        switch (_site.siteType) {
            // 普通关卡, 困难关卡, 副本关卡, 外传
            case (int)HomeItemType.Normal:
            case (int)HomeItemType.Hard:
            case (int)HomeItemType.Tale: 
            case (int)HomeItemType.ExtraNormal:
            case (int)HomeItemType.ExtraHard:
            case (int)HomeItemType.ExtraTale:
                AutoFormation(changes); // 战斗胜利的处理方式
                // Heroes gained in the fight are placed into formations before the reward, tips,
                // unlock message and review prompt are stored on _storyVo for the story view.
                _storyVo.InitializeCombatAcquisition((SiteCombatResult)result);
                _storyVo.SetStoryShowTips(tips);
                if (gf != null)
                    _storyVo.SetStoryShowUnlockMessage(gf);
                _storyVo.SetShowGuideScore(showGuideScore);
                Game.ViewManager.OpenStoryView(_storyVo);
            break;
            // 试炼塔
            case (int)HomeItemType.TrainingTower:
                if (acquisitions != null)
                    _storyVo.InitializeCombatAcquisition(acquisitions);
                Game.ViewManager.OpenTrainingTowerView(_storyVo);
                break;
            // 竞技场
            case (int)HomeItemType.Arena:
                GameData.actor.Notify("BATTLE_END", result);
                break;
            // 英雄之门 & 每日挑战
            case (int)HomeItemType.AwakeAndEquip:
            case (int)HomeItemType.DailyChallenge:
                StoryVO storyVo = _storyVo.InitializeCombatAcquisition((SiteCombatResult)result);
                Game.ViewManager.OpenSpecialHeroView(storyVo);
                break;
            // 引导副本
            case (int)HomeItemType.Guide:
                bool executed = false;
                // The guide system reports through executed whether it handled the combat_end
                // event, and story view 1, 1, 1 is opened only in that case.
                superFunction.SuperFunction.Instance.DispatchEvent<bool>(Guide.EventGo, "combat_end", ref executed);
                if (executed)
                {
                    StoryVO vo = StoryVO.Initialize(1, 1, 1);
                    Game.ViewManager.OpenStoryView(vo);
                }
                break;
            // 连战挑战战斗
            case (int)HomeItemType.ChainChallenge:
                Game.ViewManager.CloseView<ChainCombatBGView>();
                int chainId = _chainData.chainChapterVO.chainId;
                Game.ViewManager.OpenChainChallengeChapterView(chainId);
                Cleanup();
                return;
            default:
                Log.Debug("combat over: no view need to be open!");
            break;
        }
        _battleEnd = true;
        CleanCombatReport();
        Cleanup();
    }

    /// <summary>
    /// Decodes the report and copies the attacking team's final role statuses into a new list. It
    /// returns null, not an empty list, when that team is empty.
    /// </summary>
    private List<CombatRoleFinalStatus> FilterAttackRoleFinalStatus(string combatReport) {
        CombatReport report = JSON.Decode<CombatReport>(combatReport);
        List<CombatRoleFinalStatus> roleFinalStatus = null;
        if (!Utils.IsEmpty(report.combatStatus.attackTeam)) {
            roleFinalStatus = new List<CombatRoleFinalStatus>();
            List<CombatRoleFinalStatus> attackStatus = report.combatStatus.attackTeam;
            for (int i = 0; i < attackStatus.Count; i++) {
                roleFinalStatus.Add(attackStatus[i]);
            }
        }
        return roleFinalStatus;
    }

    /// <summary>
    /// Same as FilterAttackRoleFinalStatus but for the defending team; null when that team is
    /// empty.
    /// </summary>
    private List<CombatRoleFinalStatus> FilterdefenseRoleFinalStatus(string combatReport) {
        CombatReport report = JSON.Decode<CombatReport>(combatReport);
        List<CombatRoleFinalStatus> roleFinalStatus = null;
        if (!Utils.IsEmpty(report.combatStatus.defenseTeam)) {
            roleFinalStatus = new List<CombatRoleFinalStatus>();
            List<CombatRoleFinalStatus> attackStatus = report.combatStatus.defenseTeam;
            for (int i = 0; i < attackStatus.Count; i++) {
                roleFinalStatus.Add(attackStatus[i]);
            }
        }
        return roleFinalStatus;
    }

    /// <summary>
    /// Ends one chain fight. It marks the chain step as ended and the server reply as not yet
    /// received, puts the report into the log and stores both before uploading. A restart in
    /// between therefore sees an ended step without a reply and sends the result again.
    /// </summary>
    private void ChainChallengeSiteCombatOver() {
        Game.ViewManager.ShowView<ChainCombatBGView>();
        HUDView.Show();

        CombatBridge.Instance().GetCombatReport(delegate (string combatReport) {
            _combatReport = combatReport;
            Log.Debug("received chain combatReport");
            _chainData.chainSiteCombatEnd = true;
            // .... local log data
            _log.receivedFinishSiteResponse = false;
            _log.UpdateReport(combatReport);
            UpdateChainLoaclData();
            SendFinishChainCombat();
        });
    }

    // ......... send to backend 重试机制
    private void SendFinishChainCombat() {
        // Uploads the chain fight. Once a reply passes the check, receivedFinishSiteResponse is
        // stored as true so that a restart will not send again. A Finished chain shows the final
        // rewards and leaves. An Opened chain looks up the current chain step: success goes on to
        // the next fight, and failure opens the team change view. Any failed reply runs
        // ChainChallengeSiteCombatOver again, which fetches the report anew.
        GameService.FinishChainCombat(_log.combatId, _combatReport, _cost1, _cost2, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response)) {
                var result = response.message as Result<ChainBattleCombatResult>;
                ChainBattleCombatResult sResult = result.result;
                // ... 已收到完成响应，不用重试发送战斗结果
                _log.receivedFinishSiteResponse = true;
                UpdateChainLoaclData();
                // ... 连战状态完成或者连战状态可继续但是挑战使用完 - 退出连战
                if (sResult.chainBattleChapter.status == (int)ChainChallengeStatus.Finished) {
                    int chainId = sResult.chainBattleChapter.chapterId;
                    // _combatResult comes from the combat-over action of this fight, so a finished
                    // chain counts as a win only when that fight's status was 1.
                    if (_combatResult == 1) {
                        Log.Debug("连战胜利，退出连战");
                        Game.DDNAManager.SendGameFlow("end_chain_combat", string.Empty, chainId.ToString(), "win", string.Empty);
                    }
                    else {
                        Log.Debug("挑战次数使用完，退出连战");
                        Game.DDNAManager.SendGameFlow("end_chain_combat", string.Empty, chainId.ToString(), "lose", string.Empty);
                    }
                    ChainCombatOver(result.changes.acquisitions);
                }
                // .... 获得结算界面状态， 挑战成功，挑战失败
                else {
                    ActorChainBattleSite chainSite;
                    if (sResult.chainBattleChapter.status == (int)ChainChallengeStatus.Opened && sResult.chainBattleChapter.sites.TryGetValue(_chainData.chainSn, out chainSite)) {
                        Log.Debug("ActorChainBattleSite>>>>>>>>>>>>>", JSON.Encode(chainSite));
                        // ... 挑战成功，直接开始下一场战斗
                        if (chainSite.status == (int)ForChainSiteStatus.Succ) {
                            // DDNA event - 完成连战小怪
                            Log.Debug("使用该队伍继续下一场连战");
                            Game.DDNAManager.SendGameFlow("end_site_combat", string.Empty, _site.id.ToString(), "win", string.Empty);
                            ShowChainAward(result.changes.acquisitions);
                        }
                        // ... 挑战失败，打开切换队伍界面
                        else if (chainSite.status == (int)ForChainSiteStatus.Fail) {
                            // 主要是要更新已选队伍的武将列表
                            Log.Debug("打开切换连战队伍界面");
                            // The server's hero list for the chain is copied in before the team
                            // change view opens, so heroes already used can be told apart there.
                            _chainData.UpdateUsedActorHeroIds(sResult.chainBattleChapter.heroes);
                            // DDNA event - 连战小怪失败
                            Game.DDNAManager.SendGameFlow("end_site_combat", string.Empty, _site.id.ToString(), "lose", string.Empty);
                            OpenChainChallengeTeamView();
                        }
                    }
                }
            }
            else {
                OnSendReportError(ChainChallengeSiteCombatOver);
            }
        });
    }

    // ...... 小怪连战奖励
    private void ShowChainAward(List<Acquisition> acquisitions) {
        _battleEnd = true;
        List<AwardVO> awardVos = new List<AwardVO>();
        if (!Utils.IsEmpty(acquisitions)) {
            acquisitions.ForEach(delegate (Acquisition acquisition) {
                awardVos.Add(AwardVO.Initialize(acquisition));
            });
        }

        GameUtil.ShowCombatAwards(awardVos, delegate () {
            GameUtil.ShowTaskTips(delegate () {
                // 显示完奖励开始下一战连战
                StartNexnChainSiteCombat();
            });
        });
    }

    // ...... 发送连战请求
    private void StartNexnChainSiteCombat() {
        // Carries the surviving attackers, with their final status, into the next site. chainSn is
        // 1-based: going from step 1 to step 2 reads siteDetailVOList[1]. The enemies are built
        // fresh from that site's data.
        List<CombatRoleFinalStatus> roleFinalStatus = FilterAttackRoleFinalStatus(_combatReport);
        _chainData.chainSn += 1;
        SiteDetailVO chainSite = _chainData.chainChapterVO.siteDetailVOList[_chainData.chainSn - 1];
        CombatForm form = CombatForm.TransformFromRoleFinalStatus(chainSite.siteId, roleFinalStatus);
        CombatEnemyForm enemyForm = CombatEnemyForm.TransFormEnemyFromCombatTeamMembers(chainSite.siteId);
        StartChainSiteCombat(chainSite.chapterId, chainSite.sn, form, enemyForm);
    }

    // ... 发送连战请求战斗
    private void StartChainSiteCombat(int chapterId, int siteSn, CombatForm form, CombatEnemyForm enemyForm) {
        // Asks the server to start the chain fight. On an ok reply it stores the new start result,
        // reloads combat resources and persists the chain data with the step no longer marked as
        // ended. Only then does it clean up, clear every view and start the fight. If the reply
        // fails its check, an alert lets the player try again with the same forms.
        HUDView.Show();

        GameService.StartSiteCombat(chapterId, siteSn, form, enemyForm, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true)) {
                if (response.ok) {
                    var result = response.message as Result<CombatStartResult>;
                    CombatStartResult startResult = result.result;
                    _chainData.UpdateCombatStartResult(startResult, true, false);
                    // ... 连战确认 -> 加载战斗资源 -> 进入战斗初始化
                    HUDView.Show();
                    Game.ViewManager.LoadCombatResources(() => {
                        _chainData.chainSiteCombatEnd = false;
                        // Must run before Cleanup, which nulls the _log this call writes through.
                        UpdateChainLoaclData();
                        Cleanup();
                        HUDView.Remove();
                        Game.ViewManager.RemoveAllView();
                        Game.ViewManager.Dispose();
                        InitializeChainChallengeCombat(_chainData);
                    });


                    // DDNA event - 开始连战小怪
                    int siteId = result.result.initData.initMap.siteId;
                    Game.DDNAManager.SendGameFlow("start_site_combat", string.Empty, siteId.ToString(), string.Empty, string.Empty);
                }
            }
            else {
                AlertView alert2 = Game.ViewManager.ShowView<AlertView>();
                alert2.SetContent(Game.LOC_TEXT("CONNECTION_ERROR_01")).SetBlueLabel(Game.LOC_TEXT("BTN_08")).SetRedLabel(Game.LOC_TEXT("BTN_02")).SetBlueBtnHandler(delegate () {
                    StartChainSiteCombat(chapterId, siteSn, form, enemyForm);
                });
            }
        });
    }

    // 连战挑战失败，打开切换连战队伍界面
    private void OpenChainChallengeTeamView() {
        Game.ViewManager.CloseView<BattleMapView>();
        Game.ViewManager.CloseView<ChainCombatBGView>();
        _battleEnd = true;
        _chainData.openChangeChainTeam = true;
        UpdateChainLoaclData(); // 更新下本地数据，如果此时app去掉, 那么得处理打开的情况
        Game.ViewManager.ShowView<ChainChallengeChangeTeamView>(_chainData);
    }

    // 重新切换队伍继续最后一站小怪战斗
    public void StartLastChainSiteCombat() {
        SiteDetailVO chainSite = _chainData.chainChapterVO.siteDetailVOList[_chainData.chainSn - 1];
        CombatForm form = CombatForm.TransformFromLocalChainTeam(_chainData.chainTeamSn);
        List<CombatRoleFinalStatus> roleFinalStatus = FilterdefenseRoleFinalStatus(_combatReport);
        // ... 需要转换为敌人战斗武将阵型
        CombatEnemyForm enemyForm = CombatEnemyForm.TransformFormFromRoleFinalStatus(chainSite.siteId, roleFinalStatus);
        HUDView.Show();
        GameService.StartSiteCombat(chainSite.chapterId, chainSite.sn, form, enemyForm, (ServiceResponse response) => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true)) {
                if (response.ok) {
                    var result = response.message as Result<CombatStartResult>;
                    CombatStartResult startResult = result.result;
                    _chainData.UpdateCombatStartResult(startResult, false, true);
                    // ... 连战确认 -> 加载战斗资源 -> 进入战斗初始化
                    HUDView.Show();
                    Game.ViewManager.LoadCombatResources(() => {
                        // This must run before Cleanup, which nulls _log. The stored record keeps
                        // the team view open until SetLog writes the new fight's record at
                        // PreStart, so a restart before then offers the team choice again.
                        UpdateChainLoaclData();
                        Cleanup();
                        HUDView.Remove();
                        Game.ViewManager.RemoveAllView();
                        Game.ViewManager.Dispose();
                        // ... 重置切换队伍打开状态
                        _chainData.openChangeChainTeam = false;
                        _chainData.chainSiteCombatEnd = false;
                        InitializeChainChallengeCombat(_chainData);
                    });


                    // DDNA event - 开始连战小怪
                    int siteId = result.result.initData.initMap.siteId;
                    Game.DDNAManager.SendGameFlow("start_site_combat", string.Empty, siteId.ToString(), string.Empty, string.Empty);
                }
            }
            else {
                AlertView alert2 = Game.ViewManager.ShowView<AlertView>();
                alert2.SetContent(Game.LOC_TEXT("CONNECTION_ERROR_01")).SetBlueLabel(Game.LOC_TEXT("BTN_08")).SetBlueBtnHandler(delegate () {
                    StartLastChainSiteCombat();
                });
            }
        });
    }

    // ......... 连战整个挑战退出时
    private void ChainCombatOver(List<Acquisition> acquisitions) {
        // Ends the whole chain run. The saved record is deleted first, so a restart during the
        // reward views does not resume the chain. After the awards and task tips,
        // BackToChapterView takes its chain branch, which ignores the null result.
        _battleEnd = true;
        CleanCombatReport();
        List<AwardVO> awardVos = new List<AwardVO>();
        if (!Utils.IsEmpty(acquisitions)) {
            acquisitions.ForEach(delegate (Acquisition acquisition) {
                awardVos.Add(AwardVO.Initialize(acquisition));
            });
        }

        GameUtil.ShowCombatAwards(awardVos, delegate () {
            GameUtil.ShowTaskTips(delegate () {
                BackToChapterView(null);
            });
        });
    }

    /// <summary>
    /// Waits by checking each frame until the view's GameObject is inactive, then runs callback
    /// once.
    /// </summary>
    private static IEnumerator OnReportViewClosed(Component view, System.Action callback) {
        yield return new WaitUntil(() => !view.gameObject.activeSelf);
        callback();
    }

    /// <summary>
    /// Same wait as OnReportViewClosed, used for dialogue views.
    /// </summary>
    private static IEnumerator OnDialogueViewClosed(Component view, System.Action callback) {
        yield return new WaitUntil(() => !view.gameObject.activeSelf);
        callback();
    }

    /// <summary>
    /// With at least one sage stone, the rebirth prompt opens. Without one, an alert names the
    /// missing item. The combat settings view is closed in both cases.
    /// </summary>
    public void Revive() {
        ArticleVO sageStone = ArticleVO.TransformArticle(ArticleId.SageStone);
        if (sageStone.amount > 0) {
            Game.ViewManager.ShowView<RebirthTipView>(sageStone);
            Game.ViewManager.CloseView<CombatSetView>();
        }
        else {
            Game.ViewManager.CloseView<CombatSetView>();
            AlertView tipView = Game.ViewManager.ShowView<AlertView>();
            tipView.SetContent(Game.LOC_TEXT("BATTLE_TEXT_20", sageStone.name)).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
        }
    }

    /// <summary>
    /// Plays the map's revive effects, then pays with a sage stone or, if that fails, with gold
    /// ingots. Whichever payment succeeds raises its own counter in the log. After a successful
    /// payment, a timer 0.5 seconds later asks the bridge to resurrect. The new-round action is
    /// removed from the returned step so the round does not restart, and Next plays the rest. If
    /// neither payment succeeds, only the effects are shown.
    /// </summary>
    public void PrepareReviveRole() {
        _imap.BeforeRevive();
        _imap.ShowReviveUIEffect();
        bool success = GameData.actor.ReduceArticleAmount(ArticleId.SageStone, -1);
        if (success) {
            _cost1++;
            _log.cost1 = _cost1;
        }
        else {
            success = GameData.actor.ReduceCurrency(ResourceType.GoldIngot, -1);
            if (success) {
                _cost2++;
                _log.cost2 = _cost2;
            }
        }

        if (success) {
            _timers.Add(Utils.SetTimeout(delegate () {
                CombatBridge.Instance().DoResurrectionJson((string stepvostr) => {
                    _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
                    _stepVo.RemoveAction(CombatConstant.COMBAT_ACTION_NEW_ROUND);
                    Next(false);
                });
            }, 0.5f));
        }
    }

    /// <summary>
    /// Stops every recorded coroutine and timer and drops the per-fight references. Anything still
    /// holding a bridge callback may run after this with _log, _site and _imap set to null.
    /// </summary>
    public void Cleanup() {
        _coroutines.ForEach(delegate (Coroutine coroutine) {
            Game.Mono.StopCoroutine(coroutine);
        });
        _coroutines.Clear();
        _timers.ForEach(Utils.ClearTimeout);
        _timers.Clear();
        _log = null;
        _operations = null;
        _imap = null;
        _stepVo = null;
        _site = null;
    }

    /// <summary>
    /// Called after the first step and after every executor change. It fetches the report so far,
    /// stores it in the log together with the chain position for chain sites, and writes the whole
    /// log to PlayerPrefs. During the guide nothing is saved.
    /// </summary>
    private void SaveCombatReport() {
        // 新手引导过程中不存储战斗过程到PlayerPrefs保护链
        if (GameData.GuideEnable)
            return;

        CombatBridge.Instance().GetCombatReport(delegate (string combatReport) {
            _combatReport = combatReport;
            Log.Debug("save combat_report : ", combatReport);
            _log.UpdateReport(combatReport);
            if (_site.siteType == (int)HomeItemType.ChainChallenge) {
                _log.UpdateLocalChainCombatData(_chainData.chainSn, _chainData.chainTeamSn, _chainData.usedActorHeroIDs, _chainData.chainSiteCombatEnd, _chainData.openChangeChainTeam);
            }
            PlayerPrefs.SetString(PREFS_KEY, JSON.Encode(_log));
        });
    }

    /// <summary>
    /// Writes the chain position and flags into the log and stores it. It then reads the stored
    /// record back and rebuilds chain data from it only to log the flags that were actually saved;
    /// the rebuilt object is not kept.
    /// </summary>
    private void UpdateChainLoaclData() {
        _log.UpdateLocalChainCombatData(_chainData.chainSn, _chainData.chainTeamSn, _chainData.usedActorHeroIDs, _chainData.chainSiteCombatEnd, _chainData.openChangeChainTeam);
        PlayerPrefs.SetString(PREFS_KEY, JSON.Encode(_log));

        string combatJsonStr = PlayerPrefs.GetString(PREFS_KEY);
        CombatLog localCombatLog = JSON.Decode<CombatLog>(combatJsonStr);
        CombatStartResult sResult = new CombatStartResult();
        sResult.combatId = localCombatLog.combatId;
        ChainChallengeCombatData locaChaindata = ChainChallengeCombatData.Initialize(localCombatLog.siteId, sResult, localCombatLog.chainSn, localCombatLog.chainTeamSn, localCombatLog.chainSiteCombatEnd, localCombatLog.openChangeChainTeam, localCombatLog.usedActorHeroIDs);
        Log.Debug(string.Format("ChainLocalData: End:{0} : receivedResponse:{1}, openChainTeam: {2}", locaChaindata.chainSiteCombatEnd, localCombatLog.receivedFinishSiteResponse, locaChaindata.openChangeChainTeam));
    }

    // 检查存储在本地的战斗记录
    public void CheckUnFinishedCombat(System.Action<bool> callback) {
        string str = PlayerPrefs.GetString(PREFS_KEY);
        if (string.IsNullOrEmpty(str)) {
            callback(false);
        }
        else {
            Game.ViewManager.ShowView<CheckView>();
            Game.ViewManager.CloseView<TapToStartView>();
            Game.ViewManager.UnloadLoadingView();
            AlertView alert = Game.ViewManager.ShowView<AlertView>();
            alert.SetContent(Game.LOC_TEXT("BATTLE_TEXT_16")).SetBlueLabel(Game.LOC_TEXT("BTN_43")).SetRedLabel(Game.LOC_TEXT("BTN_38")).SetBlueBtnHandler(delegate () {
                Game.ViewManager.LoadCombatResources(delegate () {
                    callback(true);
                    Game.ViewManager.RemoveAllView();
                    RestartUnFinishedCombat(str);
                });
            }).SetRedBtnHandler(delegate () {
                CleanCombatReport();
                callback(false);
                Game.ViewManager.CloseView<CheckView>();
            }).SetOnBackKeyHandler(true);
        }
    }

    /// <summary>
    /// Restores the log, the costs and the report from a saved record and rebuilds the site. For a
    /// chain whose step had already ended, it resumes from the stored flags instead of replaying:
    /// it opens the team view or the next fight if the server reply was received, and sends the
    /// result again otherwise. Every other case replays the recorded operations in the bridge.
    /// </summary>
    public void RestartUnFinishedCombat(string str, int count = -1) {
        _log = JSON.Decode<CombatLog>(str);
        _cost1 = _log.cost1;
        _cost2 = _log.cost2;
        _combatReport = _log.reportStr;
        CombatReport report = _log.combatReport;
        CombatInitData initData = report.initData;
        Site site = SetSite(_log.siteId);
        // 针对连战系统的中断逻辑
        CombatStartResult startResult;
        if (site.siteType == (int)HomeItemType.ChainChallenge) {
            startResult = new CombatStartResult();
            startResult.combatId = _log.combatId;
            startResult.initData = initData;
            // ... 初始化
            Log.Debug("restartChainCombatLog: ", _log.chainSiteCombatEnd, _log.receivedFinishSiteResponse, _log.openChangeChainTeam);
            _chainData = ChainChallengeCombatData.Initialize(_log.siteId, startResult, _log.chainSn, _log.chainTeamSn, _log.chainSiteCombatEnd, _log.openChangeChainTeam, _log.usedActorHeroIDs);
            Log.Debug("restartChainCombatLocalData:", _chainData.chainSiteCombatEnd, _log.receivedFinishSiteResponse, _chainData.openChangeChainTeam);
            if (_chainData.chainSiteCombatEnd) {
                // ... 等到上传响应结束， 等到收到服务器的响应， 服务器的情况有以下三种情况 -> 正确响应， 服务器错误。 挑战次数失效
                if (_log.receivedFinishSiteResponse) {
                    // ... 检查是否需要打开切换队伍界面
                    if (_chainData.openChangeChainTeam) {
                        Game.ViewManager.ShowView<ChainChallengeChangeTeamView>(_chainData);
                        return;
                    }
                    Game.ViewManager.ShowView<ChainCombatBGView>();
                    StartNexnChainSiteCombat();
                }
                // ... 否则重新发送
                else {
                    Game.ViewManager.ShowView<ChainCombatBGView>();
                    HUDView.Show();
                    SendFinishChainCombat();
                }
                return;
            }
        }

        _operations = report.GetOperationses();
        int total = _operations.Count;
        // count is how many recorded operations are replayed silently; a negative or too large
        // count means all of them. With 5 recorded and count 3, the first 3 go to the bridge and
        // the other 2 stay in _operations for DoOperation. With the default of -1, all 5 go and
        // _operations ends up empty.
        if (count < 0 || count > total)
            count = _operations.Count;

        Log.Debug("report.combatInitData ====>", report.combatInitData);
        Log.Debug("JSON.Encode(skipOperations)====>", JSON.Encode(_operations));
        List<UserOperation> skipOperations = _operations.GetRange(0, count);
        _operations.RemoveRange(0, count);
        _battleEnd = false;
        SetSiteHelps(site);
        SetImp(initData);
        // The swap button is hidden once any operation exists in the record, since the fight has
        // already moved past setup.
        if (total > 0)
            _imap.HideSwapBtn();
        BridgeRestart(report.combatInitData, JSON.Encode(skipOperations), delegate (string stepvostr) {
            _stepVo = JSON.Decode<CombatStepVO>(stepvostr);
            // restart时设置战斗队伍的方向
            CombatActionNextExecutorVO nextAction = (CombatActionNextExecutorVO)_stepVo.GetAction(CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR);
            if (nextAction != null)
                _imap.SetTeamType(nextAction.teamId);
            Next(false);
        });
    }

    /// <summary>
    /// Replays every recorded operation, adds a surrender and uploads the result report: as an
    /// arena duel using the attack form saved in the log, or as a finished site with the stored
    /// costs. The replies are not checked, and the record is deleted right after the requests are
    /// sent.
    /// </summary>
    public void GiveupUnFinisedCombat(string str) {
        _log = JSON.Decode<CombatLog>(str);
        CombatReport report = JSON.Decode<CombatReport>(_log.reportStr);
        _site = DataHelper.GetSite(_log.siteId);
        _operations = report.GetOperationses();
        BridgeRestart(report.combatInitData, JSON.Encode(_operations), delegate (string stepvostr) {
            CombatBridge.Instance().CreateSurrenderOperationJson((string step) => {
                CombatBridge.Instance().GetCombatReport(delegate (string combatReport) {
                    _combatReport = combatReport;
                    if (_site.siteType == (int)HomeItemType.Arena) {
                        CombatForm form = _log.atkForm;
                        CombatForm tform = _log.arenaActor.team.GetCombatActorHeroForm();
                        GameService.ArenaDuel(_log.arenaActor.actor.id, form, tform, combatReport, delegate (ServiceResponse response) {
                        });
                    }
                    else {
                        GameService.FinishSiteCombat(_log.combatId, combatReport, _log.cost1, _log.cost2, delegate (ServiceResponse response) {
                        });
                    }
                    CleanCombatReport();
                });
            });
        });
    }

    /// <summary>
    /// Starts a fresh bridge combat, lets it deduce the state from the init data and the
    /// operations, then asks for the step to reinitialise from; callback receives that step's JSON.
    /// </summary>
    public void BridgeRestart(string initDataStr, string operationsStr, System.Action<string> callback) {
        CombatBridge.Instance().NewCombatManager(delegate () {
            CombatBridge.Instance().DeduceCombatJson(initDataStr, operationsStr, () => {
                CombatBridge.Instance().GetReinitStepJson(true, callback);
            });
        });
    }

    /// <summary>
    /// Returns true when no recorded operations are left. Otherwise it sends the first one to the
    /// bridge, plays the resulting step through Next and returns false.
    /// </summary>
    public bool DoOperation() {
        if (_operations == null || _operations.Count <= 0)
            return true;
        UserOperation operation = _operations[0];
        _operations.RemoveAt(0);
        CombatBridge.Instance().DoExecuteUserOperationJson(operation, delegate (string stepvoStr) {
            _stepVo = JSON.Decode<CombatStepVO>(stepvoStr);
            Next(false);
        });
        return false;
    }

    // 上传战斗数据
    public void UploadCombatReport(int code, string error) {
        // Stores the error code and message on the current log and sends the whole log to the
        // server; _log must not have been cleared by Cleanup.
        _log.SetErrorMessage(code, error);
        GameService.SendBattleLog(JSON.Encode(_log));
    }

    /// <summary>
    /// Tears the fight down only once; a second call, or a call after the fight ended, does
    /// nothing.
    /// </summary>
    public void Logout() {
        if (_battleEnd)
            return;
        _battleEnd = true;
        Cleanup();
        Game.ViewManager.UnloadBattleResources();
    }

    /// <summary>
    /// Returns the saved record, or an empty string when none is stored.
    /// </summary>
    public string LoadLocalCombatReport() {
        string report = PlayerPrefs.GetString(PREFS_KEY);
        return report;
    }

    public void CleanCombatReport() {
        // Removes the saved record, so that CheckUnFinishedCombat finds nothing to resume.
        PlayerPrefs.DeleteKey(PREFS_KEY);
    }
}
