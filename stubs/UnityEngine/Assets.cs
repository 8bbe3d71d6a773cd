// Stand-in of the Unity engine's API (not Unity's code): assets read from files. An asset bundle is
// a folder (src/StreamingAssets/AssetBundles/<bundle>/), or one file that is a zip of such a folder
// (as a hot update's pack brings it), its asset names the files' paths in it, in lower case, as
// Unity names them. A prefab (.prefab) or an asset object (.asset) is a JSON text:
//   { "name": "Panel", "active": true, "layer": 5,
//     "rect": { "anchorMin": [0, 0], "anchorMax": [1, 1], "pivot": [0.5, 0.5], "anchoredPosition": [0, 0], "sizeDelta": [0, 0] },
//     "components": [ { "type": "Text", "text": "Title", "fontSize": 30 }, { "type": "UIComponents", "texts": ["Title"] } ],
//     "children": [ { "name": "Title", ... } ] }
// A component's or asset's members are set by name (a field or property); a number, string, bool,
// [x, y(, z(, w))] vector or colour, or enum name is converted to the member's type; a reference to a
// game object or component of the prefab is its path from the prefab's root ("." for the root, or
// "Title", "Panel/Item"), a reference to a sprite, texture, font, material or other asset is its name
// (a blank placeholder of that name). An .asset has a "type" and its members. Text files are
// TextAssets; other files are blank placeholders of the type asked for. WWW reads file:// and
// http(s):// addresses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal static class AssetFile
    {
        static readonly HashSet<string> TextExtensions = new HashSet<string> { ".txt", ".bytes", ".json", ".csv", ".xml", ".js", "" };
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Object Read(string file, Type type) => Read(file, () => File.ReadAllBytes(file), type);

        /// <summary>An asset from a file's name and its content.</summary>
        internal static Object Read(string file, Func<byte[]> content, Type type)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (ext == ".prefab") asset = ReadPrefab(JsonDocument.Parse(new TextAsset(content()).text).RootElement);
            else if (ext == ".asset") asset = ReadAsset(JsonDocument.Parse(new TextAsset(content()).text).RootElement);
            else if (TextExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(content());
            else asset = Placeholder(type == typeof(Object) ? typeof(TextAsset) : type, Path.GetFileNameWithoutExtension(file));
            if (!type.IsInstanceOfType(asset)) return null;
            if (!(asset is GameObject)) asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        static Object Placeholder(Type type, string name)
        {
            var asset = type == typeof(TextAsset) ? new TextAsset(new byte[0]) : (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var type)) return type;
            type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .FirstOrDefault(t => typeof(Object).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
            return types[name] = type ?? throw new InvalidDataException("No asset or component type " + name);
        }

        static Object ReadAsset(JsonElement json)
        {
            var asset = (Object)Activator.CreateInstance(FindType(json.GetProperty("type").GetString()), true);
            SetMembers(asset, json, null);
            return asset;
        }

        static GameObject ReadPrefab(JsonElement json)
        {
            var made = new List<(Component, JsonElement)>();
            var root = Build(json, null, made);
            foreach (var (component, values) in made) SetMembers(component, values, root);
            return root;
        }

        static GameObject Build(JsonElement json, Transform parent, List<(Component, JsonElement)> made)
        {
            var go = new GameObject(json.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", false);
            if (json.TryGetProperty("active", out var active)) go.activeSelfValue = active.GetBoolean();
            if (json.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (json.TryGetProperty("rect", out var rect))
            {
                go.transform.BecomeRect();
                made.Add((go.transform, rect));
            }
            go.transform.SetParentRaw(parent);
            if (json.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                    made.Add((go.AddComponent(FindType(c.GetProperty("type").GetString())), c));
            if (json.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, go.transform, made);
            return go;
        }

        static void SetMembers(object target, JsonElement values, GameObject root)
        {
            foreach (var p in values.EnumerateObject())
            {
                if (p.Name == "type") continue;
                var member = target.GetType().GetMember(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).FirstOrDefault();
                for (var t = target.GetType(); member == null && t != null; t = t.BaseType)
                    member = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                switch (member)
                {
                    case FieldInfo f: f.SetValue(target, Convert(p.Value, f.FieldType, root)); break;
                    case PropertyInfo pi when pi.CanWrite: pi.SetValue(target, Convert(p.Value, pi.PropertyType, root)); break;
                    default: throw new InvalidDataException(target.GetType().Name + " has no member " + p.Name);
                }
            }
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Quaternion))
            {
                var n = v.EnumerateArray().Select(x => x.GetSingle()).Concat(new[] { 0f, 0f, 0f, 1f }).ToArray();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
                return new Color(n[0], n[1], n[2], v.GetArrayLength() > 3 ? n[3] : 1f);
            }
            if (type.IsArray)
            {
                var items = v.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root)).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root));
                return list;
            }
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type))
            {
                var path = v.GetString();
                var go = path == "." ? root : root.transform.Find(path)?.gameObject ?? throw new InvalidDataException("No object " + path + " in " + root.name);
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type) ?? throw new InvalidDataException(path + " has no " + type.Name);
            }
            if (typeof(Object).IsAssignableFrom(type)) return Placeholder(type, v.GetString());
            if (v.ValueKind == JsonValueKind.Object)
            {
                var value = Activator.CreateInstance(type, true);
                foreach (var p in v.EnumerateObject())
                {
                    var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (f == null) throw new InvalidDataException(type.Name + " has no field " + p.Name);
                    f.SetValue(value, Convert(p.Value, f.FieldType, root));
                }
                return value;
            }
            throw new InvalidDataException("Can't read " + v + " as " + type.Name);
        }
    }

    public class AssetBundle : Object
    {
        // Each asset's name and the file it is read from, with that file's content.
        Dictionary<string, (string file, Func<byte[]> content)> _files;

        public static AssetBundle LoadFromFile(string path)
        {
            List<(string name, string file, Func<byte[]> content)> files;
            if (Directory.Exists(path))
                files = Directory.GetFiles(path, "*", SearchOption.AllDirectories)
                    .Select(f => (Path.GetRelativePath(path, f).Replace('\\', '/'), f, (Func<byte[]>)(() => File.ReadAllBytes(f)))).ToList();
            else if (File.Exists(path))
                using (var zip = ZipFile.OpenRead(path))
                    files = zip.Entries.Where(e => e.Name != "").Select(e => (e.FullName, e.FullName, Content(e))).ToList();
            else { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle
            {
                _files = files.OrderBy(f => f.name, StringComparer.Ordinal).ToDictionary(f => f.name.ToLowerInvariant(), f => (f.file, f.content)),
                name = Path.GetFileName(path),
            };
        }

        /// <summary>A zip entry's content, read at once.</summary>
        static Func<byte[]> Content(ZipArchiveEntry entry)
        {
            using (var stream = entry.Open())
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                var content = bytes.ToArray();
                return () => content;
            }
        }

        public string[] GetAllAssetNames() => _files.Keys.ToArray();

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        /// <summary>An asset by its name in the bundle, or by its file's name without the extension.</summary>
        public Object LoadAsset(string name, Type type)
        {
            var key = name.ToLowerInvariant();
            var file = _files.TryGetValue(key, out var f) ? f
                : _files.Where(p => Path.GetFileNameWithoutExtension(p.Key) == key).Select(p => p.Value).FirstOrDefault();
            return file.file == null ? null : AssetFile.Read(file.file, file.content, type);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _files = new Dictionary<string, (string, Func<byte[]>)>();
            destroyed = true;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task<byte[]> _load;

        public WWW(string url)
        {
            this.url = url;
            _load = url.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? http.GetByteArrayAsync(url)
                : Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
        }

        public string url { get; }
        public bool isDone => _load.IsCompleted;
        public float progress => isDone ? 1f : 0f;
        public override bool keepWaiting => !isDone;
        public string error => _load.IsFaulted ? _load.Exception.InnerException.Message : null;
        public byte[] bytes => isDone && !_load.IsFaulted ? _load.Result : new byte[0];
        public string text => new TextAsset(bytes).text;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }
}
