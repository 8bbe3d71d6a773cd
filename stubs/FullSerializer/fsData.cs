// Stand-in of the FullSerializer library (not its code): fsData, one JSON value (null, bool,
// whole number as Int64, other number as double, string, list or dictionary), and fsDataType.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public enum fsDataType { Array, Object, Double, Int64, Boolean, String, Null }

    public sealed class fsData
    {
        readonly object _value;

        public fsData() { Type = fsDataType.Null; }
        public fsData(bool b) { Type = fsDataType.Boolean; _value = b; }
        public fsData(long i) { Type = fsDataType.Int64; _value = i; }
        public fsData(double d) { Type = fsDataType.Double; _value = d; }
        public fsData(string s) { Type = s == null ? fsDataType.Null : fsDataType.String; _value = s; }
        public fsData(Dictionary<string, fsData> dict) { Type = dict == null ? fsDataType.Null : fsDataType.Object; _value = dict; }
        public fsData(List<fsData> list) { Type = list == null ? fsDataType.Null : fsDataType.Array; _value = list; }

        public fsDataType Type { get; }

        public bool IsNull => Type == fsDataType.Null;
        public bool IsDictionary => Type == fsDataType.Object;
        public bool IsList => Type == fsDataType.Array;
        public bool IsInt64 => Type == fsDataType.Int64;
        public bool IsDouble => Type == fsDataType.Double;
        public bool IsBool => Type == fsDataType.Boolean;
        public bool IsString => Type == fsDataType.String;

        public long AsInt64 => As<long>(fsDataType.Int64);
        public bool AsBool => As<bool>(fsDataType.Boolean);
        public string AsString => As<string>(fsDataType.String);
        public Dictionary<string, fsData> AsDictionary => As<Dictionary<string, fsData>>(fsDataType.Object);
        public List<fsData> AsList => As<List<fsData>>(fsDataType.Array);
        // A whole number is a number too, as in JSON.
        public double AsDouble => IsInt64 ? (long)_value : As<double>(fsDataType.Double);

        T As<T>(fsDataType wanted)
        {
            if (Type != wanted) throw new InvalidCastException("fsData holds " + Type + ", not " + wanted);
            return (T)_value;
        }

        /// <summary>The value as a plain object: null, bool, long, double, string, List or Dictionary of fsData.</summary>
        internal object RawValue => _value;

        public override string ToString() => fsJsonPrinter.CompressedJson(this);
    }
}
