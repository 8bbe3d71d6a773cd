/*
 * Converts between objects and JSON through one shared FullSerializer instance. Encode writes
 * compact text, while the string decoders parse first and pass the fsData tree to the typed
 * decoder, which logs failures and returns null. The Map helpers and Int64ForKeyFromData read
 * pieces of an already parsed tree.
 */
using FullSerializer;
using System.Collections.Generic;
using System;

public sealed class JSON {
    private static fsSerializer _fsSerializer = new fsSerializer();

    public static string Encode(object value) {
        if (value == null)
            return "null";

        fsData data;
        // Serializes against the runtime type, so subclass members are included; a failed or
        // warning-bearing result becomes an exception, which Encode lets reach the caller.
        _fsSerializer.TrySerialize(value.GetType(), value, out data).AssertSuccessWithoutWarnings();
        return fsJsonPrinter.CompressedJson(data);
    }

    public static object Decode(Type type, fsData fsdata) {
        try {
            object result = null;
            _fsSerializer.TryDeserialize(fsdata, type, ref result).AssertSuccessWithoutWarnings();
            return result;
        }
        catch (Exception e) {
           // Any deserialization error, including the one raised by the assertion, is logged here,
           // and the caller receives null.
           Log.Error(new object[]{ "Json decode got error:",e});
        }
        return null;
    }

    public static object Decode(Type type, string json) {
        // Parsing sits outside any try, so a parse exception reaches the caller instead of being
        // logged.
        fsData data = fsJsonParser.Parse(json);
        return Decode(type, data);
    }

    public static T Decode<T>(fsData fsdata) {
        return (T)Decode(typeof(T), fsdata);
    }

    public static T Decode<T>(string json) {
        return (T)Decode(typeof(T), json);
    }
    
    public static fsData Decode(string json) {
        try {
            return fsJsonParser.Parse(json);
        }
        catch (Exception ex) {
            Log.Error(new object[] {"Json decode got error:",ex });
        }
        return null;
    }

    public static List<V> Map<V>(List<fsData> data, Func<fsData, V> transform) {
        var resultList = new List<V>(data.Count);
        foreach (var item in data) {
            resultList.Add(transform(item));
        }
        return resultList;
    }

    public static Dictionary<K, V> Map<K, V>(Dictionary<string, fsData> data, Func<string, K> keyTransform, Func<K,fsData, V> valueTransform) {
        var dic = new Dictionary<K, V>();
        foreach (var item in data) {
            K k = keyTransform(item.Key);
            V v = valueTransform(k, item.Value);
            // Indexer assignment means two keys that transform to the same K do not throw; the one
            // enumerated later wins, so "1" then "01" under int.Parse leave one entry.
            dic[k] = v;
        }
        return dic;
    }

    public static Dictionary<K, V> Map<K, V>(Dictionary<string, fsData> data, Func<string, K> keyTransform, Func<fsData, V> valueTransform) {
        var dic = new Dictionary<K, V>();
        foreach (var item in data) {
            K k = keyTransform(item.Key);
            V v = valueTransform(item.Value);
            dic[k] = v;
        }
        return dic;
    }

    public static long Int64ForKeyFromData(fsData data, string key) {
        fsData tmp;

        // A non-dictionary node and a missing key both yield 0, so 0 cannot tell absence from a
        // stored zero.
        if (!data.IsDictionary || !data.AsDictionary.TryGetValue(key, out tmp)) {
            return 0;
        }
        return tmp.AsInt64;
    }
}
