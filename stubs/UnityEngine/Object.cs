// Stand-in of the Unity engine's API (not Unity's code): UnityEngine.Object, with Unity's
// "a destroyed object equals null" rule, Instantiate as a deep copy of serialized fields that
// re-points references inside the copied tree, Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] readonly int _id = ++_nextId;
        [NonSerialized] string _name = "";

        public string name
        {
            get => this is Component c ? c.gameObject?._name : _name;
            set { if (this is Component c) c.gameObject._name = value; else _name = value ?? ""; }
        }

        public int GetInstanceID() => _id;
        public override int GetHashCode() => _id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
        public static Object Instantiate(Object original) => Clone(original, null, true);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) World.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset when it is
        /// false.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => World.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => World.Live().SelectMany(g => g.activeInHierarchy
            ? g.components.Cast<Object>().Prepend(g) : Enumerable.Empty<Object>()).OfType<T>().ToArray();

        // ---- Instantiate ----
        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                // A plain Object is copied shallowly here, so its arrays, lists and nested objects
                // are shared with the original; Unity gives the clone its own copies through
                // serialization.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            World.Enter(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            go.components[0] = src.transform.CopyTo(go);
            map[src.transform] = go.transform;
            foreach (var c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static readonly ConditionalWeakTable<Type, FieldInfo[]> _fields = new ConditionalWeakTable<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type) => _fields.GetValue(type, t =>
        {
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly));
            return list.ToArray();
        });

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                if (Serializable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>
        /// Any struct type counts here; Unity keeps only its supported structs and [Serializable]
        /// ones, so in its clone other struct fields would stay at their default.
        /// </summary>
        static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t.IsDefined(typeof(SerializableAttribute), false);

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null field of a [Serializable] class type stays null here; Unity's serializer
                // has no null for such fields and gives the clone a new instance.
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate) return value;
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
