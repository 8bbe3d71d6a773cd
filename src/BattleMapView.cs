/*
 * Drives the on-screen side of a tile-based battle. On entry it builds the background layers,
 * tiles and role sprites from the CombatInitData it receives. It then plays each combat action
 * passed to its public IMap methods and ends each one by calling DoCombatAction, which asks
 * CombatManager for the next step. On the player's turn one event image takes pointer input: the
 * player can select a role, drag or click it over tiles whose type TileMap reports, preview
 * attacks through CombatManager queries, and commit a move or an attack. A second set of pointer
 * handlers replaces the first while the player swaps role positions. Shared fields (_attacker,
 * _defender, _origin, _selectedPath, _operable) link all handlers, and _operable is cleared while
 * many animations and requests run so that input is ignored until they finish.
 */
using DG.Tweening;
using JetBrains.Annotations;
using SRF;
using superFunction;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Implements IMap so that combat actions can be routed here; Init marks it as a full-screen modal
/// window.
/// </summary>
public class BattleMapView : BaseView, IMap {
    public const string UI_RES_NAME = "BattleMapPanel";

    private GameObject _roleMap;
    private GameObject _loadingGroup;
    private RectTransform _rt;
    /// <summary>
    /// Maps each team id from the init data to COMBAT_TEAM_TYPE_ATTACK or COMBAT_TEAM_TYPE_DEFENSE.
    /// OnEnter fills it and SetTeamType and NextExecutor read it; an id that was never registered
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<int, int> _teams = new Dictionary<int, int>();

    private TileMap _tileMap;
    private PathMap _pathMap;
    private PositionMap _positionMap;
    private GameObject _effectMap;
    private GameObject _tipMap;
    private TipBox _tipBox;
    private GameObject _tipItem;
    private BattleHeadInfoGroup _headInfo;
    private GameObject _btnBar;
    private GameObject _controlGroup;

    private DangerRange _dangeRangeMap;

    private Button _setBtn;//设置按钮
    private Button _autoAttackBtn;//自动战斗
    private Button _endRoundBtn;//结束回合按钮
    private Button _showDangerRangeBtn;//显示危险范围
    private Button _swapBtn;//调整按钮
    private Button _endSwapBtn;//调整完按钮
    private Button _restrainBtn;//克制按钮
    private Button _cancelBtn;

    private ISceneMap _iSceneMap;
    private MapAnimationLayer _belowLayer;
    private MapAnimationLayer _weatherLayer;
    private MapAnimationLayer _floatLayer;

    private Canvas _canvas;
    private Image _eventImg;
    private Image _maskMapImg;

    private SkillProcessor _skillProcessor;
    /// <summary>
    /// Live sprites keyed by role id. Sprites made by InitializeBarrier's callback are not stored
    /// here. SyncRole removes any role missing from a sync, and ReviveRole adds the new sprite once
    /// it is created.
    /// </summary>
    private Dictionary<string, SpriteComponent> _roles;
    /// <summary>
    /// Tile where the selected role stood when it was selected. Paths are measured from it,
    /// cancelled moves return to it, and requests send (-1,-1) instead of a point equal to it.
    /// </summary>
    private Vector5 _origin;
    private Vector5 _downPoint;
    /// <summary>
    /// Candidate standing tiles for the selected role, most recent first. UpdateAttackPosition
    /// moves a tile to the front and CanAttack(attacker, targeter) scans the list in that order.
    /// </summary>
    private readonly List<Vector5> _attackposition = new List<Vector5>();
    /// <summary>
    /// Path last confirmed for the selected role by a movement query or a target check.
    /// RoleBackToDownPoint returns the role to its last tile, and OnAboveUnReachableTile redraws
    /// it.
    /// </summary>
    private List<Vector5> _selectedPath;
    private List<Vector5> _currentPath;
    /// <summary>
    /// Reset to -1 in OnEnter; NextExecutor compares it with the acting team's type to tell whether
    /// the acting team changed, and IsAttackerRound reads it.
    /// </summary>
    private int _teamType = -1;//-1反序 0 正序
    /// <summary>
    /// True while auto battle is on: the pointer handlers and the set button return early, and
    /// DoCombatAction asks the manager to proceed directly.
    /// </summary>
    private bool _auto;
    private int _round;
    /// <summary>
    /// Coroutines started on Game.Mono for this view; Stop stops and clears every one of them.
    /// </summary>
    protected readonly List<Coroutine> _coroutines = new List<Coroutine>();

    /// <summary>
    /// Gate for player input. NextExecutor sets it from DoOperation or during a swap, and RoleMove
    /// and the swap drag set it when their tweens end. DoCombatAction, RoleMove's start and
    /// committed drags clear it.
    /// </summary>
    private bool _operable;
    /// <summary>
    /// Tile under the pointer for the current gesture; the drag handlers compare the new tile with
    /// it and skip tile work until the pointer enters another tile.
    /// </summary>
    private Vector5 _tp;
    /// <summary>
    /// Handle from Utils.SetInterval for the once-a-second buff tip refresh; Stop passes it to
    /// Utils.ClearInterval.
    /// </summary>
    private long _intervalTime;

    // 场上的角色vo
    public Dictionary<string, RoleVO> _roleVos;
    // 场上的障碍物VO
    public Dictionary<string, RoleVO> _blockVos;
    /// <summary>
    /// Time of the previous click; OnRoleMapClick treats a click within 300 ms of it as a double
    /// click and then resets it to 0.
    /// </summary>
    private long _milliseconds;
    private AttackResultVO _roleAttackResultVo;

    /// <summary>
    /// Role found under the pointer when it was pressed; the drag, long-click and swap handlers act
    /// on it.
    /// </summary>
    private SpriteComponent _role;
    /// <summary>
    /// During input, the role the player selected. During playback, the acting role set by Attack.
    /// </summary>
    private SpriteComponent _attacker;
    /// <summary>
    /// The target that is previewed during input, or the role that is attacked during playback.
    /// </summary>
    private SpriteComponent _defender;
    /// <summary>
    /// Set by OpenCombatScene and cleared by CloseCombatScene; Attack plays the battleground scene
    /// only while it is set.
    /// </summary>
    private bool _openCombatSceneEnable;
    /// <summary>
    /// Effects that skill processors hand back to play later; DoSkillEndProcessor passes them to a
    /// SkillEndProcessor when the list is non-empty.
    /// </summary>
    private List<CombatDelayEffectDataVO> _delayActionEffects;
    /// <summary>
    /// True between the swap button and the end-swap button; NextExecutor then only refreshes
    /// ranges and turns input back on.
    /// </summary>
    private bool _swaping;

    /// <summary>
    /// OnRoleMapEndDrag ignores a drag end unless both flags are set, and the click handlers skip a
    /// click that follows a real drag. OnRoleMapDown and OnRoleMapSwapDown clear both flags.
    /// </summary>
    private bool _isBeginDrag;
    private bool _isOnDrag;

    /// <summary>
    /// True while the BattlegroundView exists and is active; Move, SyncRole, OpenBattleScene and
    /// the close animation change their behaviour while it is open.
    /// </summary>
    private bool battlegroundIsOpend => battlegroundView != null && battlegroundView.gameObject.activeSelf;
    private static BattlegroundView battlegroundView => Game.ViewManager.GetView<BattlegroundView>();
    private bool _battleDataLoaded;
    /// <summary>
    /// Carried from one attack to the next: the handle processor reports it when it finishes, and
    /// OpenBattleScene skips the opening fade while it is set. NextExecutor resets it when a new
    /// executor acts outside a swap.
    /// </summary>
    private bool _isQuickClosed = false;
    /// <summary>
    /// Set once every sprite in _roleVos has finished its asynchronous creation;
    /// WaitRolesCreateCompleted waits for it.
    /// </summary>
    private bool _roleCreateCompleted;
    /// <summary>
    /// Player preference read by CheckCombatAnimationIsClosed. While it is true, attacks skip the
    /// battleground scene and ShowAttackPrediction skips its preview.
    /// </summary>
    private bool _combatAnimationClosed;
    /// <summary>
    /// Remembers the last value passed to ShowAutoButton, so that ending a swap shows the auto
    /// button again only when it was allowed.
    /// </summary>
    private bool _showAutoButton;

    private bool IsAttackerRound => _teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
    private CombatMapVO _mapvo;
    private BattleMapViewModel _viewModel;

