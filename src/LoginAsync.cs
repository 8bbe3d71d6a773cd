/*
 * Runs the account login against a master server and then a game server, plus the later account
 * check, guest bind and logout steps, and reports progress through public static callback fields
 * that UI code assigns. Login chooses one of three paths from cached state: an SDK or guest check
 * followed by a master login, a master login alone, or a direct game login with the cached actor
 * id and token. The master login returns user data and a session id, which GameLogin sends to the
 * game server. Its result caches the actor id and token in PlayerPrefs, then either finishes or,
 * when authStatus is 1, rechecks the account through CheckAsync and Auth. The persisted
 * isCheckForce flag is set by logout and account change and cleared by AllAuthOver and ClearData,
 * so the next Login knows a forced check is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class LoginAsync
{
    /// <summary>
    /// The answer handed back to the bindConfirmCallBack continuation. BindLogoutOver binds on
    /// Confirm, restarts Bind on ChooseAnotherAccount and does nothing on Cancel.
    /// </summary>
    public enum BindConfirmResult
    {
        Confirm,
        ChooseAnotherAccount,
        Cancel,
    }

    /// <summary>
    /// UI hooks. Every use in this class is either null-checked or goes through Utils.SafeInvoke,
    /// so leaving one unassigned skips that step.
    /// </summary>
    public static System.Action loginStartCallBack;
    public static System.Action<InitialBean> loginOverCallBack;
    /// <summary>
    /// Called from CheckAuthUser when the checked user id differs from the cached one; passing true
    /// to the continuation changes account, and false logs out.
    /// </summary>
    public static System.Action<System.Action<bool>> loginChangeAccountCallBack;
    public static System.Action authOverCallBack;
    public static System.Action bindOverCallBack;
    /// <summary>
    /// Called from BindGuest on error 1012; true switches to the SDK account, and false leaves
    /// everything as it is.
    /// </summary>
    public static System.Action<System.Action<bool>> bindChangeAccountCallBack;
    public static System.Action<bool> showAndHideLoadingCallBack;
    /// <summary>
    /// The continuation handed to this hook ignores its argument. LogoutOver never calls the hook
    /// on the BRALEZA source.
    /// </summary>
    public static System.Action<System.Action<bool>> logoutChangeAccountCallBack;
    /// <summary>
    /// Receives the SDK user name and a continuation; when this hook is unset, BindLogoutOver binds
    /// without asking.
    /// </summary>
    public static System.Action<string, System.Action<BindConfirmResult>> bindConfirmCallBack;

    private static int _foregroundEventListenerId;

    /// <summary>
    /// The device UDID doubles as the guest user name, and the MD5 of its text from index 5 on is
    /// the guest password, so Substring(5) needs a UDID of at least five characters.
    /// </summary>
    private static string username
    {
        get
        {
            return GameUtil.GetUDID();
        }
    }

    /// <summary>
    /// Stored as 1 or 0 and saved at once so it survives a restart; a missing key reads as false.
    /// </summary>
    private static bool isCheckForce
    {
        get
        {
            return PlayerPrefs.HasKey("isCheckForce") && PlayerPrefs.GetInt("isCheckForce") == 1;
        }
        set
        {
            PlayerPrefs.SetInt("isCheckForce", value ? 1 : 0); PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Cached game-server actor id. Assigning null or empty deletes the key, so the getter then
    /// returns empty, which Login treats as having no cache.
    /// </summary>
    public static string game_actorId
    {
        get
        {
            if (PlayerPrefs.HasKey("game_actorId"))
            {
                return PlayerPrefs.GetString("game_actorId");
            }
            return string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey("game_actorId"))
                {
                    PlayerPrefs.DeleteKey("game_actorId"); PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString("game_actorId", value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Cached game-server session token, set by GameLoginOver and replaced by the string that Auth
    /// returns; it has the same empty-means-deleted rule as game_actorId.
    /// </summary>
    public static string game_token
    {
        get
        {
            if (PlayerPrefs.HasKey("game_token"))
            {
                return PlayerPrefs.GetString("game_token");
            }
            return string.Empty;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey("game_token"))
                {
                    PlayerPrefs.DeleteKey("game_token"); PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString("game_token", value);
                PlayerPrefs.Save();
            }
        }
    }

    #region server
    /// <summary>
    /// Builds the game-server URL from the last player's server entry in the master data, so
    /// GameData.msGameUserInitData must already be set. The random t value makes each request URL
    /// differ.
    /// </summary>
    public static string GetGameUrl(string actorId)
    {
        return string.Format("{0}/session/jsoncontr?actorId={1}&t={2}", GameData.msGameUserInitData.GetLastPlayer().server.url, actorId, Utils.RandomInt());
    }

    /// <summary>
    /// The auth endpoint on the same game server, used by Auth.
    /// </summary>
    public static string game_url1
    {
        get
        {
            return string.Format("{0}/session/auth", GameData.msGameUserInitData.GetLastPlayer().server.url);
        }
    }
    #endregion

    /// <summary>
    /// A null error shows nothing. For code 1003, the first integer in the message fills the text:
    /// "failed -7" gives "-7", and a message with no digits gives "0".
    /// </summary>
    private static void ShowLoginFailedMessage(SDKError err)
    {
        if (err == null)
        {
            return;
        }
        if (err.code == 1001)
        {
            Game.ViewManager.ShowView<AlertView>().SetContent(Game.LOC_TEXT("SDK_LOGIN_OPEN_GAME_CENTRER")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
        }
        else if (err.code == 1003)
        {
            Match match = Regex.Match(err.message, @"-?\d+");
            Game.ViewManager.ShowView<AlertView>().SetContent(Game.LOC_TEXT("SDK_LOGIN_GAMECENTER_FAIL", match.Success ? match.Value : "0")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
        }
        else
        {
            Game.ViewManager.ShowView<AlertView>().SetContent(Game.LOC_TEXT("SDK_LOGIN_FAIL", err.ToString())).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
        }
    }

    #region login
    public static void Login()
    {
        bool isGuest = true;
        int loginStatus = 0;//0 = 请求用户信息，检查用户是否游客    1 = 没缓存信息    2 = 正常（有缓存信息）
        // Choose the path in priority order: a BRALEZA source first, then a pending forced check,
        // then the state of the cached data.
        MSGameUserInitData s_MSGameUserInitData = GameData.msGameUserInitData;
        // On the BRALEZA source the SDK login always runs, even when a cache exists.
        if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
        {
            isGuest = false;
            loginStatus = 0;
        }
        else if (isCheckForce)
        {
            // A forced check after a logout treats the user as a guest only when the last master
            // data was a guest; with no master data the user is not a guest.
            isGuest = s_MSGameUserInitData != null && s_MSGameUserInitData.gameUser.guest;
            loginStatus = 0;
        }
        else if (s_MSGameUserInitData == null)
        {
            isGuest = true;
            loginStatus = 1;
        }
        else if (string.IsNullOrEmpty(game_actorId) || string.IsNullOrEmpty(game_token))
        {
            isGuest = true;
            loginStatus = 1;
        }
        else
        {
            isGuest = s_MSGameUserInitData.gameUser.guest;
            loginStatus = 2;
        }
        Log.Debug("loginStatus:", loginStatus, isGuest);

        // Every path except the cached login logs the registration event.
        if (loginStatus != 2)
        {
            FBUtils.LogCompletedRegistrationEvent(GameService.MAIN_SERVER_URL);
        }

        if (loginStatus == 0)
        {
            LoginSync(isGuest);
        }
        else if (loginStatus == 1)
        {
            MasterLogin(true, null, isGuest);
        }
        else if (loginStatus == 2)
        {
            GameLogin(game_actorId, string.Empty, game_token);
        }
        else
        {
            Log.Error("Unknown status:", loginStatus);
        }
    }

    /// <summary>
    /// dispatchStartEvent is false on retries, so loginStartCallBack fires once for each chain of
    /// attempts. A null lr (no SDK or guest result) keeps src at 1 and code empty, and a guest lr
    /// also keeps src at 1.
    /// </summary>
    private static void MasterLogin(bool dispatchStartEvent, LoginResult lr, bool isGuest)
    {
        Utils.SafeInvoke(showAndHideLoadingCallBack, true);
        if (dispatchStartEvent && loginStartCallBack != null)
        {
            loginStartCallBack();
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "initData";
        int src = 1;
        string code = string.Empty;
        if (lr != null)
        {
            dic["uid"] = lr.userId;
            dic["stoken"] = lr.token;
            // A registered lr sends the channel source as src. That value decides the extra fields
            // below.
            src = isGuest ? 1 : (int)GameConfig.Channel.source;
            code = lr.token;
        }
        dic["uname"] = username;
        dic["pwd"] = Utils.MD5(username.Substring(5));
        dic["src"] = src.ToString();
        dic["mac"] = GameUtil.GetUDID();
        dic["dt"] = GameUtil.GetDeviceModel();
        dic["g"] = 9.ToString();
        dic["channel"] = GameConfig.Channel.name;
        dic["version"] = GameConfig.Channel.version;
        dic["code"] = code;

        if (lr != null)
        {
            // The source-42 check comes first, so on a matching source the BRALEZA branch is not
            // reached. Each value comes from the SDK result by key.
            if (src == 42)
            {
                dic["stoken"] = lr.GetValue("playerId");
                dic["playerId"] = lr.GetValue("playerId");
                dic["bundleId"] = lr.GetValue("bundleId");
                dic["timestamp"] = lr.GetValue("timestamp");
                dic["signature"] = lr.GetValue("signature");
                dic["salt"] = lr.GetValue("salt");
                dic["publickeyurl"] = lr.GetValue("publickeyurl");
            }
            else if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
            {
                // BRALEZA overwrites uid and stoken, which were set from lr above, with its own
                // SDK values.
                dic["uid"] = lr.GetValue("uid");
                dic["channelId"] = lr.GetValue("channel");
                dic["channelUid"] = lr.GetValue("channeluid");
                dic["stoken"] = lr.GetValue("token");
                dic["productId"] = lr.GetValue("productid");
            }
        }

        // Prints every field but masks pwd, stoken and code. The source 42 and BRALEZA branches
        // also put SDK values in other keys, which are printed as they are.
        foreach (KeyValuePair<string, string> kp in dic)
        {
            string logValue = (kp.Key == "pwd" || kp.Key == "stoken" || kp.Key == "code") ? "***" : kp.Value;
            Debug.Log(kp.Key + ":" + logValue);
        }

        Game.HttpManager.POST(GameService.MAIN_SERVER_URL, dic, new ResponseHandler((result) =>
        {
            Utils.SafeInvoke(showAndHideLoadingCallBack, false);
            Debug.Log("MasterLogin result:" + result);
            ServiceResponse response = GameService.CreateResponse<MSGameUserInitData>(result);
            // A transport failure offers a retry. Retrying repeats the same lr and isGuest without
            // firing the start callback again, and declining opens HelpShift.
            if (!result.ok)
            {
                bool enableHelpShift = !GameConfig.Channel.disabledHelpShift;
                UIUtils.ShowNetworkRetryAlert(result.statusCode, (retry) =>
                {
                    if (retry)
                    {
                        Game.DDNAManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "2"); ;
                        MasterLogin(false, lr, isGuest);
                    }
                    else
                    {
                        UIUtils.ShowHelpShift();
                    }
                }, enableHelpShift);
            }
            else if (!response.ok)
            {
                // The alert button runs the callback, so on error 1008 or 1000 the logout waits
                // until the user presses it.
                ResponseError("MasterLogin error!", response.error, () =>
                {
                    if (response.error.errorCode == 1008 || response.error.errorCode == 1000)
                    {
                        Logout();
                    }
                });
            }
            else
            {
                MSGameUserInitData msGameUserInitData = response.message as MSGameUserInitData;
                // The stored master data must be set before GameLogin, because GetGameUrl reads
                // the server URL from it.
                GameData.msGameUserInitData = msGameUserInitData;
                GameData.actorId = GameData.msGameUserInitData.lastPlayerId;
                // The master path passes the new session id as msid and no token.
                GameLogin(GameData.actorId.ToString(), msGameUserInitData.gameUser.sessionId, string.Empty);
                AppsFlyer.setCustomerUserID(GameData.actorId.ToString());
                Game.DDNAManager.SendGameFlow("gameflow_masterserver_end", GameService.MAIN_SERVER_URL);
                AnalyticsUtils.LogEvent("gameflow_masterserver_end");
            }
        }), 15);
        Game.DDNAManager.SendGameFlow("gameflow_masterserver_start", GameService.MAIN_SERVER_URL);
        AnalyticsUtils.LogEvent("gameflow_masterserver_start");
    }

    /// <summary>
    /// Caches the actor id and session token before anything else, because CheckAsync and Auth read
    /// them. loginOverCallBack fires before the auth check, and only authStatus 1 triggers that
    /// check; any other value finishes at once.
    /// </summary>
    private static void GameLoginOver(InitialBean result)
    {
        game_actorId = result.actor.id.ToString();
        game_token = result.sessionId;
        LoginOver(result);
        if (result.authStatus == 1)
        {
            CheckAsync();
        }
        else
        {
            AllAuthOver();
        }
    }

    /// <summary>
    /// msid and token are each sent only when non-empty. The master path supplies msid, and the
    /// cached path in Login supplies token.
    /// </summary>
    public static void GameLogin(string actorId, string msid, string token)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "initialCall";
        dic["actorId"] = actorId;
        if (!string.IsNullOrEmpty(msid))
        {
            dic["msid"] = msid;
        }
        if (!string.IsNullOrEmpty(token))
        {
            dic["token"] = token;
        }
        dic["lang"] = Game.LanguageManager.language;
        dic["udid"] = GameUtil.GetUDID();
        dic["cv"] = GameConfig.Channel.version;
        dic["ch"] = GameConfig.Channel.name;
        if (GameConfig.Channel.isBraleza)
        {
            dic["deviceId"] = GameUtil.GetBralezaUDID();
            dic["uaChannel"] = BralezaAccount.biChannel;
        }
        Utils.SafeInvoke(showAndHideLoadingCallBack, true);
        string gameServerUrl = GetGameUrl(actorId);
        Game.HttpManager.POST(gameServerUrl, dic, new ResponseHandler((result) =>
        {
            Utils.SafeInvoke(showAndHideLoadingCallBack, false);
            Log.Debug("GameInitialCall result:", result.dataAsText);
            ServiceResponse response = GameService.CreateResponseResult<InitialBean>(result);
            // A retry repeats the same actorId, msid and token.
            if (!result.ok)
            {
                bool enableHelpShift = !GameConfig.Channel.disabledHelpShift;
                UIUtils.ShowNetworkRetryAlert(result.statusCode, (retry) =>
                {
                    if (retry)
                    {
                        Game.DDNAManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "3");
                        GameLogin(actorId, msid, token);
                    }
                    else
                    {
                        UIUtils.ShowHelpShift();
                    }
                }, enableHelpShift);
            }
            else if (!response.ok)
            {
                // Error 9014 logs out at once with no alert. Error 9988 clears all cached data and
                // restarts Login. Other errors only show the alert.
                if (response.error.errorCode == 9014)
                {
                    Game.DDNAManager.SendGameFlow("GAMEFLOW_LOGINASYNC_ERROR", Utils.ToSafeString(response.error));
                    Logout();
                }
                else if (response.error.errorCode == 9988)
                {
                    ReEnterFromMaster();
                }
                else
                {
                    ResponseError("GameLogin error!", response.error);
                }
            }
            else
            {
                // The game server wraps the bean in a Result, unlike the master server's plain
                // response.
                InitialBean bean = (response.message as Result<InitialBean>).result;
                GameData.initialBean = bean;
                Game.DDNAManager.SendGameFlow("gameflow_gameserver_end", gameServerUrl);
                AnalyticsUtils.LogEvent("gameflow_gameserver_end");
                GameLoginOver(bean);
            }
        }), 15);
        Game.DDNAManager.SendGameFlow("gameflow_gameserver_start", gameServerUrl);
        AnalyticsUtils.LogEvent("gameflow_gameserver_start");
    }

    // TIPS check and bind
    private static void CheckAsync()
    {
        // Guests, or a missing master record, are rechecked against the user server with UDID
        // credentials. Other users go through the SDK login with _showLogout false. Both continue
        // in CheckAuthUser.
        Log.Debug("CheckAsync!!!");
        if (GameData.msGameUserInitData == null || GameData.msGameUserInitData.gameUser.guest)
        {
            CheckGuest(CheckAuthUser);
        }
        else
        {
            CheckRegistered(CheckAuthUser, false);
        }
    }

    /// <summary>
    /// Posts the UDID credentials to the user server. On success it passes isGuest true and a
    /// LoginResult built from the returned user id and session id to _dele. The HUD shown here is
    /// removed in the response handler.
    /// </summary>
    private static void CheckGuest(System.Action<bool, LoginResult> _dele)
    {
        HUDView.Show();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "login";
        dic["username"] = username;
        dic["password"] = Utils.MD5(username.Substring(5));
        dic["mac"] = GameUtil.GetUDID();
        Game.HttpManager.POST(GameService.USER_SERVER_URL, dic, new ResponseHandler((result) =>
        {
            HUDView.Remove();
            Debug.Log("CheckGuest result:" + result);
            ServiceResponse response = GameService.CreateResponse<SiteUser>(result);
            if (!result.ok)
            {
                bool enableHelpShift = !GameConfig.Channel.disabledHelpShift;
                UIUtils.ShowNetworkRetryAlert(result.statusCode, (retry) =>
                {
                    if (retry)
                    {
                        CheckGuest(_dele);
                    }
                    else
                    {
                        UIUtils.ShowHelpShift();
                    }
                }, enableHelpShift);
            }
            else if (!response.ok)
            {
                ResponseError("CheckGuest error!", response.error);
            }
            else
            {
                SiteUser user = response.message as SiteUser;
                _dele(true, new LoginResult { userId = user.userid, token = user.sessionId });
            }
        }), 15);
    }

    /// <summary>
    /// Compares the user id from the check with the cached master user. On a match it
    /// re-authenticates on the master server and continues into Auth. On a mismatch it only asks
    /// the UI through loginChangeAccountCallBack, and isGuest is used only if the account then
    /// changes.
    /// </summary>
    private static void CheckAuthUser(bool isGuest, LoginResult lr)
    {
        MSGameUserInitData s_MSGameUserInitData = GameData.msGameUserInitData;
        if (lr.userId == s_MSGameUserInitData.gameUser.userId)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["cmd"] = "authUser";
            dic["userid"] = lr.userId;
            dic["msid"] = s_MSGameUserInitData.gameUser.sessionId;
            dic["stoken"] = lr.token;
            dic["pid"] = game_actorId;
            // The source id comes from the cached master user, not from the current channel, so
            // the extra fields below follow the account's own source.
            dic["src"] = s_MSGameUserInitData.gameUser.sourceId.ToString();
            dic["mac"] = GameUtil.GetUDID();
            dic["dt"] = GameUtil.GetDeviceModel();
            dic["g"] = 9.ToString();
            dic["channel"] = GameConfig.Channel.name;
            dic["version"] = GameConfig.Channel.version;
            dic["code"] = lr.token;
            if (s_MSGameUserInitData.gameUser.sourceId == 42)
            {
                dic["userid"] = lr.userId;
                dic["stoken"] = lr.GetValue("playerId");
                dic["playerId"] = lr.GetValue("playerId");
                dic["bundleId"] = lr.GetValue("bundleId");
                dic["timestamp"] = lr.GetValue("timestamp");
                dic["signature"] = lr.GetValue("signature");
                dic["salt"] = lr.GetValue("salt");
                dic["publickeyurl"] = lr.GetValue("publickeyurl");
                dic["alias"] = lr.GetValue("alias");
            }
            Game.HttpManager.POST(GameService.MAIN_SERVER_URL, dic, new ResponseHandler((result) =>
            {
                Debug.Log("CheckAuthUser result:" + result);
                ServiceResponse response = GameService.CreateResponse<MSGameUserInitData>(result);
                if (!result.ok)
                {
                    // Transport failures retry silently every second, with no limit.
                    Utils.SetTimeout(() =>
                    {
                        CheckAuthUser(isGuest, lr);
                    }, 1f);
                }
                else if (!response.ok)
                {
                    ResponseError("CheckAuthUser error!", response.error);
                }
                else
                {
                    Auth(response.message as MSGameUserInitData);
                }
            }), 15);
        }
        else
        {
            Debug.Log("userId not match!");
            System.Action<bool> changeCallback = (_b) =>
            {
                if (_b)
                {
                    ChangeAccount(isGuest, lr);
                }
                else
                {
                    Logout();
                }
            };
            if (loginChangeAccountCallBack != null)
            {
                loginChangeAccountCallBack(changeCallback);
            }
        }
    }

    /// <summary>
    /// _showLogout is true on the forced-login path, where an SDK failure logs out instead of
    /// showing a message. BRALEZA shows no failure message.
    /// </summary>
    private static void CheckRegistered(System.Action<bool, LoginResult> _dele, bool _showLogout)
    {
        // Removes the HUD shown before the SDK call and logs the result. A successful SDK login
        // always reaches _dele with isGuest false.
        System.Action<SDKResult> sdk_callback = (SDKResult r) =>
        {
            HUDView.Remove();
            Game.DDNAManager.SendGameFlow("gameflow_login_end", r.IsOK.ToString(), r.error == null ? string.Empty : r.error.ToString());
            if (!r.IsOK)
            {
                if (_showLogout)
                {
                    Logout();
                }
                else if (GameConfig.Channel.source != GameConfig.Source.BRALEZA)
                {
                    ShowLoginFailedMessage(r.error);
                }
            }
            else
            {
                _dele(false, r.result as LoginResult);
            }
        };
        HUDView.Show();
        Game.sdk.Login(sdk_callback);
        Game.DDNAManager.SendGameFlow("gameflow_login_start");
    }

    /// <summary>
    /// Replaces the cached master data with the authUser result, then sends the cached actor id and
    /// token to the game server's auth endpoint. The string it returns becomes the new token. A
    /// transport failure re-sends at once with no delay.
    /// </summary>
    private static void Auth(MSGameUserInitData initData)
    {
        GameData.msGameUserInitData = initData;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["msid"] = GameData.msGameUserInitData.gameUser.sessionId;
        dic["actorId"] = game_actorId;
        dic["pid"] = game_actorId;
        dic["token"] = game_token;
        dic["channel"] = GameConfig.Channel.name;
        dic["lang"] = Game.LanguageManager.language;
        dic["udid"] = GameUtil.GetUDID();
        dic["cv"] = GameConfig.Channel.version;
        Game.HttpManager.POST(game_url1, dic, new ResponseHandler((result) =>
        {
            Log.Debug("Auth result:", result);
            ServiceResponse response = GameService.CreateResponse<string>(result);
            if (!result.ok)
            {
                Auth(initData);
            }
            else if (!response.ok)
            {
                ResponseError("Auth error!", response.error);
            }
            else
            {
                AuthOver(response.message as string);
            }
        }), 15);
    }

    private static void AuthOver(string _game_token)
    {
        Debug.Log("auth over!");
        game_token = _game_token;
        AllAuthOver();
    }

    /// <summary>
    /// Notifies loginOverCallBack with the game-server bean; it runs before any auth check has
    /// finished.
    /// </summary>
    private static void LoginOver(InitialBean _result)
    {
        Debug.Log("data from game    actorId:" + game_actorId);
        // log
        Debug.Log("LoginOver!");
        if (loginOverCallBack != null)
        {
            loginOverCallBack(_result);
        }
    }

    /// <summary>
    /// Upgrades the current account to an SDK account: the SDK logout runs first, and
    /// BindLogoutOver then starts the SDK login.
    /// </summary>
    public static void Bind()
    {
        if (showAndHideLoadingCallBack != null)
        {
            showAndHideLoadingCallBack(true);
        }
        Game.sdk.Logout(BindLogoutOver);
    }

    private static void BindLogoutOver(SDKResult _result)
    {
        Log.Debug("unity BindLogoutOver be call ====>");
        // A failed SDK logout is repeated at once until it succeeds, and the loading indicator
        // stays shown until then.
        if (!_result.IsOK)
        {
            Game.sdk.Logout(BindLogoutOver);
            return;
        }
        if (showAndHideLoadingCallBack != null)
        {
            showAndHideLoadingCallBack(false);
        }
        System.Action<SDKResult> sdk_callback = (r) =>
        {
            // On the UNIC source the HUD is neither shown nor removed around the SDK login.
            if (GameConfig.Channel.source != GameConfig.Source.UNIC)
            {
                HUDView.Remove();
            }
            if (!r.IsOK)
            {
                ShowLoginFailedMessage(r.error);
            }
            else
            {
                LoginResult lr = r.result as LoginResult;
                if (bindConfirmCallBack != null)
                {
                    bindConfirmCallBack(lr.userName, (_confirmResult) =>
                    {
                        if (_confirmResult == BindConfirmResult.Confirm)
                        {
                            BindGuest(lr);
                        }
                        else if (_confirmResult == BindConfirmResult.ChooseAnotherAccount)
                        {
                            Bind();
                        }
                    });
                }
                else
                {
                    BindGuest(lr);
                }
            }
        };

        System.Action<SDKResult> sdk_callback_2 = sdk_callback;
        if (GameConfig.Channel.source != GameConfig.Source.UNIC)
        {
            HUDView.Show();
        }
        Game.sdk.Login(sdk_callback_2);
    }

    /// <summary>
    /// Binds the guest account (src 1 with its master session id and source token) to the new SDK
    /// account (the channel source and the SDK token) on the bind endpoint. The APPLE source adds
    /// the extra values from the SDK result.
    /// </summary>
    private static void BindGuest(LoginResult lr)
    {
        if (showAndHideLoadingCallBack != null)
        {
            showAndHideLoadingCallBack(true);
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "authBindUser";
        // guest account
        dic["msid"] = GameData.msGameUserInitData.gameUser.sessionId;
        dic["src"] = 1.ToString();
        dic["stoken"] = GameData.msGameUserInitData.gameUser.sourceToken;
        // registered account
        dic["nsrc"] = ((int)GameConfig.Channel.source).ToString();
        dic["nstoken"] = lr.token;
        dic["g"] = 9.ToString();
        dic["mac"] = GameUtil.GetUDID();
        dic["code"] = lr.token;
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
        {
            dic["playerId"] = lr.GetValue("playerId");
            dic["bundleId"] = lr.GetValue("bundleId");
            dic["timestamp"] = lr.GetValue("timestamp");
            dic["signature"] = lr.GetValue("signature");
            dic["salt"] = lr.GetValue("salt");
            dic["publickeyurl"] = lr.GetValue("publickeyurl");
            dic["alias"] = lr.GetValue("alias");
        }
        Game.HttpManager.POST(GameService.MAIN_SERVER_BIND_URL, dic, new ResponseHandler((result) =>
        {
            Log.Debug("BindGuest result:", result);
            ServiceResponse response = GameService.CreateResponse<MSGameUser>(result);
            if (!result.ok)
            {
                // Transport failures retry every second. The loading indicator stays shown until a
                // reply arrives.
                Utils.SetTimeout(() =>
                {
                    BindGuest(lr);
                }, 1f);
            }
            else
            {
                if (showAndHideLoadingCallBack != null)
                {
                    showAndHideLoadingCallBack(false);
                }
                if (!response.ok)
                {
                    // Error 1012 offers to switch to the SDK account instead, as a non-guest. When
                    // the bindChangeAccountCallBack hook is unset, nothing happens and the loading
                    // indicator is already hidden.
                    if (response.error.errorCode == 1012)
                    {
                        if (bindChangeAccountCallBack != null)
                        {
                            System.Action<bool> changeCallback = (_b) =>
                            {
                                if (_b)
                                {
                                    ChangeAccount(false, lr);
                                }
                            };
                            bindChangeAccountCallBack(changeCallback);
                        }
                    }
                    else
                    {
                        // ResponseError does not wait for its alert, so ReEnterFromMaster clears
                        // the data and restarts Login right away.
                        ResponseError("BindGuest error!", response.error);
                        ReEnterFromMaster();
                    }
                }
                else
                {
                    BindGuestOK(response.message as MSGameUser);
                }
            }
        }), 15);
    }

    /// <summary>
    /// Puts the bound user into the cached master data, so later checks treat the account as
    /// registered, then notifies bindOverCallBack.
    /// </summary>
    private static void BindGuestOK(MSGameUser ms)
    {
        GameData.msGameUserInitData.gameUser = ms;
        GameData.msGameUserInitData = GameData.msGameUserInitData;
        if (bindOverCallBack != null)
        {
            bindOverCallBack();
        }
    }

    /// <summary>
    /// isCheckForce is saved before the SDK logout starts, so a restart during logout still forces
    /// a check. callback runs after the first LogoutOver call, even when that attempt failed and a
    /// retry was queued.
    /// </summary>
    public static void Logout(System.Action callback = null)
    {
        if (showAndHideLoadingCallBack != null)
        {
            showAndHideLoadingCallBack(true);
        }
        isCheckForce = true;
        Game.sdk.Logout((result) =>
        {
            LogoutOver(result);
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Skips the SDK logout; LogoutOver cleans up only if the IsOK of the result built here is
    /// true.
    /// </summary>
    public static void LogoutByThirdparty()
    {
        if (showAndHideLoadingCallBack != null)
        {
            showAndHideLoadingCallBack(true);
        }
        isCheckForce = true;
        LogoutOver(new SDKResult(null, null));
    }

    /// <summary>
    /// On success the cleanup runs in this order: cached data, the logout event, the optional
    /// account prompt, network, timers and tweens, views, guide, then the loading indicator.
    /// Because ClearData runs here, a completed logout leaves isCheckForce false even though Logout
    /// set it true.
    /// </summary>
    public static void LogoutOver(SDKResult result)
    {
        if (result.IsOK)
        {
            ClearData();

            // notify modules
            Game.EventDispatcher.DispatchEvent("EVENT_LOGOUT");
            // showGuest is true only when the change-account hook ran; it is passed to
            // ViewManager.Logout.
            bool showGuest = false;
            if (logoutChangeAccountCallBack != null && GameConfig.Channel.source != GameConfig.Source.BRALEZA)
            {
                System.Action<bool> changeCallback = (_isGuest) => { };
                showGuest = true;
                logoutChangeAccountCallBack(changeCallback);
            }

            // clear network
            CombatManager.GetInstance().Logout();
            Game.HttpManager.AbortAllRequests();

            // stop all loop
            Game.Mono.StopAllCoroutines();
            Game.TimerManager.ClearAllTimeout();
            Game.TimerManager.ClearAllInterval();
            DG.Tweening.DOTween.KillAll();

            // remove all views
            Game.ViewManager.Logout(showGuest);

            Guide _guide = Guide.EventGo.GetComponent<Guide>();
            if (_guide != null)
            {
                _guide.GuideOnExit();
            }

            // 清空请求次数限制
            HUDView.ClearCount();

            if (showAndHideLoadingCallBack != null)
            {
                showAndHideLoadingCallBack(false);
            }
        }
        else
        {
            // A failed SDK logout is repeated until it succeeds.
            Game.sdk.Logout(LogoutOver);
        }

    }
    #endregion

    #region login-sync
    /// <summary>
    /// Both paths end in ChangeAccount, which clears the cache and runs a master login with the
    /// result. Non-guests pass _showLogout true, so an SDK failure logs out instead of showing a
    /// message.
    /// </summary>
    public static void LoginSync(bool isGuest)
    {
        if (isGuest)
        {
            CheckGuest(ChangeAccount);
        }
        else
        {
            CheckRegistered(ChangeAccount, true);
        }
    }

    /// <summary>
    /// Clears the cached token and actor id and sets isCheckForce, so a restart before auth
    /// completes forces the check again.
    /// </summary>
    private static void ChangeAccount(bool isGuest, LoginResult lr)
    {
        string none = string.Empty;
        game_token = none;
        game_actorId = none;
        isCheckForce = true;
        MasterLogin(true, lr, isGuest);
    }

    /// <summary>
    /// The last step of each successful flow: the game login without a recheck, or Auth. Clearing
    /// isCheckForce lets the next Login use the cache.
    /// </summary>
    private static void AllAuthOver()
    {
        isCheckForce = false;

        if (authOverCallBack != null)
        {
            authOverCallBack();
        }
    }
    #endregion

    /// <summary>
    /// Stores the error text for GetStatusLog and returns without waiting for the alert; callback
    /// runs only when the user presses its button.
    /// </summary>
    private static void ResponseError(string _str, ServiceError err, System.Action callback = null)
    {
        _lastErr = Utils.ToSafeString(err);

        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetContent(_lastErr).SetBlueLabel(Game.LOC_TEXT("BTN_01")).SetBlueBtnHandler(() =>
        {
            Utils.SafeInvoke(callback);
        });

        Debug.LogError(string.Format("{0}|{1}", _str, Utils.ToSafeString(err)));

        Game.DDNAManager.SendGameFlow("GAMEFLOW_LOGINASYNC_ERROR",
            string.Format("{0}|{1}", _str, Utils.ToSafeString(err))
                               );
    }

    /// <summary>
    /// Resets the forced-check flag, both PlayerPrefs keys and the shared game data, so the next
    /// Login sees no cache.
    /// </summary>
    private static void ClearData()
    {
        isCheckForce = false;

        string none = string.Empty;
        game_token = none;
        game_actorId = none;

        GameData.msGameUserInitData = null;
        GameData.initialBean = null;
        GameData.actorId = 0;
    }

    /// <summary>
    /// Holds the text of the last ResponseError, or "&lt;NULL&gt;" if none has occurred.
    /// </summary>
    public static string _lastErr = "<NULL>";
    /// <summary>
    /// The number reports how far login got: 2 means game-server data exists, 1 means only master
    /// data exists, and 0 means neither. With nothing loaded and no error, it returns "LOGIN_ERROR:
    /// 0: &lt;NULL&gt;".
    /// </summary>
    public static string GetStatusLog()
    {
        if (GameData.initialBean != null)
        {
            return string.Format("LOGIN_ERROR: 2: {0}|{1}", GameData.initialBean.actor.id, _lastErr);
        }

        var tmp = GameData.msGameUserInitData;
        if (tmp != null)
        {
            string ret = string.Format("{0}|{1}", tmp.gameUser.id, tmp.gameUser.userId);
            ret = string.Format("{0}|{1} - {2}|{3}", ret, tmp.gameUser.createTime, tmp.gameUser.lastLoginTime, _lastErr);
            return string.Format("LOGIN_ERROR: 1: {0}", ret);
        }

        return string.Format("LOGIN_ERROR: 0: {0}", _lastErr);
    }

    /// <summary>
    /// After ClearData, Login finds no master data and isCheckForce false, so it starts a guest
    /// master login. On the BRALEZA source it instead runs the SDK login as a non-guest.
    /// </summary>
    public static void ReEnterFromMaster()
    {
        ClearData();
        Login();
    }
}
