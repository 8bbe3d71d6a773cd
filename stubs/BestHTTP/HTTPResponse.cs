// Stand-in of the BestHTTP library (not its code): HTTPResponse, the status and body of a finished
// HTTPRequest; with streaming, the body as fragments that GetStreamedFragments hands out once.
using System;
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse : IDisposable
    {
        List<byte[]> _fragments = new List<byte[]>();
        string _text;

        internal HTTPResponse(int statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message ?? string.Empty;
        }

        public int StatusCode { get; }
        /// <summary>The status line's reason phrase, e.g. "Not Found".</summary>
        public string Message { get; }
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;
        /// <summary>The whole body; null for a streamed request.</summary>
        public byte[] Data { get; internal set; }
        public string DataAsText => Data == null ? null : _text ?? (_text = Encoding.UTF8.GetString(Data));
        public bool IsStreamingFinished { get; internal set; }

        internal void AddFragment(byte[] fragment) => _fragments.Add(fragment);

        /// <summary>The fragments not handed out yet, in order; an empty list when there are none.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            var fragments = _fragments;
            _fragments = new List<byte[]>();
            return fragments;
        }

        public void Dispose() => _fragments.Clear();
    }
}
