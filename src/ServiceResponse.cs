/*
 * Builds the client-side view of an API reply. CreateResponse either parses a JSON body into ok,
 * error and message, or records a network error when the request itself failed. The message is
 * decoded by the caller's transform. A network error uses code NETWORK_ERROR, which IsNetWorkError
 * detects.
 */
using FullSerializer;
using System;

/// <summary>
/// Api请求响应体。
/// </summary>
public class ServiceResponse
{
    public const int NETWORK_ERROR = -1;

    /// <summary>
    /// 请求是否成功。
    /// </summary>
    public bool ok { get; set; }
    
    /// <summary>
    /// 请求失败的情况下的错误。
    /// </summary>
    public ServiceError error { get; set; }

    /// <summary>
    /// 响应数据。
    /// </summary>
    public object message { get; set; }

    public bool IsNetWorkError()
    {
        return error != null && error.errorCode == NETWORK_ERROR;
    }

    public static ServiceResponse CreateResponse<T>(bool ok,string result, Func<fsData, T> transform)
    {
        ServiceResponse sr = new ServiceResponse();
        if (ok)
        {
            // When ok is true, the body must parse to a JSON object. Keys missing from it leave ok
            // false and error and message null.
            fsData fd = fsJsonParser.Parse(result);
            var data = fd.AsDictionary;
            fsData itemData;
            // 获取请求状态。
            if (data.TryGetValue("ok", out itemData))
            {
                sr.ok = itemData.AsBool;
            }
            // 获取错误。
            itemData = null;
            if (data.TryGetValue("error", out itemData))
            {
                sr.error = JSON.Decode<ServiceError>(itemData);
            }
            // 获取消息。
            itemData = null;
            if (data.TryGetValue("message", out itemData))
            {
                sr.message = transform(itemData);
            }
        }
        else
        {
            sr.error = new ServiceError(ServiceResponse.NETWORK_ERROR, "Network Error");
        }
        return sr;
    }
}
