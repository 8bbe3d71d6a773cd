using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using MelneMex;
using Spine;
using Spine.Unity;

/// <summary>
/// A unit on the battle map (hero, enemy or barrier): its tile, HP and death, its Spine animations,
/// moves and fades as tweens, and the "COMBAT_EVENT" codes its animations raise when they end.
/// Prefab (RoleItem, RoleItem2, BarrierItem) UIComponents: objs[0] the Spine skeleton, objs[1] the
/// shadow, objs[2] the data item (HP bar, CD); sliders[0] the HP bar; texts[0] the CD; images[0]
/// the buff tip, images[1] the debuff tip.
/// </summary>
public class SpriteComponent : CustomComponent
{
    /// <summary>
    /// Role effects (HP changes shown after a sync) still playing on the map.
    /// </summary>
    public static int STEP;

    // The code each animation raises when it ends (GameConstant.COMBAT_EVENT_*).
    private static readonly Dictionary<string, int> COMPLETED_EVENTS = new Dictionary<string, int>
    {
        { GameConstant.ANIMATION_ATTACK_WALK, GameConstant.COMBAT_EVENT_TYPE_ATTACK_WALK_COMPLETED },
        { GameConstant.ANIMATION_ATTACK_1_READY, GameConstant.COMBAT_EVENT_ATTACK_1_READY_COMPLETED },
        { GameConstant.ANIMATION_ATTACK_2_READY, GameConstant.COMBAT_EVENT_ATTACK_2_READY_COMPLETED },
        { GameConstant.ANIMATION_ATTACK_1, GameConstant.COMBAT_EVENT_ATTACK_1_COMPLETED },
        { GameConstant.ANIMATION_ATTACK_2, GameConstant.COMBAT_EVENT_ATTACK_2_COMPLETED },
        { "skill", GameConstant.COMBAT_EVENT_TYPE_SKILL_COMPLETED },
        { "skill_loop", GameConstant.COMBAT_EVENT_TYPE_SKILL_LOOP_COMPLETED },
        { "skill_walk", GameConstant.COMBAT_EVENT_TYPE_SKILL_WALK_COMPLETED },
        { "skill_end", GameConstant.COMBAT_EVENT_TYPE_SKILL_END_COMPLETED },
        { "hurt", GameConstant.COMBAT_EVENT_TYPE_HURT_COMPLETED },
        { GameConstant.ANIMATION_PREPARE, GameConstant.COMBAT_EVENT_TYPE_SKILL_1_COMPLETEED },
    };

    // The strikes of these animations land at their attack point (no skeleton events here: at the
    // end of the animation, before its completed code); attack_2, the double strike, lands twice.
    private static readonly Dictionary<string, int> ATTACK_POINTS = new Dictionary<string, int> { { GameConstant.ANIMATION_ATTACK_1, 1 }, { GameConstant.ANIMATION_ATTACK_2, 2 }, { "skill_end", 1 } };

    public string id { get; private set; }
    public FigureScript script { get; private set; }
    public Vector5 tilePoint { get; private set; }
    public int teamType { get; private set; }
    public bool actionMode { get; set; }
    public bool dead { get; private set; }
    public int attackup { get; set; }
    // The place the battleground keeps to bring the unit back to.
    public Vector3 position { get; set; }

    private readonly EventDispatcher _events = new EventDispatcher();
    private RoleVO _vo;
    private SkeletonGraphic _skeleton;
    private GameObject _shadow;
    private GameObject _dataItem;
    private Slider _hpBar;
    private Text _cdText;
    private Image _buffTip;
    private Image _debuffTip;
    private int _hp;

    public bool IsAttacker
    {
        get { return teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK; }
    }

    public Rect rect
    {
        get { return _skeleton.rectTransform.rect; }
    }

    protected override void InitComponent()
    {
        _skeleton = uiComponents.objs[0].GetComponent<SkeletonGraphic>();
        if (_skeleton == null)
        {
            _skeleton = uiComponents.objs[0].AddComponent<SkeletonGraphic>();
        }
        _shadow = uiComponents.objs[1];
        _dataItem = uiComponents.objs[2];
        _hpBar = uiComponents.sliders[0];
        _cdText = uiComponents.texts[0];
        _buffTip = uiComponents.images[0];
        _debuffTip = uiComponents.images[1];
    }

    /// <summary>
    /// Loads the unit's figure script (column resource.script) and skeleton, shows it standing on
    /// its tile, then calls back.
    /// </summary>
    public void Create(RoleVO vo, Action callback)
    {
        script = ReflectionHelper.CreateInstance<FigureScript>(vo.script);
        SetLocalPosition(vo.point);
        Game.AssetManager.GetAsset<SkeletonDataAsset>(vo.animationName + "_SkeletonData", asset =>
        {
            _skeleton = SpineUtils.Spine_CreateSkeletonGraphic(_skeleton.gameObject, asset);
            _skeleton.AnimationState.Complete += OnAnimationComplete;
            SetAnimation("stand", true);
            UpdateDataItemActive(!dead);
            callback();
        });
    }

    /// <summary>
    /// The unit enters (or comes back to) the map on its tile.
    /// </summary>
    public void Join(RoleVO vo)
    {
        Sync(vo);
        SetLocalPosition(vo.point);
        SetDead(false);
        gameObject.SetActive(true);
        _skeleton.color = Color.white;
        UpdateDataItemActive(true);
    }

