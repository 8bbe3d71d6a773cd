using UnityEngine;
using System.Runtime.InteropServices;
using AOT;

public class NorrorixApple
{
	delegate void StringCallback(string s);

	delegate void VoidCallback();

#if UNITY_IOS && !UNITY_EDITOR
	[DllImport ("__Internal")]
	static extern void initNorrorixApple(StringCallback callback, VoidCallback resumeCallback);

	[DllImport ("__Internal")]
	static extern void listenPaymentTransaction();

	[DllImport ("__Internal")]
	static extern void sendNorrorixAppleMessage(string action, string message);

	[DllImport ("__Internal")]
	static extern string checkAndClearResumeData();
	
	[DllImport ("__Internal")]
	static extern void exitApplication();

	[DllImport ("__Internal")]
	static extern string idfa();

	[DllImport ("__Internal")]
	static extern bool checkCameraPermission();
#else
	static void initNorrorixApple(StringCallback callback, VoidCallback resumeCallback)
	{
	}

	static void listenPaymentTransaction()
	{
	}

	static void sendNorrorixAppleMessage(string action, string message)
	{
	}

	static string checkAndClearResumeData()
	{
		return string.Empty;
	}

	static void exitApplication()
	{
	}

	static string idfa()
	{
		return string.Empty;
	}

	static bool checkCameraPermission()
	{
		return false;
	}
#endif

	private static string shouldAddProductId { get; set; }

	public static void Init()
	{
#if UNITY_IOS && !UNITY_EDITOR
		Log.Debug ("[Log] Norrorix Init");
		initNorrorixApple (NorrorixAppleCallback, NorrorixAppleResumeCallback);
#endif
	}

	public static void ListenPaymentTransaction()
	{
		Log.Debug ("ListenPaymentTransaction...");
		listenPaymentTransaction ();
	}

	public static void SendMessage(string action, string message = "")
	{
		sendNorrorixAppleMessage(action, message);
	}

	public static string CheckAndClearResumeData()
	{
		return checkAndClearResumeData ();
	}

	public static void ExitApplication()
	{
		exitApplication ();
	}



	private static string _idfa;
	public static string GetIDFA()
	{
		if (!string.IsNullOrEmpty (_idfa)) {
			return _idfa;
		} else {
			string id = idfa ();
			_idfa = id;
			return id;
		}
	}


	[AOT.MonoPInvokeCallback(typeof(StringCallback))]
	static void NorrorixAppleCallback(string message)
	{
		Log.Debug ("Received NorrorixApple message:", message);

		MessageHandler( JSON.Decode<TPSDKResult>(message) );
	}

	[AOT.MonoPInvokeCallback(typeof(VoidCallback))]
	static void NorrorixAppleResumeCallback()
	{
		Log.Debug ("Received NorrorixApple resume message!");
	}

	static void MessageHandler(TPSDKResult sdkResult)
	{
		if (sdkResult == null) {
			return;
		}
		if (sdkResult.type == "shouldAddPayment") {
			shouldAddProductId = Utils.First<string>(sdkResult.message, null);
			Log.Debug ("shouldAddProductId:", shouldAddProductId);
			CheckShouldAddPaymentProduct ();

		} else {
			Game.sdk.DefaultHandler(sdkResult);
		}

	}

	public static bool CheckCameraPermission()
	{
		return checkCameraPermission ();
	}

	public static void CheckShouldAddPaymentProduct()
	{
	}
}
