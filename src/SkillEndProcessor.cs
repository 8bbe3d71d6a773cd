/*
 * Applies the delayed HP_DAMAGE_BEND entries an earlier skill queued, showing each one as an HP
 * change that holds the shared counter for 1 s. It then waits for the counter to drain and calls
 * the callback. Other entry types in the list are skipped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillEndProcessor : SkillProcessor {

    List<CombatDelayEffectDataVO> _delayActionEffects;
	Action _callback;

    public SkillEndProcessor(IMap imap, List<CombatDelayEffectDataVO> effects, Action callback) : base() {
		_iMap = imap;
		_delayActionEffects = effects;
        _callback = callback;
    }

    public override void Start() {
        DoDelayActionData();
		_coroutines.Add(Game.Mono.StartCoroutine(Wait()));
    }

    void DoDelayActionData() {
		if(_delayActionEffects == null) return;
		_delayActionEffects.ForEach(effect => {
			if(effect.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_BEND) {
				AddAmount("hp update begin =>");
				var role = _iMap.FindRole(effect.id);
				var value = (int)effect.value;
				role.ChangeHp(value);
				_iMap.ShowHPUpdateEffect(role, value, false);
				_timers.Add(Utils.SetTimeout(()=> { SubtractAmount("<= hp update end");}, 1));
			}
		});
		// This clears the list it was given, so the instance the earlier processor handed over is
		// emptied too.
		_delayActionEffects.Clear();
		_delayActionEffects = null;
    }

	IEnumerator Wait() {
		yield return new WaitUntil(()=> _amount <= 0);
		if(_callback != null) {
			_callback();
		}
    }

    public override void Cleanup() {
        base.Cleanup();
		_iMap = null;
		_delayActionEffects = null;
		_callback = null;
    }
}