    public void Sync(RoleVO vo)
    {
        _vo = vo;
        id = vo.id;
        teamType = vo.teamType;
        tilePoint = vo.point;
        attackup = vo.attackUp;
        actionMode = vo.actionMade;
        SetHp(vo.hp.value);
        SyncCD(vo);
        ChangeBuffTips();
    }

    /// <summary>
    /// Sync while the battleground is open: the values change at once.
    /// </summary>
    public void Sync1(RoleVO vo)
    {
        Sync(vo);
        SetLocalPosition(vo.point);
    }

    /// <summary>
    /// Sync on the map: a change of HP is shown as an effect, counted in STEP until it ends.
    /// </summary>
    public void Sync2(RoleVO vo)
    {
        int delta = vo.hp.value - _hp;
        Sync(vo);
        SetLocalPosition(vo.point);
        if (delta == 0)
        {
            return;
        }
        STEP++;
        _hpBar.value = _hp - delta;
        _hpBar.DOValue(_hp, 0.3f).OnComplete(() => STEP--);
    }

    public void SyncCD(RoleVO vo)
    {
        _cdText.gameObject.SetActive(vo.maxCd >= 0);
        _cdText.text = vo.cd.ToString();
    }

    public void ChangeBuffTips()
    {
        if (_vo == null)
        {
            return;
        }
        var attributes = new[] { _vo.dmg, _vo.defPhy, _vo.defMag, _vo.speed, _vo.move };
        _buffTip.gameObject.SetActive(Array.Exists(attributes, a => a.buffValue != 0));
        _debuffTip.gameObject.SetActive(Array.Exists(attributes, a => a.debuffValue != 0));
    }

    public TrackEntry SetAnimation(string name, bool loop = false, int trackIndex = 0, int endFrame = 0)
    {
        return SpineUtils.Spine_SetAnimation(_skeleton, name, loop, 0, endFrame, trackIndex);
    }

    public void AddAnimation(string name, bool loop, int trackIndex = 0, int endFrame = 0)
    {
        SpineUtils.Spine_AddAnimation(_skeleton, name, loop, 0, endFrame, trackIndex);
    }

    public string GetAnimationName()
    {
        var current = _skeleton.AnimationState.GetCurrent(0);
        return current == null ? string.Empty : current.Animation.Name;
    }

    private void OnAnimationComplete(TrackEntry entry)
    {
        var name = entry.Animation.Name;
        int strikes;
        ATTACK_POINTS.TryGetValue(name, out strikes);
        for (int i = 0; i < strikes; i++)
        {
            DispatchCombatEvent(GameConstant.COMBAT_EVENT_TYPE_ATTACKING);
        }
        int code;
        if (COMPLETED_EVENTS.TryGetValue(name, out code))
        {
            DispatchCombatEvent(code);
        }
    }

    private void DispatchCombatEvent(int code)
    {
        _events.DispatchEvent(GameConstant.COMBAT_EVENT, code);
    }

    public void AddEvent(string type, CEventHandler handler)
    {
        _events.AddEventListener(type, handler);
    }

    public void RemoveEvent(string type, CEventHandler handler)
    {
        _events.RemoveEventListener(type, handler);
    }

    public Tweener Move(Vector5 point, float duration)
    {
        tilePoint = point;
        return Move(CombatUtils.TilePointToLocalPoint(point), duration);
    }

    public Tweener Move(Vector2 position, float duration)
    {
        return transform.DOLocalMove(position, duration);
    }

    public Tweener Scale(Vector2 scale, float duration)
    {
        return transform.DOScale(new Vector3(scale.x, scale.y, 1f), duration);
    }

    public Tweener FadeAnimation(float alpha, float duration, Action callback = null)
    {
        return _skeleton.DOFade(alpha, duration).OnComplete(() => callback?.Invoke());
    }

    public void SetLocalPosition(Vector5 point)
    {
        tilePoint = point;
        SetLocalPosition(CombatUtils.TilePointToLocalPoint(point));
    }

    public void SetLocalPosition(Vector2 position)
    {
        transform.localPosition = position;
    }

    public void SetScale(Vector2 scale)
    {
        transform.localScale = new Vector3(scale.x, scale.y, 1f);
    }

    public void SetIndex(int index)
    {
        transform.SetSiblingIndex(index);
    }

    public void SetHp(int hp)
    {
        _hp = Mathf.Max(0, hp);
        _hpBar.maxValue = _vo == null ? _hp : _vo.hp.maxValue;
        _hpBar.value = _hp;
    }

    public void ChangeHp(int delta)
    {
        SetHp(_hp + delta);
    }

    public void SetDead(bool dead)
    {
        this.dead = dead;
    }

    /// <summary>
    /// After the delay the unit fades out over the duration, is hidden and raises the die
    /// completed code.
    /// </summary>
    public void PlayDieAnimation(float delay, float duration)
    {
        UpdateDataItemActive(false);
        _skeleton.DOFade(0f, duration).SetDelay(delay).OnComplete(() =>
        {
            gameObject.SetActive(false);
            DispatchCombatEvent(GameConstant.COMBAT_EVENT_TYPE_DIE_COMPLETEED);
        });
    }

    public void ShowShadow()
    {
        _shadow.SetActive(true);
    }

    public void HideShadow()
    {
        _shadow.SetActive(false);
    }

    public void Gray()
    {
        _skeleton.material = SpineUtils.greyMat;
    }

    public void UnGray()
    {
        _skeleton.material = SpineUtils.defaultMat;
    }

    public void UpdateDataItemActive(bool active)
    {
        _dataItem.SetActive(active);
    }
}
