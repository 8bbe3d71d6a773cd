/// <summary>
/// Holds an error code and message; ToString renders them as "code: message", so code 3 with
/// message "x" gives "3: x".
/// </summary>
public class SDKError
{
    public SDKError(int code = 0, string message = null)
    {
        this.code = code;
        this.message = message;
    }

    public int code { get; set; }

    public string message { get; set; }

    public override string ToString()
    {
        return string.Format("{0}: {1}", code, message);
    }
}
