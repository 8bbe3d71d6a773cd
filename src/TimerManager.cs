/*
 * Runs delayed and repeating callbacks as coroutines on Game.Mono, waiting in real time so the
 * time scale does not affect them. Each timer gets an id from a static counter shared by all
 * instances, starting at 10001. Clearing a timer only flags it as cancelled. Its coroutine checks
 * the flag at the next tick and skips the handler there, so the handler does not run after the
 * clear. Separate id sets record which timers are timeouts and which are intervals, so each
 * clear-all method cancels only its own kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerManager
{
    private static long _uid = 10000;

    private readonly Dictionary<long, DelayAction> _delayActions = new Dictionary<long, DelayAction>();
    private readonly HashSet<long> _timeoutTimerSet = new HashSet<long>();
    private readonly HashSet<long> _intervalTimerSet = new HashSet<long>();

    public TimerManager()
    {
    }

    private static long GetUid()
    {
        _uid++;
        return _uid;
    }

    class DelayAction
    {
        public long id { get; set; }
        public float duration { get; set; }
        public bool isCancelled { get; set; }
        public Action handler { get; set; }
    }

    private IEnumerator CoroutineHandler(bool isRepeat, DelayAction action)
    {
        do
        {
            // The wait comes before the first call, so an interval first fires after one full
            // duration, not at once.
            yield return new UnityEngine.WaitForSecondsRealtime(action.duration);

            if (action.isCancelled)
            {
                _delayActions.Remove(action.id);
                yield break;
            }

            action.handler();
        }
        while (isRepeat);

        _delayActions.Remove(action.id);
        _timeoutTimerSet.Remove(action.id);
    }

    private long SetTimer(bool isRepeat, Action handler, float duration)
    {
        var action = new DelayAction() { id = GetUid(), duration = duration, handler = handler };

        // Starting the coroutine before the entry is stored still works, because the coroutine
        // yields on its wait before it touches the map.
        Game.Mono.StartCoroutine(CoroutineHandler(isRepeat, action));

        // Entries are removed from this map when a one-shot fires or a cleared timer reaches
        // its next tick.
        _delayActions[action.id] = action;

        return action.id;
    }

    /// <summary>
    /// Ids that are unknown or already finished are ignored.
    /// </summary>
    private void ClearTimer(long timerId)
    {
        DelayAction action = null;
        if (_delayActions.TryGetValue(timerId, out action))
        {
            action.isCancelled = true;
        }
    }

    public long SetTimeout(Action handler, float duration)
    {
        var id = SetTimer(false, handler, duration);
        _timeoutTimerSet.Add(id);
        return id;
    }

    public void ClearTimeout(long timerId)
    {
        ClearTimer(timerId);
        _timeoutTimerSet.Remove(timerId);
    }

    public long SetInterval(Action handler, float duration)
    {
        var id = SetTimer(true, handler, duration);
        _intervalTimerSet.Add(id);
        return id;
    }

    public void ClearInterval(long timerId)
    {
        ClearTimer(timerId);
        _intervalTimerSet.Remove(timerId);
    }

    public void ClearAllInterval()
    {
        foreach (long id in _intervalTimerSet)
        {
            ClearTimer(id);
        }
        _intervalTimerSet.Clear();
    }

    public void ClearAllTimeout()
    {
        foreach (long id in _timeoutTimerSet)
        {
            ClearTimer(id);
        }
        _timeoutTimerSet.Clear();
    }

    public void ClearAllTimer()
    {
        ClearAllInterval();
        ClearAllTimeout();
    }

}
