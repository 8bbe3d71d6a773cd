// Stand-in of the Unity engine's API (not Unity's code): UnityEngine.Networking's UnityWebRequest,
// sent for real through HttpClient; Send's AsyncOperation is done in the frame after the reply.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest
    {
        static readonly HttpClient http = new HttpClient();

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; }
        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isError { get; private set; }

        /// <summary>
        /// Each call here sends the request again, whereas Unity throws InvalidOperationException
        /// when Send is called on an already-sent request.
        /// </summary>
        public AsyncOperation Send()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null)
            {
                request.Content = new ByteArrayContent(uploadHandler.data);
                if (uploadHandler.contentType != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(uploadHandler.contentType);
            }
            var sent = Task.Run(async () =>
            {
                try
                {
                    using (var response = await http.SendAsync(request))
                    {
                        responseCode = (long)response.StatusCode;
                        if (downloadHandler != null) downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    }
                }
                catch (Exception) { isError = true; }
            });
            return new AsyncOperation(null, () => sent.IsCompleted);
        }
    }
}
