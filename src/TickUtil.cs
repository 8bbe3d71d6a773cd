/*
 * Runs repeating callbacks at fixed real-time intervals, sharing one coroutine per distinct
 * interval. Tick stores a handler under a fresh id in _ticks and, if no coroutine exists for that
 * interval, starts one and records it in _coroutines. The coroutine repeatedly collects every
 * handler whose duration matches, calls them, and waits the interval in unscaled time. StopTick
 * removes an id and stops the interval's coroutine once no tick uses it. Intervals match by exact
 * float equality, so 1f and 0.999f get separate coroutines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TickUtil {

    private class TickItem {

        public float duration;
        public bool isRepeat;
        public Action handler;

        public TickItem(float duration, Action handler) {
            this.isRepeat = true;
            this.duration = duration;
            this.handler = handler;
        }
    }

    private const float PER_SECOND = 1.0f;

    private static Dictionary<long, TickItem> _ticks = new Dictionary<long, TickItem>();
    private static Dictionary<float, Coroutine> _coroutines = new Dictionary<float, Coroutine>();
    private static long _lastTickId;

    /// <summary>
    /// Starts from the clock's tick count but bumps it past the last id, so ids stay unique and
    /// increasing even when two calls read the same tick.
    /// </summary>
    private static long GenerateTickId() {
        long tickId = System.DateTime.Now.Ticks;
        if (tickId <= _lastTickId) {
            tickId = _lastTickId + 1;
        }
        _lastTickId = tickId;
        return tickId;
    }

    /// <summary>
    /// Copies matching handlers into a new list so a handler that calls StopTick or Tick doesn't
    /// change the dictionary while it is being enumerated.
    /// </summary>
    private static List<Action> GetHandlers(float time) {
        var handlers = new List<Action>();
        foreach (KeyValuePair<long, TickItem> kvp in _ticks) {
            if (kvp.Value.duration == time) {
                handlers.Add(kvp.Value.handler);
            }
        }
        return handlers;
    }

    public static long TickPerSecond(Action handler) {
        return Tick(PER_SECOND, handler);
    }

    /// <summary>
    /// Stops only the first tick whose handler equals the given delegate, whatever its interval;
    /// the break is needed because StopTick removes from _ticks, which would break the ongoing
    /// foreach.
    /// </summary>
    public static void StopPerSecondTick(Action handler) {
        foreach (KeyValuePair<long, TickItem> kvp in _ticks) {
            if (kvp.Value.handler == handler) {
                StopTick(kvp.Key);
                break;
            }
        }
    }

    public static long Tick(float time, Action handler) {
        if (!_coroutines.ContainsKey(time)) {
            // StartCoroutine runs CountdownHandler up to its first yield right away, before the
            // tick is added below, so a handler on a new interval first fires after one interval.
            var coroutine = Game.Mono.StartCoroutine(CountdownHandler(time));
            _coroutines[time] = coroutine;
        }
        long ticked = GenerateTickId();
        _ticks[ticked] = new TickItem(time, handler);
        return ticked;
    }

    public static void StopTick(long tickId) {
        TickItem tick;
        if (_ticks.TryGetValue(tickId, out tick)) {
            _ticks.Remove(tickId);
            if (!_ticks.Any(item => item.Value.duration == tick.duration)) {
                Coroutine coroutine;
                if (_coroutines.TryGetValue(tick.duration, out coroutine)) {
                    Game.Mono.StopCoroutine(coroutine);
                    _coroutines.Remove(tick.duration);
                }
            }
        }
    }

    public static void StopAll() {
        foreach (KeyValuePair<float, Coroutine> kvp in _coroutines) {
            Game.Mono.StopCoroutine(kvp.Value);
        }
        _ticks.Clear();
        _coroutines.Clear();
    }

    static System.Collections.IEnumerator CountdownHandler(float time) {
        while (true) {
            var handlers = GetHandlers(time);
            for (int i = 0, imax = handlers.Count; i < imax; ++i) {
                handlers[i]();
            }
            yield return new WaitForSecondsRealtime(time);
        }
    }
}
