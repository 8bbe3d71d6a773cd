// Stand-in of the BestHTTP library (not its code): HTTPRequest, sent for real through
// System.Net.Http.HttpClient on a worker thread; its callback runs on the main thread from the
// engine's frame loop, as in Unity, by a hidden DontDestroyOnLoad object whose Update hands out
// the finished requests. With UseStreaming the body comes as fragments of StreamFragmentSize bytes,
// all handed to one callback at the end (IsStreamingFinished). This stand-in keeps no cache.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP
{
    // Inside the namespace, so that it is not hidden by the game's own class Task.
    using System.Threading.Tasks;

    public class HTTPRequest
    {
        static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource _abort = new CancellationTokenSource();
        readonly OnRequestFinishedDelegate _callback;
        HTTPUrlEncodedForm _form;
        HTTPResponse _response;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            CurrentUri = uri;
            MethodType = methodType;
            _callback = callback;
        }

        public Uri Uri { get; }
        /// <summary>Where the request ended up, after any redirection.</summary>
        public Uri CurrentUri { get; private set; }
        public HTTPMethods MethodType { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public bool DisableCache { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;

        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public Exception Exception { get; private set; }
        public long Uploaded { get; private set; }
        public long UploadLength { get; private set; }
        public long Downloaded { get; private set; }
        public long DownloadLength { get; private set; }

        public void SetForm(HTTPUrlEncodedForm form) => _form = form;

        /// <summary>The body that is (or would be) sent: the form, URL-encoded; null without one.</summary>
        public byte[] GetEntityBody() => _form?.GetData();

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            HTTPUpdateDelegator.Ensure();
            Task.Run(Run);
            return this;
        }

        /// <summary>Stops the request; its callback still runs, with State Aborted.</summary>
        public void Abort()
        {
            if (State < HTTPRequestStates.Finished) _abort.Cancel();
        }

        async Task Run()
        {
            using (var timeout = new CancellationTokenSource(Timeout))
            using (var cancel = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, _abort.Token))
            {
                try
                {
                    State = HTTPRequestStates.Processing;
                    using (var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri))
                    {
                        var body = GetEntityBody();
                        if (body != null)
                        {
                            message.Content = new ByteArrayContent(body);
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                            UploadLength = body.Length;
                        }
                        using (var reply = await Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                        {
                            Uploaded = UploadLength;
                            CurrentUri = reply.RequestMessage?.RequestUri ?? Uri;
                            DownloadLength = reply.Content.Headers.ContentLength ?? 0;
                            var response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase);
                            using (var stream = await reply.Content.ReadAsStreamAsync(cancel.Token))
                                await ReadBody(stream, response, cancel.Token);
                            _response = response;
                            State = HTTPRequestStates.Finished;
                        }
                    }
                }
                catch (OperationCanceledException) when (_abort.IsCancellationRequested) { State = HTTPRequestStates.Aborted; }
                catch (OperationCanceledException) when (timeout.IsCancellationRequested) { State = HTTPRequestStates.TimedOut; }
                catch (Exception e) { Exception = e; State = HTTPRequestStates.Error; }
            }
            HTTPUpdateDelegator.Finished.Enqueue(this);
        }

        async Task ReadBody(Stream stream, HTTPResponse response, CancellationToken cancel)
        {
            var whole = UseStreaming ? null : new MemoryStream();
            var size = UseStreaming ? Math.Max(1, StreamFragmentSize) : 64 * 1024;
            var buffer = new byte[size];
            while (true)
            {
                int filled = 0, read;
                while (filled < size && (read = await stream.ReadAsync(buffer, filled, size - filled, cancel)) > 0) filled += read;
                Downloaded += filled;
                if (filled > 0)
                {
                    if (whole != null) whole.Write(buffer, 0, filled);
                    else response.AddFragment(buffer.AsSpan(0, filled).ToArray());
                }
                if (filled < size) break;
            }
            if (DownloadLength == 0) DownloadLength = Downloaded;
            if (whole != null) response.Data = whole.ToArray();
            else response.IsStreamingFinished = true;
        }

        /// <summary>Runs the callback on the main thread; an exception in it is logged, as Unity logs one from Update.</summary>
        internal void CallBack()
        {
            try { _callback?.Invoke(this, _response); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>The hidden object whose Update runs the callbacks of finished requests, on the main thread.</summary>
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        internal static readonly ConcurrentQueue<HTTPRequest> Finished = new ConcurrentQueue<HTTPRequest>();
        static HTTPUpdateDelegator _instance;

        internal static void Ensure()
        {
            if (_instance != null) return;
            var go = new GameObject("HTTP Update Delegator");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<HTTPUpdateDelegator>();
        }

        void Update()
        {
            for (var n = Finished.Count; n > 0 && Finished.TryDequeue(out var request); n--) request.CallBack();
        }
    }
}
