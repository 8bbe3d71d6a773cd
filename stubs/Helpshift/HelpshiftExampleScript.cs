// Stand-in of the Helpshift SDK's HelpshiftExampleScript (the sample MonoBehaviour that the game's
// HelpShiftUtil drives), not its code: Instance is the component once it wakes; every call is logged
// (UnityEngine.Debug.Log) and nothing is sent or shown, so no unread-message count ever comes back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The game imports the SDK's namespace as HelpShift; none of its types is used.
namespace HelpShift { }

public class HelpshiftExampleScript : MonoBehaviour
{
    public static HelpshiftExampleScript Instance { get; private set; }
    public Action<string> didReceiveUnreadMessageCountCallBack;

    void Awake() => Instance = this;

    static void Log(string call) => Debug.Log("Helpshift (stand-in, nothing sent): " + call);

    static string Describe(Dictionary<string, object> values) =>
        values == null ? "" : " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";

    public void SetLanguage(string language) => Log("SetLanguage " + language);
    public void Login(string identifier, string name) => Log("Login " + identifier + " " + name);
    public void onShowFAQsClick() => Log("onShowFAQsClick: no FAQ screen here");
    public void onShowConversationClick() => Log("onShowConversationClick: no conversation screen here");
    public void UpdateMetaData(Dictionary<string, object> metaData) => Log("UpdateMetaData" + Describe(metaData));
    public void registerForPush(string id) => Log("registerForPush " + id);
    public void registerDeviceToken(string token) => Log("registerDeviceToken");
    public void handlePushNotification(Dictionary<string, object> pushData) => Log("handlePushNotification" + Describe(pushData));
}
