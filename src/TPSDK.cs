/*
 * Front for the game's third-party SDK calls: it holds one account implementation and one payment
 * implementation and forwards each call to the matching one. Results from the native layer enter
 * through DefaultHandler, which sends init, login, logout and exit results to the account side and
 * everything else to the payment side. Login wraps the caller's callback: the account SDK reports
 * to UserloginOver, which records a login-end game flow event and then passes the same result on.
 */
using LitJson;

using System;
using System.Collections.Generic;

public class TPSDK
{
    /// <summary>
    /// Set to true by Logout and not reset anywhere in this class.
    /// </summary>
    public static bool IsSdkLogout { get; private set; } // 是否为Unity层操作注销
    public static bool IsLogout { get; private set; } // 平台是否为注销（游戏登录用户是否切换）

    /// <summary>
    /// Static, so the most recent Login call on any instance decides who receives the login result.
    /// </summary>
    private static Action<SDKResult> GameInitCallOver;

    public TPSDK(IAccountSdk sdk1, IPaymentSdk sdk2)
    {
        Create(sdk1, sdk2);
    }

    public IAccountSdk accountSdk { get; private set; }

    public IPaymentSdk paymentSdk { get; private set; }

    public void Create(IAccountSdk sdk1, IPaymentSdk sdk2)
    {
        accountSdk = sdk1;
        paymentSdk = sdk2;
    }

    public void Initialize(Action callback)
    {
        accountSdk.Initialize(callback);
    }

    public void Login(Action<SDKResult> callback)
    {
        GameInitCallOver = callback;
        accountSdk.Login(UserloginOver);
    }

    public void Logout(Action<SDKResult> callback = null)
    {
        IsSdkLogout = true;

        accountSdk.Logout(callback);
    }

    public void ProductList(string method, IEnumerable<string> productIds, Action<SDKResult> callback)
    {
        paymentSdk.ProductList(method, productIds, callback);
    }

    public void Purchase(long orderId, string productId, string productName, string currency, float cost, Dictionary<string, string> additionalArgs, Action<SDKResult> callback)
    {
        paymentSdk.Purchase(orderId, productId, productName, currency, cost, additionalArgs, callback);
    }

    /// <summary>
    /// Sends "gameflow_login_end" with "success" or "fail" according to IsOK, then forwards the
    /// unchanged SDKResult to the callback stored by Login.
    /// </summary>
    public void UserloginOver(SDKResult sdkResult)
    {
        if (sdkResult.IsOK)
        {
            Log.Debug("user login success !");
            Game.DDNAManager.SendGameFlow("gameflow_login_end", "success");

            var loginresult = sdkResult.result as LoginResult;

            GameInitCallOver(sdkResult);
        }
        else
        {
            Log.Debug("user login fail !");
            Game.DDNAManager.SendGameFlow("gameflow_login_end", "fail");
            GameInitCallOver(sdkResult);
        }
    }

    public void DefaultHandler(TPSDKResult tpSdkResult)
    {
        switch (tpSdkResult.type)
        {
            case "init":
            case "login":
            case "logout":
            case "exit":
                accountSdk.DefaultHandler(tpSdkResult);
                break;
            default:
                // Any type not listed above reaches the payment implementation, including types
                // neither side handles; UnicPayment throws NotSupportedException for all of them.
                paymentSdk.DefaultHandler(tpSdkResult);
                break;
        }
    }

    public void Exit()
    {
        accountSdk.Exit();
    }

    private static void ResponseError(string str, ServiceError err)
    {
        Utils.ToSafeString(err);

        UnityEngine.Debug.LogError(string.Format("{0}|{1}", str, Utils.ToSafeString(err)));
    }
}
