// Stand-in of the FullSerializer library (not its code): fsSerializer, object graphs to fsData and
// back. A model's [fsObject] converter comes first, then the direct converters of
// FullSerializer.Internal.DirectConverters and those added with AddConverter; otherwise scalars,
// enums (by name), arrays, lists, dictionaries (keys as text) and plain objects through their public
// fields, public read-write properties and public auto-properties whatever their setter's access,
// matched to JSON keys by name. Numbers convert to the member's own numeric type.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FullSerializer
{
    public class fsSerializer
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static readonly ConcurrentDictionary<Type, MemberInfo[]> Members = new ConcurrentDictionary<Type, MemberInfo[]>();
        static readonly Lazy<Type[]> InternalDirectConverters = new Lazy<Type[]>(() => LoadableTypes(typeof(fsSerializer).Assembly)
            .Where(t => t.Namespace == "FullSerializer.Internal.DirectConverters" && typeof(fsDirectConverter).IsAssignableFrom(t)
                        && !t.IsAbstract && !t.ContainsGenericParameters).ToArray());

        readonly ConcurrentDictionary<Type, fsDirectConverter> _direct = new ConcurrentDictionary<Type, fsDirectConverter>();
        readonly List<fsConverter> _converters = new List<fsConverter>();
        readonly ConcurrentDictionary<Type, fsBaseConverter> _byConverterType = new ConcurrentDictionary<Type, fsBaseConverter>();
        readonly ConcurrentDictionary<Type, fsBaseConverter> _byModelType = new ConcurrentDictionary<Type, fsBaseConverter>();

        public fsSerializer()
        {
            foreach (var t in InternalDirectConverters.Value) AddConverter((fsBaseConverter)Activator.CreateInstance(t, true));
        }

        /// <summary>Takes on a converter: a direct one for its ModelType, any other for the types it CanProcess.</summary>
        public void AddConverter(fsBaseConverter converter)
        {
            converter.Serializer = this;
            if (converter is fsDirectConverter direct) _direct[direct.ModelType] = direct;
            else if (converter is fsConverter general) lock (_converters) _converters.Insert(0, general);
            _byModelType.Clear();
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data) => TrySerialize(storageType, null, instance, out data);

        /// <summary>Writes the instance by its runtime type, through overrideConverterType when one is given.</summary>
        public fsResult TrySerialize(Type storageType, Type overrideConverterType, object instance, out fsData data)
        {
            // The storageType is never read here, so the data holds only the runtime type's
            // members. Real FullSerializer adds a "$type" entry when the runtime type differs from
            // storageType, and "$id"/"$ref" entries for shared or cyclic references. This stub
            // writes neither.
            data = new fsData();
            if (instance == null) return fsResult.Success;
            var type = instance.GetType();
            try
            {
                var converter = overrideConverterType != null ? ConverterOfType(overrideConverterType) : ConverterFor(type);
                return converter != null ? converter.TrySerialize(instance, out data, type) : Write(type, instance, out data);
            }
            catch (Exception e) { return fsResult.Fail("Serializing " + type + ": " + e.Message); }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result) => TryDeserialize(data, storageType, null, ref result);

        /// <summary>Reads data as a storageType into result; a result passed in is filled in place where it can be.</summary>
        public fsResult TryDeserialize(fsData data, Type storageType, Type overrideConverterType, ref object result)
        {
            // No "$type" entry in the data is looked at, so the object is built as storageType (or
            // the result passed in is kept). Real FullSerializer would build the type that entry
            // names.
            try
            {
                if (data == null || data.IsNull)
                {
                    result = storageType.IsValueType && Nullable.GetUnderlyingType(storageType) == null ? Activator.CreateInstance(storageType) : null;
                    return fsResult.Success;
                }
                storageType = Nullable.GetUnderlyingType(storageType) ?? storageType;
                var converter = overrideConverterType != null ? ConverterOfType(overrideConverterType) : ConverterFor(storageType);
                if (converter == null) return Read(data, storageType, ref result);
                if (result == null) result = converter.CreateInstance(data, storageType);
                return converter.TryDeserialize(data, ref result, storageType);
            }
            catch (Exception e) { return fsResult.Fail("Deserializing " + storageType + " from " + Show(data) + ": " + e.Message); }
        }

        // ---- converters ----
        fsBaseConverter ConverterOfType(Type converterType) => _byConverterType.GetOrAdd(converterType, t =>
        {
            var converter = (fsBaseConverter)Activator.CreateInstance(t, true);
            converter.Serializer = this;
            return converter;
        });

        fsBaseConverter ConverterFor(Type type) => _byModelType.GetOrAdd(type, t =>
        {
            var attribute = t.GetCustomAttribute<fsObjectAttribute>(true);
            if (attribute?.Converter != null) return ConverterOfType(attribute.Converter);
            if (_direct.TryGetValue(t, out var direct)) return direct;
            lock (_converters) return _converters.FirstOrDefault(c => c.CanProcess(t));
        });

        // ---- the serializer's own rules ----
        fsResult Write(Type type, object instance, out fsData data)
        {
            var result = fsResult.Success;
            data = new fsData();
            switch (instance)
            {
                case fsData d: data = d; break;
                case string s: data = new fsData(s); break;
                case char c: data = new fsData(c.ToString()); break;
                case bool b: data = new fsData(b); break;
                case Enum e: data = new fsData(e.ToString()); break;
                case float f: data = new fsData(double.Parse(f.ToString("R", Invariant), Invariant)); break;
                case double _: case decimal _: data = new fsData(Convert.ToDouble(instance, Invariant)); break;
                case ulong u when u > long.MaxValue: data = new fsData((double)u); break;
                case IConvertible _ when type.IsPrimitive: data = new fsData(Convert.ToInt64(instance, Invariant)); break;
                case IDictionary dict:
                    var entries = new Dictionary<string, fsData>();
                    foreach (DictionaryEntry entry in dict)
                    {
                        result += TrySerialize(typeof(object), entry.Key, out var key);
                        result += TrySerialize(typeof(object), entry.Value, out var value);
                        // A key whose data is not a string is stored under its ToString text, so
                        // the whole dictionary is still written as a JSON object. Real
                        // FullSerializer writes a dictionary with non-string keys as an array of
                        // Key/Value entries instead.
                        entries[key.IsString ? key.AsString : key.ToString()] = value;
                    }
                    data = new fsData(entries);
                    break;
                case IEnumerable items:
                    var list = new List<fsData>();
                    foreach (var item in items) { result += TrySerialize(typeof(object), item, out var one); list.Add(one); }
                    data = new fsData(list);
                    break;
                default:
                    var members = new Dictionary<string, fsData>();
                    foreach (var m in MembersOf(type))
                    {
                        result += TrySerialize(MemberType(m), GetValue(m, instance), out var one);
                        members[m.Name] = one;
                    }
                    data = new fsData(members);
                    break;
            }
            return result;
        }

        fsResult Read(fsData data, Type type, ref object result)
        {
            if (type == typeof(fsData)) { result = data; return fsResult.Success; }
            if (type == typeof(object)) { result = Plain(data); return fsResult.Success; }
            if (type == typeof(string))
            {
                if (data.IsDictionary || data.IsList) return Mismatch(data, type);
                result = data.IsString ? data.AsString : data.ToString();
                return fsResult.Success;
            }
            if (type.IsEnum)
            {
                if (data.IsString) result = Enum.Parse(type, data.AsString);
                else if (data.IsInt64) result = Enum.ToObject(type, data.AsInt64);
                else return Mismatch(data, type);
                return fsResult.Success;
            }
            if (type == typeof(char))
            {
                if (!data.IsString || data.AsString.Length != 1) return Mismatch(data, type);
                result = data.AsString[0];
                return fsResult.Success;
            }
            if (type == typeof(bool) || type.IsPrimitive || type == typeof(decimal))
            {
                // Numbers go to any numeric type; text is parsed, as a server may quote its numbers.
                if (data.IsDictionary || data.IsList || (data.IsBool && type != typeof(bool))) return Mismatch(data, type);
                result = Convert.ChangeType(data.RawValue, type, Invariant);
                return fsResult.Success;
            }
            if (type.IsArray)
            {
                object items = null;
                var read = Read(data, typeof(List<>).MakeGenericType(type.GetElementType()), ref items);
                if (read.Failed) return read;
                var array = Array.CreateInstance(type.GetElementType(), ((IList)items).Count);
                ((IList)items).CopyTo(array, 0);
                result = array;
                return fsResult.Success;
            }
            var dictionary = Generic(type, typeof(IDictionary<,>));
            if (dictionary != null) return ReadDictionary(data, type, dictionary, ref result);
            var collection = Generic(type, typeof(ICollection<>)) ?? (type.IsInterface ? Generic(type, typeof(IEnumerable<>)) : null);
            if (collection != null) return ReadCollection(data, type, collection.GetGenericArguments()[0], ref result);
            return ReadObject(data, type, ref result);
        }

        fsResult ReadDictionary(fsData data, Type type, Type dictionary, ref object result)
        {
            if (!data.IsDictionary) return Mismatch(data, type);
            var kv = dictionary.GetGenericArguments();
            var concrete = type.IsInterface || type.IsAbstract ? typeof(Dictionary<,>).MakeGenericType(kv) : type;
            var instance = NewInstance(concrete);
            var item = typeof(IDictionary<,>).MakeGenericType(kv).GetProperty("Item");
            var outcome = fsResult.Success;
            foreach (var entry in data.AsDictionary)
            {
                object key = null, value = null;
                outcome += TryDeserialize(new fsData(entry.Key), kv[0], ref key);
                outcome += TryDeserialize(entry.Value, kv[1], ref value);
                if (key != null) item.SetValue(instance, value, new[] { key });
            }
            result = instance;
            return outcome;
        }

        fsResult ReadCollection(fsData data, Type type, Type element, ref object result)
        {
            if (!data.IsList) return Mismatch(data, type);
            var concrete = type.IsInterface || type.IsAbstract ? typeof(List<>).MakeGenericType(element) : type;
            var instance = NewInstance(concrete);
            var add = typeof(ICollection<>).MakeGenericType(element).GetMethod("Add");
            var outcome = fsResult.Success;
            foreach (var one in data.AsList)
            {
                object value = null;
                outcome += TryDeserialize(one, element, ref value);
                add.Invoke(instance, new[] { value });
            }
            result = instance;
            return outcome;
        }

        fsResult ReadObject(fsData data, Type type, ref object result)
        {
            if (!data.IsDictionary) return Mismatch(data, type);
            if (result == null || !type.IsInstanceOfType(result)) result = NewInstance(type);
            var entries = data.AsDictionary;
            var outcome = fsResult.Success;
            foreach (var m in MembersOf(type))
            {
                // JSON keys are matched to the member's own name, and only [NonSerialized] fields
                // are left out. Real FullSerializer takes the key from a member's [fsProperty]
                // name and skips [fsIgnore] members, and this stub never looks at either
                // attribute.
                if (!entries.TryGetValue(m.Name, out var member)) continue;
                object value = null;
                var read = TryDeserialize(member, MemberType(m), ref value);
                outcome += read;
                if (read.Succeeded) SetValue(m, result, value);
            }
            return outcome;
        }

        static fsResult Mismatch(fsData data, Type type) => fsResult.Fail("Cannot read " + data.Type + " " + Show(data) + " as " + type);

        static string Show(fsData data)
        {
            var text = data.ToString();
            return text.Length > 200 ? text.Substring(0, 200) + "..." : text;
        }

        /// <summary>The data as plain objects, for members typed object.</summary>
        static object Plain(fsData data)
        {
            if (data.IsList) return data.AsList.Select(Plain).ToList();
            if (data.IsDictionary) return data.AsDictionary.ToDictionary(e => e.Key, e => Plain(e.Value));
            return data.RawValue;
        }

        /// <summary>The closed generic interface of the given definition that the type is or implements.</summary>
        static Type Generic(Type type, Type definition) =>
            type.IsGenericType && type.GetGenericTypeDefinition() == definition ? type
            : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- members: public instance fields, public read-write properties and public auto-properties ----
        static MemberInfo[] MembersOf(Type type) => Members.GetOrAdd(type, t =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsDefined(typeof(NonSerializedAttribute))).Cast<MemberInfo>()
             .Concat(t.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                 .Where(p => p.GetIndexParameters().Length == 0 && p.GetGetMethod() != null && (p.GetSetMethod() != null || p.GetSetMethod(true)?.IsDefined(typeof(CompilerGeneratedAttribute)) == true)))
             .ToArray());

        static Type MemberType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
        static object GetValue(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
        static void SetValue(MemberInfo m, object o, object value)
        {
            if (m is FieldInfo f) f.SetValue(o, value); else ((PropertyInfo)m).SetValue(o, value);
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }
}
