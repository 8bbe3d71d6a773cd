// Stand-in of the Unity engine's API (not Unity's code): the frame loop that sends Awake, OnEnable,
// Start, Update, LateUpdate, OnDisable and OnDestroy in Unity's order, runs coroutines and Invoke,
// destroys objects at the end of the frame, and keeps Time. EngineLoop is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: the player (and the tests) start and step the game through it.</summary>
    public static class EngineLoop
    {
        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] method of the assembly, as Unity does after the first scene loads.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
        }

        /// <summary>Runs one frame that lasts deltaTime seconds.</summary>
        public static void Frame(float deltaTime) => World.Frame(deltaTime);

        /// <summary>A key pressed in the coming frame (Input.GetKeyDown).</summary>
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>The finger (the mouse's left button) at a screen point, pressed or not, from the coming frame on.</summary>
        public static void SetPointer(Vector2 position, bool pressed)
        {
            Input.mousePosition = position;
            if (Input.buttons[0] != pressed) (pressed ? Input.buttonsDown : Input.buttonsUp)[0] = true;
            Input.buttons[0] = pressed;
        }

        /// <summary>The application goes to the background (the phone's home key) or comes back to the front: every
        /// active behaviour gets OnApplicationFocus and OnApplicationPause, losing focus first and regaining it last.</summary>
        public static void Pause(bool paused) => World.Pause(paused);

        /// <summary>Set when the game asks its Android activity to restart the application: the host starts it again.</summary>
        public static bool RestartRequested { get; internal set; }

        /// <summary>Destroys every object and forgets all state, for a new start in the same process.</summary>
        public static void Reset()
        {
            World.Reset();
            RestartRequested = false;
        }
    }

    internal static class World
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() => live.Where(g => !g.destroyed).ToList();

        internal static void Reset()
        {
            foreach (var g in Live().Where(g => g.transform.parent == null)) DestroyNow(g);
            live.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear();
            doomed.Clear(); invokes.Clear(); operations.Clear();
            Time.Reset();
            PlayerPrefs.Reload();
            Resources.cache.Clear();
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var m = FindMethod(c.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, message);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Pause(bool paused)
        {
            foreach (var message in paused ? new[] { "OnApplicationFocus", "OnApplicationPause" } : new[] { "OnApplicationPause", "OnApplicationFocus" })
                foreach (var mb in behaviours.ToList())
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, message == "OnApplicationPause" ? paused : !paused);
        }

        // ---- life cycle ----
        internal static void Enter(GameObject root)
        {
            foreach (var go in Subtree(root)) { go.inWorld = true; live.Add(go); }
            if (root.activeInHierarchy) Activate(root);
        }

        static IEnumerable<GameObject> Subtree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static void Activate(GameObject root)
        {
            foreach (var go in Subtree(root))
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToList()) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb) { behaviours.Add(mb); pendingStart.Add(mb); }
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy) SetEnabled(b, true);
        }

        internal static void SetEnabled(Behaviour b, bool on)
        {
            if (b.enabledCalled == on) return;
            b.enabledCalled = on;
            Send(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Subtree(root))
                foreach (var c in go.components.ToList())
                {
                    if (c is Behaviour b && b.enabledCalled) SetEnabled(b, false);
                    if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
                }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!doomed.Any(d => ReferenceEquals(d.obj, obj))) doomed.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.inWorld && go.activeInHierarchy) Deactivate(go);
                    foreach (var g in Subtree(go).ToList())
                    {
                        foreach (var c in g.components.ToList()) End(c);
                        g.destroyed = true;
                    }
                    go.transform.SetParentRaw(null);
                    live.RemoveAll(g => g.destroyed);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    End(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void End(Component c)
        {
            if (c is Behaviour b && b.enabledCalled) SetEnabled(b, false);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, _ => true); behaviours.Remove(mb); pendingStart.Remove(mb); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- the frame ----
        internal static void Frame(float deltaTime)
        {
            // No FixedUpdate or OnGUI is sent in this frame, unlike Unity.
            Time.Advance(deltaTime);
            foreach (var mb in pendingStart.ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) { pendingStart.Remove(mb); Send(mb, "Start"); }
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled && !pendingStart.Contains(mb)) Send(mb, "Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.method);
            }
            foreach (var op in operations.Where(o => o.Ready).ToList()) op.Step();
            Resume(c => !(c.wait is WaitForEndOfFrame));
            foreach (var mb in behaviours.ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled && !pendingStart.Contains(mb)) Send(mb, "LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var c in coroutines.Where(phase).ToList())
                if (!c.done && Ready(c)) Step(c);
        }

        static bool Ready(Coroutine c) => (c.frame < Time.frameCount || c.wait is WaitForEndOfFrame) && c.wait switch
        {
            WaitForSeconds w => Time.time >= c.resumeAt,
            Coroutine other => other.done,
            AsyncOperation op => op.isDone,
            _ => true,
        };

        static void Step(Coroutine c)
        {
            c.wait = null;
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = c.stack.Peek().Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            Finish(c);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Follows the frame clock that Frame advances, not the wall clock Unity reads, so
        /// WaitForSecondsRealtime also ends by frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        /// <summary>
        /// dt is used whole, whereas Unity caps deltaTime at Time.maximumDeltaTime and scales it by
        /// Time.timeScale; neither exists here, so time and unscaledTime always agree.
        /// </summary>
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = unscaledDeltaTime = dt;
            time += dt;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// No step of Frame resumes on this yield specially, so Ready treats it like yield null and it
    /// resumes after Update in the next frame, whereas Unity resumes it after the next physics
    /// step.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        readonly Action _onDone;
        readonly Func<bool> _ready;
        readonly int _frame = Time.frameCount;

        /// <summary>Done in a later frame, once ready (when given) says so; then onDone runs.</summary>
        internal AsyncOperation(Action onDone, Func<bool> ready = null)
        {
            _onDone = onDone;
            _ready = ready;
            World.operations.Add(this);
        }

        internal bool Ready => _frame < Time.frameCount && (_ready == null || _ready());

        internal void Step()
        {
            World.operations.Remove(this);
            isDone = true;
            _onDone?.Invoke();
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
