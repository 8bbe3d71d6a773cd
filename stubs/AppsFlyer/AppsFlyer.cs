// Stand-in of the AppsFlyer Unity plugin (the old v4 API: the global static AppsFlyer class and the
// AppsFlyerTrackerCallbacks receiver), not its code: each call is logged (UnityEngine.Debug.Log) and
// nothing is sent or validated, so the receiver is never called back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    static void Log(string call) => Debug.Log("AppsFlyer (stand-in, nothing sent): " + call);

    static string Describe(Dictionary<string, string> values) =>
        values == null ? "" : " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";

    public static void setIsDebug(bool shouldEnable) => Log("setIsDebug " + shouldEnable);
    public static void setAppsFlyerKey(string key) => Log("setAppsFlyerKey");
    public static void setAndroidIdData(string androidIdData) => Log("setAndroidIdData " + androidIdData);
    public static void setAppID(string appleAppId) => Log("setAppID " + appleAppId);
    public static void init(string devKey, string callbackObject) => Log("init, callbacks to " + callbackObject);
    public static void createValidateInAppListener(string aObject, string callbackMethod, string callbackFailedMethod) =>
        Log("createValidateInAppListener " + aObject + "." + callbackMethod + "/" + callbackFailedMethod);
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) => Log("trackRichEvent " + eventName + Describe(eventValues));
    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extraParams) =>
        Log("validateReceipt " + price + " " + currency + Describe(extraParams));
    public static void setCustomerUserID(string customerUserID) => Log("setCustomerUserID " + customerUserID);
}

// The object the plugin would send its results to; the stand-in sends none.
public class AppsFlyerTrackerCallbacks : MonoBehaviour { }
