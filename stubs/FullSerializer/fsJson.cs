// Stand-in of the FullSerializer library (not its code): fsJsonParser and fsJsonPrinter, JSON text
// to fsData and back, with Newtonsoft.Json doing the reading and writing. A number without a
// fraction or exponent comes back as Int64 (one too large for it as a double); strings stay strings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>Parses one JSON value; throws on text that is not JSON.</summary>
        public static fsData Parse(string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            using (var reader = new JsonTextReader(new StringReader(input)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
            {
                if (!Read(reader)) throw new JsonReaderException("No JSON value in the text.");
                var data = Value(reader);
                if (Read(reader)) throw new JsonReaderException("Text after the JSON value at " + reader.Path + ".");
                return data;
            }
        }

        static bool Read(JsonTextReader reader)
        {
            while (reader.Read())
                if (reader.TokenType != JsonToken.Comment) return true;
            return false;
        }

        static fsData Value(JsonTextReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                    var dict = new Dictionary<string, fsData>();
                    while (Read(reader) && reader.TokenType == JsonToken.PropertyName)
                    {
                        var key = (string)reader.Value;
                        if (!Read(reader)) break;
                        dict[key] = Value(reader);
                    }
                    if (reader.TokenType != JsonToken.EndObject) throw new JsonReaderException("Unterminated object at " + reader.Path + ".");
                    return new fsData(dict);
                case JsonToken.StartArray:
                    var list = new List<fsData>();
                    while (Read(reader) && reader.TokenType != JsonToken.EndArray) list.Add(Value(reader));
                    if (reader.TokenType != JsonToken.EndArray) throw new JsonReaderException("Unterminated array at " + reader.Path + ".");
                    return new fsData(list);
                case JsonToken.Integer:
                    return reader.Value is BigInteger big ? new fsData((double)big) : new fsData(Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.Float: return new fsData(Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture));
                case JsonToken.String: return new fsData((string)reader.Value);
                case JsonToken.Boolean: return new fsData((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined: return new fsData();
                default: throw new JsonReaderException("Unexpected " + reader.TokenType + " at " + reader.Path + ".");
            }
        }
    }

    public static class fsJsonPrinter
    {
        /// <summary>The JSON text of the data, with no white space.</summary>
        public static string CompressedJson(fsData data)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = Formatting.None }) Write(writer, data);
            return text.ToString();
        }

        static void Write(JsonTextWriter writer, fsData data)
        {
            switch (data == null ? fsDataType.Null : data.Type)
            {
                case fsDataType.Object:
                    writer.WriteStartObject();
                    foreach (var entry in data.AsDictionary) { writer.WritePropertyName(entry.Key); Write(writer, entry.Value); }
                    writer.WriteEndObject();
                    break;
                case fsDataType.Array:
                    // A double that is NaN or infinite comes out through Newtonsoft's default
                    // float handling as a quoted string such as "NaN", so it reads back as a
                    // string; real FullSerializer writes these bare, and its parser reads them
                    // back as doubles.
                    writer.WriteStartArray();
                    foreach (var item in data.AsList) Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case fsDataType.Int64: writer.WriteValue(data.AsInt64); break;
                case fsDataType.Double: writer.WriteValue(data.AsDouble); break;
                case fsDataType.Boolean: writer.WriteValue(data.AsBool); break;
                case fsDataType.String: writer.WriteValue(data.AsString); break;
                default: writer.WriteNull(); break;
            }
        }
    }
}
