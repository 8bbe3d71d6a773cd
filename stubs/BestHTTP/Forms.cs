// Stand-in of the BestHTTP library (not its code): HTTPUrlEncodedForm, the fields of a POST sent as
// application/x-www-form-urlencoded.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace BestHTTP.Forms
{
    public class HTTPUrlEncodedForm
    {
        readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value));

        internal byte[] GetData() => Encoding.UTF8.GetBytes(string.Join("&",
            _fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value ?? string.Empty))));
    }
}
