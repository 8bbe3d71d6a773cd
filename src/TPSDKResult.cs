/*
 * Describes one reply from the native plugin: type holds one of the string constants, which the
 * handlers use as keys, errorCode is zero on success, and message carries positional string data.
 */
using System.Collections.Generic;
using UnityEngine;

public class TPSDKResult
{
    public const string INIT = "init";
    public const string LOGIN = "login";
    public const string QUERY_INVENTORY = "queryInventory";
    public const string CHECK_INVENTORY = "checkInventory";
    public const string CONSUME = "consume";
    public const string PAYMENT = "payment";
    public const string RESTORE = "restore";
	public const string GETTHIRDPARTYPRODUCTLIST = "GetThirdPartyProductList";
    public const string LOGOUT = "logout";
    public const string EXCEPTION = "exception";
    public const string RECORDING_VIDEO = "recordingVideo";
    public const string ACCOUNT_CHECK = "accountCheck";
    public const string EXIT = "exit";
    public string type { get; set; }
    public int errorCode { get; set; }
    public List<string> message { get; set; }
    public bool IsOK {
        // Only zero counts as success, so a code such as -1002 takes the failure path and
        // its localized error message applies.
        get { return errorCode == 0; }
    }
    
    public override string ToString()
    {
        // Gives the type and the code, so a failed login with 2001 prints login:2001.
        return string.Format("{0}:{1}", type, errorCode);
    }
}
public static class SDKResultHandler
{
    /// <summary>
    /// Only logs the raw message it receives.
    /// </summary>
    public static void Handler(string message)
    {
        Log.Debug("SDKResultHandler:", message);
    }
}
