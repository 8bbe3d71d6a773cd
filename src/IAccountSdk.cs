/*
 * Contract for an account SDK: initialize, register, log in and out, exit, and send status
 * strings. Results arrive through callbacks.
 */
using System;

public interface IAccountSdk
{
    void Initialize(Action callback);
    void Register(string userName, string password, Action<SDKResult> callback);
    void Login(Action<SDKResult> callback);
    void Logout(Action<SDKResult> callback);
    void Exit();
    void DefaultHandler(TPSDKResult tpSdkResult);
    void SetExtData(string status);
    void SendBIData(string status);
}
