/*
 * Plays a skill on timers rather than animation events: a short lunge tween and fixed delays
 * decide when each action's effects land. Start chooses between a support move, when both roles
 * share a team, and one or two attacks. Each path applies effects through DoActionData, whose HP,
 * death and effect helpers raise the shared _amount counter and schedule timers that lower it.
 * Wait then polls until the counter drains and passes the queued delayed-damage entries to the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SkillAutoProcessor : SkillProcessor {

    CombatActionCDVO _cdAction;
    Action<List<CombatDelayEffectDataVO>> _callback;
    int _attackAmount;
    /// <summary>
    /// HP_DAMAGE_BEND entries are collected here instead of applied, and Wait hands them to
    /// _callback, so the caller decides when they take effect.
    /// </summary>
    List<CombatDelayEffectDataVO> _delayActionEffects;
    /// <summary>
    /// Length of one leg of the lunge tween, and also the delay before an attack's effects are
    /// applied, so damage lands as the attacker reaches the far point.
    /// </summary>
    const float CRASHDURATION = 0.066f;
    int _rate = 100;

    public SkillAutoProcessor() {}

    public SkillAutoProcessor(IMap iMap, SpriteComponent attacker, SpriteComponent defender, CombatActionSkillVO firstSkillAction, CombatActionSkillVO secondSkillAction, Action<List<CombatDelayEffectDataVO>> callback = null) {
		_amount = 0;
		_firstAction = firstSkillAction;
		_secondAction = secondSkillAction;
		_iMap = iMap;
		_delayActionEffects = new List<CombatDelayEffectDataVO>();
		InitializeAttacker(attacker);
		InitializeDefender(defender);
        _callback = callback;
    }

    protected sealed override void InitializeAttacker(SpriteComponent role) {
        _attacker = role;
    }

    protected sealed override void InitializeDefender(SpriteComponent role) {
        _defender = role;
        _defender.SetIndex(0);
    }

    public override void Start() {
        // 援护
        if(_attacker.teamType == _defender.teamType) {
            // On the same team the effects are applied at once with no lunge, and Wait starts
            // after a fixed 1 s delay.
            Help(_firstAction);
            _timers.Add(Utils.SetTimeout(()=> {
                _coroutines.Add(Game.Mono.StartCoroutine(Wait()));
            }, 1));
            return;
        }
        // 攻击
        Attack(_firstAction);
        // 连击
        if(_secondAction == null) {
            // Wait starts 0.132 s later, twice CRASHDURATION, so the delayed DoActionData at 0.066
            // s has already raised _amount before the poll can see a zero count.
            _timers.Add(Utils.SetTimeout(()=> {
                _coroutines.Add(Game.Mono.StartCoroutine(Wait()));
            }, 0.132f));
             return;
        }

        // The second hit follows after 0.332 s, or after 0.432 s when followAttack is set, and its
        // own Wait start is offset by the same 0.132 s.
        var delay = !_secondAction.followAttack ? 0.332f : 0.432f;
        _timers.Add(Utils.SetTimeout(()=> {

            Attack(_secondAction);

            _timers.Add(Utils.SetTimeout(()=> {
                _coroutines.Add(Game.Mono.StartCoroutine(Wait()));
            }, 0.132f));
        }, delay));
    }

    void Attack(CombatActionSkillVO actionSkillVo) {
        PlayUltEffects(actionSkillVo.isUlt);
        Crash();
        var timer = Utils.SetTimeout(()=> {
            DoActionData(actionSkillVo);
        }, CRASHDURATION);
        _timers.Add(timer);
    }

    void Help(CombatActionSkillVO actionSkillVo) {
        _attacker.SetAnimation("skill_1", false, 0, 0);
        _attacker.AddAnimation("stand", true, 0, 0);
        DoActionData(actionSkillVo);
    }

    void Crash() {
		Vector3 source = _attacker.transform.localPosition;
		Vector3 end = _defender.transform.localPosition;
        // The target point is 70 units from the attacker toward the defender; the Yoyo loop of 2
        // goes there and back, so the attacker ends where it started.
        Vector3 expandPoint = source + Direction(source, end) * 70;
		_attacker.transform.DOLocalMove(expandPoint, CRASHDURATION).SetLoops(2, LoopType.Yoyo);
    }

    IEnumerator Wait() {
		// Every AddAmount in this class is paired with a timed SubtractAmount, so the counter
		// drains once the last effect timer has run.
		yield return new WaitUntil(()=> _amount <= 0);
		if(_callback != null) {
			_callback(_delayActionEffects);
		}
    }

    void DoActionData(CombatActionSkillVO skillVo) {
        if(skillVo == null || skillVo.effects == null) return;
        // Entries of unknown type are ignored; damage, heal and death start timed effects, HP sets
        // the value with no effect, and HP_DAMAGE_BEND is only queued.
        skillVo.effects.ForEach(effect => {
            var data = effect.data;
			var taker = _iMap.FindRole(effect.takerId);
            data.ForEach(one => {
                if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE) {
					ChangeHpDown(taker, (int)one.value, skillVo.isUlt);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE) {
					Die(taker, 1);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_BEND) {
					CombatDelayEffectDataVO vo = CombatDelayEffectDataVO.Initialize(taker.id, one.type, one.value);
					_delayActionEffects.Add(vo);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL) {
					ChangeHpUp(taker, (int)one.value, skillVo.isUlt);
                } else if(one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP) {
					taker.SetHp((int)one.value);
                }
            });
        });
    }

	void PlayUltEffects(bool isUlt) {
		if(!isUlt) return;
		AddAmount("attack effect begin =>");
		var effectUnit = EffectUnit.Initialize("skill_trigger", EffectOffset.Attacker, 0, 1);
		_iMap.ShowMapEffect(effectUnit, _attacker.transform.localPosition);
		_timers.Add(Utils.SetTimeout(()=> { SubtractAmount(" <= attack effect end"); }, effectUnit.duration));
	}

	void ChangeHpDown(SpriteComponent role, int value, bool isUlt) {
		role.ChangeHp(value);
		JumpHPFont(role, value, isUlt);
		PlayHpDownEffect(role, value);
	}

	void ChangeHpUp(SpriteComponent role, int value, bool isUlt) {
        role.ChangeHp(value);
		JumpHPFont(role, value, isUlt);
		PlayHpUpdEffect(role);
	}

	void PlayHpUpdEffect(Component role) {
		var effectUnit = EffectUnit.Initialize("hp_up", EffectOffset.Defender, 0, 1);
		AddAmount("add hp effect begin =>");
		_iMap.ShowMapEffect(effectUnit, role.transform.localPosition);
		_timers.Add(Utils.SetTimeout(()=> { SubtractAmount(" <= add hp effect end"); }, effectUnit.duration));
	}

	void PlayHpDownEffect(SpriteComponent role, int value) {
		EffectUnit hurtEffectUnit;
		// A zero value shows the "immue" effect with the parry sound; any other value uses the
		// first of the taker's HpDownEffects.
		if(Math.Abs(value) == 0) {
			hurtEffectUnit = EffectUnit.Initialize("immue", EffectOffset.Defender, 0, 1);
			Game.SoundManager.PlaySound("audio_battle_1_parry");
		} else {
			hurtEffectUnit = EffectUnit.Initialize(role.script.HpDownEffects[0].name, EffectOffset.Defender, 0, 1);
			Game.SoundManager.PlaySound("audio_battle_hurt");
		}
		AddAmount(" hp down effect begin =>");
		_iMap.ShowMapEffect(hurtEffectUnit, role.transform.localPosition);
		var timer = Utils.SetTimeout(()=> {SubtractAmount(" <= hp down effect end");}, hurtEffectUnit.duration);
		_timers.Add(timer);
	}

	void JumpHPFont(SpriteComponent role, int value, bool isUlt) {
		AddAmount(" hp font jump begin =>");
		_iMap.ShowHPUpdateEffect(role, value, isUlt);
		var timer = Utils.SetTimeout(()=> {SubtractAmount(" <= hp font jump end");}, 1);
		_timers.Add(timer);
	}

	void Die(SpriteComponent role, float duration) {
		AddAmount("die begin =>");
		role.SetDead(true);
		role.PlayDieAnimation(0, duration);
		var timer = Utils.SetTimeout(()=> {
			SubtractAmount("<= die completed");
		}, duration);
		_timers.Add(timer);
		Game.SoundManager.PlaySound("audio_battle_die");
	}

    static Vector3 Direction(Vector3 a, Vector3 b) {
        Vector3 c = b - a;
        float d = c.magnitude;
        return c / d;
    }

    public override void Cleanup() {
        base.Cleanup();
        Log.Debug("SkillAutoProcessor : Cleanup to do");
        _attacker = null;
        _defender = null;
        _firstAction = null;
        _secondAction = null;
        _iMap = null;
        // The list cleared here is the same instance Wait passed to _callback.
        _delayActionEffects.Clear();
        _delayActionEffects = null;
        _callback = null;
    }
}
