/// <summary>
/// 服务异常。
/// </summary>
public class ServiceError
{
    /// <summary>
    /// 错误编码。
    /// </summary>
    public int errorCode { get; set; }
    /// <summary>
    /// 错误消息。
    /// </summary>
    public string errorMessage { get; set; }

    /// <summary>
    /// The message defaults to null.
    /// </summary>
    public ServiceError(int code, string message = null) {
        errorCode = code;
        errorMessage = message;
    }
    public override string ToString()
    {
        // Formats as message(code), for example "Network Error(-1)"; a null message prints as
        // <NULL>.
        return string.Format("{0}({1})", errorMessage ?? "<NULL>", errorCode);
    }
}
