/*
 * Connects the account SDK interface to Facebook. Initialize starts the Facebook SDK if needed,
 * calls ActivateApp and then the caller's callback. Login asks for the public_profile and email
 * read permissions and returns the access token and user id as a LoginResult. Logout signs out and
 * reports success. Registration, ext data, BI data and the default result handler do nothing here.
 */
using System.Collections.Generic;

using C;

using Facebook.Unity;
using Facebook;

public class FacebookAccount : IAccountSdk
{
		private const string TAG = "FaceBook SDK ";

		public FacebookAccount()
		{
		}

		public void Initialize(System.Action callback)
		{
				//初始化SDK
				if (!FB.IsInitialized)
				{
						// ActivateApp runs in InitCallback after asynchronous initialization, or
						// immediately when the SDK is already initialized; the callback argument
						// is invoked afterwards in both cases.
						FB.Init(() =>
						{
								InitCallback();
								if (callback != null) callback();
						}, OnHideUnity, null);
				}
				else
				{
						FB.ActivateApp();
						if (callback != null) callback();
				}
		}

		private void InitCallback()
		{
				if (FB.IsInitialized)
				{
						FB.ActivateApp();
				}
				else
				{
						Log.Debug(TAG, "Failed to Initialize the Facebook SDK");
				}
		}

		private void OnHideUnity(bool isGameShown)
		{

		}

		public void Register(string userName, string password, System.Action<SDKResult> callback)
		{

		}

		/// <summary>
		/// A login dialog is always requested, even when an access token already exists. The
		/// existing token is only logged.
		/// </summary>
		public void Login(System.Action<SDKResult> callback)
		{
				//Already login
				if (AccessToken.CurrentAccessToken != null)
				{
						Log.Debug("Facebook has logined:", AccessToken.CurrentAccessToken);
				}

				FacebookDelegate<ILoginResult> onLogin = result =>
				{
						// Success is judged by FB.IsLoggedIn, not by fields of the result.
						if (FB.IsLoggedIn)
						{
								var token = AccessToken.CurrentAccessToken;
								Log.Debug(TAG, "CurrentAccessToken.UserId == >", token.UserId);
								Log.Debug(TAG, "result.AccessToken.UserId == >", result.AccessToken.UserId);

								LoginResult loginResult = new LoginResult()
								{
										token = result.AccessToken.TokenString,
										userId = result.AccessToken.UserId,
										userName = string.Empty
								};
								// The callback is called directly, so it must not be null. The
								// caller is notified before the granted permissions are logged.
								callback(new SDKResult(null, loginResult));
								foreach (string perm in token.Permissions)
								{
										Log.Debug("Facebook granted permission:", perm);
								}
						}
						else
						{
								Log.Debug(TAG, "User cancelled login");
								// A cancelled or failed login is reported to the caller as a failure.
								callback(new SDKResult(new SDKError(1, result.Error), null));
						}
				};
				var perms = new List<string>();
				perms.Add("public_profile");
				perms.Add("email");
				FB.LogInWithReadPermissions(perms, onLogin);
		}


		public void Logout(System.Action<SDKResult> callback)
		{
				//注销
				FB.LogOut();
				// Success is reported with no payload and no check of the logout result.
				callback.SafeInvoke(new SDKResult(null, null));
		}

		public void Exit()
		{
				//退出游戏
				Game.Exit();
		}

		public void DefaultHandler(TPSDKResult tpsdkResult)
		{

		}

		public void SetExtData(string status)
		{

		}

		public void SendBIData(string status)
		{

		}
}
