/*
 * Forwards named analytics events, with or without string parameters, to the AppsFlyerManager
 * singleton, but only when the channel config enables AppsFlyer; otherwise events are dropped.
 */
using System.Collections.Generic;

public static class AnalyticsUtils
{

    /// <summary>
    /// 上报事件
    /// </summary>
    public static void LogEvent(string name)
    {
        if (GameConfig.Channel.enabledAppsFlyer)
        {
            AppsFlyerManager.Instance.SendEvent(name);
        }
    }

    public static void LogEvent(string name, Dictionary<string, string> eventParams)
    {
        if (GameConfig.Channel.enabledAppsFlyer)
        {
            AppsFlyerManager.Instance.SendEvent(name, eventParams);
        }
    }
}
