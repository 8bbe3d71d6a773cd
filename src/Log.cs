using System.Linq;

/// <summary>
/// The game's logger: each call writes one line of all its arguments, through UnityEngine.Debug.
/// </summary>
public static class Log
{
    private static string Line(object[] args)
    {
        return string.Join(" ", (args ?? new object[] { null }).Select(a => a == null ? "null" : a.ToString()).ToArray());
    }

    public static void Debug(params object[] args)
    {
        UnityEngine.Debug.Log(Line(args));
    }

    public static void Warn(params object[] args)
    {
        UnityEngine.Debug.LogWarning(Line(args));
    }

    public static void Error(params object[] args)
    {
        UnityEngine.Debug.LogError(Line(args));
    }

    public static void DebugFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogFormat(format, args);
    }
}