    /// <summary>
    /// Runs once to look up components by index in InitComponent and to fetch the shared view
    /// model.
    /// </summary>
    public override void Init() {
        base.Init();

        _viewModel = Game.ViewModelManager.battleMapViewModel;
        InitComponent();
        
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    /// <summary>
    /// Throws KeyNotFoundException if teamId was not registered in OnEnter.
    /// </summary>
    public void SetTeamType(int teamId) {
        _teamType = _teams[teamId];
    }

    /// <summary>
    /// The back key is ignored during the guide. Otherwise any open CombatSetView is closed and a
    /// confirm alert is shown whose blue button surrenders through CombatManager.
    /// </summary>
    public override void OnBackKeyHandler() {
        if (GameData.GuideEnable) {
            return;
        }

        Game.ViewManager.CloseView<CombatSetView>();

        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetTile(Game.LOC_TEXT_N("BATTLE_TEXT_05"));
        alertView.SetContent(Game.LOC_TEXT_N("BATTLE_TEXT_06"));
        alertView.SetBlueLabel(Game.LOC_TEXT_N("BTN_03"));
        alertView.SetRedLabel(Game.LOC_TEXT_N("BTN_04"));
        alertView.SetBlueBtnHandler(() => CombatManager.GetInstance().Surrender());
    }

    /// <summary>
    /// Expects data to be a CombatInitData, and the cast throws otherwise. The loading overlay
    /// stays up until WaitRolesCreateCompleted hides it, after CombatStart.
    /// </summary>
    public override void OnEnter() {
        base.OnEnter();

        SetLoadingViewActive(true);

        var initData = (CombatInitData) data;

        // Round and team state from an earlier entry are reset here; the animation preference is
        // read again because it can change between battles.
        _teamType = -1;
        _round = 0;
        CheckCombatAnimationIsClosed();

        _roles = new Dictionary<string, SpriteComponent>();

        CreateTipBox();

        _mapvo = _viewModel.GetMapVO(initData.initMap);

        // A team id from an earlier battle stays in _teams unless the same id comes back, in which
        // case it is overwritten.
        _teams[initData.initTeamAttack.id] = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
        _teams[initData.initTeamDefense.id] = CombatConstant.COMBAT_TEAM_TYPE_DEFENSE;
        _roleVos = _viewModel.InitRoleVOS(initData.initTeamAttack, initData.initTeamDefense, initData.initMap.blocks);//初始化角色vo
        _blockVos = _viewModel.InitIndestructibleRoleVOS(initData.initMap.blocks);//初始化障碍物vo

        // InitializeMap gives PositionMap the role VOs first. The barrier and role sprites are
        // then created asynchronously and finish in any order.
        InitializeMap();
        InitializeBarrier();
        InitializeRoles();
        // Refreshes every tracked role's buff tips once a second until Stop clears the interval.
        _intervalTime = Utils.SetInterval(UpdateRolesBuff, 1f);

        // During the guide the manual-control buttons stay hidden.
        _swapBtn.gameObject.SetActive(!GameData.GuideEnable);
        _endRoundBtn.gameObject.SetActive(!GameData.GuideEnable);
        _showDangerRangeBtn.gameObject.SetActive(!GameData.GuideEnable);
        _autoAttackBtn.gameObject.SetActive(!GameData.GuideEnable);
    }

    /// <summary>
    /// Sets the background layers, then the position map and the tiles. The position map and tile
    /// map both receive the attacker base.
    /// </summary>
    private void InitializeMap() {
        UpdateBattleBackground(_mapvo.mapSource);
        _positionMap.Initialize(_mapvo.attackerBase, _roleVos);
        _tileMap.SetAttackerBase(_mapvo.attackerBase);
        _tileMap.CreateTiles(_mapvo.width, _mapvo.height);
    }

    public void SetLoadingViewActive(bool active) {
        _loadingGroup.gameObject.SetActive(active);
    }

    /// <summary>
    /// source is a ';'-separated list: below layer, main background, then an optional weather layer
    /// and float layer. For example "a;b" sets below a and background b and passes empty strings
    /// for weather and float. A single entry throws FormatException.
    /// </summary>
    private void UpdateBattleBackground(string source) {
        string[] sourceArray = FieldTransform.StringArrayTransform(source, ';');
        if (sourceArray.Length < 2) {
            throw new FormatException("Map resource format error: " + source);
        }

        string belowLayerSource = sourceArray[0];
        string mainBackgroundSource = sourceArray[1];
        string weatherLayerSource = sourceArray.Length <= 2 ? string.Empty : sourceArray[2];
        string floatLayerSource = sourceArray.Length <= 3 ? string.Empty : sourceArray[3];

        _belowLayer.SetAnimationPrefab(belowLayerSource);
        _iSceneMap.UpdateBackground(mainBackgroundSource);
        _weatherLayer.SetAnimationPrefab(weatherLayerSource);
        _floatLayer.SetAnimationPrefab(floatLayerSource);
    }

    /// <summary>
    /// Counts creations as they complete and sets the flag when the count equals the number of VOs.
    /// With zero VOs no callback runs and the flag stays false.
    /// </summary>
    public void InitializeRoles() {
        _roleCreateCompleted = false;
        var roleVoCount = _roleVos.Count;
        var createdCount = 0;
        foreach (RoleVO roleVo in _roleVos.Values) {
            CreateRole(roleVo, role => {
                // Each role enters _roles only when its creation finishes, so FindRole returns
                // null for a role that is still loading.
                _roles[role.id] = role;
                createdCount++;
                if (createdCount == roleVoCount) {
                    _roleCreateCompleted = true;
                }
            });
        }
    }

    // 障碍物
    public void InitializeBarrier() {
        foreach (RoleVO roleVo in _blockVos.Values) {
            CreateRole(roleVo, role => { });
        }
    }

    private void UpdateRolesBuff() {
        foreach (var item in _roles) {
            item.Value.ChangeBuffTips();
        }
    }

    /// <summary>
    /// Converts the current pointer position into tile coordinates through the role map's local
    /// space.
    /// </summary>
    private Vector5 ScreenPointToTilePoint() {
        return CombatUtils.LocalPointToTilePoint(MouseScreenPointToLocalPoint);
    }

    /// <summary>
    /// Signals the guide, then puts off the first DoCombatAction until all role sprites exist. The
    /// coroutine is tracked so that Stop can cancel it.
    /// </summary>
    public void CombatStart(CombatActionCombatStartVO action) {
        SuperFunction.Instance.DispatchEvent<int>(Guide.EventGo, "combat_start", 0);
        _coroutines.Add(Game.Mono.StartCoroutine(WaitRolesCreateCompleted()));
    }

    /// <summary>
    /// WaitUntil checks the flag once per frame. After that the next action is requested, the
    /// loading overlay is hidden and the view-shown event is broadcast.
    /// </summary>
    private IEnumerator WaitRolesCreateCompleted() {
        yield return new WaitUntil(() => _roleCreateCompleted);
        DoCombatAction();
        SetLoadingViewActive(false);
        Game.EventDispatcher.DispatchEvent("EVENT_COMBAT_VIEW_SHOW");
    }

    /// <summary>
    /// Requires the role's sprite to be in _roles already; FindRole returns null for an unknown id.
    /// </summary>
    public void JoinRole(CombatActionRoleJoinVO action) {
        RoleVO vo = _roleVos[action.role.id];
        vo.Sync(action.role);
        SpriteComponent role = FindRole(vo.id);
        role.Join(vo);
        DoCombatAction();
    }

    /// <summary>
    /// Plays the revive effect at the role's tile and creates a new sprite. The combat moves on
    /// only inside the creation callback, after the sprite is placed on the position map, joined
    /// and registered.
    /// </summary>
    public void ReviveRole(CombatActionRoleReviveVO action) {
        RoleVO vo = _roleVos[action.role.id];
        vo.Sync2(action.role);

        ShowReviveRoleEffect(vo.point);

        CreateRole(vo, role => {
            // 移动地图
            _positionMap.MoveTile(role.id, vo.point);

            // 加入
            role.Join(vo);
            _roles[vo.id] = role;
            // Plays skill_1 once and then loops skill_1_loop, the same pair
            // ShowOperationalTipTiles uses for roles that can still act.
            role.SetAnimation("skill_1", false);
            role.AddAnimation("skill_1_loop", true);
            DoCombatAction();
        });
    }

    /// <summary>
    /// Iterates a snapshot list, so removing entries from _roles inside the loop is allowed. A
    /// sprite whose id is missing from the status list is removed and hidden. Sync1 is used while
    /// the battleground is open and Sync2 otherwise.
    /// </summary>
    public void SyncRole(CombatActionSyncVO action) {
        List<CombatRoleStatusVO> roleVos = action.roleStatus;
        var count = _roles.Count;
        List<SpriteComponent> roleList = _roles.Values.ToList();
        for (var i = 0; i < count; i++) {
            SpriteComponent role = roleList[i];
            CombatRoleStatusVO item = roleVos.Find(item1 => item1.id == role.id);
            if (item == null) {
                _roles.Remove(role.id);
                role.gameObject.SetActive(false);
                continue;
            }

            RoleVO vo = _roleVos[item.id];
            vo.Sync(item);
            if (battlegroundIsOpend) {
                role.Sync1(vo);
            }
            else {
                role.Sync2(vo);
            }
        }
        // Depth is sorted again after positions change, and WaitRoleEffectEnd holds the next
        // action until role effects settle.
        UpdateRolesDeepLayer();
        WaitRoleEffectEnd();
    }

    /// <summary>
    /// Applies the cooldown statuses and moves on at once.
    /// </summary>
    public void SyncCD(CombatActionCDVO action) {
        SyncCombatActionCDVO(action);
        DoCombatAction();
    }

    /// <summary>
    /// Chains up to three views: the exp view, and on a level-up also the level-up effect and then
    /// the attribute change view. A tracked coroutine waits for each one until it is deactivated.
    /// OnSyncExpEnd runs after the last view and moves the combat on.
    /// </summary>
    public void SyncExp(CombatActionSyncExpVo actionVo) {
        RoleVO roleVO = _roleVos[actionVo.actorId];

        ExpUpView expUpView = Game.ViewManager.ShowView<ExpUpView>(new Tuple<CombatActionSyncExpVo, RoleVO>(actionVo, roleVO));
        _coroutines.Add(Game.Mono.StartCoroutine(OnExpUpViewClosed(expUpView, () => {
            if (actionVo.isUpLevel) {
                LevelUpEffectView levelUpEffectView = Game.ViewManager.ShowView<LevelUpEffectView>();
                _coroutines.Add(Game.Mono.StartCoroutine(OnLevelUpEffectViewClosed(levelUpEffectView, () => {
                    Log.Debug("关闭LevelUpEffectPanel,进入属性变化界面");
                    HeroAttributeValueChangedVO heroAttributeValueChangedVO =
                        HeroAttributeValueChangedVO.TransformCombatActionSyncExpVo(actionVo);
                    Tuple<FigureVO, HeroAttributeValueChangedVO, bool> tuple =
                        new Tuple<FigureVO, HeroAttributeValueChangedVO, bool>(roleVO,
                            heroAttributeValueChangedVO, true);
                    Log.Debug("打开属性变化界面");
                    HeroNewLevelUpedAttributeInfoView heroNewLevelUpedAttributeInfoView =
                        Game.ViewManager.ShowView<HeroNewLevelUpedAttributeInfoView>(tuple);
                    _coroutines.Add(Game.Mono.StartCoroutine(OnHeroAttributeInfoViewClosed(() => {
                        OnSyncExpEnd(actionVo);
                    })));
                })));
            }
            else {
                OnSyncExpEnd(actionVo);
            }
        })));
    }

    /// <summary>
    /// WaitUntil checks once per frame until the view's GameObject is inactive, then runs the
    /// callback.
    /// </summary>
    private IEnumerator OnExpUpViewClosed(Component view, Action callback) {
        yield return new WaitUntil(() => !view.gameObject.activeSelf);
        callback.Invoke();
    }

    private IEnumerator OnLevelUpEffectViewClosed(Component view, Action callback) {
        yield return new WaitUntil(() => !view.gameObject.activeSelf);
        callback.Invoke();
    }

    /// <summary>
    /// The view is looked up once, when the coroutine first runs; if it is null, the callback runs
    /// at the first check.
    /// </summary>
    private IEnumerator OnHeroAttributeInfoViewClosed(Action callback) {
        var view = Game.ViewManager.GetView<HeroNewLevelUpedAttributeInfoView>();
        yield return new WaitUntil(() => view == null || !view.gameObject.activeSelf);
        callback.Invoke();
    }


    /// <summary>
    /// Syncs the VO with the exp result, shows the SP gain and moves on. FindRole returns null if
    /// the actor has no sprite.
    /// </summary>
    private void OnSyncExpEnd(CombatActionSyncExpVo actionVo) {
        RoleVO roleVO = _roleVos[actionVo.actorId];
        SpriteComponent role = FindRole(actionVo.actorId);
        roleVO.Sync(actionVo);

        // Sp值增加效果
        ShowSpUpdateEffect(role, actionVo.sp);
        DoCombatAction();
    }

    /// <summary>
    /// With combat animation off the prediction is skipped and the combat moves on. Otherwise
    /// data[0] and data[1] are synced into their VOs and sprites (data needs at least two entries)
    /// and shown as DPS info before moving on.
    /// </summary>
    public void ShowAttackPrediction(CombatActionAttackResultVO vo) {
        if (_combatAnimationClosed) {
            DoCombatAction();
            return;
        }
        void SyncAttackResult(RoleAttackResultVO resultVo) {
            RoleVO roleVo = _roleVos[resultVo.id];
            SpriteComponent role = FindRole(resultVo.id);
            role.attackup = resultVo.attackUp;
            roleVo.Sync(resultVo);
        }
        SyncAttackResult(vo.data[0]);
        SyncAttackResult(vo.data[1]);
        _headInfo.ShowBattleDPSInfo(_roleVos[vo.data[0].id], _roleVos[vo.data[1].id], vo);
        DoCombatAction();
    }

    /// <summary>
    /// A null action does nothing. A status whose id has no sprite is skipped, so its RoleVO is not
    /// synced either.
    /// </summary>
    private void SyncCombatActionCDVO(CombatActionCDVO action ) {
        if (action == null) {
            return;
        }
        List<CombatRoleCDStatusVO> roleStatusVos = action.roleStatus;
        roleStatusVos.ForEach(statusVo => {
            SpriteComponent role = FindRole(statusVo.id);
            if (role != null) {
                RoleVO vo = _roleVos[statusVo.id];
                vo.Sync(statusVo);
                role.SyncCD(vo);
            }
        });
    }

    /// <summary>
    /// Checks every 0.1 s until SpriteComponent.STEP reaches 0, then cleans every tracked role and
    /// requests the next action.
    /// </summary>
    private void WaitRoleEffectEnd() {
        if (SpriteComponent.STEP == 0) {
            foreach (var role in _roles.Values) {
                role.Clean();
            }

            DoCombatAction();
        }
        else {
            Utils.SetTimeout(WaitRoleEffectEnd, 0.1f);
        }
    }

    /// <summary>
    /// Marks the actor as having acted; the _roles indexer throws if the actor has no sprite.
    /// </summary>
    public void DoDefense(CombatActionDefenseVO vo) {
        SpriteComponent role = _roles[vo.actorId];
        role.actionMode = true;

        DoCombatAction();
    }

    /// <summary>
    /// Clears the selection and refreshes the move ranges and the danger ranges. During a swap it
    /// only turns input back on. Otherwise every role is grayed if it has acted, set to stand and
    /// placed on the position map at its tile. On the enemy side or in auto the combat moves on at
    /// once. On the player side _roundIndex is raised for the guide and DoOperation decides whether
    /// input is allowed.
    /// </summary>
    public void NextExecutor(CombatActionNextExecutorVO action, bool guest) {
        Debug.Log("===========> NextExecutor  ===========");
        _attacker = null;
        _defender = null;
        _selectedPath = null;
        if (_swaping) {
            _attacker = null;
            _operable = true;
            UpdateRanges(action.roleReachable);
            _dangeRangeMap.RefresRange(action.roleReachable);
            return;
        }

        _isQuickClosed = false;
        UpdateRanges(action.roleReachable);
        _dangeRangeMap.RefresRange(action.roleReachable);

        Action<bool> updateRole = teamActionChanged => {
            foreach (SpriteComponent role in _roles.Values) {
                if (role.actionMode) {
                    role.Gray();
                    role.SetAnimation("stand", false);
                }
                else {
                    role.UnGray();
                    role.SetAnimation("stand");
                }

                _positionMap.MoveTile(role.id, role.tilePoint);
            }

            if (_auto || !IsAttackerRound) {
                DoCombatAction();
            }
            else {
                // NewRoundStart sets _roundIndex to -1, so the first player step of a round
                // reports 0 to the guide.
                _roundIndex++;
                SuperFunction.Instance.DispatchEvent<int>(Guide.EventGo, "CombatRoundStepEvent", _roundIndex);
                _operable = CombatManager.GetInstance().DoOperation();
                if (_operable) {
                    ShowOperationalTipTiles();
                }
            }
        };

        // The _teams indexer throws if the acting team id was never registered.
        if (_teamType != _teams[action.teamId]) {
            SetTeamType(action.teamId);
            updateRole(true);
        }
        else {
            updateRole(false);
        }
    }

    //显示 是本方的回合 第几回合 攻守动画
    public void NewRoundStart(CombatActionNewRoundVO action, string helpKey) {
        // Starts the round animation. In its callback the guide may hand back a tip view, which
        // waitGuideTipViewClosed waits on before the site help and the next action.
        _round = action.round;
        _roundIndex = -1;
        PlayRoundAnimation(action.round, CombatConstant.COMBAT_TEAM_TYPE_ATTACK, () => {
            // _guideTipView is passed by ref. If it is still null or inactive afterwards, the wait
            // ends at its first check.
            SuperFunction.Instance.DispatchEvent<BaseView, int>(Guide.EventGo, "CombatRoundEvent", ref _guideTipView, _round);

            Game.Mono.StartCoroutine(waitGuideTipViewClosed(() => {
                ShowSiteHelpView(helpKey, DoCombatAction);
            }));
        });
    }

    /// <summary>
    /// Clears _guideTipView after the wait so that the next round starts without an old view.
    /// </summary>
    private IEnumerator waitGuideTipViewClosed(Action callback) {
        yield return new WaitUntil(() => _guideTipView == null || !_guideTipView.gameObject.activeSelf);
        _guideTipView = null;
        callback.Invoke();
    }

    /// <summary>
    /// Unlike NewRoundStart, no guide event is sent and _roundIndex is left unchanged.
    /// </summary>
    public void DefenderRoundStart(CombatActionNewRoundVO action, string helpKey) {
        _round = action.round;
        PlayRoundAnimation(action.round, CombatConstant.COMBAT_TEAM_TYPE_DEFENSE, () => {
            ShowSiteHelpView(helpKey, DoCombatAction);
        });
    }

    /// <summary>
    /// With an empty or null key the callback runs at once; otherwise HelpTipsView receives the key
    /// and the callback together.
    /// </summary>
    private void ShowSiteHelpView(string helpKey, Action callback) {
        if (string.IsNullOrEmpty(helpKey)) {
            callback.Invoke();
            return;
        }

        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(helpKey, callback));
    }

