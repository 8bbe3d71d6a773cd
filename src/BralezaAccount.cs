/*
 * Bridges the account side of the native "Braleza" SDK to the game's IAccountSdk interface.
 * Initialize, Login, Logout and Exit each send a named command through GameUtil.CallSDK, and the
 * first three also store the callback they are given. The native side answers later, and its
 * results come back into DefaultHandler, which parses the JSON message, branches on the result
 * type and resultCode, and invokes the stored callback. A successful init stores biChannel and
 * biGameId, which later login results and SendBIData reuse. SetExtData and SendBIData turn game
 * event names into fixed codes that are reported to the SDK and to GameService.
 */
using LitJson;

using System;
using System.Collections.Generic;

public class BralezaAccount : IAccountSdk
{
    /// <summary>
    /// Prefix passed as the first argument to Log.Debug, so every log line from this class carries
    /// the same tag.
    /// </summary>
    private const string LOG_TAG = "Braleza HTSDK ";
    /// <summary>
    /// Keys of the dictionary that SetExtData hands to the native "setExtData" call. ACTION, PHYLUM
    /// and CLASSFIELD are added for every recognised status; the role, zone and version keys are
    /// added only while a user is logged in.
    /// </summary>
    private const string ACTION = "ACTION";
    private const string PHYLUM = "PHYLUM";
    private const string CLASSFIELD = "CLASSFIELD";
    private const string ROLE_ID = "ROLE_ID";
    private const string ROLE_NAME = "ROLE_NAME";
    private const string ROLE_LEVEL = "ROLE_LEVEL";
    private const string ZONE_ID = "ZONE_ID";
    private const string ZONE_NAME = "ZONE_NAME";
    private const string BALANCE = "BALANCE";
    private const string VIP = "VIP";
    private const string PARTYNAME = "PARTY_NAME";
    private const string APP_VERSION = "app_version";
    private const string APP_RES_VERSION = "app_res_version";

    /// <summary>
    /// resultCode values that DefaultHandler compares against: init success is checked for 2, login
    /// for 4 (success) and 3 (failure), and exit for 8.
    /// </summary>
    public const int TYPE_INIT_SUCCESS = 2;
    private const int TYPE_LOGIN_FAIL = 3;
    private const int TYPE_LOGIN_SUCCESS = 4;
    private const int TYPE_EXIT_CHANNEL = 8;

    /// <summary>
    /// Static, so the login state is shared by every instance. It is cleared at the start of each
    /// login result and by exit and logout results, and it is set only when a login result reports
    /// success.
    /// </summary>
    private static bool _isLogin = false;

    /// <summary>
    /// Only one pending callback of each kind is kept. Calling Login, Logout or Initialize again
    /// before its result arrives replaces the earlier callback, which is then never invoked.
    /// </summary>
    private Action<SDKResult> _loginCallback;
    private Action<SDKResult> _LogoutCallback;
    private Action _initializeCallback;

    /// <summary>
    /// Passed as the "name" argument of doLogout.
    /// </summary>
    private static string UNIC_LOGOUT = "UNIC_LOGOUT";

    /// <summary>
    /// Filled from the init result and left null until an init reports success. Login copies it
    /// into the game values as uaChannel, and SendBIData sends it with each event.
    /// </summary>
    public static string biChannel { get; private set; }

    public static string biGameId { get; private set; }

    /// <summary>
    /// Sends doInit together with the names of the methods the native side should call back for
    /// init, login, payment and product list. The stored callback is invoked from DefaultHandler
    /// only when the init result code is 2, so on failure it is never called.
    /// </summary>
    public void Initialize(Action callback)
    {
        _initializeCallback = callback;
        GameUtil.CallSDK("Braleza", "doInit", new Dictionary<string, string>()
        {
            {"name","APIGame"},
            {"initCallback","BralezaInitCallback"},
            {"loginCallback","BralezaLoginCallback"},
            {"payCallback","BralezaPayCallback"},
            {"getProductListCallback","BralezaGetProductListCallback"}
        });
    }

