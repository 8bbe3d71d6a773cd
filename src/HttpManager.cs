/*
 * Wraps BestHTTP for GET, form-encoded POST and file downloads. GET and POST keep each request
 * with its ResponseHandler in _requestHandlers. The shared OnRequestFinished takes that handler
 * out again, turns the outcome into a ResponseResult and invokes it. Download instead caches files
 * on disk, merges concurrent requests for one URL through _inProcessing, and streams fragments
 * into a .tmp file that is renamed when streaming ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP;
using BestHTTP.Forms;
using UnityEngine;
using System.IO;

/// <summary>
/// HTTP请求管理类
/// </summary>
public class HttpManager
{
    private const int DefaultTimeOutSeconds = 15; //默认请求超时事件为 15s
    private readonly Dictionary<HTTPRequest, ResponseHandler> _requestHandlers = new Dictionary<HTTPRequest, ResponseHandler>(); //请求响应Map
    private Dictionary<string, List<Action<bool, string>>> _inProcessing = new Dictionary<string, List<Action<bool, string>>>(); //文件下载队列

    public HttpManager() { }

    //中断所有请求
    public void AbortAllRequests()
    {
        foreach (var req in _requestHandlers.Keys)
        {
            req.Abort();
        }
    }

    //GET请求
    public HTTPRequest GET(string url, ResponseHandler handler, int timeout = DefaultTimeOutSeconds)
    {
        // new Uri throws UriFormatException for a relative or malformed URL before anything is
        // stored.
        HTTPRequest request = new HTTPRequest(new Uri(url), OnRequestFinished);
        request.Timeout = TimeSpan.FromSeconds(timeout);
        _requestHandlers.Add(request, handler);
        return request.Send();
    }

    //带数据(data)的POST请求
    public HTTPRequest POST(string url, Dictionary<string, string> data, ResponseHandler handler, int timeout = DefaultTimeOutSeconds)
    {
        //创建form表单数据
        var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, OnRequestFinished);
        var form = new HTTPUrlEncodedForm();
        foreach (var entry in data)
        {
            // Null values are sent as empty fields rather than skipped, so every key in data
            // reaches the server.
            form.AddField(entry.Key, entry.Value ?? string.Empty);
        }
        if (GameConfig.DEBUG || Application.isEditor)
            Log.Debug("URL:", GetUrlLog(url, data));

        //发出请求
        request.SetForm(form);
        request.Timeout = TimeSpan.FromSeconds(timeout);
        _requestHandlers.Add(request, handler);
        return request.Send();
    }

    //下载文件自动检查是否已经存在文件
    public void Download(string url, string pathToSave, Action<bool, string> handler)
    {
        // The file name comes from Utils.MD5 of the whole URL string, so an identical URL maps to
        // the same file on every call.
        var saveFile = Path.Combine(pathToSave, Utils.MD5(url));
        var tempFile = saveFile + ".tmp";
        // A finished file short-circuits: the handler runs synchronously, before Download returns,
        // and no request is sent.
        if (File.Exists(saveFile))
        {
            handler.Invoke(true, saveFile);
            return;
        }
        List<Action<bool, string>> aList;
        // A caller for a URL that is already downloading only joins the waiting list, and all
        // waiters get the same result when that single request ends.
        if (_inProcessing.TryGetValue(url, out aList))
        {
            aList.Add(handler);
            return;
        }
        aList = new List<Action<bool, string>>()
        {
            handler
        };
        _inProcessing[url] = aList;
        // Removes a partial file left by an earlier run, because fragments are appended below
        // rather than overwritten.
        if (File.Exists(tempFile))
            File.Delete(tempFile);

        // With UseStreaming set, this callback can run more than once: calls in the Processing
        // state deliver fragments, and the call where IsStreamingFinished is true completes the
        // file.
        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            List<Action<bool, string>> l;
            // On failure, every queued handler gets (false, empty). Any fragments already appended
            // are removed from disk.
            if ((req.State != HTTPRequestStates.Finished && req.State != HTTPRequestStates.Processing) || resp == null || !resp.IsSuccess)
            {
                if (File.Exists(tempFile))
                    File.Delete(tempFile);
                if (_inProcessing.TryGetValue(url, out l))
                {
                    Log.Debug("Download file failed!", url);
                    _inProcessing.Remove(url);
                    foreach (var i in l)
                    {
                        i.Invoke(false, string.Empty);
                    }
                }
                return;
            }

            var fragments = resp.GetStreamedFragments();
            // FileMode.Append creates the temp file on the first call and extends it on later
            // ones.
            using (var stream = new FileStream(tempFile, FileMode.Append))
            {
                foreach (var bytes in fragments)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }

            if (resp.IsStreamingFinished)
            {
                Log.Debug("Download finished!", url);
                // Renaming only after the last fragment means the File.Exists check at the top
                // never sees a partial download.
                File.Move(tempFile, saveFile);
                List<Action<bool, string>> l2;
                if (_inProcessing.TryGetValue(url, out l2))
                {
                    _inProcessing.Remove(url);
                    foreach (var i in l2)
                    {
                        i.Invoke(true, saveFile);
                    }
                }
            }
        });
        request.DisableCache = true;
        request.UseStreaming = true;
        request.StreamFragmentSize = 1024 * 1024;
        request.Send();
    }

    //请求返回处理
    private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        //回调，取出,删除回调
        ResponseHandler handler;
        // For a request not in the map, TryGetValue leaves handler null and Remove does nothing,
        // so the outcome is still logged but no handler runs.
        _requestHandlers.TryGetValue(request, out handler);
        _requestHandlers.Remove(request);
        ResponseResult result = new ResponseResult();
        // Only a Finished state with a response counts as an HTTP answer; aborted, timed-out or
        // errored requests take the else branch with statusCode left at 0.
        if ((request.State == HTTPRequestStates.Finished) && (response != null))
        {
            if (response.IsSuccess)
            {
                result.ok = true;
                result.data = response.Data;
            }
            else
            {
                var body = default(string);
                // For POST, the form body is added to the logged URL so the failing parameters are
                // visible, giving for example u?a=1; GET logs only the URI.
                if (request.MethodType == HTTPMethods.Post)
                {
                    byte[] entity = request.GetEntityBody();
                    body = entity == null ? string.Empty : System.Text.Encoding.UTF8.GetString(entity);
                }
                result.statusCode = response.StatusCode;
                result.errorMessage = response.Message;
                var url = request.Uri + (!string.IsNullOrEmpty(body) ? "?" + body : string.Empty);
                Log.Error(string.Format("Request got error. Status Code: {0}-{1} Request: {2} Message: {3}", response.StatusCode, response.Message, url, response.DataAsText));
            }
            response.Dispose();
        }
        else
        {
            result.errorMessage = request.Exception == null ? request.State.ToString() : request.Exception.Message;
            Log.Error("Http request:", request.CurrentUri, request.State, string.Format("{0}/{1}", request.Uploaded, request.UploadLength),
                  string.Format("{0}/{1}", request.Downloaded, request.DownloadLength),
                  result.errorMessage);
        }
        if (handler != null)
        {
            handler.Invoke(result);
        }
    }

    private string GetUrlLog(string url, Dictionary<string, string> data)
    {
        // For url "u" and data {a: "1", b: "2"}, this returns "u?a=1&b=2", with values not
        // URL-encoded.
        var result = url + "?" + string.Join("&", data.Select(entry => entry.Key + "=" + entry.Value).ToArray());
        return result;
    }
}

/// <summary>
/// 请求结果
/// </summary>
public class ResponseResult
{
    /// <summary>
    /// Caches the decoded text; an empty string counts as not cached, so empty data is decoded
    /// again on each read.
    /// </summary>
    private string _dataAsText;

    /// <summary>
    /// 请求是否成功
    /// </summary>
    public bool ok { get; set; }

    /// <summary>
    /// 返回数据
    /// </summary>
    public byte[] data { get; set; }

    /// <summary>
    /// 返回数据的字符串表示
    /// </summary>
    public string dataAsText
    {
        get
        {
            if (!string.IsNullOrEmpty(_dataAsText))
            {
                return _dataAsText;
            }
            else
            {
                if (data == null)
                {
                    return string.Empty;
                }
                return _dataAsText = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
            }
        }
        set { _dataAsText = value; }
    }

    /// <summary>
    /// 网络请求错误
    /// </summary>
    public int statusCode { get; set; }

    /// <summary>
    /// 这个 message 不应该展示给用户，只需要 log 
    /// </summary>
    public string errorMessage { get; set; }

    public override string ToString()
    {
        if (!ok)
        {
            // For example, a 404 gives "Error: 404|Not Found", and a timeout gives "Error:
            // 0|TimedOut".
            return string.Format("Error: {0}|{1}", statusCode, errorMessage ?? string.Empty);
        }
        return string.Format("{0}", dataAsText);
    }
}
