/*
 * Static helpers: a shared random generator, collection extensions, delayed calls through
 * Game.Mono coroutines and Game.TimerManager, colour/hex conversion, MD5 hashing and reading a
 * property name from a lambda. IsAny, IsEmpty and the helpers built on them treat a null sequence
 * as empty, but several others (Map, SafeGet, ConcatDictionary, First with a predicate) throw on
 * null input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Linq.Expressions;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

public static class Utils {
    /// <summary>
    /// System.Random is not thread-safe, and all three RandomInt overloads share this one instance.
    /// </summary>
    static readonly System.Random _random = new System.Random();

    public static int RandomInt() {
        return _random.Next();
    }

    public static int RandomInt(int maxValue) {
        return _random.Next(maxValue);
    }

    /// <summary>
    /// maxValue is exclusive: RandomInt(1, 4) returns 1, 2 or 3.
    /// </summary>
    public static int RandomInt(int minValue, int maxValue) {
        return _random.Next(minValue, maxValue);
    }

    /// <summary>
    /// dest is changed in place and returned; on duplicate keys the value from src wins.
    /// </summary>
    public static Dictionary<K, V> ConcatDictionary<K, V>(Dictionary<K, V> dest, Dictionary<K, V> src) {
        foreach (var pair in src) {
            dest[pair.Key] = pair.Value;
        }
        return dest;
    }

    /// <summary>
    /// Any failed conversion is logged and returns 0, so a real 0 and a failure look the same;
    /// Convert.ToInt32 rounds doubles to even, so 2.5 gives 2.
    /// </summary>
    public static int CheckInt<T>(this T val) {
        int num = 0;
        try {
            num = Convert.ToInt32(val);
        }
        catch (Exception) {
            Log.Warn("Convert to int32 failed! Return zero.");
        }

        return num;
    }

    public static string ToSafeString(object val) {
        return val == null ? "<NULL>" : val.ToString();
    }

    public static bool IsAny<T>(IEnumerable<T> data) {
        return data != null && data.Any();
    }

    public static bool IsEmpty<T>(this IEnumerable<T> data) {
        return ! IsAny(data);
    }

    /// <summary>
    /// Without a predicate a null or empty list gives default; with a predicate, no match gives
    /// default and a null list throws.
    /// </summary>
    public static T First<T>(this IList<T> collection, Func<T, bool> predicate = null) {
        if (predicate == null) {
            return IsEmpty(collection) ? default(T) : collection[0];
        }

        foreach (var item in collection) {
            if (predicate(item)) {
                return item;
            }
        }

        return default(T);
    }

    public static T Last<T>(IList<T> collection) {
        return IsEmpty(collection) ? default(T) : collection[collection.Count - 1];
    }

    /// <summary>
    /// A null dict1 is returned as null; on duplicate keys the value from dict2 wins.
    /// </summary>
    public static IDictionary<TK, TV> Merge<TK, TV>(this IDictionary<TK, TV> dict1, IDictionary<TK, TV> dict2) {
        if (dict1 == null || IsEmpty(dict2)) {
            return dict1;
        }

        foreach (var pair in dict2) {
            dict1[pair.Key] = pair.Value;
        }

        return dict1;
    }

    public static void Each<T>(this IEnumerable<T> data, Action<T> handler) {
        if (IsEmpty(data)) {
            return;
        }

        foreach (var it in data) {
            handler(it);
        }
    }

    public static void Each<T>(IEnumerable<T> data, Action<T, int> handler) {
        if (IsEmpty(data)) {
            return;
        }

        var i = 0;
        foreach (var it in data) {
            handler(it, i);
            i++;
        }
    }

    /// <summary>
    /// An out-of-range index returns default instead of throwing, but a null list still throws.
    /// </summary>
    public static T SafeGet<T>(this IList<T> collection, int index) {
        return (index < 0 || index >= collection.Count) ? default(T) : collection[index];
    }

    public static V SafeGet<K, V>(this IDictionary<K, V> dict, K key) {
        V val;
        if (dict.TryGetValue(key, out val)) {
            return val;
        }

        return default(V);
    }

    public static void SafeInvoke(this Action action) {
        if (action != null) {
            action();
        }
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg) {
        if (action != null) {
            action(arg);
        }
    }

    /// <summary>
    /// Runs the transform eagerly into a new list; a null collection throws.
    /// </summary>
    public static List<T> Map<V, T>(this IEnumerable<V> collection, Func<V, T> transform) {
        var list = new List<T>();
        foreach (var elem in collection) {
            list.Add(transform(elem));
        }

        return list;
    }

    public static List<T> Map<V, T>(IEnumerable<V> collection, Func<V, int, T> transform) {
        var index = 0;
        var list = new List<T>();
        foreach (var elem in collection) {
            list.Add(transform(elem, index));
            ++index;
        }

        return list;
    }

    public static List<T> Map<K, V, T>(Dictionary<K, V> dict, Func<V, T> transform) {
        var list = new List<T>(dict.Count);
        foreach (var pair in dict) {
            list.Add(transform(pair.Value));
        }

        return list;
    }

    #region Convenient Time
    /// <summary>
    /// Yielding null makes the coroutine wait one frame before the call.
    /// </summary>
    static IEnumerator CallImpl(Action method) {
        yield return null;
        method();
    }

    static IEnumerator CallImpl<T>(Action<T> method, T arg) {
        yield return null;
        method(arg);
    }

    public static void CallAtNextFrame(Action handler) {
        Game.Mono.StartCoroutine(CallImpl(handler));
    }

    public static void CallAtNextFrame<T>(Action<T> handler, T arg) {
        Game.Mono.StartCoroutine(CallImpl(handler, arg));
    }

    /// <summary>
    /// The returned id is what ClearTimeout needs to cancel the call.
    /// </summary>
    public static long SetTimeout(Action handler, float duration) {
        return Game.TimerManager.SetTimeout(handler, duration);
    }

    public static void ClearTimeout(long timerId) {
        Game.TimerManager.ClearTimeout(timerId);
    }

    public static long SetInterval(Action handler, float duration) {
        return Game.TimerManager.SetInterval(handler, duration);
    }

    public static void ClearInterval(long timerId) {
        Game.TimerManager.ClearInterval(timerId);
    }
    #endregion

    /// <summary>
    /// Alpha is appended only below 255: opaque red gives "FF0000", and a Color32 alpha of 128
    /// gives "FF000080".
    /// </summary>
    public static string ColorToHex(Color color) {
        Color32 color32 = color;
        string hex = color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
        if (color32.a < 255) {
            hex += color32.a.ToString("X2");
        }

        return hex;
    }

    /// <summary>
    /// Six digits get an opaque alpha byte: "FF0000" becomes 0xFF0000FF. Eight digits are read as
    /// RRGGBBAA, and a failed parse gives 0, which is transparent black.
    /// </summary>
    public static Color HexToColor(string hex) {
        uint val;
        if (!uint.TryParse(hex, NumberStyles.HexNumber, null, out val)) {
            Log.Warn("Parse argument failed!", hex);
            val = 0;
        }
        else if (hex.Length == 6) {
            val = (val << 8) | 0xFF;
        }

        return UintToColor(val);
    }

    public static Color UintToColor(uint value) {
        return new Color(
            (value >> 24 & 0xFF) / 255.0f,
            (value >> 16 & 0xFF) / 255.0f,
            (value >> 8 & 0xFF) / 255.0f,
            (value & 0xFF) / 255.0f);
    }

    public static uint ColorToUint(Color c) {
        // Each channel is scaled by 255 and truncated by the cast, so a round trip through
        // UintToColor can lose a small fraction.
        return (uint)(((uint)(c.r*255)<<24) | ((uint)(c.g*255)<<16) | ((uint)(c.b*255)<<8) | (uint)(c.a *255) & 0xffffffff);
    }

    public static float CNY2USD(float val) {
        return val / 6.5f;
    }

    /// <summary>
    /// Returns 32 hex characters, lowercase unless toUpper is set.
    /// </summary>
    public static string MD5(string input, bool toUpper = false) {
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        var output = md5.ComputeHash(Encoding.UTF8.GetBytes(input));

        var format = (toUpper) ? "X2" : "x2";
        StringBuilder sb = new StringBuilder();
        for (var i = 0; i < output.Length; i++) {
            sb.Append(output[i].ToString(format));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Only a body that is a member access is accepted; anything else throws ArgumentException.
    /// </summary>
    public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda) {
        var member = propertyLambda.Body as MemberExpression;
        if (member == null)
            throw new ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");

        return member.Member.Name;
    }

    /// <summary>
    /// A null or empty dictionary is left alone instead of throwing.
    /// </summary>
    public static void ClearDictionary<K, V>(Dictionary<K, V> data) {
        if (! IsEmpty(data)) {
            data.Clear();
        }
    }

    public static void ClearList<T>(List<T> data) {
        if (! IsEmpty(data)) {
            data.Clear();
        }
    }
}
