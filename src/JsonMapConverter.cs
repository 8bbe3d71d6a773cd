/*
 * FullSerializer converter for every IJsonMap type. Writing walks the instance as an IDictionary
 * and serializes each value by the map's value type; reading needs a JSON object and hands each
 * raw key and fsData value to the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FullSerializer;

/// <summary>
/// Reads and writes IntJsonMap / Int64JsonMap: a JSON object whose keys are the map's numeric keys;
/// each key and value is handed to IJsonMap.SetValueForKey.
/// </summary>
public class JsonMapConverter : fsConverter
{
    public override bool CanProcess(Type type)
    {
        return typeof(IJsonMap).IsAssignableFrom(type);
    }

    public override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
    {
        var result = new Dictionary<string, fsData>();
        // The value type is the second generic argument of the storage type's base class, so the
        // map type must derive directly from a two-argument generic type.
        var valueType = storageType.BaseType.GetGenericArguments()[1];
        foreach (DictionaryEntry entry in (IDictionary)instance)
        {
            fsData value;
            var r = Serializer.TrySerialize(valueType, entry.Value, out value);
            if (r.Failed)
            {
                serialized = null;
                return r;
            }
            // Keys become JSON property names through ToString: key 42 is written as "42".
            result[entry.Key.ToString()] = value;
        }
        serialized = new fsData(result);
        return fsResult.Success;
    }

    public override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
    {
        if (!data.IsDictionary)
        {
            return fsResult.Fail("Expected a JSON object for " + storageType.Name + " but got " + data.Type);
        }
        var map = (IJsonMap)instance;
        foreach (var pair in data.AsDictionary)
        {
            map.SetValueForKey(pair.Key, pair.Value);
        }
        return fsResult.Success;
    }
}
