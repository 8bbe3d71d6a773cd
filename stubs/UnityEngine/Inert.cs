// Stand-in of the Unity engine's API (not Unity's code): inert classes that keep what is set on
// them but draw, play and call nothing - Android Java bridge, Camera, Material, Shader, textures,
// Sprite, audio, Animator, renderers, render settings - plus the small enums, constants and
// attributes the game's scripts name (KeyCode, LogType, TextAnchor, AOT.MonoPInvokeCallback, ...).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    // Off-device there is no Java VM: calls do nothing and return default.
    public class AndroidJavaObject : IDisposable
    {
        internal string className;
        internal object[] args;
        internal AndroidJavaObject() { }
        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }
        // The game's own activity (`currentActivity`) restarts the application on its Restart call: the host is told.
        public void Call(string methodName, params object[] args) { if (className == "currentActivity" && methodName == "Restart") EngineLoop.RestartRequested = true; }
        // No Java here: a Java object asked for is an inert one (so a chain of calls goes on), any other value its default.
        static T Inert<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>(methodName);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Inert<ReturnType>(methodName);
        public FieldType GetStatic<FieldType>(string fieldName) => Inert<FieldType>(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }

    public sealed class Camera : Behaviour
    {
        [field: SerializeField] public int cullingMask { get; set; } = -1;
        [field: SerializeField] public RenderTexture targetTexture { get; set; }
        public Matrix4x4 worldToCameraMatrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// Returns the point unchanged, whereas Unity maps a screen point (pixels, with z as the
        /// distance from the camera) through the camera's projection into world space.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        /// <summary>
        /// Draws nothing, whereas Unity renders the camera's view into its target texture or onto
        /// the screen.
        /// </summary>
        public void Render() { }
    }

    public class Material : Object
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            matrices = new Dictionary<string, Matrix4x4>(source.matrices);
        }
        public Shader shader { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => matrices[name] = value;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        internal Shader() { }
        /// <summary>
        /// Any name gives a shader, cached by name and made again once the cached one is destroyed,
        /// whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; format = textureFormat; }
        public TextureFormat format { get; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public void Release() { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing, whereas Unity draws the source into dest through the material's shader.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class ImageConversion
    {
        // Accepts PNG and JPEG by signature; a PNG takes its size from the IHDR chunk, anything
        // else keeps the texture's size. No pixels are decoded.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (tex == null || data == null) return false;
            bool png = data.Length >= 8 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
                && data[4] == 0x0D && data[5] == 0x0A && data[6] == 0x1A && data[7] == 0x0A;
            // A JPEG is accepted but its size is not read, whereas Unity decodes either format and
            // resizes the texture to the image.
            bool jpeg = data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
            if (png && data.Length >= 24 && data[12] == 'I' && data[13] == 'H' && data[14] == 'D' && data[15] == 'R')
            {
                tex.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                tex.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return png || jpeg;
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Rect textureRect { get; internal set; }
        public Vector2 textureRectOffset { get; internal set; }
        public bool packed { get; internal set; }
        // In pixels from the rect's bottom-left; Create takes it normalized (0..1).
        public Vector2 pivot { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, textureRect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length { get; internal set; }
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] float m_Volume = 1f;
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no sound advances, whereas in Unity it turns
        /// false when a clip that does not loop reaches its end.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        /// <summary>
        /// The delay is ignored here and in PlayDelayed below, whereas Unity starts the clip after
        /// it.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void Stop() => isPlaying = false;
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal readonly HashSet<string> triggers = new HashSet<string>();
        internal string stateName;
        /// <summary>
        /// Always true, whereas Unity reports false until the Animator has a controller and its
        /// object is active.
        /// </summary>
        public bool isInitialized => true;
        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        /// <summary>
        /// A trigger stays set until ResetTrigger, since no transition ever consumes it as Unity's
        /// state machine does.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>
        /// Only the state name is kept; layer and normalizedTime are ignored.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => this.stateName = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(stateName);
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        static string Short(string s) => s?.Substring(s.LastIndexOf('.') + 1);
        // There is no controller data, so before any Play() the current state is unknown and is
        // taken to be whichever state is asked about (clips have length 0, so waits end at once).
        public bool IsName(string name) => _name == null || Short(name) == Short(_name);
        public float length => 0f;
    }

    public sealed class Font : Object { }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool _instanced;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; _instanced = false; } }
        // Like Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_instanced && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; _instanced = true; }
                return m_Material;
            }
            set => sharedMaterial = value;
        }
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public sealed class ParticleSystem : Component { }

    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        [field: SerializeField] public ParticleSystemRenderMode renderMode { get; set; }
    }

    public sealed class RenderSettings : Object
    {
        RenderSettings() { }
        public static Color ambientLight { get; set; }
        public static AmbientMode ambientMode { get; set; }
    }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace UnityEngine
{
    // An asset object of the project's own class; read from an .asset file (Assets.cs).
    public class ScriptableObject : Object { }
}
