/*
 * Builds a parameter dictionary and records it through the DeltaDNA SDK instance as either a
 * gameFlow or an exceptionLog event.
 */
using System.Collections.Generic;
using DeltaDNA;

/// <summary>
/// DeltaDNA 统计：游戏流程的漏斗事件和异常日志
/// </summary>
public class DDNAManager
{
    /// <summary>
    /// Unused flow parameters default to empty strings, so each gameFlow event carries all four
    /// parameter keys.
    /// </summary>
    public void SendGameFlow(string eventName, string p1 = "", string p2 = "", string p3 = "", string p4 = "")
    {
        var eventParams = new Dictionary<string, object>();
        eventParams.Add("flowName", eventName);
        eventParams.Add("flowParam1", p1);
        eventParams.Add("flowParam2", p2);
        eventParams.Add("flowParam3", p3);
        eventParams.Add("flowParam4", p4);
        DDNA.Instance.RecordEvent("gameFlow", eventParams);
    }

    /// <summary>
    /// Each argument goes out under the key the exceptionLog event uses; version is sent as
    /// clientVersion.
    /// </summary>
    public void SendExceptionLog(string actorId, string version, string serverId, string exceptionType)
    {
        var eventParams = new Dictionary<string, object>();
        eventParams.Add("actorId", actorId);
        eventParams.Add("clientVersion", version);
        eventParams.Add("serverId", serverId);
        eventParams.Add("exceptionType", exceptionType);
        DDNA.Instance.RecordEvent("exceptionLog", eventParams);
    }
}
