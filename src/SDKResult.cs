/// <summary>
/// 回调结果.
/// </summary>
public class SDKResult
{
    /// <summary>
    /// Both arguments default to null, so new SDKResult() is a success with no payload.
    /// </summary>
    public SDKResult(SDKError error = null, object result = null)
    {
        this.error = error;
        this.result = result;
    }

    // 错误信息
    public SDKError error { get; set; }

    // 返回结果(具体意义视具体接口而定)
    public object result { get; set; }

    /// <summary>
    /// Success depends only on error being null; result may still be null when IsOK is true.
    /// </summary>
    public bool IsOK
    {
        get { return error == null; }
    }
}
