/*
 * Applies all effects of one skill action at once, shows the matching visuals on the map, and
 * reports back when those visuals have finished. The constructor stores the map, attacker and
 * callback. Start passes the action through DoAutoActionData, which dispatches each effect datum
 * by type to helpers; each helper shows a visual, registers a named AddAmount and schedules the
 * matching SubtractAmount. Start then runs the Wait coroutine, which resumes once _amount is at or
 * below zero and hands the deferred damage entries to the callback. Cleanup releases the
 * references afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using BestHTTP.Extensions;
using UnityEngine;

public class SkillQuickHandleProcessor : SkillProcessor
{
	//-------------
	// getter/setter
	//-------------
	private Action<List<CombatDelayEffectDataVO>, bool> _callback;
	/// <summary>
	/// Collects HP_DAMAGE_BEND entries, which are not applied here but handed to the callback.
	/// </summary>
	private List<CombatDelayEffectDataVO> _delayActionEffects;

	//-------------
	// constructor
	//-------------
	public SkillQuickHandleProcessor(
		IMap iMap, 
		SpriteComponent attacker, 
		SpriteComponent defender,
		CombatActionSkillVO action, 
		Action<List<CombatDelayEffectDataVO>, bool> callback = null)
	{
		// This is the counter Wait polls; it is reset so a new processor starts idle.
		_amount = 0;
		_iMap = iMap;
		_firstAction = action;
		// The attacker must be set before Start, because PlayAddBuffEffect reads its position.
		this.InitializeAttacker(attacker);
		this.InitializeDefender(defender);
		_delayActionEffects = new List<CombatDelayEffectDataVO>();
		_callback = callback;
	}

	//-------------
	// methods
	//-------------
	protected sealed override void InitializeAttacker(SpriteComponent role)
	{
		_attacker = role;
	}

	protected sealed override void InitializeDefender(SpriteComponent role)
	{
		// Replaces _defender only when it already holds a reference; while it is null, the call
		// leaves it unchanged.
		if (_defender == null)
			return;
		_defender = role;
	}

	public override void Start()
	{
		// Effects are applied synchronously first, so every visual's counter entry is registered
		// before Wait first checks _amount.
		this.DoAutoActionData(_firstAction);
		_coroutines.Add(Game.Mono.StartCoroutine(this.Wait()));
	}

	private void DoAutoActionData(CombatActionSkillVO action)
	{
		// An action with no effects applies nothing, but Start still runs Wait, so the callback
		// still fires.
		if (action.effects == null)
			return;
		action.effects.ForEach((CombatEffectVO effect) => {
			// Each effect targets one role, found by takerId, and all of its data entries apply to
			// that taker.
			SpriteComponent taker = _iMap.FindRole(effect.takerId);
			effect.data.ForEach((CombatEffectDataVO one) => {
				// For damage, an add_buff visual plays at the attacker, then the taker gets the HP
				// change, the number popup and the hit effect.
				if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE) {
					this.PlayAddBuffEffect();
					this.ChangeHpDown(taker, (int)one.value, action.isUlt);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE) {
					// Plays the death animation over 1, tracked under the die key.
					this.Die(taker, 1.0f);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE_BEND) {
					// Bend damage is deferred: only the taker id, type and value are recorded for
					// the callback, with no visual here.
					CombatDelayEffectDataVO delayEffect = CombatDelayEffectDataVO.Initialize(
						taker.id, one.type, one.value
					);
					_delayActionEffects.Add(delayEffect);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE) {
					// For a forced move, value is an x,y string such as 3,5, which Move parses.
					this.Move(taker, (string)one.value);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_ADDATK) {
					this.PlayAddBuffEffect();
					this.ChangeAttribute(taker, taker.script, (int)one.value);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_ADDSPD) {
					this.PlayAddBuffEffect();
					this.ChangeAttribute(taker, taker.script, (int)one.value);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_ADDDEF) {
					this.PlayAddBuffEffect();
					this.ChangeAttribute(taker, taker.script, (int)one.value);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_ADDRES) {
					this.PlayAddBuffEffect();
					this.ChangeAttribute(taker, taker.script, (int)one.value);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL) {
					this.PlayAddBuffEffect();
					this.ChangeHpUp(taker, (int)one.value, action.isUlt);
				}
				else if (one.type == CombatConstant.COMBAT_ACTION_EFFECT_HP) {
					// Sets HP directly, with no visual and no counter entry, so it does not delay
					// the callback.
					taker.SetHp((int)one.value);
				}
				else {
					// Unknown types are logged and skipped.
					Debug.Log("Playe Effect : type not Found!");
				}
			});
		});
	}

	private void PlayAddBuffEffect()
	{
		// Built with the layerless overload, so its duration is 1 and the timer below releases it
		// after 1.
		EffectUnit effect = EffectUnit.Initialize(
            "add_buff",
            EffectOffset.Attacker,
            0f, 
            1f
        );
		this.AddAmount(effect.name);
		// Always placed at the attacker's local position, whichever role is the taker.
		_iMap.ShowMapEffect(effect, _attacker.transform.localPosition);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount(effect.name);
				}, 
				effect.duration
			)
		);
	}

    private void Die(SpriteComponent role, float duration)
	{
		// The role is marked dead before the animation starts; the die entry is released after the
		// same duration the animation is given.
		this.AddAmount("die");
        role.SetDead(true);
		role.PlayDieAnimation(0f, duration);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount("die");
				}, 
				duration
			)
		);
	}

	private void Move(SpriteComponent role, string value)
	{
		// value needs at least one comma, because result[1] is read; without one this throws
		// IndexOutOfRangeException. For example, 3,5 gives Vector5(3, 5), with 0 passed as the
		// fallback to ToInt32.
		string[] result = value.Split(',');
		Vector5 vector = new Vector5(
			result[0].ToInt32(0), 
			result[1].ToInt32(0)
		);
		this.AddAmount("move");
		// The move takes 0.4, which matches the timer below that releases the move entry.
		role.Move(vector, 0.4f);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount("move");
				},
				0.4f
			)
		);
	}

	private void ChangeAttribute(UnityEngine.Component role, FigureScript script, int value)
	{
		EffectUnit[] units;
		// A value above 0 picks the script's buff-up effects; zero or a negative value picks
		// buff-down. For example, -10 gives buff_down.
		if (value > 0) {
			units = script.BuffUpEffect;
		}
		else {
			units = script.buffDownEffect;
		}
        // Both default arrays hold one unit with duration 1, and their backing fields are private
        // to FigureScript, so subclasses cannot replace them.
        for (int i = 0; i < units.Length; i++) {
            // unit is declared inside the loop body, so each timer's lambda captures its own unit
            // and releases the matching name.
            EffectUnit unit = units[i];
			this.AddAmount(unit.name);
			_iMap.ShowMapEffect(unit, role.transform.localPosition);
			_timers.Add(
				Utils.SetTimeout(
					() => {
						this.SubtractAmount(unit.name);
					}, 
					unit.duration
				)
			);
		}
	}

	private void ChangeHpDown(SpriteComponent role, int value, bool isUlt)
	{
		// value reaches ChangeHp and the popup as received, with no change of sign.
		role.ChangeHp(value);
		this.JumpHPFont(role, value, isUlt);
		this.PlayHpDownEffect(role, value);
	}

	private void ChangeHpUp(SpriteComponent role, int value, bool isUlt)
	{
		role.ChangeHp(value);
		this.JumpHPFont(role, value, isUlt);
		this.PlayHpUpdEffect(role);
	}

	private void JumpHPFont(SpriteComponent role, int value, bool isUlt)
	{
		// The popup holds the hp_font entry for a fixed 1, regardless of any effect duration.
		this.AddAmount("hp_font");
		_iMap.ShowHPUpdateEffect(role, value, isUlt);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount("hp_font");
				}, 
				1f
			)
		);
	}

	private void PlayHpUpdEffect(UnityEngine.Component role)
	{
		EffectUnit effect = EffectUnit.Initialize(
            "hp_up", 
            EffectOffset.Defender,
            0f,
            1f
        );

		this.AddAmount(effect.name);
		_iMap.ShowMapEffect(effect, role.transform.localPosition);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount(effect.name);
				}, 
				effect.duration
			)
		);
	}

	private void PlayHpDownEffect(UnityEngine.Component role, int value)
	{
		EffectUnit effect;
		// Zero damage shows immue instead of hp_down: value 0 gives immue, and value -120 gives
		// hp_down. Math.Abs throws OverflowException for int.MinValue.
		if (Math.Abs(value) == 0)
            effect = EffectUnit.Initialize(
                "immue",
                EffectOffset.Defender,
                0f, 
                1f
            );
		else
            effect = EffectUnit.Initialize(
                "hp_down",
                EffectOffset.Defender,
                0f, 
                1f
            );
		
		this.AddAmount(effect.name);
		_iMap.ShowMapEffect(effect, role.transform.localPosition);
		_timers.Add(
			Utils.SetTimeout(
				() => {
					this.SubtractAmount(effect.name);
				}, 
				effect.duration
			)
		);
	}
	/// <summary>
	/// WaitUntil re-checks its predicate every frame. Once _amount is at or below zero, the
	/// deferred list is passed to the callback with false as the second argument.
	/// </summary>
	private IEnumerator Wait()
	{
		yield return new WaitUntil(() => {
			return _amount <= 0;
		});
		if (_callback != null)
			_callback.Invoke(_delayActionEffects, false);
	}

	//-------------
	// cleanup
	//-------------
	public override void Cleanup()
	{
		base.Cleanup();

		_firstAction = null;
		_attacker = null;
		_defender = null;
		_iMap = null;

		// Clears the same list instance the callback received, so a receiver that kept it sees it
		// empty afterwards. Because the field is then nulled, Cleanup must run only once.
		_delayActionEffects.Clear();
		_delayActionEffects = null;
		_callback = null;
	}
}
