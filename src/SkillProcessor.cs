/*
 * Holds the state the skill processors share: the two roles, up to two actions, the map, a counter
 * of running effects, and the timer ids and coroutines that Cleanup cancels.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillProcessor {

    protected SpriteComponent _attacker;
    protected SpriteComponent _defender;
    protected CombatActionSkillVO _firstAction;
    protected CombatActionSkillVO _secondAction;
	protected IMap _iMap;
	/// <summary>
	/// Raised when a counted effect or animation starts and lowered when it ends; subclasses wait
	/// until it reaches zero or below.
	/// </summary>
	protected int _amount;
    protected readonly List<long> _timers = new List<long>();
    protected readonly List<Coroutine> _coroutines = new List<Coroutine>();

    public SkillProcessor() {}

    protected virtual void InitializeAttacker(SpriteComponent role) {}
    protected virtual void InitializeDefender(SpriteComponent role) {}
    public virtual void Start() {}

    protected void AddAmount(string name = "") {
        _amount++;
        Log.Debug(" *** start effect : " , name, " : ", _amount);
    }

    protected void SubtractAmount(string name = "") {
        _amount--;
        Log.Debug(" ### end effect : ", name, " : ", _amount);
    }

    public virtual void Cleanup() {
        _coroutines.ForEach(coroutine => Game.Mono.StopCoroutine(coroutine));
        _coroutines.Clear();
        _timers.ForEach(Utils.ClearTimeout);
        _timers.Clear();
    }
}
