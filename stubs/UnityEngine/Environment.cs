// Stand-in of the Unity engine's API (not Unity's code): the device around the game. Application
// and PlayerPrefs keep their files in the folder that the setting UNITY_DATA_PATH gives (default
// ~/.local/share/unity-standin); Resources reads src/Resources as Assets.cs reads files (or the folder UNITY_RESOURCES
// gives); Screen has a phone's size in portrait, 1080 x 1920, unless UNITY_SCREEN says "WxH";
// Debug writes to standard output; SceneManager loads a scene in the next frame (scenes are not
// written: the objects the game looks up by name are made by the player); Input is fed by the player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static string DataRoot
        {
            get
            {
                var root = System.Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin");
                Directory.CreateDirectory(root);
                return root;
            }
        }

        internal static string PrefsFile => Path.Combine(DataRoot, "PlayerPrefs.json");

        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(DataRoot, "files")).FullName;
        public static string dataPath => Path.GetDirectoryName(Resources.Root);
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// These values stay fixed here, whereas Unity reports those of the running build, platform
        /// and network.
        /// </summary>
        public static string identifier => "com.standin.game";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only writes the URL to the log and opens nothing, unlike Unity, which hands it to the
        /// device's browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void Report(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);
    }

    public static class Debug
    {
        static void Write(LogType type, object message, string stackTrace = "")
        {
            var text = message?.ToString() ?? "Null";
            Console.Out.WriteLine((type == LogType.Log ? text : "[" + type + "] " + text) + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Console.Out.Flush();
            Application.Report(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values;

        static Dictionary<string, JsonElement> Values => _values ??= File.Exists(Application.PrefsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Application.PrefsFile))
            : new Dictionary<string, JsonElement>();

        internal static void Reload() => _values = null;

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each write goes to disk at once, unlike Unity, which keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            // A removed key is written to disk straight away, whereas Unity waits for Save or
            // quit.
            if (Values.Remove(key)) Save();
        }

        public static void Save() => File.WriteAllText(Application.PrefsFile, JsonSerializer.Serialize(Values));
    }

    public static class Screen
    {
        static int Size(int index)
        {
            var setting = System.Environment.GetEnvironmentVariable("UNITY_SCREEN");
            var parts = string.IsNullOrEmpty(setting) ? new[] { "1080", "1920" } : setting.Split('x');
            return int.Parse(parts[index]);
        }

        public static int width => Size(0);
        public static int height => Size(1);
        /// <summary>
        /// The value is only stored, while Unity applies it to the device's screen dimming.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string deviceName => System.Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Handheld;
        /// <summary>
        /// Gives the memory the .NET garbage collector may use, in megabytes, not the device's RAM
        /// that Unity reports.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        /// <summary>One identifier per data folder, made the first time it is asked for.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Path.GetDirectoryName(Application.PrefsFile), "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// At most one touch, from the left mouse button, unlike Unity, which counts every finger
        /// on the screen.
        /// </summary>
        public static int touchCount => buttons[0] ? 1 : 0;
        /// <summary>
        /// The index is ignored and only the position is set, while Unity rejects an index past
        /// touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = mousePosition };
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            keysDown.Clear();
            Array.Clear(buttonsDown, 0, 3);
            Array.Clear(buttonsUp, 0, 3);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static string Root
        {
            get
            {
                var setting = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (!string.IsNullOrEmpty(setting)) return Path.GetFullPath(setting);
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                        if (Directory.Exists(Path.Combine(dir.FullName, "src", "Resources")))
                            return Path.Combine(dir.FullName, "src", "Resources");
                return Path.GetFullPath("Resources");
            }
        }

        /// <summary>The file that a Resources path names: the path without its extension, as Unity names assets.</summary>
        static string FindFile(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                    .FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name)
                : null;
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out var cached) && cached) return cached;
            var file = FindFile(path);
            return file == null ? null : cache[(path, systemTypeInstance)] = AssetFile.Read(file, systemTypeInstance);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(key);
        }

        /// <summary>
        /// Frees nothing and completes with no action, unlike Unity, which unloads assets no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            new AsyncOperation(() => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single));
    }
}
