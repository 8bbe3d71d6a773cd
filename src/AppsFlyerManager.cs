/*
 * Sets up AppsFlyer tracking when the component wakes and gives other code a static Instance
 * through which to report events and purchases. Awake turns on debug mode, sets the key and the
 * Android ID, then calls init with the callback object name and registers the in-app validation
 * listener. Awake must run before anything uses Instance. The SendEvent overloads attach the
 * device UDID from GameUtil and log, rather than rethrow, any exception. Purchase converts RMB/CNY
 * prices to USD before sending af_purchase, and the receipt overload hands its data to AppsFlyer
 * for validation.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppsFlyerManager : MonoBehaviour
{
    public static AppsFlyerManager Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        // Each Awake overwrites Instance, so the manager that woke most recently is the one
        // callers reach.
        Instance = this;

        AppsFlyer.setIsDebug(true);

        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");

        // 获取android_id，并报告给AppsFlyer
        AndroidJavaObject contentResolver = Game.activity.Call<AndroidJavaObject>("getContentResolver");//getContentResolver为Android Context类的方法名 
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");

        AppsFlyer.setAndroidIdData(android_id);
        Debug.Log("android_id:"+ android_id);


        //unique identifier 表示唯一的设备ID
        Debug.Log("deviceUniqueIdentifier:" +SystemInfo.deviceUniqueIdentifier);

        AppsFlyer.setAppID("com.example.game");
        // The second argument names the GameObject that receives tracker callbacks; the validation
        // listener below sends billing results to the success and failure methods on that same
        // object.
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");

        Log.Debug("AppsFlyer init success");
    }

    /// <summary>
    /// 发送事件
    /// </summary>
    public void SendEvent(string eventName)
    {
        try
        {
            // Builds a new dictionary on each call, holding only the udid entry.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("udid", GameUtil.GetUDID());

            AppsFlyer.trackRichEvent(eventName, dict);
            Log.Debug("AppsFlyer SendEvent " + eventName + " params is :" + JSON.Encode(dict));
        }
        catch (System.Exception ex)
        {
            Log.Error(ex);
        }
    }

    public void SendEvent(string eventName, Dictionary<string, string> eventParams)
    {
        try
        {
            // Changes the caller's dictionary: udid is added only when missing, and an existing
            // value is kept. A null dictionary throws, and the catch below logs it, so no event is
            // sent.
            if (!eventParams.ContainsKey("udid"))
            {
                eventParams.Add("udid", GameUtil.GetUDID());
            }
            AppsFlyer.trackRichEvent(eventName, eventParams);
            Log.Debug("AppsFlyer SendEvent " + eventName + " params is :" + JSON.Encode(eventParams));
        }
        catch (System.Exception ex)
        {
            Log.Error(ex);
        }
    }

    /// <summary>
    /// 成功支付结束  不存储数据
    /// </summary>
    public void Purchase(string productIdentifier, float price, string currency, string transactionId)
    {
        Debug.Log("AppsFlyer Purchase   productIdentifier:" + productIdentifier + "   price:" + price + "   currency:" + currency + "   transactionId:" + transactionId);

        // Matches the currency ignoring case. For example, "cny" becomes a USD amount from
        // Utils.CNY2USD and is labelled "USD"; any other currency passes through unchanged.
        if (currency.ToUpper() == "RMB" || currency.ToUpper() == "CNY")
        {
            price = Utils.CNY2USD(price);
            currency = "USD";
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("af_revenue", price.ToString());
        // The product identifier goes in af_content_type and the transaction id in af_content_id.
        dict.Add("af_content_type", productIdentifier);
        dict.Add("af_content_id", transactionId);
        dict.Add("af_currency", currency);
        AppsFlyer.trackRichEvent("af_purchase", dict);

        Log.Debug("AppsFlyer purchase ");

    }

    public void Purchase(string _publicKey, string _purchaseData, string _signature, float _price, string _currency, Dictionary<string, string> additionalParametes)
    {
        // The price is passed as a string, and the validation result comes back through the
        // listener registered in Awake.
        AppsFlyer.validateReceipt(_publicKey, _purchaseData, _signature, _price.ToString(), _currency, additionalParametes);

        Log.Debug("AppsFlyer purchase ");

    }

    public void Purchase(string productIdentifier, float price, string currency, string transactionId, Dictionary<string, string> additionalParametes)
    {
    }


}
