/*
 * Maps JSON objects onto instances of T through reflection. Deserialization creates T, then for
 * each key sets the public property of the same name, converting scalars and handing nested lists
 * or objects to a separate serializer. Serialization writes every public property of T back under
 * its own name through the calling serializer.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using System.Reflection;

public class ModelConverter<T> : fsDirectConverter<T> {
    public override object CreateInstance(fsData data, Type storageType) {
        // Requires T to have a public parameterless constructor or to be a value type.
        return Activator.CreateInstance<T>();
    }

    virtual protected fsResult SerializeProperty(Dictionary<string, fsData> data, ref T model, string propName) {
        fsResult result = fsResult.Success;
        fsData fsData;
        if (data.TryGetValue(propName, out fsData)) {
            // Keys with no matching public property on the runtime type are skipped without error.
            var pi = model.GetType().GetProperty(propName);
            if (pi != null) {
                // JSON integers arrive as Int64 and are converted to the property type, so 5 fits
                // an int property; doubles go in unchanged when the property accepts double,
                // otherwise they are converted, so 2.5 becomes a float.
                if (fsData.IsInt64)
                    pi.SetValue(model, Convert.ChangeType(fsData.AsInt64, pi.PropertyType), null);
                else if (fsData.IsString)
                    pi.SetValue(model, fsData.AsString, null);
                else if (fsData.IsBool)
                    pi.SetValue(model, fsData.AsBool, null);
                else if (fsData.IsDouble)
                    pi.SetValue(model, pi.PropertyType.IsAssignableFrom(typeof(double)) ? (object)fsData.AsDouble : Convert.ChangeType(fsData.AsDouble, pi.PropertyType), null);
                else if (fsData.IsList || fsData.IsDictionary)
                {
                    System.Object v = null;
                    // Nested values use this class's static serializer, not the one running the
                    // converter; the assertion throws on failure or warnings.
                    result = _fsSerializer.TryDeserialize(fsData, pi.PropertyType, ref v).AssertSuccessWithoutWarnings();
                    pi.SetValue(model, v, null);
                }
                else if (fsData.IsNull)
                    pi.SetValue(model, null, null);
            }
        }
        return result;
    }
    /// <summary>
    /// A static field in a generic class, so each closed ModelConverter&lt;T&gt; has its own
    /// instance.
    /// </summary>
    private static fsSerializer _fsSerializer = new fsSerializer();

    override protected fsResult DoDeserialize(Dictionary<string, fsData> data, ref T model) {

        fsResult result = fsResult.Success;

        foreach (KeyValuePair<string, fsData> kvp in data) {
            // The += merges each property's result, keeping any failure and its messages.
            result += SerializeProperty(data, ref model, kvp.Key);
        }
        return result;
    }

    private fsResult SerializeMember(Dictionary<string, fsData> data, PropertyInfo prop, object value) {
        fsData serialized;
        // Uses the declared property type; only a successful result writes the entry.
        var r = Serializer.TrySerialize(prop.PropertyType, null, value, out serialized);        
        if (r.Succeeded) {
            data[prop.Name] = serialized;            
        }
        return r;
    }

    override protected fsResult DoSerialize(T model, Dictionary<string, fsData> serialized) {
        fsResult result = fsResult.Success;

        // Reads the properties of T itself, so members found only on a subclass are not written.
        PropertyInfo[] ps = typeof(T).GetProperties();
        foreach (PropertyInfo p in ps) {
            result += SerializeMember(serialized, p, p.GetValue(model, null));
        }
        return result;
    }
}
