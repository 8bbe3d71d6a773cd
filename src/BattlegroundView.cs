/*
 * Runs the close-up combat panel. OnEnter unpacks a tuple and calls CreateScene, which loads the
 * scene's layer sprites and then runs OpenScene. OpenScene parents the two role sprites under the
 * begin mask, slides them off-screen and back to fixed standing points while the background scales
 * open, and then moves them into the attack group. While the fight runs, callers use the effect,
 * HP text, shake and ultimate-tip methods, which place things relative to the stored attacker and
 * defender. CloseScene shrinks everything back and hands both roles to its callback, and
 * OnExitComplete, Stop and Unload clear what was built or loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SRF;
using DG.Tweening;

public class BattlegroundView : BaseView, IBattle {

     public const string UI_RES_NAME = "BattlegroundPanel";
    private GameObject _attackGroup;
     private GameObject _screenEffectGroup;
     private GameObject _roleEffectGroup;
     private GameObject _weatherEffectGroup;
     private GameObject _hpAmountItem;
     private GameObject _combatScene;
     private GameObject _ultTipBox;
     private GameObject _background;
     private GameObject _scene1;
     private GameObject _scene2;
    private GameObject _scene3;
    private GameObject _scene4;
   
     private CombatSceneConfig _sceneConfig;
     private Image _beginMaskImg;
     private Image _closeMaskImg;
     /// <summary>
     /// Local positions in the combat scene: the two out points lie off-screen to the left and
     /// right below the standing line, and the two end points are where the left and right roles
     /// stand at y -960.
     /// </summary>
     private readonly Vector2 _leftOutPoint = new Vector2(-200f, -1200f);
     private readonly Vector2 _rightOutPoint = new Vector2(1800f, -1200f);
     private readonly Vector2 _leftEndPoint = new Vector2(245f, -960f);
     private readonly Vector2 _rightEndPoint = new Vector2(835f, -960f);
     private SpriteComponent _attacker;
     private SpriteComponent _defender;
     private RectTransform _ts;
     private HPFont _hpFont;
     private float _hpOffsetX;
     private float _hpOffsetY;
     /// <summary>
     /// Every effect made by CreateRoleEffect is kept here so DestroyEffects can clean it up when
     /// the view exits.
     /// </summary>
     private readonly List<Effect> effects = new List<Effect>();
     private bool _closeEnable;
     private int _scendId;
     private string _sceneName = string.Empty;
    private RawImage _rawImage;
    private Camera _attackEffectCamera;

    private GameObject _moveStartEffect;
    private GameObject _moveLoopEffect;
    /// <summary>
    /// Set true when the opening sequence completes and false when the closing sequence completes.
    /// </summary>
    private bool _opened = false; //场景是否开启
    private bool _auto = false;
    private Canvas _canvas;
    private int _teamType;

    public BattlegroundView() : base() {
      
    }

    public override void Init() {
        base.Init();
        InitComponent();
    }

    /// <summary>
    /// Fixed slot indexes into uiComponents, so these must match the order of the prefab's
    /// component lists. The effect camera then renders into the raw image's texture, and the `as`
    /// cast gives null if that texture is not a RenderTexture.
    /// </summary>
    void InitComponent() {
        _attackGroup = uiComponents.objs[0];
        _screenEffectGroup = uiComponents.objs[1];
        _roleEffectGroup = uiComponents.objs[2];
        _weatherEffectGroup = uiComponents.objs[3];
        _ultTipBox = uiComponents.objs[4];
        _combatScene = uiComponents.objs[5];
        _background = uiComponents.objs[6];
        _ts = _combatScene.gameObject.GetComponent<RectTransform>();

        _scene1 = uiComponents.objs[10];
        _scene2 = uiComponents.objs[11];
        _scene3 = uiComponents.objs[12];
        _scene4 = uiComponents.objs[13];
        
        
        _beginMaskImg = uiComponents.images[0];
        _closeMaskImg = uiComponents.images[1];
        _rawImage = uiComponents.objs[8].GetComponent<RawImage>();
        _hpAmountItem = uiComponents.objs[9];
        _hpFont = _hpAmountItem.AddComponent<HPFont>();
        // GameObject.Find returns null when no active object has this name, so the scene must
        // contain the camera before Init runs.
        _attackEffectCamera = GameObject.Find("AttackEffectCamera").GetComponent<Camera>();
        _attackEffectCamera.targetTexture = _rawImage.texture as RenderTexture;
        _canvas = Game.ViewManager.FrontContainer.gameObject.GetComponent<Canvas>();

    }

    public override void OnEnter() {
        base.OnEnter();
        // data must be a tuple of scene name, attacker, defender, finish callback and team type,
        // in that order. Any other type leaves tuple null, and the next line throws.
        var tuple = data as Tuple<string, SpriteComponent, SpriteComponent, Action, int>;
        CreateScene(tuple.First, () => {
            OpenScene(tuple.Second, tuple.Third, tuple.Fourth, tuple.Fifth);
        });
        // Only CloseScene reads _teamType, so assigning it here is fine even when CreateScene runs
        // OpenScene at once because the scene is already loaded.
        _teamType = tuple.Fifth;
    }


    public override void RemoveListener() {
        base.RemoveListener();
        UIEventTrigger.Get(_closeMaskImg).onClick = null;
    }

    /// <summary>
    /// Assigns rather than adds, so this replaces any handler already on the close mask.
    /// </summary>
    public void AddCloseListener(UIEventTrigger.VoidDelegate callback)
    {
        UIEventTrigger.Get(_closeMaskImg).onClick = callback;
    }

    public void RemoveCloseListener()
    {
        UIEventTrigger.Get(_closeMaskImg).onClick = null;
    }


    #region 闭幕
    /// <summary>
    /// Replaces the stored roles without replaying the opening. Effect placement, scaleX and
    /// CloseScene all read these fields.
    /// </summary>
    public void SetRoles(SpriteComponent attacker, SpriteComponent defender)
    {
        _attacker = attacker;
        _defender = defender;
    }
    #endregion

    #region 开幕

    /// <summary>
    /// _sceneConfig must already be loaded, since its animator and clip drive the scene. The
    /// sequence runs as follows: from 0 to 0.4 s both roles slide out and show their shadows. At
    /// 0.45 s the background scales open over 0.2 s. At 0.5 s the roles move into the attack group
    /// and tween to their end points, taking 0.5 s for the left role and 0.8 s for the right. The
    /// sequence therefore ends at 1.3 s, and the callback fires 0.5 s after that.
    /// </summary>
    public void OpenScene(SpriteComponent attacker, SpriteComponent defender, Action callback, int teamType) {

        var sceneController = _combatScene.GetComponent<Animator>();
        sceneController.runtimeAnimatorController = _sceneConfig.animatorController;
        sceneController.Play(_sceneConfig.animationName);
        _attacker = attacker;
        _defender = defender;
        AddRoleToBeginMaskImage(_attacker);
        AddRoleToBeginMaskImage(_defender);
        
        PlayLightEffect();
        var seq = DOTween.Sequence().SetAutoKill<Sequence>();
        // An IsAttacker attacker takes the left side and the defender the right; otherwise the
        // sides swap. In both branches the defender is mirrored by x scale -1 only when its
        // IsAttacker flag matches the attacker's side.
        if (_attacker.IsAttacker) {
            
            if (defender.IsAttacker) {
                defender.transform.localScale = new Vector3(-1,1,1); 
            }
            seq.Insert(0f,
                attacker.Move(_leftOutPoint, 0.4f)
                .SetEase(Ease.InCubic)
                .OnComplete(attacker.ShowShadow)
                );
            seq.Insert(0f,
                defender.Move(_rightOutPoint, 0.4f)
                .SetEase(Ease.InCubic)
                .OnComplete(defender.ShowShadow)
                );
            // The right-hand role always takes 0.8 s against 0.5 s on the left, so its arrival
            // sets the sequence length.
            seq.Insert(0.5f, attacker.Move(_leftEndPoint, 0.5f));
            seq.Insert(0.5f, defender.Move(_rightEndPoint, 0.8f));


        } else {
           
            if (!defender.IsAttacker) {
                defender.transform.localScale = new Vector3(-1, 1, 1);
            }
            seq.Insert(0f,
                attacker.Move(_rightOutPoint, 0.4f)
                .SetEase(Ease.InCubic)
                .OnComplete(attacker.ShowShadow)
                );
            seq.Insert(0f,
                defender.Move(_leftOutPoint, 0.4f)
                .SetEase(Ease.InCubic)
                .OnComplete(defender.ShowShadow)
                );
            seq.Insert(0.5f, attacker.Move(_rightEndPoint, 0.8f));
            seq.Insert(0.5f, defender.Move(_leftEndPoint, 0.5f));

        }

        seq.Insert(.45f, ScaleBackground(Vector3.one, 0.2f));
        // Fires as the end-point moves begin. The roles switch parent without keeping world
        // position, so their local position, rotation and scale carry over unchanged.
        seq.InsertCallback(0.5f, () => {
            AddRoleToAttackGroup(_attacker);
            AddRoleToAttackGroup(_defender);
        });

        seq.OnComplete(() => {
                _opened = true;
                _roleEffectGroup.gameObject.SetActive(true);
                _screenEffectGroup.gameObject.SetActive(true);
                // The effect groups become visible first, and the caller's callback runs half a
                // second later.
                Utils.SetTimeout(callback, .5f);
        });
    }

    /// <summary>
    /// Reads both local positions right after they were re-parented, before any tween moves them.
    /// The effect loads asynchronously and stays hidden for 0.1 s after loading, and the start
    /// sound plays when it loads.
    /// </summary>
    private void PlayLightEffect() {
        
        //获得双方角色中心点
        var attackPoint = _attacker.transform.localPosition;
        var defendPoint = _defender.transform.localPosition;

        var x = Mathf.Min(attackPoint.x, defendPoint.x) + Mathf.Abs(attackPoint.x - defendPoint.x) / 2f;
        // x is the midpoint of the two x values. y equals the midpoint only when both y values
        // share a sign. For example, y values of -400 and -600 give -400 minus 100, which is -500.
        var y = Mathf.Max(attackPoint.y, defendPoint.y) - Mathf.Abs(Mathf.Abs(attackPoint.y) - Mathf.Abs(defendPoint.y)) / 2f;

        PrefabUtils.GetGameObjectAsync("fighting_start", effect => {
            effect.gameObject.SetActive(false);
            UIUtils.SetTransforLayer(effect, "FrontUI", true);
            effect.transform.SetParent(_beginMaskImg.transform, false);
            effect.transform.localPosition = new Vector3(x, y, 0f);
            Utils.SetTimeout(() => {
                effect.gameObject.SetActive(true);
            }, 0.1f);
            Game.SoundManager.PlaySound("audio_battle_1_start", false, 0);
        });
    }

    private void AddRoleToAttackGroup(SpriteComponent role) {
        role.transform.SetParent(_attackGroup.transform, false);
        // 0.45 is the role scale inside the attack group; ShowHPChangedTextAnimation uses the same
        // factor to place its text.
        role.SetScale(Vector2.one * 0.45f);
    }

    /// <summary>
    /// Keeps the world position and records the resulting local position in role.position, which
    /// CloseScene later tweens back to.
    /// </summary>
    private void AddRoleToBeginMaskImage(SpriteComponent role) {
        role.transform.SetParent(_beginMaskImg.transform, true);
        role.position = role.transform.localPosition;
    }
    #endregion

    #region 闭幕

    /// <summary>
    /// Player-turn music plays only for the attack team type with the guide off. The roles move
    /// under the close mask, keeping their world position. All five tweens start at 0 and last 0.3
    /// s: the roles move to their recorded positions and shrink to 0.3, and the background's y
    /// scale collapses to 0. On completion both local scales reset to one, which also clears the
    /// defender's mirroring.
    /// </summary>
    public void CloseScene(Action<SpriteComponent,SpriteComponent> callback)
    {
          if(_teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK && !GameData.GuideEnable)
        {
            Game.SoundManager.PlayBGM("audio_bgm_player_turn", true, 0);
        }
        _roleEffectGroup.gameObject.SetActive(false);
        _screenEffectGroup.gameObject.SetActive(false);
        _ultTipBox.gameObject.SetActive(false);
        _attacker.transform.SetParent(_closeMaskImg.transform, true);
        _defender.transform.SetParent(_closeMaskImg.transform, true);
        _attacker.HideShadow();
        _defender.HideShadow();
        var seq = DOTween.Sequence().SetAutoKill<Sequence>();
        seq.Insert(0f, _attacker.Move(_attacker.position, 0.3f));
        seq.Insert(0f, _defender.Move(_defender.position, 0.3f));
        seq.Insert(0f, _attacker.Scale(Vector2.one * 0.3f, 0.3f));
        seq.Insert(0f, _defender.Scale(Vector2.one * 0.3f, 0.3f));
        seq.Insert(0f, ScaleBackground(new Vector3(1f, 0f, 1f), 0.3f));
        seq.OnComplete(() => {
            _attacker.transform.localScale = _defender.transform.localScale = Vector3.one;
            _opened = false;
            callback(_attacker, _defender);
        });
    }

    #endregion
    /// <summary>
    /// 加载当前战场
    /// 隐藏配置表就是为了让美术同学方便调地图数据
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="callback"></param>
    public void CreateScene(string sceneName, Action callback) {
        // Asking for the scene already named skips loading and calls back at once, in the same
        // call.
        if (_sceneName == sceneName) {
            callback();
            return;
        }
        _sceneName = sceneName;
        // The config needs at least four layers. Layer 0 goes to every Image under _scene1,
        // including one on _scene1 itself, and layers 1 to 3 go to the single images of the other
        // three scenes.
        Game.AssetManager.GetAsset<CombatSceneConfig>(sceneName, delegate (CombatSceneConfig config) {
            _sceneConfig = config;
            Utils.Each(_scene1.GetComponentsInChildren<Image>(), (Image image) => {
                image.sprite = _sceneConfig.layers[0];
            });
            _scene2.GetComponent<Image>().sprite = _sceneConfig.layers[1];
            _scene3.GetComponent<Image>().sprite = _sceneConfig.layers[2];
            _scene4.GetComponent<Image>().sprite = _sceneConfig.layers[3];
            callback();
        });
    }

    /// <summary>
    /// The 0.1 s default applies only when no duration is passed, and both callers here pass their
    /// own.
    /// </summary>
    private Tweener ScaleBackground(Vector3 v, float duration = 0.1f) {
        return _background.transform.DOScale(v, duration);
    }

    /// <summary>
    /// 怒气技能口号
    /// </summary>
    /// <param name="name"></param>
    /// <param name="source"></param>
    public void ShowUltTipBox(string name, string source) {
        // Fixed child paths: the icon sits at child 0 of child 0 and the text at child 0 of child
        // 1.
        Image icon = _ultTipBox.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        Text text = _ultTipBox.transform.GetChild(1).GetChild(0).GetComponent<Text>();
        // With an empty source the icon keeps whatever sprite it showed before.
        if (!string.IsNullOrEmpty(source)) {
            UIUtils.SetSprite(icon, source);
        }
        else {
            Log.Error(source + " not found");
        }
        text.text = name;
        _ultTipBox.gameObject.SetActive(true);
    }


    /// <summary>
    /// Every named effect is placed at the centre of the role effect group and faces by scaleX.
    /// </summary>
    public void PlaySkillSceneEffects(string[] effectNames) {
        if (effectNames == null || effectNames.Length <= 0)
            return;
        foreach (var name in effectNames) {
            Log.Debug("Scene effect Name  ====> ", name);
            CreateRoleEffect(name, Vector3.zero, new Vector3(scaleX,1,1));
        }
    }

    /// <summary>
    /// Only units on the "FrontUI" layer produce an effect; any other layer is skipped. The offset
    /// chooses the centre with scale one, or the attacker's or defender's point mirrored by scaleX.
    /// </summary>
    public void PlayEffects(EffectUnit[] effectUnits) {
        if (effectUnits == null || effectUnits.Length <= 0)
            return;
       foreach (EffectUnit unit in effectUnits) {
            Log.Debug("Scene effect Name  ====> ", unit.name);
            Vector3 position = Vector3.zero;
            Vector3 scale = Vector3.one;
            switch (unit.layer) {
                case "FrontUI":
                    switch (unit.offset) {
                        case EffectOffset.Center:
                            position = Vector3.zero;
                            break;
                        case EffectOffset.Attacker:
                            var attackerPoint = ToRoleEffectPoint(_attacker);
                            position = new Vector3(attackerPoint.x, attackerPoint.y, 0);
                            scale= new Vector3(scaleX,1,1);
                            break;
                        case EffectOffset.Defender:
                            var defenderPoint = ToRoleEffectPoint(_defender);
                            position = new Vector3(defenderPoint.x, defenderPoint.y, 0);
                            scale = new Vector3(scaleX,1,1);
                            break;
                    }
                    // The position, scale and unit are declared inside the loop, so each delayed
                    // call uses its own values. The role's point is sampled now, not when the
                    // delay ends.
                    Utils.SetTimeout(delegate () {
                        CreateRoleEffect(unit.name, position, scale);
                    }, unit.delay);
                    break;
            }
        }
    }

    private void CreateRoleEffect(string effectName, Vector3 position, Vector3 scale) {
        var effect = Effect.Initialize().CreateEffect(effectName, _roleEffectGroup.transform, "FrontUI", position, scale);
        effects.Add(effect);
    }

    /// <summary>
    /// Projects the role's world position to the screen through the canvas camera, then back into
    /// the role effect group's local space, so effects parented to that group land on the role.
    /// </summary>
    private Vector2 ToRoleEffectPoint(Component role) {
        Vector2 point = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera, role.transform.position);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_roleEffectGroup.GetComponent<RectTransform>(), point, _canvas.worldCamera, out localPoint);
        return localPoint;
    }

    public void ShowMoveStartEffect() {
        Vector2 point = ToRoleEffectPoint(_attacker);
        // The start effect uses -scaleX, so it is mirrored opposite to the other role effects.
        CreateRoleEffect("jump_start", point, new Vector3(-scaleX, 1, 1));
    }

    public void ShowMoveLoopEffect() {
        CreateRoleEffect("move_loop", Vector3.zero, new Vector3(scaleX,1,1));
    }

    /// <summary>
    /// Cleans each tracked effect, then empties the list so the next fight starts with none.
    /// </summary>
    private void DestroyEffects() {
        effects.ForEach((Effect effect) => {
            effect.Clean();
        });
        effects.Clear();
    }

    private void DestroyMaskImageChildren() {
        _beginMaskImg.transform.DestroyChildren();
    }

    /// <summary>
    /// Clones the HPFont template into the role effect group. x is the role's point plus its rect
    /// min plus half the width scaled by 0.45, less 70 when attackup is 1. For example, a point of
    /// (100, 50), a rect min of (-50, -100), a width of 200 and a height of 300 give x = 100 - 50 +
    /// 45 = 95, or 25 with attackup 1, and y = 50 - 100 + 135 = 85.
    /// </summary>
    public void ShowHPChangedTextAnimation(SpriteComponent role, float width, float height, int hpAmount) {
        HPFont hpBox = GameObject.Instantiate(_hpFont, _roleEffectGroup.transform, false);
        hpBox.Initialize();
        hpBox.UpdateValue(hpAmount, role.attackup);
        Vector2 roleEffectPos = ToRoleEffectPoint(role);
        Vector2 rinMin = role.rect.min;
        if (role.attackup == 1)
            hpBox.SetPosition(new Vector3(roleEffectPos.x + rinMin.x + width * 0.45f / 2 - 70, roleEffectPos.y + rinMin.y + height * 0.45f + _hpOffsetY, 0));
        else
            hpBox.SetPosition(new Vector3(roleEffectPos.x + rinMin.x + width * 0.45f / 2, roleEffectPos.y + rinMin.y + height * 0.45f + _hpOffsetY, 0));
        hpBox.gameObject.SetActive(true);
        Utils.SetTimeout(() => {
            // Unity's null check is also true for a destroyed object, which skips the box if it
            // was already removed, for example when the role effect group was cleared.
            if (hpBox != null)
                GameObject.Destroy(hpBox.gameObject);
            _hpOffsetY = 0f;
        }, 0.5f);
    }

    /// <summary>
    /// Tweens the combat scene's anchored y to absolute values in 0.033 s steps: 60, 0, 60, 0, 30,
    /// 0, 0, 10, 10, 0, 10, 0. It ends at 0 after about 0.4 s, which assumes the scene rests at y
    /// 0.
    /// </summary>
    public void Shake() {
        var seq = DOTween.Sequence().SetAutoKill<Sequence>();
        seq.Insert(0f, _ts.DOAnchorPosY(60f, 0.033f))
            .Insert(0.033f, _ts.DOAnchorPosY(0, 0.033f))
            .Insert(0.066f, _ts.DOAnchorPosY(60f, 0.033f))
            .Insert(0.099f, _ts.DOAnchorPosY(0, 0.033f))
            .Insert(0.132f, _ts.DOAnchorPosY(30f, 0.033f))
            .Insert(0.165f, _ts.DOAnchorPosY(0, 0.033f))
            .Insert(0.198f, _ts.DOAnchorPosY(0, 0.033f))
            .Insert(0.231f, _ts.DOAnchorPosY(10f, 0.033f))
            .Insert(0.264f, _ts.DOAnchorPosY(10f, 0.033f))
            .Insert(0.297f, _ts.DOAnchorPosY(0, 0.033f))
            .Insert(0.330f, _ts.DOAnchorPosY(10f, 0.033f))
            .Insert(0.363f, _ts.DOAnchorPosY(0, 0.033f));
    }

    /// <summary>
    /// Gives 1 when the attacker's local x is less than the defender's and -1 otherwise, including
    /// when they are equal. Each x is in its own parent's space.
    /// </summary>
    float scaleX
    {
        get
        {
            var point = _attacker.transform.localPosition;
            int scaleX =point.x < _defender.transform.localPosition.x ? 1 : -1;
            return scaleX;
        }
    }

    /// <summary>
    /// The face view gets the same facing sign as the role effects.
    /// </summary>
    public void ShowBtlFaceView(string source) {
        var view = Game.ViewManager.ShowView<BtlFaceView>();
        view.Show(source, scaleX);
    }



    #region 动画结束

    /// <summary>
    /// Drops the role references, resets the HP offsets and destroys everything under the role
    /// effect group before cleaning the tracked effects and the begin-mask children.
    /// </summary>
    public override void OnExitComplete() {
        base.OnExitComplete();
        _attacker = null;
        _defender = null;
        _hpOffsetX = 0f;
        _hpOffsetY = 0f;
        _roleEffectGroup.transform.DestroyChildren();
        DestroyEffects();
        DestroyMaskImageChildren();
    }

    public override void Stop()
    {
        // A background y scale of 0 is the closed state that OpenScene scales up from. Destroying
        // the children of the two masks and the attack group also destroys any roles still
        // parented there.
        _background.transform.localScale = new Vector3(1f,0f,1f);
        _attackGroup.transform.DestroyChildren();
        _beginMaskImg.transform.DestroyChildren();
        _closeMaskImg.transform.DestroyChildren();
    }

    /// <summary>
    /// Clearing _sceneName makes the next CreateScene reload even for the same scene name, since
    /// the config has just been unloaded.
    /// </summary>
    public override void Unload() {
        base.Unload();
        Utils.Each(_scene1.GetComponentsInChildren<Image>(), (Image image) => {
            image.sprite = null;
        });
        _scene2.GetComponent<Image>().sprite = null;
        _scene3.GetComponent<Image>().sprite = null;
        _scene4.GetComponent<Image>().sprite = null;
        Resources.UnloadAsset(_sceneConfig);
        _sceneConfig = null;
        _sceneName = string.Empty;

    }

    #endregion
}
