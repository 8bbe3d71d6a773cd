// Stand-in of the SimpleJSON-style parser that the game has as LitJson.JSON (not its code): a JSON
// tree read with Newtonsoft.Json, walked by key and through its children, read as text or number.
// A missing key gives an empty node (Value "", numbers 0), so a chain of lookups does not throw.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
                return new JSONNode(JToken.ReadFrom(reader));
        }
    }

    public class JSONNode
    {
        readonly JToken _token;

        internal JSONNode(JToken token) { _token = token; }

        public JSONNode this[string aKey] => new JSONNode((_token as JObject)?[aKey]);

        /// <summary>A string as it is; a number or true/false as its text; an object or array as its JSON; null or missing as "".</summary>
        public string Value
        {
            get
            {
                switch (_token?.Type)
                {
                    case null: case JTokenType.Null: case JTokenType.Undefined: return string.Empty;
                    case JTokenType.String: return (string)_token;
                    case JTokenType.Object: case JTokenType.Array: return ToString();
                    default: return _token.ToString(Formatting.None);
                }
            }
        }

        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

        /// <summary>This node when it is an object; null otherwise.</summary>
        public JSONNode AsObject => _token is JObject ? this : null;

        /// <summary>The values of an object or the items of an array, in order.</summary>
        public IEnumerable<JSONNode> Childs =>
            _token is JObject o ? o.Properties().Select(p => new JSONNode(p.Value))
            : _token is JArray a ? a.Select(t => new JSONNode(t)) : Enumerable.Empty<JSONNode>();

        public static implicit operator string(JSONNode d) => d?.Value;

        public override string ToString() => _token == null ? string.Empty : _token.ToString(Formatting.None);
    }
}

// SimpleJSON's own namespace, imported by the game (EventVO, Guide) and never used.
namespace SimpleJSON { }
