// Stand-in of the Unity player, the host program that starts the game (not Unity's code). It loads
// the game's assembly, makes the launch scene's objects that the game looks up by name (scenes are
// not written), runs the [RuntimeInitializeOnLoadMethod] methods, then runs frames in real time at
// Application.targetFrameRate. Typed commands on standard input stand in for the touch screen:
//   tree                  the active objects under the canvases, with what a user sees of each
//   click PATH            a finger's down, up and click on the object at PATH (names from a root, '/' between;
//                         Name[i] is the i-th of the siblings called Name, as `tree` shows them); an object
//                         that takes no click itself is touched where it stands: the topmost object there
//                         that takes one gets the click (a tile of the battle map, under the map's touch area)
//   drag FROM TO          a finger pressed on the object at FROM, moved to the one at TO and lifted there
//   type PATH TEXT        types TEXT into the InputField at PATH
//   key NAME              a key press (`key Escape` is the phone's back key)
//   wait SECONDS          runs frames for a time
//   until PATH [SECONDS]  runs frames until the object at PATH is active (10 s at most unless given)
//   home                  the phone's home key: the game goes to the background (OnApplicationFocus(false),
//                         OnApplicationPause(true) to every object)
//   resume                back to the game (OnApplicationPause(false), OnApplicationFocus(true))
//   quit
// When the game restarts the application (its Android activity's Restart), the player does as the phone: this
// process ends its game and a new process of the player starts it again from Main.InitializeOnLoad, with the saved
// PlayerPrefs and data folder; the commands that follow (and a wait or until that the restart cut short) go to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    // The launch scene's objects that the game looks up by name, with the components it reads.
    static readonly (string name, Type[] components)[] LaunchScene =
    {
        ("FrontUICamera", new[] { typeof(Camera) }),
        ("AttackEffectCamera", new[] { typeof(Camera) }),
        ("LaunchCanvas", new[] { typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster) }),
        ("FrontUICanvas", new[] { typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster) }),
        ("NorrorixTapPanel", new[] { typeof(RectTransform), typeof(Canvas) }),
        ("ScreenTopPanel", new[] { typeof(RectTransform), typeof(Canvas) }),
        ("ScreenTopPanel/Top", new[] { typeof(Image) }),
        ("ScreenTopPanel/Bottom", new[] { typeof(Image) }),
        ("AppsFlyer", new Type[0]),
        ("AppsFlyerTrackerCallbacks", new Type[0]),
        ("HelpShift", new Type[0]),
        ("EventSystem", new[] { typeof(EventSystem) }),
    };

    readonly bool _realTime;

    /// <param name="realTime">false runs frames as fast as they go (the tests), true keeps the frame rate.</param>
    public Player(bool realTime)
    {
        _realTime = realTime;
    }

    public bool Quit { get; private set; }

    /// <summary>A wait or until that the game's restart (EngineLoop.RestartRequested) cut short, to run again in the restarted game.</summary>
    public string CutShort { get; private set; }

    static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

    public void Start()
    {
        EngineLoop.Reset();
        foreach (var (name, components) in LaunchScene)
        {
            var go = new GameObject(name.Substring(name.LastIndexOf('/') + 1));
            if (name.Contains('/')) go.transform.SetParent(GameObject.Find(name.Substring(0, name.LastIndexOf('/'))).transform, false);
            foreach (var type in components) go.AddComponent(type);
            var canvas = go.GetComponent<Canvas>();
            if (canvas == null) continue;
            ((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            canvas.worldCamera = GameObject.Find("FrontUICamera").GetComponent<Camera>();
        }
        EngineLoop.RunInitializeOnLoadMethods(Assembly.Load("Game"));
    }

    public void RunFrame()
    {
        var clock = Stopwatch.StartNew();
        EngineLoop.Frame(FrameTime);
        var rest = FrameTime - clock.Elapsed.TotalSeconds;
        if (_realTime && rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
    }

    /// <summary>Runs frames for a time; false when the game's restart cuts it short.</summary>
    bool RunFor(float seconds)
    {
        var end = Time.unscaledTime + seconds - 0.0001f;
        while (Time.unscaledTime < end)
        {
            if (EngineLoop.RestartRequested) return false;
            RunFrame();
        }
        return true;
    }

    /// <summary>Carries out one typed command; returns what it prints.</summary>
    public string Run(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        var arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts.FirstOrDefault())
        {
            case null: return "";
            case "tree": return Tree();
            case "click": return Click(arg);
            case "drag":
                var ends = arg.Split(' ');
                return ends.Length == 2 ? Drag(ends[0], ends[1]) : "drag: FROM TO";
            case "type":
                var typed = arg.Split(new[] { ' ' }, 2);
                return Type(typed[0], typed.Length > 1 ? typed[1] : "");
            case "key":
                if (!Enum.TryParse<KeyCode>(arg, true, out var key)) return "key: no key " + arg;
                EngineLoop.PressKey(key);
                RunFrame();
                return "";
            case "wait":
                if (!RunFor(float.Parse(arg, CultureInfo.InvariantCulture))) CutShort = line;
                return "";
            case "until":
                var until = arg.Split(' ');
                var seen = Until(until[0], until.Length > 1 ? float.Parse(until[1], CultureInfo.InvariantCulture) : 10f);
                if (seen == null) CutShort = line;
                return seen ?? "";
            case "home":
                EngineLoop.Pause(true);
                return "";
            case "resume":
                EngineLoop.Pause(false);
                return "";
            case "quit":
                Quit = true;
                return "";
            default: return "unknown command: " + line;
        }
    }

    /// <summary>Runs frames until PATH is active; null when the game's restart cuts it short.</summary>
    string Until(string path, float seconds)
    {
        var end = Time.unscaledTime + seconds;
        while (Find(path) == null)
        {
            if (EngineLoop.RestartRequested) return null;
            if (Time.unscaledTime >= end) return "until: " + path + " is not active after " + seconds + " s";
            RunFrame();
        }
        return "until: " + path + " is active";
    }

    string Click(string path)
    {
        if (!Touch(path, out var go, out var position)) return "click: no active object at " + path;
        var hit = new RaycastResult { gameObject = go, screenPosition = position };
        var data = new PointerEventData(EventSystem.current)
        {
            position = position, pressPosition = position, pointerCurrentRaycast = hit, pointerPressRaycast = hit,
            rawPointerPress = go, pointerEnter = go, eligibleForClick = true, clickCount = 1, clickTime = Time.unscaledTime,
        };
        var hovered = new List<GameObject>();
        for (var t = go.transform; t != null; t = t.parent) hovered.Add(t.gameObject);
        foreach (var h in hovered) ExecuteEvents.Execute(h, data, ExecuteEvents.pointerEnterHandler);
        EngineLoop.SetPointer(position, true);
        data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler)
            ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        RunFrame();
        EngineLoop.SetPointer(position, false);
        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(go))
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
        foreach (var h in hovered) ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
        RunFrame();
        return "";
    }

    /// <summary>Where a finger on the object at PATH lands, and the object there that takes it.</summary>
    static bool Touch(string path, out GameObject target, out Vector2 position)
    {
        target = Find(path);
        position = target == null ? Vector2.zero : (Vector2)target.transform.position;
        if (target != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == null && ExecuteEvents.GetEventHandler<IPointerDownHandler>(target) == null)
            target = TopmostHandlerAt(position) ?? target;
        return target != null;
    }

    /// <summary>A finger pressed on FROM, moved to TO over a few frames and lifted there.</summary>
    string Drag(string fromPath, string toPath)
    {
        if (!Touch(fromPath, out var go, out var from)) return "drag: no active object at " + fromPath;
        if (!Touch(toPath, out _, out var to)) return "drag: no active object at " + toPath;
        var data = new PointerEventData(EventSystem.current) { position = from, pressPosition = from, rawPointerPress = go, pointerEnter = go };
        EngineLoop.SetPointer(from, true);
        data.pointerPress = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        RunFrame();
        data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        data.dragging = true;
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
        const int steps = 5;
        for (int i = 1; i <= steps; i++)
        {
            var at = Vector2.Lerp(from, to, (float)i / steps);
            data.delta = at - data.position;
            data.position = at;
            EngineLoop.SetPointer(at, true);
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            RunFrame();
        }
        EngineLoop.SetPointer(to, false);
        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        data.dragging = false;
        RunFrame();
        return "";
    }

    string Type(string path, string text)
    {
        var input = Find(path)?.GetComponent<InputField>();
        if (input == null) return "type: no active input at " + path;
        foreach (var ch in text) input.text += ch;
        input.onEndEdit.Invoke(input.text);
        RunFrame();
        return "";
    }

    /// <summary>The active object at a path from a root; Name[i] is the i-th sibling called Name.</summary>
    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
        foreach (var root in Named(roots, parts[0]))
        {
            var t = root;
            for (int i = 1; t != null && i < parts.Length; i++) t = Named(t.Cast<Transform>().ToList(), parts[i]).FirstOrDefault();
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    static IEnumerable<Transform> Named(List<Transform> siblings, string part)
    {
        var open = part.LastIndexOf('[');
        if (open < 0 || !part.EndsWith("]")) return siblings.Where(t => t.name == part);
        var name = part.Substring(0, open);
        var index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
        return siblings.Where(t => t.name == name).Skip(index).Take(1);
    }

    /// <summary>The last drawn (topmost) active object under the canvases that takes a click at a point.</summary>
    static GameObject TopmostHandlerAt(Vector3 point)
    {
        GameObject top = null;
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
            foreach (var rt in canvas.GetComponentsInChildren<RectTransform>())
            {
                var local = rt.InverseTransformPoint(point);
                if (rt.rect.Contains(new Vector2(local.x, local.y)) && rt.GetComponent<IPointerClickHandler>() != null) top = rt.gameObject;
            }
        return top;
    }

    /// <summary>The screen: every active object under the canvases, indented by depth, with its path and state.</summary>
    public string Tree()
    {
        var screen = new StringBuilder();
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.transform.parent == null))
            Print(canvas.transform, "", 0, screen);
        return screen.ToString().TrimEnd();
    }

    static void Print(Transform t, string parentPath, int depth, StringBuilder screen, string index = "")
    {
        if (!t.gameObject.activeSelf) return;
        var path = (parentPath == "" ? "" : parentPath + "/") + t.name + index;
        screen.Append(' ', depth * 2).Append(path).Append(State(t.gameObject)).AppendLine();
        var children = t.Cast<Transform>().ToList();
        foreach (var child in children)
        {
            var twins = children.Where(c => c.name == child.name).ToList();
            Print(child, path, depth + 1, screen, twins.Count > 1 ? "[" + twins.IndexOf(child) + "]" : "");
        }
    }

    static string State(GameObject go)
    {
        var seen = new List<string>();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled) seen.Add("\"" + text.text + "\"");
        var input = go.GetComponent<InputField>();
        if (input != null) seen.Add("input \"" + input.text + "\"" + (input.interactable ? "" : " disabled"));
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) seen.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " disabled"));
        var slider = go.GetComponent<Slider>();
        if (slider != null) seen.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture));
        var button = go.GetComponent<Button>();
        if (button != null)
        {
            var label = go.GetComponentsInChildren<Text>().Select(x => x.text).FirstOrDefault(x => !string.IsNullOrEmpty(x));
            seen.Add("button" + (label == null ? "" : " \"" + label + "\"") + (button.interactable ? "" : " disabled"));
        }
        else if (input == null && toggle == null && go.GetComponent<IPointerClickHandler>() != null) seen.Add("clickable");
        return string.Concat(seen.Select(s => "  [" + s.Replace("\n", "\\n") + "]"));
    }

    public static int Main(string[] args)
    {
        // PLAYER_REALTIME=0 runs frames as fast as they go (a script's waits then pass in game time).
        var player = new Player(System.Environment.GetEnvironmentVariable("PLAYER_REALTIME") != "0");
        player.Start();
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!player.Quit && !commands.IsCompleted)
        {
            if (EngineLoop.RestartRequested) return Restart(commands, player.CutShort);
            if (!commands.TryTake(out var line))
            {
                player.RunFrame();
                continue;
            }
            Console.WriteLine("> " + line);
            var output = player.Run(line);
            if (output != "") Console.WriteLine(output);
        }
        return 0;
    }

    /// <summary>
    /// The game restarts the application: its game stops here, a new process of the player starts it again, and the
    /// typed commands go on to that process (first the one the restart cut short); its exit ends this one.
    /// </summary>
    static int Restart(BlockingCollection<string> commands, string cutShort)
    {
        Console.WriteLine("restart: the game starts again in a new process of the player");
        var info = new ProcessStartInfo("dotnet", "\"" + typeof(Player).Assembly.Location + "\"") { RedirectStandardInput = true, UseShellExecute = false };
        using (var game = Process.Start(info))
        {
            if (cutShort != null) game.StandardInput.WriteLine(cutShort);
            while (!game.HasExited)
            {
                if (commands.TryTake(out var line, 100)) game.StandardInput.WriteLine(line);
                else if (commands.IsCompleted)
                {
                    game.StandardInput.Close();
                    game.WaitForExit();
                }
            }
            return game.ExitCode;
        }
    }
}