    public void Register(string userName, string password, Action<SDKResult> callback)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Starts the native login. The outcome arrives later in DefaultHandler's "login" branch, which
    /// calls the stored callback with either a LoginResult or an SDKError.
    /// </summary>
    public void Login(Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "login be call ====>");
        _loginCallback = callback;
        GameUtil.CallSDK("Braleza", "doLogin");
    }

    /// <summary>
    /// The logout result comes back through DefaultHandler's "logout" branch. That branch clears
    /// the login flag and passes an empty successful SDKResult to the stored callback through
    /// Utils.SafeInvoke.
    /// </summary>
    public void Logout(Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "Logout be call ===>");
        _LogoutCallback = callback;
        GameUtil.CallSDK("Braleza", "doLogout", new Dictionary<string, string>()
        {
            {"name", UNIC_LOGOUT}
        });

    }

    /// <summary>
    /// Handles every account result the native side sends. Only the first entry of
    /// tpsdkResult.message is read, and it must be a JSON object with an integer "resultCode". That
    /// code is read before the branch on type, so every type needs one. Types other than init,
    /// login, exit and logout are only logged.
    /// </summary>
    public void DefaultHandler(TPSDKResult tpsdkResult)
    {
        Log.Debug(LOG_TAG, " DefaultHandler call=====>");
        var message = tpsdkResult.message[0];
        Log.Debug(LOG_TAG, "result = ", message);
        var json = LitJson.JSON.Parse(message);
        var resultCode = json["resultCode"].AsInt;

        switch (tpsdkResult.type)
        {
            case "init":
                // The init callback runs before biChannel and biGameId are assigned below, so code
                // inside it still sees their previous values (null on the first init).
                if (resultCode == TYPE_INIT_SUCCESS)
                {
                    _initializeCallback();
                    Log.Debug(LOG_TAG, _initializeCallback);
                    Log.Debug(LOG_TAG, "fastaccess_Unity init success");
                    // Here "data" holds a JSON string, so its text is parsed a second time to
                    // reach biChannel and biGameId. In the login branch, by contrast, "data" is
                    // already an object.
                    var val = LitJson.JSON.Parse(json["data"].Value);
                    Log.Debug(LOG_TAG, " data =", val);
                    biChannel = val["biChannel"].Value;
                    Log.Debug(LOG_TAG, " _biChannel =", biChannel);
                    biGameId = val["biGameId"].Value;
                    Log.Debug(LOG_TAG, " _biGameId =", biGameId);
                }
                else
                {
                    Log.Debug(LOG_TAG, "fastaccess_Unity init fail");
                }
                break;
            case "login":
                {
                    // Reset first, so that any non-success code leaves the user marked as logged
                    // out.
                    _isLogin = false;
                    if (resultCode == TYPE_LOGIN_SUCCESS)
                    {
                        _isLogin = true;

                        var val = json["data"].AsObject;
                        var userId = val["uid"].Value;
                        Log.Debug(LOG_TAG, "uid=", userId);
                        var token = val["accessToken"].Value;
                        Log.Debug(LOG_TAG, "token received");
                        var channelid = val["channelId"].Value;
                        Log.Debug(LOG_TAG, " channelid=", channelid);
                        var channel = val["channel"].Value;
                        var productId = val["productId"].Value;
                        var channelUid = val["channelUid"].Value;
                        var loginResult = new LoginResult() { token = token, userId = userId, userName = string.Empty };
                        // Master values go to the account side. The key "channelId" is filled from
                        // the "channel" field, while the "channelId" field read above is only
                        // logged; "stoken" repeats the access token.
                        loginResult.AddMasterValue("uid", userId);
                        loginResult.AddMasterValue("channelId", channel);
                        loginResult.AddMasterValue("channelUid", channelUid);
                        loginResult.AddMasterValue("productId", productId);
                        loginResult.AddMasterValue("stoken", token);
                        // Game values carry the device id and the channel stored at init; if no
                        // init has succeeded yet, uaChannel is null.
                        loginResult.AddGameValue("deviceId", GameUtil.GetBralezaUDID());
                        loginResult.AddGameValue("uaChannel", biChannel);
                        _loginCallback(new SDKResult(null, loginResult));
                    }
                    else if (resultCode == TYPE_LOGIN_FAIL)
                    {
                        var val = json["data"].AsObject;
                        UnityEngine.Debug.Log("Braleza HTSDK  customParams:" + val["customParams"].Value);
                        var error = new SDKError(resultCode, "登陆失败");
                        _loginCallback(new SDKResult(error, null));
                    }
                    else
                    {
                        var val = json["data"].AsObject;
                        UnityEngine.Debug.Log("Braleza HTSDK  customParams:" + val["customParams"].Value);
                        _loginCallback(new SDKResult(new SDKError(resultCode, "登陆失败"), null));
                    }
                    break;
                }
            case "exit":
                Log.Debug(LOG_TAG, "exit game call back <==============");
                // Both exit codes release the native resources and then quit the game; the
                // branches differ only in their log line.
                _isLogin = false;
                if (resultCode == TYPE_EXIT_CHANNEL)
                {
                    UnityEngine.Debug.Log("Braleza HTSDK onChannelExit");
                    this.ReleaseResource();
                    Game.Exit();
                }
                else
                {
                    UnityEngine.Debug.Log("Braleza HTSDK onGameExit");
                    this.ReleaseResource();
                    Game.Exit();
                }
                break;
            case "logout":
                Log.Debug(LOG_TAG, " logout callback be call .......");
                _isLogin = false;
                Utils.SafeInvoke(_LogoutCallback, new SDKResult(null, null));
                break;
            default:
                Log.Debug("nothing to do");
                break;
        }
    }

    /// <summary>
    /// Reports a game event to the native SDK. The event name selects fixed ACTION, PHYLUM and
    /// CLASSFIELD values. Most statuses send their own name as ACTION, while the hotupdate statuses
    /// send "hotupdate" or "hotupdate_result" with the outcome in CLASSFIELD. For example,
    /// SetExtData("hotupdate_end_fail") sends ACTION "hotupdate_result", PHYLUM "5" and CLASSFIELD
    /// "fail".
    /// </summary>
    public void SetExtData(string status)
    {
        var data = new Dictionary<string, string>();
        // Role, zone, balance and version fields are added only while logged in, so before login
        // the SDK receives just the three event keys. This block reads GameData.actor and the last
        // player's server, which must be loaded whenever _isLogin is true.
        if (_isLogin)
        {
            var me = GameData.actor;
            var server = GameData.msGameUserInitData.GetLastPlayer().server;
            data.Add(ROLE_ID, me.id.ToString());
            data.Add(ROLE_NAME, me.name);
            data.Add(ROLE_LEVEL, "0");
            data.Add(ZONE_ID, server.id.ToString());
            data.Add(ZONE_NAME, server.name);
            data.Add(BALANCE, me.GetMoney(MoneyType.PREMIUM_A).ToString());
            data.Add(VIP, "1");
            data.Add(PARTYNAME, "无帮派");
            data.Add(APP_VERSION, GameConfig.Channel.version);
            data.Add(APP_RES_VERSION, GameConfig.Channel.version);
            data.Add("level_up", "2");
        }

        // Dictionary.Add throws on a duplicate key, so no case may add a key that the logged-in
        // block above has already added.
        switch (status)
        {
            case "3":
                data.Add(ACTION, "3");
                data.Add(PHYLUM, string.Empty);
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "1":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "30");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "2":
                data.Add(ACTION, status);
                data.Add(PHYLUM, string.Empty);
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "hotupdate_start":
                data.Add(ACTION, "hotupdate");
                data.Add(PHYLUM, "4");
                data.Add(CLASSFIELD, "start");
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "hotupdate_end_ok":
                data.Add(ACTION, "hotupdate_result");
                data.Add(PHYLUM, "5");
                data.Add(CLASSFIELD, "ok");
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "hotupdate_end_fail":
                data.Add(ACTION, "hotupdate_result");
                data.Add(PHYLUM, "5");
                data.Add(CLASSFIELD, "fail");
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "hotupdate_end_pass":
                data.Add(ACTION, "hotupdate_result");
                data.Add(PHYLUM, "5");
                data.Add(CLASSFIELD, "pass");
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "task_start":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "50");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "task_end":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "51");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "guide_combat_start_1":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "53");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "guide_combat_end_1":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "54");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "guide_combat_start_2":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "56");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "guide_combat_end_2":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "57");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "guide_course_end":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "58");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "tap_shop_button":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "80");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "purchase_canceled":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "70");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "add_payment_info":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "71");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "purchased":
                data.Add(ACTION, status);
                data.Add(PHYLUM, "72");
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "levels_achieved_c1s5":
                data.Add(ACTION, status);
                data.Add(PHYLUM, string.Empty);
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "levels_achieved_c2s5":
                data.Add(ACTION, status);
                data.Add(PHYLUM, string.Empty);
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            case "levels_achieved_c3s5":
                data.Add(ACTION, status);
                data.Add(PHYLUM, string.Empty);
                data.Add(CLASSFIELD, string.Empty);
                GameUtil.CallSDK("Braleza", "setExtData", data);
                break;
            // Unrecognised statuses end here without calling the SDK.
            default:
                break;

        }
    }

    /// <summary>
    /// Also sends seven of the SetExtData events to GameService, together with the channel stored
    /// at init. Each uses the same code SetExtData puts in PHYLUM, from task_start 50 through
    /// guide_course_end 58; every other status is ignored.
    /// </summary>
    public void SendBIData(string status)
    {
        switch (status)
        {
            case "task_start":
                GameService.SendBIData(status, "50", BralezaAccount.biChannel);
                break;
            case "task_end":
                GameService.SendBIData(status, "51", BralezaAccount.biChannel);
                break;
            case "guide_combat_start_1":
                GameService.SendBIData(status, "53", BralezaAccount.biChannel);
                break;
            case "guide_combat_end_1":
                GameService.SendBIData(status, "54", BralezaAccount.biChannel);
                break;
            case "guide_combat_start_2":
                GameService.SendBIData(status, "56", BralezaAccount.biChannel);
                break;
            case "guide_combat_end_2":
                GameService.SendBIData(status, "57", BralezaAccount.biChannel);
                break;
            case "guide_course_end":
                GameService.SendBIData(status, "58", BralezaAccount.biChannel);
                break;
            default:
                break;
        }
    }
    public void Exit()
    {
        Log.Debug(LOG_TAG, "Exit be call ====>");
        // The exit result comes back through BralezaExitCallback and is handled in the "exit"
        // branch of DefaultHandler.
        GameUtil.CallSDK("Braleza", "doExit", new Dictionary<string, string>()
        {
            {"name","APIGame"},
            {"exitCallbackMethod","BralezaExitCallback"}
        });
    }

    /// <summary>
    /// Called from the "exit" branch of DefaultHandler just before Game.Exit.
    /// </summary>
    private void ReleaseResource()
    {
        Log.Debug(LOG_TAG, "ReleaseResource be call ====>");
        GameUtil.CallSDK("Braleza", "releaseResource");
    }
}
