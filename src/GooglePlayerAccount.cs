/*
 * Wraps the Google Play account side of a native Android plugin. Each request is sent as a JSON
 * string through Game.activity.Call, and a coroutine from WaitActionResult then waits until
 * DefaultHandler or LoginHandler records a result under the request's type key in _actionStatus.
 * The waiting coroutine removes that entry and turns it into an SDKResult for the caller.
 * Initialize must run first, because it creates _actionStatus, fills the static _errors table used
 * by GetErrorMessage and starts the test-account check. Only one pending result is stored per
 * type, so the first waiter that sees it takes it.
 */
using System.Collections.Generic;
using System.Collections;
using superTween;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GooglePlayerAccount : IAccountSdk
{
	/// <summary>
	/// Replies from the plugin keyed by type, such as login, logout, recordingVideo or
	/// accountCheck; a key exists only between a handler writing it and a waiter removing it.
	/// </summary>
	private Dictionary<string, Tuple<CheckResult, object>> _actionStatus;
	private bool isTestAccount;
	private static Dictionary<int, string> _errors;
	
	public static string GetErrorMessage(int errorCode)
	{
		string msg;
		// Codes missing from the table fall back to UNKNOWN_ERROR, but 2001 and 2002 are present
		// with null values, so they yield a null message rather than the fallback.
		return _errors.TryGetValue(errorCode, out msg) ? msg : Game.LOC_TEXT("UNKNOWN_ERROR");
	}
	
	public void Initialize(System.Action callback)
    {
		_actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
		 _errors = new Dictionary<int, string>
		{
			{ 1000, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1000") },
			{ 1001, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1001") },
			{ 1002, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1002") },
			{ 1003, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1003") },
			{ 1004, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1004") },
			{ 1005, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_1005") },
			{ 2000, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_2000") },
			{ 2001, null},
			{ 2002, null},
			{ 9000, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_9000") },
			{ -1002, Game.LOC_TEXT("GOOGLE_PLAY_ERROR_-1002") },
		};
		CheckAccountIsTest();
		callback();
	}

	public void Exit()
	{
		Log.Debug("Exit");
		Game.Exit();
	}

	public void Register(string userName, string password, System.Action<SDKResult> callback)
	{
		Log.Debug("NotImplemented - Register");
	}

    public void SetExtData(string status)
    {
        Log.Debug("NotImplemented - SetExtData:", status);
    }

    public void SendBIData(string status)
    {
        Log.Debug("NotImplemented - SendBIData:", status);
    }

    private void CheckAccountIsTest(){
		var method = "CheckAccountIsTest";
		var pluginParams = new Dictionary<string, string>();
		var data = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"method", method},
			{"params", JSON.Encode(pluginParams)}
		};
		Game.activity.Call("onCallSDK", JSON.Encode(data));
		// DefaultHandler stores result.message for accountCheck replies, so GetAccountIsTest
		// receives the plugin's list of strings as its result.
		Game.Mono.StartCoroutine(WaitActionResult("accountCheck", GetAccountIsTest));
	}

	private void GetAccountIsTest(SDKResult _result){
		var result = _result.result as List<string>;
		var hasCreated = result[0];
		var needCreate = result[1];
		// Only the first string decides: "dontAllow" marks the account as a test account, and any
		// other value leaves the flag as it was; nothing here clears it again.
		if(hasCreated == "dontAllow"){
			isTestAccount = true;
		}
	}
	
	public void Login(System.Action<SDKResult> callback)
	{
		var loginData = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"params", string.Empty}
		};
		Game.activity.Call("onLogin", JSON.Encode(loginData));
		Game.Mono.StartCoroutine(WaitActionResult("login", callback));
	}
	
	public void LoginHandler(TPSDKResult result){
		if (result.IsOK){
			// On success message holds three strings in order: the Play id, the user name and the
			// token, so [id, name, token] gives userId=id, userName=name, token=token.
			var GPgsid = result.message[0];
			var loginResult = new LoginResult
            {
                userName = result.message[1],
                token = result.message[2]
				,userId = GPgsid
            };
			Log.Debug("Google login finished:", loginResult.userName);
			_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, loginResult);
		}
        else
        {
            Log.Warn(string.Format("Error: Google Login ({0}).", result.errorCode));
			// Code 2001 resends the login request and returns before recording any status, so the
			// coroutine started by Login keeps waiting for the next login reply.
			if(result.errorCode == 2001){
				// Re-Call
				var loginData = new Dictionary<string, string>
				{
					{"name", "GooglePlay"},
					{"params", string.Empty}
				};
				Game.activity.Call("onLogin", JSON.Encode(loginData));
				return;
			}else if(result.errorCode == 2002){
				// Permission Denied
				var alertView = Game.ViewManager.ShowView<AlertView>();
				alertView.SetContent(Game.LOC_TEXT("GOOGLE_PERMISSIONS_TIPS"))
					.SetRedLabel(Game.LOC_TEXT("BTN_02"))
					.SetBlueLabel(Game.LOC_TEXT_N("BTN_55"))
					.SetBlueBtnHandler(()=>{
						Log.Debug("Show Settings");
						using (var intent = new AndroidJavaObject("android.content.Intent",
										   "android.settings.APPLICATION_DETAILS_SETTINGS"))
						{
							AndroidJavaClass jcUri = new AndroidJavaClass("android.net.Uri");
							AndroidJavaObject jaUrl = jcUri.CallStatic<AndroidJavaObject>("fromParts","package", Application.identifier, null);
							intent.Call<AndroidJavaObject>("addFlags", 0x10000000);
							intent.Call<AndroidJavaObject>("setData", jaUrl);
							Game.activity.Call("startActivity", intent);
						}
					});
			}
			// For 2002 GetErrorMessage returns null, so the waiting caller gets an SDKError with a
			// null message.
			_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.FAIL(GetErrorMessage(result.errorCode)), null);
		}
	}

	public void RecordingVideo(System.Action<SDKResult> callback)
    {
		var data = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"method", "RecordingVideo" },
			{"params", string.Empty}
		};
		Game.activity.Call("onCallSDK", JSON.Encode(data));
		Game.Mono.StartCoroutine(WaitActionResult("recordingVideo", callback));
	}

	private IEnumerator WaitActionResult(string actionType, System.Action<SDKResult> callback)
	{
		
		// WaitUntil re-checks the key once per frame and has no timeout, so without a reply of
		// this type the coroutine keeps waiting.
		yield return new WaitUntil (()=>_actionStatus.ContainsKey(actionType));
		var checkData = _actionStatus.SafeGet(actionType);
		// Removing the entry frees the slot, so the next request of the same type waits for a
		// fresh reply instead of reading this one.
		_actionStatus.Remove(actionType);
		if(checkData.First.success){
			callback.SafeInvoke(new SDKResult(result:checkData.Second));
		}else{
			callback.SafeInvoke(new SDKResult(new SDKError(1, checkData.First.message)));
		}
		
	}

	public void DefaultHandler(TPSDKResult result){
		Log.Debug("DefaultHandler:", result.type);
		// Login replies go to LoginHandler whether they succeeded or not, because it handles the
		// retry and permission cases itself.
		if(result.type == "login"){
			LoginHandler(result);
		}else if(result.IsOK){
			if(result.type == "logout"){
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, null);
			}else if(result.type == "recordingVideo"){
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, null);
			}else if(result.type == "accountCheck"){
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, result.message);
			}
		}
        else if (result.type == TPSDKResult.EXCEPTION && result.errorCode == 9100)
        {
            // Exception reports with code 9100 are only forwarded as a log with actor, version,
            // server and the exception type from message[0]; nothing is stored in _actionStatus.
            var exceptionType = result.message[0];
            Game.DDNAManager.SendExceptionLog(GameData.actor.id.ToString(), GameConfig.Channel.version, GameData.currentServer.id.ToString(), exceptionType);
        }
        else
        {
            Log.Warn(string.Format("Error: Google Error: {0} ({1}).", result.type, result.errorCode));
			// Any other failure, including a failed logout or recordingVideo, is stored under its
			// type, so the matching waiter returns an SDKError with the localized message.
			_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.FAIL(GetErrorMessage(result.errorCode)), null);
		}
	}


	public void Logout(System.Action<SDKResult> callback)
	{
		var logoutData = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"params", string.Empty}
		};
		Game.activity.Call("onLogout", JSON.Encode(logoutData));
		Game.Mono.StartCoroutine(WaitActionResult("logout", callback));
	}
	public string GetDeviceTokenPlatform()
	{
		return "GCM";
	}
	public bool GetIsTestAccount()
	{
		return isTestAccount;
	}
	

}