    /// <summary>
    /// CombatRoundView receives the round, the team type and the callback as one tuple.
    /// </summary>
    private void PlayRoundAnimation(int round, int teamType, Action callback) {
        var data = new Tuple<int, int, Action>(round, teamType, callback);

        Game.ViewManager.ShowView<CombatRoundView>(data);
    }

    /// <summary>
    /// While the battleground is open the move is not animated. An empty path moves straight on.
    /// Only the last tile of the path is used: the role snaps there if it already stands on it, and
    /// otherwise tweens there over 0.2 s and moves on when the tween completes.
    /// </summary>
    public void Move(CombatActionMoveVO action) {
        if (battlegroundIsOpend) {
            DoCombatAction();
            return;
        }

        SpriteComponent role = FindRole(action.actorId);
        role.actionMode = true;
        role.SetAnimation("stand");

        List<Vector5> list = action.path;
        if (list.Count <= 0) {
            DoCombatAction();
            return;
        }

        if (role.tilePoint.EqualWith(list.Last())) {
            role.SetLocalPosition(list.Last());
            DoCombatAction();
        }
        else {
            role.Move(list.Last(), 0.2f).OnComplete(DoCombatAction);
        }
    }

    public void OpenCombatScene(CombatActionAttackSceneVO action) {
        _openCombatSceneEnable = true;
        DoCombatAction();
    }

    /// <summary>
    /// Clears leftover preview effects, then picks one of three routes. With no scene (missing
    /// defender, self-target, or scene not opened), a BarrierGroup target uses the auto processor
    /// and every other target uses the quick processor. With animation off the auto processor is
    /// used. Otherwise the battleground opens first and the handle processor runs inside it.
    /// </summary>
    public void Attack(CombatActionSkillVO firstSkillAction, CombatActionCDVO cdAction, CombatActionSkillVO secondSkillAction) {
        _effectMap.transform.DestroyChildren();

        _attacker = FindRole(firstSkillAction.actorId);
        _defender = FindRole(firstSkillAction.targetId);
        // A null defender fails the BarrierGroup test, so it takes the quick route.
        if (_defender == null || _attacker.id == _defender.id || !_openCombatSceneEnable) {
            if (_defender is BarrierGroup) {
                DoSkillAutoProcessor(_attacker, _defender, firstSkillAction, cdAction, secondSkillAction);
            }
            else {
                DoSkillQuickHandleProcessor(_attacker, _defender, firstSkillAction);
            }
            return;
        }
        if (_combatAnimationClosed) {
            DoSkillAutoProcessor(_attacker, _defender, firstSkillAction, cdAction, secondSkillAction);
            return;
        }
        OpenBattleScene(_attacker, _defender, () => {
            DoSkillHandleProcessor(_attacker, _defender, firstSkillAction, cdAction, secondSkillAction);
        });
    }

    /// <summary>
    /// Runs the full scene playback. When it finishes, the quick-close state is kept for the next
    /// attack, delayed effects are queued, cooldowns are synced and the combat moves on. The
    /// delayed effects play later, when CloseCombatScene runs DoSkillEndProcessor.
    /// </summary>
    private void DoSkillHandleProcessor(SpriteComponent attacter, SpriteComponent defender,
        CombatActionSkillVO firstSkillAction, CombatActionCDVO cdAction, CombatActionSkillVO secondSkillAction) {
        _skillProcessor = new SkillHandleProcessor(this, battlegroundView, attacter, defender, firstSkillAction, secondSkillAction, _isQuickClosed, (actionEffects, isQuickClosed) => {
            _skillProcessor = null;
            _isQuickClosed = isQuickClosed;
            AddDelayActionEffects(actionEffects);
            SyncCombatActionCDVO(cdAction);
            DoCombatAction();
        });
        _skillProcessor.Start();
    }

    /// <summary>
    /// When it finishes, delayed effects are queued, cooldowns synced and the role data items
    /// restored. The delayed effects play before DoCombatAction runs.
    /// </summary>
    private void DoSkillAutoProcessor(SpriteComponent attacter, SpriteComponent defender,
        CombatActionSkillVO firstSkillAction, CombatActionCDVO cdAction, CombatActionSkillVO secondSkillAction) {
        _skillProcessor = new SkillAutoProcessor(this, attacter, defender, firstSkillAction, secondSkillAction, (actionEffects) => {
            _skillProcessor = null;
            AddDelayActionEffects(actionEffects);
            SyncCombatActionCDVO(cdAction);
            OnAttackEnd();
            DoSkillEndProcessor(DoCombatAction);
        });
        _skillProcessor.Start();
    }

    /// <summary>
    /// A skill with no effects moves on at once without creating a processor.
    /// </summary>
    private void DoSkillQuickHandleProcessor(SpriteComponent attacker, SpriteComponent defender, CombatActionSkillVO action) {
        if (Utils.IsEmpty(action.effects)) {
            DoCombatAction();
        }
        else {
            _skillProcessor = new SkillQuickHandleProcessor(this, attacker, defender, action, (listCombatDelayEffectDataVOs, isQuickClosed) => {
                _skillProcessor = null;
                AddDelayActionEffects(listCombatDelayEffectDataVOs);
                OnAttackEnd();
                DoSkillEndProcessor(DoCombatAction);
            });
            _skillProcessor.Start();
        }
    }

