/*
 * Base for third-party SDK wrappers: subclasses must implement Init, Login, ProductList and
 * Logout, while the other hooks default to doing nothing, returning an empty platform string or
 * returning false.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public abstract class HTSDK
{
    public const int ACTION_LOGIN = 1;
    public const int ACTION_PRODUCT_LIST = 2;
    public const int ACTION_PAYMENT = 3;
    
    /// <summary>
    /// Handler taking a flag, an action code such as ACTION_LOGIN and a list of strings.
    /// </summary>
    public System.Action<bool, int, List<string>> eventHandler { get; set; }
    
    public virtual void LoginHandler(TPSDKResult result){}
    public virtual void Purchase(long orderId, string productId, string productName, System.Action<SDKResult> callback){}
	public virtual void PusechaseSubscription(long orderId, string productId, string productName, System.Action<SDKResult> callback){}
	public virtual void QueryInventory(System.Action<SDKResult> callback){}
    public virtual void DefaultHandler(TPSDKResult result){}
	public virtual void RecordingVideo(System.Action<SDKResult> callback){}
	
	public virtual string GetDeviceTokenPlatform(){ return string.Empty; }
	public virtual bool GetIsTestAccount(){ return false; }
    
    public abstract void Init();
    public abstract void Login(System.Action<SDKResult> callback);
    public abstract void ProductList(List<string> ids, System.Action<SDKResult> callback);
    public abstract void Logout(System.Action<SDKResult> callback);
}
