/*
 * Dictionaries keyed by int or Int64 that fill themselves from JSON objects through IJsonMap's
 * SetValueForKey, which parses each string key as a number and decodes its value with JSON.Decode
 * into TValue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// IntJsonMap
/// </summary>
/// <typeparam name="TValue"></typeparam>
[fsObject(Converter = typeof(JsonMapConverter))]
public class IntJsonMap<TValue> : Dictionary<int, TValue>, IJsonMap
{
    public IntJsonMap()
    { }

    public void SetValueForKey(string key, fsData val)
    {
        int index;
        // Keys that do not parse, such as "x", are skipped; a repeated key overwrites the earlier
        // value.
        if (Int32.TryParse(key, out index))
        {
            this[index] = JSON.Decode<TValue>(val);
        }
    }
}

[fsObject(Converter = typeof(JsonMapConverter))]
public class Int64JsonMap<TValue> : Dictionary<Int64, TValue>, IJsonMap
{
    public Int64JsonMap()
    { }

    public void SetValueForKey(string key, fsData val)
    {
        Int64 index;
        if (Int64.TryParse(key, out index))
        {
            this[index] = JSON.Decode<TValue>(val);
        }
    }
}
