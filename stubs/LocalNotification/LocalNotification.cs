// Stand-in of the LocalNotification Android plug-in (a global static class, the customised local
// notification plug-in the game calls), not its code: each call is logged (UnityEngine.Debug.Log), a
// reminder with its title and the local time it would show at; no notification is scheduled or shown.
using System;
using UnityEngine;

public static class LocalNotification
{
    static void Log(string call) => Debug.Log("LocalNotification (stand-in, nothing scheduled): " + call);

    static string At(long delayMs) => DateTime.Now.AddMilliseconds(delayMs).ToString("yyyy-MM-dd HH:mm:ss");

    public static void SendNotification(int id, long delayMs, int typeId, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, int count, string resumeData) =>
        Log("SendNotification " + id + " at " + At(delayMs) + ": " + title + " / " + message);

    public static void SendRepeatingNotification(int id, long delayMs, long timeoutMs, int typeId, string title, string message, Color32 bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string resumeData, int count) =>
        Log("SendRepeatingNotification " + id + " at " + At(delayMs) + ", every " + timeoutMs / 1000 + " s: " + title + " / " + message);

    public static void ClearCount() => Log("ClearCount");
    public static void CancelNotification(int id) => Log("CancelNotification " + id);
}
