/*
 * Drives an attack or an ultimate skill from animation events. Both roles forward COMBAT_EVENT
 * codes to DoCombatEvent, which plays the next animation, applies each action's effects on its
 * attacking frame and updates the shared _amount counter. Start begins either the walk or the
 * ultimate skill, or closes at once on a quick end. The turn finishes in one of two ways. Wait
 * fires the callback with false 0.2 s after the attacker is back in stand and every counted
 * animation has ended. Close, run on a close request, cancels everything, applies any action not
 * yet applied and fires the callback with true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using DG.Tweening;
using MelneMex;

public class SkillHandleProcessor : SkillProcessor {

    Action<List<CombatDelayEffectDataVO>, bool> _callback;
    IBattle _battle;
    /// <summary>
    /// Attacking frames handled so far: 0 means no action has been applied yet, 1 means the first
    /// one has, 2 means the second one has.
    /// </summary>
    int _attackAmount;
    int _maxHurtAmount;
    // Hurts started on the defender since its hurt animation last completed.
    int _hurtAmount;
    /// <summary>
    /// Once set, events are ignored and Wait cannot finish; _endClicked marks a pending close
    /// request that Close consumes.
    /// </summary>
    bool _end;
    bool _endClicked;
    bool _dead;
    /// <summary>
    /// Set 0.2 s after the attacker returns to stand; Wait needs it in addition to a zero counter.
    /// </summary>
    bool _attackEnd;
    /// <summary>
    /// Created on the first HP_DAMAGE_BEND entry, so it stays null when none occur and the callback
    /// may receive null.
    /// </summary>
    List<CombatDelayEffectDataVO> _delayActionEffects;

    public SkillHandleProcessor() {}

    public SkillHandleProcessor(IMap iMap, IBattle battle, SpriteComponent attacker, SpriteComponent defender, CombatActionSkillVO firstSkillAction, CombatActionSkillVO secondSkillAction, bool isQuickEnd, Action<List<CombatDelayEffectDataVO>, bool> callback = null) {
		_amount = 0;
        // Expected hit count, one or two.
        _maxHurtAmount = secondSkillAction == null ? 1 : 2;
		// A quick end sets both flags, so Start goes straight to Close.
		_end = isQuickEnd;
		_endClicked = isQuickEnd;
		_firstAction = firstSkillAction;
		_secondAction = secondSkillAction;
		_iMap = iMap;
		_battle = battle;
		InitializeAttacker(attacker);
		InitializeDefender(defender);
        _callback = callback;
    }

    protected sealed override void InitializeAttacker(SpriteComponent role) {
        _attacker = role;
        AddEventListener(role);
    }

    protected sealed override void InitializeDefender(SpriteComponent role) {
        _defender = role;
        _defender.SetIndex(0);
        AddEventListener(role);
    }

    protected virtual void AddEventListener(SpriteComponent role) {
        // One handler serves attacker and defender events, so codes from either role advance one
        // shared sequence.
        role.AddEvent("COMBAT_EVENT", DoCombatEvent);
    }

    protected virtual void RemoveEventListener(SpriteComponent role) {
        if(role == null) return;
        role.RemoveEvent("COMBAT_EVENT", DoCombatEvent);
    }

    void DoCombatEvent(CEvent e) {
        if(_end) return;
        // Codes 1 and 4 are received but do nothing; code 2 starts the ready pose.
        switch ((int)e.data) {
        case 2:
            PlayAttackReady();
            break;
        case CombatConstant.COMBAT_ATTACK_01:// 15
        case CombatConstant.COMBAT_ATTACK_02:// 16
            PlayAttack();
            break;
        case CombatConstant.COMBAT_ATTACKING:// 3
            OnAttacking();
            break;
        case CombatConstant.COMBAT_ATTACK_01_COMPLETED:// 18
        case CombatConstant.COMBAT_ATTACK_02_COMPLETED:// 17
            PlayAttackCompleted();
            break;
        case CombatConstant.COMBAT_HURT:// 4
            break;
        case CombatConstant.COMBAT_HURT_COMPLETED:// 11
            OnHurtCompleted();
            break;

        case CombatConstant.COMBAT_DIE_COMPLETED://14
            OnDieCompleted();
            break;
        case CombatConstant.COMBAT_SKILL_LOOP://5
            PlaySkillLoop();
            break;
        case CombatConstant.COMBAT_SKILL_WALK://6
            PlaySkillWalk();
            break;
        case CombatConstant.COMBAT_SKILL_END://7
            PlaySkillEnd();
            break;
        case CombatConstant.COMBAT_SKILL_END_COMPLETED://8
            PlaySkillEndCompleted();
            break;
        case 1:
            break;
        case CombatConstant.COMBAT_ADD_BUFF_COMPLETED://19
            OnAddBuffCompleted();
            break;
        }
        // Close acts only when a close request is pending, so on ordinary events this does
        // nothing.
        Close();
        
    }

    public override void Start() {
        _attackEnd = false;
		_coroutines.Add(Game.Mono.StartCoroutine(Wait()));
		// Close stops the Wait coroutine started just above.
		if(_end) { Close(); return; }
		// The hurt animation reads _dead to start from the defender's hurtFrame.
		_dead = IsDead(_firstAction);
		var skill = _firstAction.skill;
        if(_firstAction.isUlt) {
			PlaySkill(skill);
        } else {
			PlayAttackWalk();
        }
    }

    void PlaySkill(RoleSkill skill) {
		AddAmount("skill");
        _battle.ShowUltTipBox(skill.name, skill.resource.icon1);
        _attacker.SetAnimation("skill", false, 0, 0);
		_battle.PlayEffects(_attacker.script.SkillEffects);
    }

    void PlaySkillLoop() {
        _attacker.SetAnimation("skill_loop", false, 0, 0);
        _battle.ShowBtlFaceView(_attacker.script.tachie);
        // The close listener is registered only while _attackAmount is 0, before any action has
        // been applied.
        if(_attackAmount == 0) { QuickEndBattle(); }
		_battle.PlayEffects(_attacker.script.SkillLoopEffects);
        PlaySkillLoopScreenEffects();
        PlayDefenseSkillEffect();
    }

    void PlaySkillWalk() {
        TrackEntry entry = _attacker.SetAnimation("skill_walk", false, 0, 0);
		Move(_attacker.script.skillOffsetType, entry.Animation.Duration);
    }

    void PlaySkillEnd() {
        _attacker.SetAnimation("skill_end", false, 0, 0);
		_battle.PlayEffects(_attacker.script.SkillEndEffects);
    }

    void PlayAttackWalk() {
        _battle.ShowBtlFaceView(_attacker.script.tachie);
        if(_attackAmount == 0) { QuickEndBattle(); }
		// The walk starts 0.8 s after the face view appears, and the Move tween lasts
		// attackWalkDuration.
		_timers.Add(Utils.SetTimeout(()=> {
            _attacker.SetAnimation("attack_walk", false, 0, 0);
			Move(_attacker.script.attackOffsetType, _attacker.script.attackWalkDuration);
		}, 0.8f));
    }

    void PlayAttackReady() {
        _attacker.SetAnimation("attack_1_ready", false, 0, 0);
        _battle.PlayEffects(_attacker.script.RedayEffects);
        PlayDefenseSkillEffect();
    }

    void PlayAttack() {
        // With two actions the choice follows the second one. A non-ult second action uses
        // attack_2, whose two attacking frames apply both actions. An ult second action uses
        // attack_1 for the first hit and leaves the second hit to PlaySkill after completion.
        if (_maxHurtAmount == 1) {
			PlayAttack1();
        } else {
			_dead = IsDead(_secondAction);
            if(_secondAction.isUlt) {
				PlayAttack1();
            } else {
                PlayAttack2();
            }
        }
    }

    void PlayAttack1() {
		AddAmount("attack1");
        _attacker.SetAnimation("attack_1", false, 0, 0);
        _battle.PlayEffects(_attacker.script.Attack1Effects);
    }

    void PlayAttack2() {
		AddAmount("attack2");
        _attacker.SetAnimation("attack_2", false, 0, 0);
        _battle.PlayEffects(_attacker.script.Attack2Effects);
    }

	void Die(SpriteComponent role, float duration) {
		AddAmount("Die");
		role.PlayDieAnimation(0f, duration);
		Game.SoundManager.PlaySound("audio_battle_1_die");
	}

    void OnAttacking() {
        // The first attacking frame applies _firstAction and the second frame applies
        // _secondAction. Each is nulled so Close does not apply it again, and later frames apply
        // nothing.
        _attackAmount++;
        switch (_attackAmount) {
        case 1:
            DoActionData(_firstAction);
			_firstAction = null;
            break;
        case 2:
            DoActionData(_secondAction);
			_secondAction = null;
            break;
        }
    }

    void PlyaHurtingAnimations() {
        // Each hurt raises both _amount and _hurtAmount, and OnHurtCompleted releases them
        // together.
        AddAmount("Hurt 1");
        _hurtAmount++;
        _battle.Shake();
        
        Game.SoundManager.PlaySound("audio_battle_hurt");
        if(_dead) {
            // A dying defender's hurt animation starts from hurtFrame instead of 0.
            _defender.SetAnimation("hurt", false, 0, _defender.script.hurtFrame);
        } else {
            _defender.SetAnimation("hurt", false, 0, 0);
        }
        _battle.PlayEffects(_attacker.script.HurtEffects);
    }

    void PlayAddBuffAnimations() {
        AddAmount(" Add Buff ++");
        _battle.PlayEffects(_attacker.script.HpUpEffects);
        _defender.SetAnimation("skill_1", false, 0, 0);
    }

    void PlayAttackCompleted() {
        SubtractAmount("attack");
        if (_maxHurtAmount == 2 && _attackAmount == 1) {// 播放第二次攻击动作
            // A non-ult second action returns here without the stand pose; only a completion seen
            // with _attackAmount other than 1 ends in stand.
            if(!_secondAction.isUlt) return;
            _dead = IsDead(_secondAction);
            PlaySkill(_secondAction.skill);
        } else { // 攻击动作播放完成，播放stand
            PlayAttackStandLoopAnimation();
        }
    }

    void PlaySkillEndCompleted() {
        SubtractAmount("Skill");
        if(_maxHurtAmount == 2 && _attackAmount == 1) {// 播放第二次攻击动作
            // After an ultimate first action, the second action plays with attack_1.
            PlayAttack1();
        } else { // 攻击动作播放完成，播放stand
            PlayAttackStandLoopAnimation();
        }
    }

    void PlayAttackStandLoopAnimation() {
		_attacker.SetAnimation("stand", true, 0, 0);
        // Wait cannot finish before this timer sets _attackEnd.
        var timer = Utils.SetTimeout(()=> _attackEnd = true, 0.2f);
        _timers.Add(timer);
    }

    /// <summary>
    /// Releases every hurt started since the last completed one: a hurt started while another
    /// still plays (the two hits of attack_2) replaces it, so only the last one completes.
    /// </summary>
    void OnHurtCompleted() {
        // Example: attack2 plus two hurts give _amount 3 and _hurtAmount 2. This completion leaves
        // 1, which is released when the attack completes.
        _amount -= _hurtAmount;
        _hurtAmount = 0;
        // A dead defender keeps its die animation.
        if(!_defender.dead) {
            _defender.SetAnimation("stand", true, 0, 0);
        }
    }

    void OnAddBuffCompleted() {
        SubtractAmount("buff completed --");
        _defender.SetAnimation("stand", true, 0, 0);
    }

    void OnDieCompleted() {
        SubtractAmount("Die completed --");
    }

    void PlaySkillLoopScreenEffects() {
        // Before the first hit the skill comes from the first action; after it, from the second.
        RoleSkill skill = DataHelper.GetRoleSkill(_attackAmount == 0 ? _firstAction.skillId : _secondAction.skillId);
        if(skill == null) return;
        Log.Debug("skill.resource.effect ===> " + skill.resource.effect[0]);
        var effects = skill.resource.effect;
        var delay = _attacker.script.SkillSceneEffectPlayDelay;
        _timers.Add(Utils.SetTimeout(()=> _battle.PlaySkillSceneEffects(effects), delay));
    }

    void PlayDefenseSkillEffect() {
        // Takes the effects of the action about to land; the defender's defending effects play
        // once per SKILL or ULTSKILL data entry.
        var effects = _attackAmount == 0 ? _firstAction.effects : _secondAction == null ? null : _secondAction.effects;
        if(effects == null) return;
        effects.ForEach(effect => {
            var data = effect.data;
            data.ForEach(one => {
                if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL) {
				    _battle.PlayEffects(_defender.script.DefendingEffects);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_ULTSKILL) {
				    _battle.PlayEffects(_defender.script.DefendingEffects);
                }
            });
        });
    }

    void DoActionData(CombatEffectListVO skillVo) {
        if(skillVo == null || skillVo.effects == null) return;
        skillVo.effects.ForEach(effect => {
            var data = effect.data;
			var taker = _iMap.FindRole(effect.takerId);
            data.ForEach(one => {
                if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE) {
                    int value = (int)one.value;
                    // A zero damage value plays the immune effect and parry sound instead of a
                    // hurt, but still goes through OnRoleHpChanged.
                    if(value == 0) {
						_battle.PlayEffects(taker.script.ImmueEffects);
						Game.SoundManager.PlaySound("audio_battle_1_parry");
                    } else {
                        PlyaHurtingAnimations();
                    }
                    OnRoleHpChanged(taker, taker.script.width, taker.script.height, value);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE) {
                    taker.SetDead(true);
					// Under _end the die animation runs with duration 0.
					Die(taker, _end ? 0f : 2);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_BEND) {
                    if(_delayActionEffects == null) {
                        _delayActionEffects = new List<CombatDelayEffectDataVO>();
                    }
					CombatDelayEffectDataVO vo = CombatDelayEffectDataVO.Initialize(taker.id, one.type, one.value);
					_delayActionEffects.Add(vo);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL) {
					// A heal on anyone but the attacker plays the buff animation on _defender,
					// which holds _amount until the buff-completed event.
					if(taker.id != _attacker.id) PlayAddBuffAnimations();
					OnRoleHpChanged(taker, taker.script.width, taker.script.height, (int)one.value);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP) {
					taker.SetHp((int)one.value);
                }
            });
        });
    }

    void OnRoleHpChanged(SpriteComponent taker, float width, float height, int value) {
        taker.ChangeHp(value);
        _iMap.UpdateRoleHpProgressbar(taker.id, value);
        // After Close the HP text is skipped, while the HP value and the progress bar still
        // update.
        if(!_end) {
            _battle.ShowHPChangedTextAnimation(taker, width, height, value);
        }
    }

    IEnumerator Wait() {
        // This also requires !_end; after Close the coroutine is stopped and the callback comes
        // from Close instead.
        yield return new WaitUntil(()=> _attackEnd && _amount <= 0 && !_end);
        if(_battle != null) _battle.RemoveCloseListener();
        RemoveEventListener(_attacker);
        RemoveEventListener(_defender);
		if(_callback != null) _callback(_delayActionEffects, false);
    }

	void QuickEndBattle() {
		_battle.AddCloseListener(_=> {
			_endClicked = true;
			Close();
		});
	}

    void Close() {
        if(!_endClicked) return;
        _endClicked = false;
        // Setting _end makes DoCombatEvent ignore events and keeps Wait from finishing.
        _end = true;
        Log.Debug(TimeUtil.Milliseconds,"=====> close 2");
		_timers.ForEach(Utils.ClearTimeout);
		_timers.Clear();
        _coroutines.ForEach(coroutine => Game.Mono.StopCoroutine(coroutine));
        _coroutines.Clear();
        if(_battle != null) _battle.RemoveCloseListener();
        Game.ViewManager.CloseView<BtlFaceView>();
        _attacker.SetAnimation("stand", true, 0, 0);
        _defender.SetAnimation("stand", true, 0, 0);
        RemoveEventListener(_attacker);
        RemoveEventListener(_defender);
		// Actions not yet applied by OnAttacking are applied now, so their results land even when
		// animations are skipped; with _end set, HP text is skipped and deaths take 0 s.
		if(_firstAction != null) DoActionData(_firstAction);
        if(_secondAction != null) DoActionData(_secondAction);
        if(_callback != null) _callback(_delayActionEffects, true);
    }

    public override void Cleanup() {// 清理
        base.Cleanup();
        _battle.RemoveCloseListener();
        // Unlike Close, this sets stand without looping.
        _attacker.SetAnimation("stand", false, 0, 0);
        _defender.SetAnimation("stand", false, 0, 0);
        RemoveEventListener(_attacker);
        RemoveEventListener(_defender);
        if(_delayActionEffects != null)_delayActionEffects.Clear();
        _attacker = null;
        _defender = null;
        _battle = null;
        _iMap = null;
		_firstAction = null;
        _secondAction = null;
		_callback = null;
    }

/********* move start *********/
    void Move(int type, float duration) {
        // Only melee attackers that are far apart move. Type 3 shows a start effect, type 4 shows
        // start and loop effects, and other types move with no effect.
        if(!farApart) {
            return;
        }
        if(_attacker.script.IsRemote) return;
        switch (type) {
            case 3:
                _battle.ShowMoveStartEffect();
                break;
            case 4:
                _battle.ShowMoveStartEffect();
                _battle.ShowMoveLoopEffect();
                break;
        }
        Game.SoundManager.PlaySound("audio_battle_1_move");
        _attacker.transform.DOLocalMoveX(endValue, duration).SetEase(Ease.Linear);
    }

    // The attacker walks toward the defender only when the roles are more than 295 units apart on x.
    bool farApart {get {
        return Mathf.Abs(_attacker.transform.localPosition.x - _defender.transform.localPosition.x) > 295;
    }}

    /// <summary>
    /// The attacker's target x when the roles are farApart; otherwise 0. For example, with the
    /// attacker at x=-400, the defender at 0, a defender width of 200 and offsetX 20, the target
    /// is -120.
    /// </summary>
    float endValue {get {
        Vector3 attackerLocalPosition = _attacker.transform.localPosition;
        Vector3 defenderLocalPosition = _defender.transform.localPosition;
        float distance = attackerLocalPosition.x - defenderLocalPosition.x;
        if(farApart) {
           // For an attacker on the right, the attacker's own width is used: at x=400, with the
           // defender at 0, a width of 200 and offsetX 20, the target is 120.
           return distance < 0 ? defenderLocalPosition.x - _defender.GetComponent<RectTransform>().rect.width / 2 - _attacker.script.offsetX : defenderLocalPosition.x + _attacker.GetComponent<RectTransform>().rect.width / 2 + _attacker.script.offsetX;
        }
        return 0;
    }}
/********* move end *********/

    static bool IsDead(CombatEffectListVO skillVo) {
        // True when any data entry of any effect is DIE; break leaves only the inner loop, and
        // dead stays true.
        if(skillVo == null || skillVo.effects == null) return false;
        bool dead = false;
        skillVo.effects.ForEach(effect => {
            var data = effect.data;
            foreach (var one in data) {
                if(one.type != CombatConstant.COMBAT_ACTION_EFFECT_DIE) continue;
                dead = true;
                break;
            }
        });
        return dead;
    }
}
