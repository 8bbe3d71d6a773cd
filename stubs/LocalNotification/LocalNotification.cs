// Stand-in of the LocalNotification Android plug-in (a global static class, the customised local
// notification plug-in the game calls), not its code: each call is logged (UnityEngine.Debug.Log);
// no notification is scheduled or shown.
using UnityEngine;

public static class LocalNotification
{
    static void Log(string call) => Debug.Log("LocalNotification (stand-in, nothing scheduled): " + call);

    public static void SendNotification(int id, long delayMs, int typeId, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, int count, string resumeData) =>
        Log("SendNotification " + id + " in " + delayMs + " ms: " + title + " / " + message);

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, int typeId, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string resumeData, int count) =>
        Log("SendRepeatingNotification " + id + " in " + delayMs + " ms, every " + timeoutMs + " ms: " + title + " / " + message);

    public static void ClearCount() => Log("ClearCount");
    public static void CancelNotification(int id) => Log("CancelNotification " + id);
}
