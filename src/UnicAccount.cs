/*
 * Completes each account call at once, without a native SDK. Initialize calls back immediately,
 * Login reports success with a LoginResult whose token, id and name are empty, Logout reports
 * success through Utils.SafeInvoke, and Exit quits the game. DefaultHandler, SetExtData,
 * SetNewPlayer and SendBIData do nothing.
 */
using System;

public class UnicAccount : IAccountSdk
{
    public void Initialize(Action callback)
    {
        callback();
    }

    public void Register(string userName, string password, Action<SDKResult> callback)
    {
        throw new NotSupportedException();
    }

    public void Login(Action<SDKResult> callback)
    {
        var loginResult = new LoginResult { token = string.Empty, userId = string.Empty, userName = string.Empty };
        callback(new SDKResult(null, loginResult));
    }

    public void Logout(Action<SDKResult> callback)
    {
        Utils.SafeInvoke(callback, new SDKResult(null, null));
    }

    public void Exit()
    {
        Game.Exit();
    }

    public void DefaultHandler(TPSDKResult tpsdkResult)
    {
    }

    public void SetExtData(string status) { }
    public void SetNewPlayer(bool isNewPlayer) { }
    public void SendBIData(string status) { }
}
