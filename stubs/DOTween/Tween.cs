// Stand-in of DOTween (DG.Tweening), not its code: the tweens, sequences and settings that the game
// calls, written from DOTween's documented behaviour. Tweens run in the engine's frame loop: one
// hidden DontDestroyOnLoad object ("[DOTween]") moves every playing tween by Time.deltaTime in its
// Update. A tween waits its delay, takes its start value when it starts (so tweens appended in a
// sequence go on from where the previous one ended), moves with its ease, loops (Restart or Yoyo)
// and calls OnStart, OnUpdate and OnComplete when the time comes; a finished tween is killed unless
// SetAutoKill(false). A tween whose target was destroyed is killed without completing. An error in
// one tween or callback is logged and does not stop the others.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

// The game imports it; no type of it is used.
namespace DG.Tweening.Plugins.Options { }

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    // Unset (the default of the enum) means DOTween's default ease, OutQuad.
    public enum Ease { Unset, Linear, InOutSine, InCubic, InOutCubic, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target, id;
        internal Sequence owner;
        internal float delay, duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool autoKill = true, active = true, started, completed, paused, unscaled, relative;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal TweenCallback<int> onWaypointChange;

        // Delay and loops count inside a sequence too (an endless nested tween plays once there).
        internal float Length => delay + duration * (loops < 0 ? float.PositiveInfinity : loops);

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Stops the tween for good; with complete, it first jumps to its end (callbacks included).</summary>
        public void Kill(bool complete = false)
        {
            if (!active || owner != null) return;
            if (complete) GotoEnd();
            active = false;
            DOTween.Remove(this);
            DOTween.Call(onKill);
        }

        /// <summary>Jumps to the end: the end value, the callbacks on the way and OnComplete; then killed if auto-kill.</summary>
        public void Complete()
        {
            if (!active || owner != null) return;
            GotoEnd();
            if (autoKill) Kill();
        }

        internal bool Matches(object targetOrId) => targetOrId != null && (ReferenceEquals(this, targetOrId) || Equals(id, targetOrId) || Equals(target, targetOrId));

        // An endless tween ends with the loop it is in.
        internal void GotoEnd()
        {
            if (completed) return;
            if (loops < 0) loops = 1 + (started && duration > 0f ? (int)(Math.Max(0f, position - delay) / duration) : 0);
            Goto(Length);
        }

        // Sets the tween to a time measured from its creation (delay included).
        internal void Goto(float time)
        {
            position = time;
            if (time < delay && !started) return;
            if (!started)
            {
                started = true;
                Startup();
                DOTween.Call(onStart);
            }
            float local = Math.Max(0f, time - delay);
            bool done = loops >= 0 && local >= duration * loops;
            int loop = done ? loops - 1 : duration > 0f ? (int)(local / duration) : 0;
            float inLoop = done ? duration : local - loop * duration;
            Apply(inLoop, loop);
            DOTween.Call(onUpdate);
            if (done) Finish();
        }

        void Finish()
        {
            if (completed) return;
            completed = true;
            DOTween.Call(onComplete);
        }

        internal virtual void Startup() { }

        // Shows the tween at a time inside one loop.
        internal abstract void Apply(float inLoop, int loop);

        // Where a loop stands, 0 to 1 and eased, going back on the odd loops of a yoyo.
        internal float Progress(float inLoop, int loop)
        {
            float t = duration > 0f ? Math.Min(1f, inLoop / duration) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            return Easing.Evaluate(ease, t);
        }
    }

    public abstract class Tweener : Tween { }

    // A value that goes from the getter's value at the start to the end value (to the start plus
    // the end value when SetRelative).
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> _get;
        readonly Action<T> _set;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _add;
        T _start, _end;
        bool _captured;

        internal ValueTweener(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            _get = get; _set = set; _end = end; _lerp = lerp; _add = add;
            this.duration = duration;
            DOTween.Add(this);
        }

        // The start is taken once: a looping sequence plays its tweens again from the same values.
        internal override void Startup()
        {
            if (_captured) return;
            _captured = true;
            _start = _get();
            if (relative) _end = _add(_start, _end);
        }
        internal override void Apply(float inLoop, int loop)
        {
            if (!TargetGone) _set(_lerp(_start, _end, Progress(inLoop, loop)));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _tweens = new List<(float, Tween)>();
        readonly List<(float at, TweenCallback callback)> _callbacks = new List<(float, TweenCallback)>();
        float _last, _shown = -1f;
        int _loop;

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(_last, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.owner = this;
            if (t.loops < 0) t.loops = 1;
            _tweens.Add((atPosition, t));
            _last = atPosition;
            duration = Math.Max(duration, atPosition + t.Length);
            return this;
        }

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);
        public Sequence PrependCallback(TweenCallback callback) => InsertCallback(0f, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            _callbacks.Add((atPosition, callback));
            _last = atPosition;
            duration = Math.Max(duration, atPosition);
            return this;
        }

        // The children in the order of their places (the order they were added for equal places);
        // a callback goes off when the time reaches its place going forward.
        internal override void Apply(float inLoop, int loop)
        {
            if (loop != _loop)
            {
                _loop = loop;
                _shown = -1f;
                if (loopType == LoopType.Restart)
                    foreach (var (_, t) in _tweens) { t.started = t.completed = false; }
            }
            float time = loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - inLoop : inLoop;
            var events = _tweens.Select((x, i) => (x.at, i, x.tween, (TweenCallback)null))
                .Concat(_callbacks.Select((x, i) => (x.at, i + _tweens.Count, (Tween)null, x.callback)))
                .OrderBy(x => x.at).ThenBy(x => x.Item2).ToList();
            foreach (var (at, _, tween, callback) in events)
            {
                if (tween != null)
                {
                    if (time >= at || tween.started) tween.Goto(Math.Min(time - at, tween.Length));
                }
                else if (time >= at && at > _shown) DOTween.Call(callback);
            }
            _shown = time;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        // The object whose Update moves the tweens; a new world (EngineLoop.Reset) gets a new one
        // and drops the tweens of the old.
        internal sealed class Runner : MonoBehaviour
        {
            void Update() => Step();
        }

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Step()
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.active || t.completed || t.paused) continue;
                if (t.TargetGone) { t.Kill(); continue; }
                try { t.Goto(t.position + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)); }
                catch (Exception e) { Debug.LogWarning("DOTween: a tween failed and was killed: " + e); t.Kill(); continue; }
                if (t.completed && t.autoKill) t.Kill();
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(null, () => getter(), x => setter(x), endValue, duration, Easing.Lerp, (a, b) => a + b);

        public static Tweener To(Core.DOGetter<int> getter, Core.DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(null, () => getter(), x => setter(x), endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * p), (a, b) => a + b);

        /// <summary>Kills the playing tweens whose target or id is targetOrId (a tween given here is itself).</summary>
        public static int Kill(object targetOrId, bool complete = false) => KillWhere(t => t.Matches(targetOrId), complete);

        /// <summary>Whether a tween with this target or id is alive (playing, paused or finished and kept).</summary>
        public static bool IsTweening(object targetOrId) => tweens.Any(t => t.active && t.Matches(targetOrId));

        public static int KillAll(bool complete = false) => KillWhere(t => true, complete);

        internal static int KillWhere(Func<Tween, bool> which, bool complete)
        {
            var doomed = tweens.Where(t => t.active && which(t)).ToList();
            foreach (var t in doomed) t.Kill(complete);
            return doomed.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t) where T : Tween => t.SetRelative(true);
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.started) t.relative = isRelative; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }
    }

    internal static class Easing
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(float)(Math.Cos(Math.PI * t) - 1) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
                case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((Back + 1f) * u + Back); }
                default: return t * (2f - t);
            }
        }

        // Not clamped: a Back ease goes past its ends.
        internal static float Lerp(float a, float b, float p) => a + (b - a) * p;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float p) => a + (b - a) * p;
    }
}