    /// <summary>
    /// If quick-close is set, animation is off or the battleground is already open, the view gets
    /// the new pair of roles and the callback runs at once. Otherwise every role's data item is
    /// hidden, the other roles fade to 0 over 0.5 s, BattlegroundView opens with the callback, and
    /// the map mask is shown.
    /// </summary>
    private void OpenBattleScene(SpriteComponent attacker, SpriteComponent defender, Action callback) {
        if (_isQuickClosed || _combatAnimationClosed || battlegroundIsOpend) {
            battlegroundView.SetRoles(attacker, defender);
            callback.Invoke();
            return;
        }
        _isQuickClosed = false;
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
            SpriteComponent role = pair.Value;
            role.UpdateDataItemActive(false);
            if (role.id == attacker.id || role.id == defender.id) {
                continue;
            }
            // Each fade is inserted at time 0, so all of them start together.
            sequence.InsertCallback(0, () => role.FadeAnimation(0, 0.5f));
        }
        Tuple<string, SpriteComponent, SpriteComponent, Action, int> data =
            new Tuple<string, SpriteComponent, SpriteComponent, Action, int>(_mapvo.battlegroundSource, attacker,
                defender, callback, _teamType);
        //打开战斗界面
        BattlegroundView view = Game.ViewManager.ShowView<BattlegroundView>(data);
        // The cancel button moves into the battleground view; PlayCloseBattlegroundViewAnimation
        // moves it back to _controlGroup.
        _cancelBtn.transform.SetParent(view.transform);
        _maskMapImg.gameObject.SetActive(true);
    }

    /// <summary>
    /// A null list is ignored. The list is created on first use and entries from each attack are
    /// appended to it.
    /// </summary>
    private void AddDelayActionEffects(List<CombatDelayEffectDataVO> actionEffects) {
        if (actionEffects == null) {
            return;
        }
        if (_delayActionEffects == null) {
            _delayActionEffects = new List<CombatDelayEffectDataVO>();
        }
        _delayActionEffects.AddRange(actionEffects);
    }

    /// <summary>
    /// Clears the scene flag, closes the battleground, and then plays any delayed effects before
    /// moving on.
    /// </summary>
    public void CloseCombatScene(CombatActionAttackSceneVO action = null) {
        _openCombatSceneEnable = false;
        PlayCloseBattlegroundViewAnimation(() => {
            DoSkillEndProcessor(DoCombatAction);
        });
    }

    /// <summary>
    /// If the battleground is not open the callback runs at once. Otherwise each other living role
    /// fades back in over 0.3 s and its data item reappears when its fade ends. The battleground
    /// then closes and returns the two fighters, which are put back under _roleMap. Reads _attacker
    /// and _defender as Attack set them.
    /// </summary>
    private void PlayCloseBattlegroundViewAnimation(Action callback) {
        if (!battlegroundIsOpend) {
            callback.Invoke();
            return;
        }
        Sequence sequence = DOTween.Sequence().SetAutoKill(true);
        foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
            SpriteComponent role = pair.Value;
            if (role.id == _attacker.id || role.id == _defender.id || role.dead) {
                continue;
            }
            sequence.Insert(0, role.FadeAnimation(1f, 0.3f, () => { role.UpdateDataItemActive(true); }));
        }
        _cancelBtn.transform.SetParent(_controlGroup.transform);
        _maskMapImg.gameObject.SetActive(false);
        battlegroundView.CloseScene((role1, role2) => {
            role1.transform.SetParent(_roleMap.transform);
            role2.transform.SetParent(_roleMap.transform);
            Game.ViewManager.CloseView<BattlegroundView>();
            _headInfo.HideDPSInfoGroup();
            UpdateRole(role1);
            UpdateRole(role2);
            callback.Invoke();
        });
    }

    /// <summary>
    /// Plays delayed effects only when there are any; otherwise the callback runs at once.
    /// </summary>
    private void DoSkillEndProcessor(Action callback) {
        if (_delayActionEffects != null && _delayActionEffects.Count > 0) {
            _skillProcessor = new SkillEndProcessor(this, _delayActionEffects, () => {
                _skillProcessor = null;
                callback.Invoke();
            });
            _skillProcessor.Start();
        }
        else {
            callback.Invoke();
        }
    }

    /// <summary>
    /// Hides the DPS panel and shows the data items of the fighters that are still alive.
    /// </summary>
    private void OnAttackEnd() {
        _headInfo.HideDPSInfoGroup();
        UpdateRole(_attacker);
        UpdateRole(_defender);
    }

    /// <summary>
    /// Null is ignored; a dead role's data item is hidden.
    /// </summary>
    private void UpdateRole(SpriteComponent role) {
        if (role == null) {
            return;
        }
        role.UpdateDataItemActive(!role.dead);
    }

    public void CombatOver(CombatActionCombatOverVO action) {

    }

    public void Surrender() {
        DoCombatAction();
    }

    /// <summary>
    /// Every action handler ends here to ask for the next combat step; nothing happens after a
    /// logout. Input is turned off until NextExecutor or a finished move turns it back on. directly
    /// is true on defense turns and in auto.
    /// </summary>
    private void DoCombatAction() {
        if (TPSDK.IsLogout) {
            return;
        }
        _operable = false;
        bool directly = _teamType == CombatConstant.COMBAT_TEAM_TYPE_DEFENSE || _auto;
        CombatManager.GetInstance().Next(directly);
    }

    /// <summary>
    /// Barriers use the BarrierItem prefab with a BarrierGroup. Other roles use RoleItem for the
    /// attacking side and RoleItem2 otherwise, each with a RoleGroup. The callback fires from
    /// Create's completion, so it can run after this method returns.
    /// </summary>
    private void CreateRole(RoleVO vo, Action<SpriteComponent> callback) {
        SpriteComponent role;
        if (vo.isBarrier) {
            var roleItem = PrefabUtils.GetGameObject("BarrierItem");
            roleItem.transform.SetParent(_roleMap.transform, false);
            role = roleItem.AddComponent<BarrierGroup>();
            role.Initialize();
            role.Sync(vo);
            role.Create(vo, () => callback.Invoke(role));
        }
        else {
            string roleItemName = !vo.IsAttacker ? "RoleItem2" : "RoleItem";
            var roleItem = PrefabUtils.GetGameObject(roleItemName);
            roleItem.transform.SetParent(_roleMap.transform, false);
            role = roleItem.AddComponent<RoleGroup>();
            role.Initialize();
            role.Sync(vo);
            role.Create(vo, () => callback.Invoke(role));
        }
    }

    /// <summary>
    /// Returns the first tracked role standing on point, skipping the one with excludeId, or null
    /// when none stands there.
    /// </summary>
    private SpriteComponent FindRole(Vector5 point, string excludeId = "") {
        return (from item in _roles.Select(item => item.Value) where item.id != excludeId && item.tilePoint.EqualWith(point) select item).FirstOrDefault();
    }

    /// <summary>
    /// Returns null instead of throwing for an unknown id.
    /// </summary>
    public SpriteComponent FindRole(string id) {
        return !_roles.ContainsKey(id) ? null : _roles[id];
    }

    // 判断是否可以攻击 支援
    private void CanAttack(SpriteComponent attacker, SpriteComponent defender, Vector5 point, bool isTest, Action<AttackResultVO> callback) {
        CombatManager.GetInstance().TestAttackJson(attacker.id, point, defender.tilePoint, isTest, callback.Invoke);
    }

    /// <summary>
    /// A target on the attacking side gets the support tip and tile; any other target gets the
    /// attack tip.
    /// </summary>
    private void SelectAttackTarget(SpriteComponent target) {
        _defender = target;
        if (_defender.IsAttacker) {
            _tipBox.ShowSupportTip(_defender.tilePoint);
            _positionMap.ShowSupportTipTile(_defender.id, _defender.tilePoint);
        }
        else {
            _tipBox.ShowAttackTip(_defender.tilePoint);
            _positionMap.ShowAttackTipTile(_defender.id, _defender.tilePoint);
        }
    }

    // 显示战斗或支援预览信息
    private void ShowAttackTwoTargetInfo(SpriteComponent attacker, SpriteComponent attackTarget, Vector5 point, Vector5 origin) {
        Vector5 _point = !point.EqualWith(_origin) ? point : new Vector5(-1, -1);
        CombatManager.GetInstance().GetAttackInfo(_attacker.id, attackTarget.id, _point, attackTarget.tilePoint, true, resultVo => {
            if (resultVo == null) {
                return;
            }
            _headInfo.ShowPreDPSInfo(_roleVos[_attacker.id], _roleVos[attackTarget.id], resultVo);
            ShowMapPreAttackReachable(resultVo);
        });
    }

    //可攻击对象的预攻击范围
    private void ShowMapPreAttackReachable(AttackResultVO resultVo) {
        var reachable = resultVo.executor.ultReachable;
        reachable.ForEach(point => {
            PrefabUtils.GetGameObjectAsync("PreAttackItem", item => {
                RoleSkill roleSkill = DataHelper.GetRoleSkill(resultVo.executor.ultSkillId);
                var image = item.GetComponentInChildren<Image>();
                UIUtils.SetTSSprite(image, roleSkill.resource.icon2);
                item.transform.SetParent(_effectMap.transform, false);
                item.transform.localPosition = CombatUtils.TilePointToLocalPoint(point);
            });
        });
    }

    // 提交攻击
    private void ReadyAttack(Vector5 point) {
        HideSwapBtn();
        RoleMove(point, () => {
            ActiveRolesStandLoop();
            _attacker.actionMode = true;

            RemoveSelectedRoleRangeAndPath();
            HideTargeterTips();
            _attackposition.Clear();

            SendAttackRequest(point, _defender.tilePoint, DoCombatAction);
        });
    }

    /// <summary>
    /// Staying on the origin is sent as (-1,-1), matching the other requests.
    /// </summary>
    private void SendAttackRequest(Vector5 selecterpoint, Vector5 targeterpoint, Action callback) {
        Vector5 point = !selecterpoint.EqualWith(_origin) ? selecterpoint : new Vector5(-1, -1);
        CombatManager.GetInstance().GetAttackOperationJson(_attacker.id, point, targeterpoint, callback);
    }

    //让角色播放站立idle动画
    private void ActiveRolesStandLoop() {
        foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
            SpriteComponent role = pair.Value;
            if (role.actionMode) {
                continue;
            }

            role.SetAnimation("stand");
        }
    }

    // 重置攻击者 自己已经和格子范围选择不在同一个位置 退回原点
    private void RoleBackToDownPoint() {
        if (_selectedPath != null) {
            RoleMove(_selectedPath.Last());
            CancelAttackTarget();
        }
        else {
            RoleBackToOriginPoint();
        }
    }

    /// <summary>
    /// CancelAttackTarget runs at once, while CancelSelectedRole runs in the tween completion, so
    /// _attacker stays valid during the 0.2 s move back.
    /// </summary>
    private void RoleBackToOriginPoint(Action callback = null) {
        RemoveSelectedRoleRangeAndPath();
        Game.SoundManager.PlaySound("audio_battle_cancel");
        _positionMap.MoveTile(_attacker.id, _origin);
        RoleMove(_origin, () => {
            CancelSelectedRole();
            ShowOperationalTipTiles();
            callback?.Invoke();
        });
        CancelAttackTarget();
    }

    /// <summary>
    /// Requires _attacker. Input is off for the 0.2 s tween and back on when it completes, before
    /// the callback runs.
    /// </summary>
    private void RoleMove(Vector5 point, Action callback = null) {
        _operable = false;
        _attacker.Move(point, 0.2f).OnComplete(() => {
            _operable = true;
            callback?.Invoke();
        });
    }

    /// <summary>
    /// Does nothing when no role is selected; otherwise drops the selection, the path and the
    /// candidate tiles.
    /// </summary>
    private void CancelSelectedRole() {
        if (_attacker == null) {
            return;
        }
        _attacker = null;
        _selectedPath = null;
        _attackposition.Clear();
    }

    /// <summary>
    /// Does nothing without a selected role, because it needs the attacker's id to hide its
    /// position tile.
    /// </summary>
    private void RemoveSelectedRoleRangeAndPath() {
        if (_attacker == null) {
            return;
        }
        _tileMap.HideTiles();
        _pathMap.HidePathImages();
        _positionMap.HideTile(_attacker.id);
    }

    // 取消角色选择 清除数据
    private void CancelAttackTarget() {
        if (_defender == null) {
            return;
        }
        _headInfo.HidePreDPSInfoGroup();
        HideTargeterTips();
        _effectMap.transform.DestroyChildren();
        _defender = null;
    }
    /// <summary>
    /// Hides the target's position tile and the tip box; does nothing without a target.
    /// </summary>
    private void HideTargeterTips() {
        if (_defender == null) {
            return;
        }
        _positionMap.HideTile(_defender.id);
        _tipBox.Hide();
    }

    /// <summary>
    /// Created once per entry. OnExit destroys it and sets the field to null, so the next entry
    /// creates a new one.
    /// </summary>
    private void CreateTipBox() {
        if (_tipBox != null) {
            return;
        }
        _tipBox = Instantiate(_tipItem, _tipMap.transform, false).AddComponent<TipBox>();
        _tipBox.gameObject.SetActive(false);
        _tipBox.Initialize();
    }

    /// <summary>
    /// Clears the drag flags on every press, before the input check. With no selection, pressing a
    /// role shows its range and info, and pressing empty ground clears a range that is showing.
    /// </summary>
    private void OnRoleMapDown(GameObject go) {
        _isBeginDrag = _isOnDrag = false;

        if (_auto || !_operable) {
            return;
        }
        _tp = ScreenPointToTilePoint();

        bool b = true;
        // The guide can veto the pressed tile through the ref flag. The tile then becomes (-1,-1),
        // so no role matches it.
        SuperFunction.Instance.DispatchEvent<bool, int, int>(Guide.EventGo, "CheckCombatDownEvent", ref b, _tp.x, _tp.y);
        if (!b) {
            _tp = new Vector5(-1, -1);
        }

        _role = FindRole(_tp);
        if (_role != null) {
            if (_attacker != null) {
                int type = _tileMap.GetTileType(_attacker, _tp);
                if (type != TileConst.TILE_TARGET_POINT && type != TileConst.TILE_NULL) {
                    Log.Debug("");
                }
            }
            else {
                _tileMap.HideTiles();
                Game.SoundManager.PlaySound("ui_click");
                _tileMap.ShowRange(_role);

                ShowRoleInfoGroup(_role.id);
            }
        }
        else {
            if (_attacker == null && _tileMap.isSelectedRole) {
                _tileMap.HideTiles();
                Game.SoundManager.PlaySound("audio_battle_cancel");
            }
        }
    }

    /// <summary>
    /// Only an own role that has not acted can be dragged. If a different role is selected, that
    /// one tweens back to its origin and the dragged role becomes the selection.
    /// </summary>
    private void OnRoleMapBeginDrag(GameObject go, PointerEventData eventData) {
        if (_auto || !_operable) {
            return;
        }
        if (_role == null || !_role.IsAttacker || _role.actionMode) {
            return;
        }

        _isBeginDrag = true;
        Vector2 position = MouseScreenPointToLocalPoint;
        _tp = CombatUtils.LocalPointToTilePoint(position);

        SuperFunction.Instance.DispatchEvent<int>(Guide.EventGo, "CombatCloseTipViewEvent", _roundIndex);

        if (_attacker != null) {
            if (_attacker.id != _role.id && _role.IsAttacker && !_role.actionMode) {
                _attacker.Move(_origin, 0.2f);
                _selectedPath = null;
                _tileMap.HideTiles();
                _tileMap.ShowRange(_role);
                ShowSelectRole(_role, _tp);
            }
        }
        else {
            ShowSelectRole(_role, _tp);
        }
    }

    /// <summary>
    /// SelectingRole sets _origin, so UpdateAttackPosition(_origin) puts the starting tile into the
    /// candidate list first; the sprite then jumps to the pointer's tile.
    /// </summary>
    private void ShowSelectRole(SpriteComponent role, Vector5 point) {
        SelectingRole(role);
        _tileMap.ShowTargetTiles(role);
        UpdateAttackPosition(_origin);

        _attacker.SetLocalPosition(point);
    }

    /// <summary>
    /// The sprite follows the pointer on every drag event, but tile work runs only when the pointer
    /// enters another tile. The tile type for the selected role then decides the preview.
    /// </summary>
    private void OnRoleMapDrag(GameObject go, PointerEventData eventData) {
        if (_auto || !_operable || _role == null || _attacker == null) {
            return;
        }
        if (_role.id != _attacker.id || !_attacker.IsAttacker || _attacker.actionMode) {
            return;
        }

        _isOnDrag = true;
        Vector2 position = MouseScreenPointToLocalPoint;
        _attacker.SetLocalPosition(position);
        Vector5 point = CombatUtils.LocalPointToTilePoint(position);
        if (point.EqualWith(_tp)) {
            return;
        }
        _tp = point;
        int type = _tileMap.GetTileType(_attacker, _tp);
        switch (type) {
            // Puts the origin first among the candidates and draws the marker back at the last
            // confirmed path, or at the origin when there is none.
            case TileConst.TILE_ATTACK_MOVE:
                UpdateAttackPosition(_origin);
                Game.SoundManager.PlaySound("audio_battle_move");
                CancelAttackTarget();
                OnAboveUnReachableTile(_attacker, _origin, _selectedPath);
                ShowRoleInfoGroup(_attacker.id);
                break;
            case TileConst.TILE_NULL:
            case TileConst.TILE_TARGET_POINT:
                CancelAttackTarget();
                // 超出移动范围 角色位置不动 路线不显示
                OnAboveUnReachableTile(_attacker, _origin, _selectedPath);
                //角色不能移动到此点 默认显示选择的角色技能攻击范围
                ShowRoleInfoGroup(_attacker.id);
                break;
            // Shows the info of the role standing on the tile; FindRole must find one there, or
            // target.id throws.
            case TileConst.TILE_ATTACK:
            case TileConst.TILE_SUPPORT:
                CancelAttackTarget();
                OnAboveUnReachableTile(_attacker, _origin, _selectedPath);
                SpriteComponent target = FindRole(_tp, _attacker.id);
                ShowRoleInfoGroup(target.id);
                break;
            // Queries a path to the tile and records it as the newest candidate attack position.
            case TileConst.TILE_ATTACK_MOVE_ATTACKABLE:
                Game.SoundManager.PlaySound("audio_battle_move");
                CancelAttackTarget();
                OnAboveReachableTile(_attacker, _tp, _origin);
                ShowRoleInfoGroup(_attacker.id);
                UpdateAttackPosition(_tp);
                break;
            // Runs a target check that draws the path and the DPS preview when the reply allows
            // the attack or support.
            case TileConst.TILE_ATTACK_MOVE_ATTACKABLE_ATTACKABLE:
            case TileConst.TILE_SUPPORT_MOVE_SUPPORTABLE://支援
                CancelAttackTarget();
                _defender = FindRole(_tp, _attacker.id);
                CheckTargetOnDrag(_attacker, _defender, _origin, false);
                break;
            // The marker jumps straight to the tile and an empty path is drawn.
            case TileConst.TILE_SUPPORT_MOVE_ATTACKABLE_ATTACKABLE:
                CancelAttackTarget();
                _pathMap.UpdatePath(new List<Vector5>(), _origin);
                _positionMap.MoveTile(_attacker.id, _tp);
                break;
            default:
                Log.Debug("");
                break;
        }
    }

    /// <summary>
    /// Needs both drag flags. If the guide vetoes the drop, the tile is treated as TILE_NULL and
    /// the role goes back as if it had not moved.
    /// </summary>
    private void OnRoleMapEndDrag(GameObject go, PointerEventData eventData) {
        if (!_isBeginDrag || !_isOnDrag) {
            return;
        }

        _tp = ScreenPointToTilePoint();

        #region 引导判断，区域外面则没移动，显示tips和不移动完全一样的效果
        int intyep = _tileMap.GetTileType(_attacker, _tp);

        bool b = true;
        SuperFunction.Instance.DispatchEvent<bool, int, int>(Guide.EventGo, "CheckCombatUpEvent", ref b, _tp.x, _tp.y);
        if (!b) {
            _tp = new Vector5(-1, -1);
            SuperFunction.Instance.DispatchEvent<int>(Guide.EventGo, "CombatOpenTipViewEvent", _roundIndex);

            intyep = TileConst.TILE_NULL;
        }
        #endregion

        Log.Debug("鼠标在角色身上 type ===========> ", intyep);
        switch (intyep) {
            // Commits a move to the drop tile with input off; MoveRoleToPosition moves the combat
            // on when the request completes.
            case TileConst.TILE_ATTACK_MOVE_ATTACKABLE:
                _operable = false;
                MoveRoleToPosition(_attacker, _tp);
                HideSwapBtn();
                break;
            case TileConst.TILE_NULL:
            case TileConst.TILE_TARGET_POINT:
            case TileConst.TILE_ATTACK:
            case TileConst.TILE_SUPPORT:
                RoleBackToDownPoint();
                break;
            case TileConst.TILE_ATTACK_MOVE:
                RoleBackToOriginPoint();
                break;
            // Checks the target at release time. If the reply allows it, the role attacks from the
            // endTile it returns; otherwise the role goes back and input is turned on again.
            case TileConst.TILE_ATTACK_MOVE_ATTACKABLE_ATTACKABLE:
            case TileConst.TILE_SUPPORT_MOVE_SUPPORTABLE:
                _operable = false;

                SpriteComponent defender = FindRole(_tp, _attacker.id);
                CheckTargetOnDrag(_attacker, defender, _origin, false, vo => {
                    if (vo.isAttack) {
                        ReadyAttack(vo.endTile);
                    }
                    else {
                        RoleBackToDownPoint();
                        _operable = true;
                    }
                });
                break;
            case TileConst.TILE_SUPPORT_MOVE_ATTACKABLE_ATTACKABLE:
                _operable = false;
                MoveRoleToPosition(_attacker, _tp);
                break;
            default:
                Log.Debug("");
                break;
        }
    }

    /// <summary>
    /// Ignored after a real drag. With no selection, clicking an own role that has not acted
    /// selects it. With a selection, the clicked tile's type decides what happens, and depth is
    /// sorted afterwards. Every click then goes through the double-click check.
    /// </summary>
    private void OnRoleMapClick([CanBeNull] GameObject go) {
        if (_auto || !_operable || _isBeginDrag && _isOnDrag) {
            return;
        }

        _tp = ScreenPointToTilePoint();

        if (_attacker == null) {
            _role = FindRole(_tp);
            if (_role == null || !_role.IsAttacker || _role.actionMode) {
                return;
            }

            Log.Debug("click role id :", _role.id);
            _tileMap.ShowTargetTiles(_role);
            SelectingRole(_role);
        }
        else {
            switch (_tileMap.GetTileType(_attacker, _tp)) {
                case TileConst.TILE_ATTACK_MOVE:
                    if (_defender == null) {
                        RoleBackToOriginPoint();
                    }
                    else {
                        CancelAttackTarget();
                    }
                    break;
                // Clicking the tile the role already stands on confirms a move there, or drops the
                // current target. Clicking another tile tweens the sprite there and queries a
                // path, and keeps the target only if a new check still allows the attack.
                case TileConst.TILE_ATTACK_MOVE_ATTACKABLE:
                    UpdateAttackPosition(_tp);
                    Vector5 current = _attacker.tilePoint;
                    if (current.EqualWith(_tp)) {
                        if (_defender == null) {
                            MoveRoleToPosition(_attacker, _tp);
                        }
                        else {
                            CancelAttackTarget();
                        }

                        HideSwapBtn();
                    }
                    else {
                        _attacker.Move(_tp, 0.2f);
                        OnAboveReachableTile(_attacker, _tp, _origin, path => {
                            //传入path 是因为 当标签页面盖住tile后，path会消失，那么实际移动的位置会变
                            _selectedPath = path;
                            if (_defender != null) {
                                CanAttack(_attacker, _defender, _tp, false, resultVo => {
                                    if (!resultVo.isAttack) {
                                        CancelAttackTarget();
                                    }
                                });
                            }
                        });
                    }

                    break;
                case TileConst.TILE_TARGET_POINT:
                case TileConst.TILE_ATTACK:
                case TileConst.TILE_SUPPORT:
                    break;
                // Clicking the current target again attacks from where the role stands. Clicking
                // another target runs a new check and moves to its endTile if the attack is
                // allowed.
                case TileConst.TILE_ATTACK_MOVE_ATTACKABLE_ATTACKABLE://同地攻击
                case TileConst.TILE_SUPPORT_MOVE_SUPPORTABLE:
                    SpriteComponent target = FindRole(_tp);

                    if (_defender != null) {
                        if (_defender.id == target.id) {
                            ReadyAttack(_attacker.tilePoint);
                        }
                        else {
                            CancelAttackTarget();
                            CheckTargetOnDrag(_attacker, target, _origin, false, vo => {
                                if (!vo.isAttack) {
                                    return;
                                }

                                _selectedPath = vo.path;
                                RoleMove(vo.endTile);
                            });
                        }
                    }
                    else {
                        CheckTargetOnDrag(_attacker, target, _origin, false, vo => {
                            if (!vo.isAttack) {
                                return;
                            }

                            _selectedPath = vo.path;
                            RoleMove(vo.endTile);
                        });
                    }
                    break;
                case TileConst.TILE_NULL:
                    RoleBackToOriginPoint();
                    break;
                // If already on the tile, the move is committed. Otherwise the sprite tweens there
                // with no path drawn and the path query runs in the background.
                case TileConst.TILE_SUPPORT_MOVE_ATTACKABLE_ATTACKABLE://同地支援
                    Vector5 temp = _attacker.tilePoint;
                    if (temp.EqualWith(_tp)) {
                        MoveRoleToPosition(_attacker, _tp);
                    }
                    else {
                        OnAboveReachableTile(_attacker, _tp, _origin, path => {
                            _selectedPath = path;

                            if (_defender != null) {
                                CanAttack(_attacker, _defender, _tp, false, resultVo => {
                                    if (!resultVo.isAttack) {
                                        CancelAttackTarget();
                                    }
                                });
                            }
                        });

                        _attacker.Move(_tp, 0.2f);
                        _pathMap.UpdatePath(new List<Vector5>(), _origin);
                        _positionMap.MoveTile(_attacker.id, _tp);
                    }
                    break;
                default:
                    Log.Debug("");
                    break;
            }

            UpdateRolesDeepLayer();
        }

        // For example, clicks at 1000 ms and 1250 ms give 250 <= 300 and count as a double click.
        // A third click at 1700 ms is compared with 0, so it opens a new window instead.
        long now = TimeUtil.Milliseconds;
        long intervalTime = now - _milliseconds;
        if (intervalTime <= 300) {
            // A double click on the origin makes the selected role act in place: it is marked as
            // acted and a move to its own tile is sent.
            if (_attacker != null && _attacker.IsAttacker && _tp.EqualWith(_origin)) {
                _attacker.actionMode = true;
                HideSwapBtn();
                MoveRoleToPosition(_attacker, _tp);
            }

            _milliseconds = 0L;
        }
        else {
            _milliseconds = now;
        }
    }

    /// <summary>
    /// Adds a one-shot onUp to the pressed object that replays the press as a click and then
    /// removes itself. An own role that has not acted is selected; if another role was selected,
    /// that one first goes back to its origin. An enemy role shows its danger range.
    /// </summary>
    private void OnRoleMapLongClick(GameObject go) {
        if (_auto || !_operable) {
            return;
        }

        if (_role == null) {
            return;
        }

        UIEventTrigger.Get(go).onUp = g => {
            OnRoleMapClick(null);
            UIEventTrigger.Get(g).onUp = null;
        };

        if (_attacker == null) {
            if (_role.IsAttacker) {
                if (!_role.actionMode) {
                    SelectingRole(_role);
                    _tileMap.ShowTargetTiles(_role);
                }
            }
            else {
                _dangeRangeMap.UpdateUnitRange(_role);
            }
        }
        else {
            if (_role.IsAttacker) {

                if (!_role.actionMode) {
                    RoleBackToOriginPoint(() => {
                        _tileMap.ShowRange(_role);
                        _tileMap.ShowTargetTiles(_role);
                        SelectingRole(_role);
                    });
                }
            }
            else {
                _dangeRangeMap.UpdateUnitRange(_role);
            }
        }
    }

    /// <summary>
    /// Snaps the sprite to the tile and sends the move. When the request completes, the selection
    /// and target are cleared, the combat moves on and the role's info is shown.
    /// </summary>
    private void MoveRoleToPosition(SpriteComponent attacker, Vector5 point) {
        attacker.SetLocalPosition(point);
        CombatManager.GetInstance().GetMoveOperationJson(attacker.id, point, () => {
            Game.SoundManager.PlaySound("audio_battle_cancel");
            RemoveSelectedRoleRangeAndPath();
            CancelSelectedRole();
            CancelAttackTarget();
            DoCombatAction();
            ShowRoleInfoGroup(attacker.id);
        });
    }

    /// <summary>
    /// Records the role and its starting tile. SetAsLastSibling draws it above the other roles
    /// while it is dragged.
    /// </summary>
    private void SelectingRole(SpriteComponent role) {
        _attacker = role;
        _origin = role.tilePoint;
        _attacker.transform.SetAsLastSibling();
        ShowSelectedAttackerTipTile();
    }

    // 检查移动到某一个点上看可以攻击到目标 显示战斗预览
    private void CheckTargetOnDrag(SpriteComponent attacker, SpriteComponent defender, Vector5 origin, bool isTest, Action<AttackResultVO> callback = null) {
        Vector5 point = CanAttack(attacker, defender);
        point = !point.EqualWith(origin) ? point : new Vector5(-1, -1);
        // 检测是否可以攻击到 选择的目标角色
        CanAttack(attacker, defender, point, true, resultVo => {
            // 判断鼠标是否在目标角色上
            if (!CombatUtils.LocalPointToTilePoint(MouseScreenPointToLocalPoint).EqualWith(defender.tilePoint)) {
                resultVo.isAttack = false;
            }

            callback?.Invoke(resultVo);

            if (!resultVo.isAttack) {
                return;
            }
            if (defender.id == resultVo.target.id) {
                int type = _tileMap.GetTileType(attacker, attacker.tilePoint);
                if (type != TileConst.TILE_SUPPORT_MOVE_ATTACKABLE_ATTACKABLE) {
                    _pathMap.UpdatePath(resultVo.path, origin);
                }
                _positionMap.MoveTile(attacker.id, resultVo.endTile);
                SelectAttackTarget(defender);
                ShowAttackTwoTargetInfo(attacker, defender, point, origin);
            }
        });
    }

    /// <summary>
    /// With a non-empty path the marker goes to its end and the path is drawn; otherwise the marker
    /// goes back to the origin and an empty path is drawn.
    /// </summary>
    private void OnAboveUnReachableTile(SpriteComponent attacker, Vector5 origin, List<Vector5> path) {
        if (path != null && path.Count > 0) {
            _positionMap.MoveTile(attacker.id, path.Last());
            _pathMap.UpdatePath(path, origin);
        }
        else {
            _positionMap.MoveTile(attacker.id, origin);
            _pathMap.UpdatePath(new List<Vector5>(), origin);
        }
    }

    /// <summary>
    /// A path is accepted only if its last tile still matches the pointer when the reply arrives;
    /// otherwise the callback gets null. This keeps late replies from moving the markers. An empty
    /// or null path is passed on unchanged.
    /// </summary>
    private void OnAboveReachableTile(SpriteComponent attacker, Vector5 point, Vector5 origin, Action<List<Vector5>> callback = null) {
        CombatManager.GetInstance().GetMovingPath(attacker.id, point, path => {
            if (path != null && path.Count > 0) {
                Vector5 mousePoint = CombatUtils.LocalPointToTilePoint(MouseScreenPointToLocalPoint);
                Vector5 lastPoint = path.Last();
                if (mousePoint.EqualWith(lastPoint)) {
                    _pathMap.UpdatePath(path, origin);
                    _positionMap.MoveTile(attacker.id, lastPoint);
                }
                else {
                    path = null;
                }
            }

            callback?.Invoke(path);
        });
    }

    private void ShowSelectedAttackerTipTile() {
        _positionMap.ShowSelectedTipTile(_attacker.id);
    }

    /// <summary>
    /// Marks every own role that has not acted with its cooldown, and starts its ready animation
    /// unless it is already looping.
    /// </summary>
    private void ShowOperationalTipTiles() {
        foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
            SpriteComponent role = pair.Value;
            if (!role.IsAttacker || role.actionMode) {
                continue;
            }

            _positionMap.ShowOperationalTipTile(role.id, _roleVos[role.id].cd);
            string currentAnimationName = role.GetAnimationName();
            if (currentAnimationName == "skill_1_loop") {
                continue;
            }
            role.SetAnimation("skill_1", false);
            role.AddAnimation("skill_1_loop", true);
        }
    }

    /// <summary>
    /// The _roleVos indexer throws for an unknown id.
    /// </summary>
    private void ShowRoleInfoGroup(string roleId) {
        RoleVO roleVo = _roleVos[roleId];
        _headInfo.ShowRoleInfo(roleVo);
    }

    /// <summary>
    /// Opens the settings view with the site id and the current round; ignored in auto or while
    /// input is off.
    /// </summary>
    private void OnSetBtnClicked(GameObject go) {
        if (_auto || !_operable) {
            return;
        }

        Game.ViewManager.ShowView<CombatSetView>(new Tuple<int, int>(_mapvo.siteId, _round));
    }

    /// <summary>
    /// Turns auto on, hides the controls, clears all markers, the selection and the target, and
    /// moves on. The cancel button then shows so that auto can be left.
    /// </summary>
    private void OnAutoBtnClick(GameObject go) {
        if (!_operable) {
            return;
        }
        _auto = true;

        HideSwapBtn();

        _setBtn.gameObject.SetActive(false);
        _btnBar.gameObject.SetActive(false);

        _tileMap.HideTiles();
        _pathMap.HidePathImages();
        _positionMap.HideTiles();
        _headInfo.SelectShowInfo();

        CancelSelectedRole();
        CancelAttackTarget();
        DoCombatAction();

        _cancelBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns auto off and shows the controls again. No action is requested here, so manual input
    /// comes back once NextExecutor grants an operation.
    /// </summary>
    private void OnCancelBtnClick(GameObject go = null) {
        _cancelBtn.gameObject.SetActive(false);
        _auto = false;
        _setBtn.gameObject.SetActive(true);
        _btnBar.gameObject.SetActive(true);
    }

    // 点击按钮切换为操控
    private void OnSwapBtnClick(GameObject go) {
        if (!_operable) {
            return;
        }
        _swaping = true;

        // 回到原地
        if (_attacker != null) {
            _attacker.Move(_origin, 0.2f);
            RoleBackToOriginPoint();
            RemoveSelectedRoleRangeAndPath();
            CancelSelectedRole();
        }
        CancelAttackTarget();

        AddSwapControlLitener();

        foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
            SpriteComponent role = pair.Value;
            if (role.IsAttacker) {
                role.SetAnimation("stand");
            }
        }

        //显示出战人员站位
        _tileMap.ShowAttackerBaseTiles();
        _positionMap.ShowSwapTiles();

        _autoAttackBtn.gameObject.SetActive(false);
        _endRoundBtn.gameObject.SetActive(false);
        _swapBtn.gameObject.SetActive(false);
        _autoAttackBtn.gameObject.SetActive(false);
        _endSwapBtn.gameObject.SetActive(true);
    }

    //调整完阵容
    private void OnEndSwapBtnClick(GameObject go) {
        if (!_operable) {
            return;
        }
        _swaping = false;
        _attacker = null;
        _tileMap.CancelSwapRange();
        _positionMap.HideSwapTiles();

        if (_showAutoButton) {
            _autoAttackBtn.gameObject.SetActive(true);
        }
        _endRoundBtn.gameObject.SetActive(true);
        _swapBtn.gameObject.SetActive(true);
        _endSwapBtn.gameObject.SetActive(false);

        SendSwapRequest();
        AddUserAttackControlListener();
    }

    /// <summary>
    /// Gathers each attacking-side role's current tile into RolePositionVOs and moves on when the
    /// request completes.
    /// </summary>
    private void SendSwapRequest() {
        var positions = (from item in _roles.Select(item => item.Value) where item.IsAttacker select (role: item, point: item.tilePoint)).Select(entry => RolePositionVO.Initialize(entry.role.id, entry.point.x, entry.point.y));
        CombatManager.GetInstance().DoSwapSpacesJson(positions.ToList(), DoCombatAction);
    }

    // 重生界面打开战斗地图也会虚拟戳，导致可重置
    public void BeforeRevive() {
        _operable = false;
        _positionMap.HideTiles();
    }

    /// <summary>
    /// A range whose id has no sprite is skipped; TileMap receives the whole role dictionary along
    /// with each range.
    /// </summary>
    private void UpdateRanges(List<Range> roleReachable) {
        roleReachable.ForEach(range => {
            SpriteComponent role = FindRole(range.id);
            if (role != null) {
                _tileMap.UpdateRange(role, range, _roles);
            }
        });
    }

    // 结束回合
    private void OnEndRoundBtnClick(GameObject go) {
        if (!_operable) {
            return;
        }

        Action callback = () => {
            HideSwapBtn();
            RemoveSelectedRoleRangeAndPath();
            CancelSelectedRole();
            CancelAttackTarget();
            _headInfo.SelectShowInfo();

            foreach (KeyValuePair<string, SpriteComponent> pair in _roles) {
                SpriteComponent role = pair.Value;
                if (!role.IsAttacker) {
                    continue;
                }

                role.SetAnimation("stand", false);
                _positionMap.HideTile(role.id);
            }
            CombatManager.GetInstance().EndRoundJson(DoCombatAction);
        };

        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetTile(string.Empty);
        alertView.SetContent(Game.LOC_TEXT_N("BATTLE_TEXT_09"));
        alertView.SetBlueLabel(Game.LOC_TEXT_N("BTN_07"));
        alertView.SetRedLabel(Game.LOC_TEXT_N("BTN_04"));
        alertView.SetBlueBtnHandler(callback);
    }

    // 交换位置
    private void SwapRolePositon(Vector5 point, Action callback) {
        SpriteComponent temp = FindRole(point, _attacker.id);
        Sequence sequence = DOTween.Sequence().SetAutoKill();
        if (temp != null) {
            sequence.Insert(0, temp.Move(_origin, 0.2f));
        }
        sequence.Insert(0, _attacker.Move(point, 0.2f));
        sequence.OnComplete(callback.Invoke);
    }

    // 之前的版本支持选中就切换
    private void OnRoleMapSwapDown(GameObject go) {
        // Records the pressed role for the swap click and drag handlers and shows its info.
        if (_auto || !_operable) {
            return;
        }

        _isBeginDrag = _isOnDrag = false;

        _tp = ScreenPointToTilePoint();
        _role = FindRole(_tp);
        if (_role != null) {
            ShowRoleInfoGroup(_role.id);
        }
    }

    /// <summary>
    /// Works in two steps. The first click on an own role selects it and shows the swap tiles. A
    /// second click on another swap tile swaps the two roles and sends the positions. A click on a
    /// role elsewhere shows its info, and any other tile cancels the selection. _role is cleared at
    /// the end, so each click needs a new press.
    /// </summary>
    private void OnRoleMapSwapClick(GameObject go) {
        if (!_operable || _isBeginDrag && _isOnDrag) {
            return;
        }

        _tp = ScreenPointToTilePoint();

        if (_attacker == null) {
            if (_role != null && _role.IsAttacker) {
                _attacker = _role;

                _origin = _attacker.tilePoint;

                _tileMap.ShowRange(_attacker);
                _tileMap.ShowAttackerTile(_attacker.tilePoint);
                _tileMap.ShowSwapRange();
                _positionMap.BeginSwap();
                _positionMap.ShowSelectedSwap(_tp.key);
            }
        }
        else {
            int which = _tileMap.FindSwapTile(_tp);
            if (which != -1 && !_tp.EqualWith(_origin)) {
                _tileMap.HideTiles();
                _pathMap.HidePathImages();
                _tipBox.Hide();
                SwapRolePositon(_tp, () => {
                    SendSwapRequest();
                    _tileMap.ShowSwapRange();
                    _positionMap.BeginSwap();
                    _attacker = null;
                });
                UpdateRolesDeepLayer();
            }
            else {
                SpriteComponent role = FindRole(_tp, _attacker.id);
                if (role != null) {
                    ShowRoleInfoGroup(role.id);
                }
                else {
                    _tileMap.HideTiles();
                    _pathMap.HidePathImages();
                    _tipBox.Hide();
                    _tileMap.ShowSwapRange();
                    _positionMap.ShowSwapTiles();
                    _attacker = null;
                }
            }
        }
        _role = null;
    }

    // 调整阵容
    private void OnRoleMapSwapBeginDrag(GameObject go, PointerEventData eventData) {
        // Picks up the pressed own role, or keeps the current selection if the same role is
        // dragged, and shows the swap tiles around it.
        if (!_operable) {
            return;
        }

        _isBeginDrag = true;
        Vector2 position = MouseScreenPointToLocalPoint;
        _tp = CombatUtils.LocalPointToTilePoint(position);

        _role = FindRole(_tp);
        if (_role == null) {
            return;
        }
        if (_attacker != null) {
            if (_attacker.id != _role.id) {
                return;
            }
        }
        else {
            if (!_role.IsAttacker) {
                return;
            }
            _attacker = _role;
            _origin = _role.tilePoint;
        }
        _pathMap.UpdatePath(new List<Vector5>(), _origin);
        _attacker.transform.SetAsLastSibling();

        _tileMap.HideTiles();
        _tileMap.ShowSwapRange();
        _positionMap.BeginSwap();
        _positionMap.ShowSelectedSwap(_tp.key);

        _attacker.SetLocalPosition(position);
    }

    /// <summary>
    /// Moves the sprite with the pointer, and on each new tile shows the swap tip only over a swap
    /// tile, plus the info of any role standing there.
    /// </summary>
    private void OnRoleMapSwapDrag(GameObject go, PointerEventData ped) {
        if (!_operable || _role == null || _attacker == null || _role.id != _attacker.id || !_attacker.IsAttacker) {
            return;
        }
        _isOnDrag = true;

        Vector2 position = MouseScreenPointToLocalPoint;
        Vector5 point = CombatUtils.LocalPointToTilePoint(position);
        _attacker.SetLocalPosition(position);
        if (point.EqualWith(_tp)) {
            return;
        }

        _tp = point;
        int which = _tileMap.FindSwapTile(_tp);
        if (which != -1) {
            _tipBox.ShowSwapTip(_tp);
        }
        else {
            _tipBox.Hide();
        }

        SpriteComponent role = FindRole(_tp, _attacker.id);
        if (role != null) {
            ShowRoleInfoGroup(role.id);
        }
    }

    /// <summary>
    /// A drop on a different swap tile swaps and sends the positions. Otherwise the role tweens
    /// back to its origin with input off until it arrives.
    /// </summary>
    private void OnRoleMapSwapEndDrag(GameObject go, PointerEventData ped) {
        if (!_operable || _role == null || _attacker == null || _role.id != _attacker.id || !_attacker.IsAttacker) {
            return;
        }

        Vector2 position = MouseScreenPointToLocalPoint;
        _tp = CombatUtils.LocalPointToTilePoint(position);
        int which = _tileMap.FindSwapTile(_tp);
        if (which != -1 && !_tp.EqualWith(_origin)) {
            _tileMap.HideTiles();
            _pathMap.HidePathImages();
            _tipBox.Hide();
            SwapRolePositon(_tp, () => {
                SendSwapRequest();
                _tileMap.ShowSwapRange();
                _positionMap.ShowSwapTiles();
                _attacker = null;
            });
            UpdateRolesDeepLayer();
        }
        else {
            _operable = false;
            _attacker.Move(_origin, 0.2f).OnComplete(() => {
                _tipBox.Hide();
                _tileMap.ShowSwapRange();
                _positionMap.ShowSwapTiles();
                _attacker = null;
                _operable = true;
            });
        }
    }

    /// <summary>
    /// Once hidden, it shows again only when a swap ends or the view exits.
    /// </summary>
    public void HideSwapBtn() {
        if (_swapBtn.gameObject.activeSelf) {
            _swapBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Depth comes from the sprite's current position: x + y * 6. For example, tile (2,3) gives 20
    /// and (5,2) gives 17, so (5,2) sorts first.
    /// </summary>
    private int GetDeeplayer(SpriteComponent roleGroup) {
        Vector5 tilePoint = CombatUtils.LocalPointToTilePoint(roleGroup.transform.localPosition);
        int depth = tilePoint.x + tilePoint.y * 6;
        return depth;
    }

    /// <summary>
    /// Sorts every sprite under _roleMap, barriers included, by depth and passes each its rank
    /// through SetIndex.
    /// </summary>
    private void UpdateRolesDeepLayer() {
        SpriteComponent[] roleGroup = _roleMap.GetComponentsInChildren<SpriteComponent>();
        Array.Sort(roleGroup, (a, b) => {
            int deeplayer = GetDeeplayer(a);
            var num = GetDeeplayer(b);
            return deeplayer - num;
        });
        for (var i = 0; i < roleGroup.Length; i++) {
            roleGroup[i].SetIndex(i);
        }
    }

    // 显示危险范围
    private void OnShowDangerRangeBtnClick(GameObject go) {
        // Ignored while input is off; otherwise the danger range of the whole map is shown.
        if (!_operable) {
            return;
        }

        _dangeRangeMap.UpdateMapRange();
    }

    public void UpdateRoleHpProgressbar(string id, int value) {
        _headInfo.UpdateRoleHpProgressbar(id, value);
    }

    /// <summary>
    /// Moves point to the front without duplicating it. For example, [A,B] plus B gives [B,A], and
    /// then plus C gives [C,B,A].
    /// </summary>
    private void UpdateAttackPosition(Vector5 point) {
        bool temp = _attackposition.Contains(point);
        if (temp) {
            _attackposition.Remove(point);
        }
        _attackposition.Insert(0, point);
    }

    /// <summary>
    /// Returns the first candidate exactly range2 away for a target on the attacking side, or
    /// exactly range1 away otherwise; (-1,-1) if none fits. For example, with range1 2, a target at
    /// (3,3) and candidates [(3,4),(1,3)], the distances are 1 and 2, so (1,3) is returned.
    /// </summary>
    private Vector5 CanAttack(SpriteComponent attacker, SpriteComponent targeter) {
        RoleVO roleVo = _roleVos[attacker.id];
        foreach (Vector5 tp in _attackposition) {
            int distance = CalDistanceXY(tp, targeter.tilePoint);
            if (targeter.IsAttacker) {
                if (roleVo.range2 != distance) {
                    continue;
                }
                return tp;
            }

            if (roleVo.range1 != distance) {
                continue;
            }
            return tp;
        }
        return new Vector5(-1, -1);
    }

    /// <summary>
    /// Manhattan distance: (1,3) to (3,3) is |1-3| + |3-3| = 2.
    /// </summary>
    private int CalDistanceXY(Vector5 tp1, Vector5 tp2) {
        int x = tp1.x - tp2.x;
        int y = tp1.y - tp2.y;
        return Mathf.Abs(x) + Math.Abs(y);
    }

    /// <summary>
    /// Converts the pointer into local coordinates of the role map's rect, using the front canvas's
    /// camera; the tile conversions take these local points.
    /// </summary>
    private Vector2 MouseScreenPointToLocalPoint {
        get {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rt, Input.mousePosition, _canvas.worldCamera, out Vector2 position);
            return position;
        }
    }

    //  点击克制。记录日志，用于防外挂
    private void OnRestrainBtnClick(GameObject go) {
        // Counts taps on the restrain button before showing its tip.
        UploadCombatError();

        TipsManager.TipsData data = new TipsManager.TipsData();
        data.trigger = go;
        data.data = Game.LOC_TEXT_N("BATTLE_TEXT_10");
        data.direction = TipsDirection.VERTICAL;
        Game.TipsManager.ShowTips<TipsClickView>(data);
    }

    /// <summary>
    /// Creates the named effect under the effect layer at the given position.
    /// </summary>
    public void ShowMapEffect(EffectUnit effect, Vector3 position) {
        Effect.Initialize().CreateEffect(effect.name, _effectMap.transform, effect.layer, position, Vector3.one);
    }

    /// <summary>
    /// The number is kept inactive while it is set up and shown only once it is placed. attackUp is
    /// read from the VO when the prefab finishes loading, not at call time.
    /// </summary>
    public void ShowHPUpdateEffect(SpriteComponent role, int value, bool isUlt) {
        PrefabUtils.GetGameObjectAsync("HPFont", hpAmountItem => {
            hpAmountItem.gameObject.SetActive(false);
            HPFont hpAmount = hpAmountItem.AddComponent<HPFont>();
            hpAmount.Initialize();
            RoleVO roleVo = _roleVos[role.id];
            int attackUp = roleVo.attackUp;
            hpAmount.UpdateValue(value, attackUp, isUlt);
            hpAmount.transform.SetParent(_effectMap.transform, false);
            hpAmount.transform.localPosition = role.transform.localPosition;
            hpAmountItem.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Shows nothing for a value of 0 or less.
    /// </summary>
    public void ShowSpUpdateEffect(SpriteComponent role, int value) {
        if (value <= 0) {
            return;
        }
        PrefabUtils.GetGameObjectAsync("SPFont", item => {
            Text text = item.transform.GetChild(0).GetComponent<Text>();
            text.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_SP_1") + "+" + value;
            item.transform.SetParent(_effectMap.transform, false);
            item.transform.localPosition = role.transform.localPosition;
        });
    }

    /// <summary>
    /// Places the revive effect at the tile's local position under the effect layer.
    /// </summary>
    private void ShowReviveRoleEffect(Vector5 point) {
        PrefabUtils.GetGameObjectAsync("effect_battle_1_revive_1", effect => {
            effect.transform.SetParent(_effectMap.transform, false);
            effect.transform.localPosition = CombatUtils.TilePointToLocalPoint(point);
        });
    }

    public void ShowReviveUIEffect() {
        // Centres the effect in the effect layer's rect.
        PrefabUtils.GetGameObjectAsync("effect_battle_1_revive_2", effect => {
            effect.transform.SetParent(_effectMap.transform, false);
            effect.transform.localPosition = _effectMap.GetComponent<RectTransform>().rect.center;
        });
    }

    /// <summary>
    /// Raised by the view model when game settings change, so a toggle takes effect in the middle
    /// of a battle.
    /// </summary>
    private void OnGameSettingChanged() {
        CheckCombatAnimationIsClosed();
    }

    /// <summary>
    /// Animation counts as closed only when the guide is off and the stored preference is 0; the
    /// default 1 leaves it on.
    /// </summary>
    private void CheckCombatAnimationIsClosed() {
        _combatAnimationClosed = !GameData.GuideEnable && PlayerPrefs.GetInt("prefs_key_combat_animation", 1) == 0;
    }

    /// <summary>
    /// The indices must match the prefab's uiComponents arrays. Each map component is added at
    /// runtime and initialized before use.
    /// </summary>
    private void InitComponent() {
        _eventImg = uiComponents.images[0];
        _maskMapImg = uiComponents.images[1];
        _effectMap = uiComponents.objs[4];
        _tileMap = uiComponents.objs[0].AddComponent<TileMap>();
        _tileMap.Initialize();

        _pathMap = uiComponents.objs[1].AddComponent<PathMap>();
        _pathMap.Initialize();
        _roleMap = uiComponents.objs[2];
        _tipMap = uiComponents.objs[13];
        _rt = _roleMap.GetComponent<RectTransform>();

        _positionMap = uiComponents.objs[3].AddComponent<PositionMap>();
        _positionMap.Initialize();
        _tipItem = uiComponents.objs[9];
        _loadingGroup = uiComponents.objs[18];

        _iSceneMap = uiComponents.objs[11].AddComponent<SceneMap>();
        _iSceneMap.Initialize();

        _setBtn = uiComponents.buttons[0];
        ((UIButton) _setBtn).buttonText.text = Game.LOC_TEXT("BTN_44");

        _autoAttackBtn = uiComponents.buttons[1];
        ((UIButton) _autoAttackBtn).buttonText.text = Game.LOC_TEXT("BTN_59");

        _endRoundBtn = uiComponents.buttons[2];
        ((UIButton) _endRoundBtn).buttonText.text = Game.LOC_TEXT("BTN_60");

        _showDangerRangeBtn = uiComponents.buttons[3];
        ((UIButton) _showDangerRangeBtn).buttonText.text = Game.LOC_TEXT("BTN_61");

        _swapBtn = uiComponents.buttons[4];
        ((UIButton) _swapBtn).buttonText.text = Game.LOC_TEXT("BTN_62");

        _endSwapBtn = uiComponents.buttons[5];
        ((UIButton) _endSwapBtn).buttonText.text = Game.LOC_TEXT("BTN_06");

        _restrainBtn = uiComponents.buttons[6];

        _cancelBtn = uiComponents.buttons[7];
        ((UIButton) _cancelBtn).buttonText.text = Game.LOC_TEXT("BTN_59");
        _btnBar = uiComponents.objs[19];
        _controlGroup = uiComponents.objs[20];

        _belowLayer = uiComponents.objs[10].AddComponent<MapAnimationLayer>();
        _weatherLayer = uiComponents.objs[14].AddComponent<MapAnimationLayer>();
        _floatLayer = uiComponents.objs[15].AddComponent<MapAnimationLayer>();

        _headInfo = uiComponents.objs[5].AddComponent<BattleHeadInfoGroup>();
        _headInfo.Initialize();

        _dangeRangeMap = uiComponents.objs[6].AddComponent<DangerRange>();
        _dangeRangeMap.Initialize();

        // The front container's canvas camera is used by MouseScreenPointToLocalPoint.
        _canvas = Game.ViewManager.FrontContainer.gameObject.GetComponent<Canvas>();
    }

    /// <summary>
    /// Buttons and the settings event are hooked once, and then the attack-mode pointer handlers
    /// are added.
    /// </summary>
    public override void AddListener() {
        base.AddListener();

        UIEventTrigger.Get(_swapBtn).onClick = OnSwapBtnClick;
        UIEventTrigger.Get(_endSwapBtn).onClick = OnEndSwapBtnClick;
        UIEventTrigger.Get(_autoAttackBtn).onClick = OnAutoBtnClick;
        UIEventTrigger.Get(_endRoundBtn).onClick = OnEndRoundBtnClick;
        UIEventTrigger.Get(_showDangerRangeBtn).onClick = OnShowDangerRangeBtnClick;
        UIEventTrigger.Get(_setBtn).onClick = OnSetBtnClicked;

        UIEventTrigger.Get(_restrainBtn).onClick = OnRestrainBtnClick;
        UIEventTrigger.Get(_cancelBtn).onClick = OnCancelBtnClick;

        _viewModel.OnGameSettingChanged += OnGameSettingChanged;

        AddUserAttackControlListener();
    }

    /// <summary>
    /// Puts the attack-mode handlers on the event image, replacing the swap handlers after a swap;
    /// during the guide click and long click are not assigned.
    /// </summary>
    private void AddUserAttackControlListener() {
        if (!GameData.GuideEnable) {
            UIEventTrigger.Get(_eventImg).onClick = OnRoleMapClick;
            UIEventTrigger.Get(_eventImg).onLongClick = OnRoleMapLongClick;
        }
        UIEventTrigger.Get(_eventImg).onDown = OnRoleMapDown;
        UIEventTrigger.Get(_eventImg).onBeginDrag = OnRoleMapBeginDrag;
        UIEventTrigger.Get(_eventImg).onDrag = OnRoleMapDrag;
        UIEventTrigger.Get(_eventImg).onEndDrag = OnRoleMapEndDrag;
        UIEventTrigger.Get(_eventImg).PlaySound();

    }

    /// <summary>
    /// Clears the button and pointer handlers set in AddListener and unsubscribes from settings
    /// changes.
    /// </summary>
    public override void RemoveListener() {
        base.RemoveListener();

        UIEventTrigger.Get(_eventImg).onClick = null;
        UIEventTrigger.Get(_eventImg).onDown = null;
        UIEventTrigger.Get(_eventImg).onLongClick = null;
        UIEventTrigger.Get(_eventImg).onBeginDrag = null;
        UIEventTrigger.Get(_eventImg).onDrag = null;
        UIEventTrigger.Get(_swapBtn).onClick = null;
        UIEventTrigger.Get(_endSwapBtn).onClick = null;
        UIEventTrigger.Get(_autoAttackBtn).onClick = null;
        UIEventTrigger.Get(_endRoundBtn).onClick = null;
        UIEventTrigger.Get(_showDangerRangeBtn).onClick = null;
        UIEventTrigger.Get(_setBtn).onClick = null;
        UIEventTrigger.Get(_restrainBtn).onClick = null;
        UIEventTrigger.Get(_cancelBtn).onClick = null;

        _viewModel.OnGameSettingChanged -= OnGameSettingChanged;
    }

    /// <summary>
    /// Swaps in the swap-mode handlers; long click is turned off while swapping.
    /// </summary>
    private void AddSwapControlLitener() {
        UIEventTrigger.Get(_eventImg).onClick = OnRoleMapSwapClick;
        UIEventTrigger.Get(_eventImg).onDown = OnRoleMapSwapDown;
        UIEventTrigger.Get(_eventImg).onLongClick = null;
        UIEventTrigger.Get(_eventImg).onBeginDrag = OnRoleMapSwapBeginDrag;
        UIEventTrigger.Get(_eventImg).onDrag = OnRoleMapSwapDrag;
        UIEventTrigger.Get(_eventImg).onEndDrag = OnRoleMapSwapEndDrag;
    }

    /// <summary>
    /// Start time of the current tap window in UploadCombatError.
    /// </summary>
    private long _clickTime;
    /// <summary>
    /// Taps counted so far in the current window; it resets on the fifth tap.
    /// </summary>
    private int _clickCount;
    /// <summary>
    /// Player step within the round, sent to the guide events.
    /// </summary>
    private int _roundIndex;
    /// <summary>
    /// Tip view the guide may return during NewRoundStart; cleared when the wait ends.
    /// </summary>
    private BaseView _guideTipView;

    //上报日志
    private void UploadCombatError(int code = 2000, string error = "Combat error") {
        if (_clickCount == 0) {
            _clickTime = TimeUtil.Milliseconds;
            Log.Debug("start click time == ", _clickTime);
        }

        if (_clickCount == 4) {
            long now = TimeUtil.Milliseconds;
            Log.Debug("end click time === ", now);
            long time = now - _clickTime;
            Log.Debug("click Time =====> ", time);
            if (time < 5000) {
                // 上传战斗失败日志
                Log.Debug("========> Send Combat error report");

                CombatManager.GetInstance().UploadCombatReport(code, error);
            }

            _clickCount = 0;
            _clickTime = 0;
        }
        else {
            _clickCount++;
        }

        Log.Debug("click count = > ", _clickCount);
    }

    /// <summary>
    /// Returns early if the view is already inactive. Otherwise it stops the buff interval and
    /// every tracked coroutine, and cleans up any running skill processor.
    /// </summary>
    public override void Stop() {
        base.Stop();
        if (!gameObject.activeSelf) {
            return;
        }
        Utils.ClearInterval(_intervalTime);
        _coroutines.ForEach(coroutine => Game.Mono.StopCoroutine(coroutine));
        _coroutines.Clear();
        if (_skillProcessor != null) {
            _skillProcessor.Cleanup();
        }

        _skillProcessor = null;
    }

    /// <summary>
    /// Tears down the state of this battle: auto off, dictionaries cleared, each role sprite
    /// unloaded and destroyed, the tip box and effects removed, every map and layer cleaned, and
    /// the swap buttons reset. The main BGM resumes unless the guide is on.
    /// </summary>
    public override void OnExit() {
        base.OnExit();
        _headInfo.SelectShowInfo();
        _maskMapImg.gameObject.SetActive(false);

        _headInfo.Clean();
        _auto = false;
        OnCancelBtnClick();

        _roles.Clear();
        _roleVos.Clear();
        _blockVos.Clear();

        // Each child's SpriteComponent is unloaded and destroyed before the children themselves
        // are destroyed below.
        IEnumerator<Transform> roleMapEnumerator = _roleMap.transform.GetChildren().GetEnumerator();
        while (roleMapEnumerator.MoveNext()) {
            Transform child = roleMapEnumerator.Current;
            if (child == null) {
                continue;
            }
            SpriteComponent groupSprite = child.GetComponent<SpriteComponent>();
            groupSprite.Unload();
            Destroy(groupSprite);
        }
        _roleMap.transform.DestroyChildren();
        _tipMap.transform.DestroyChildren();
        Destroy(_tipBox);
        _tipBox = null;

        _effectMap.transform.DestroyChildren();

        _iSceneMap.CleanBackground();

        _tileMap.Clean();
        _positionMap.Clean();
        _dangeRangeMap.Clean();
        _pathMap.Clean();
        _belowLayer.Clean();
        _weatherLayer.Clean();
        _floatLayer.Clean();

        _swaping = false;
        _swapBtn.gameObject.SetActive(true);
        _endSwapBtn.gameObject.SetActive(false);

        if (!GameData.GuideEnable) {
            Game.SoundManager.PlayBGM("audio_bgm_main", true);
        }
    }

    public override void Unload() {
        base.Unload();
        // BattleMapView 一般不会被关闭，只会Hide。所以在Unload阶段进行UI和Data的Clean
        _pathMap.Unload();
        _positionMap.Unload();
        _headInfo.Unload();
        _iSceneMap.Unload();
    }
    /// <summary>
    /// Shows the chain challenge tip with the given data.
    /// </summary>
    public void ChainCombatStart(ChainChallengeCombatData chainData) {
        Game.ViewManager.ShowView<ChainChallengeTipView>(chainData);
    }

    /// <summary>
    /// Ignored during the guide, so the auto button stays hidden as OnEnter left it; otherwise the
    /// choice is stored and applied.
    /// </summary>
    public void ShowAutoButton(bool isShow) {
        if (GameData.GuideEnable) {
            return;
        }
        _showAutoButton = isShow;
        _autoAttackBtn.gameObject.SetActive(isShow);
    }
}
