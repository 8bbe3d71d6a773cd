/*
 * Collects static game helpers shared across screens. It covers device identifiers,
 * server-response checking with error alerts, a stamina recovery timer, and navigation driven by
 * "command;argument" path strings. It also bridges to native SDKs through Game.activity. Purchases
 * run in a chain: AddPurchaseOrder creates an order, BuyCrystal passes it to the SDK, and
 * SynActorCrystal polls the server for the new balance. The popup helpers (awards, task changes,
 * tips) chain views through callbacks, so the caller's callback runs only after the last view is
 * dismissed. Timer ids and sync counters are static, so a repeated call clears the earlier timer.
 */
using DeltaDNA;
using System;
using System.Collections.Generic;
using TinyFramework;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class GameUtil
{
    /// <summary>
    /// Shared by SynActorCrystal. Each call resets them before starting a new polling interval.
    /// </summary>
    private static long _syncTimerId;
    private static int _syncAmount;
    private static bool _continueSync;

    private const string CG_UDID = "CG_UDID";

    public static Dictionary<int, bool> InPurchasingIap = new Dictionary<int, bool>();

    /// <summary>
    /// Prefixes the device's unique identifier with the channel name and an underscore.
    /// GetBralezaUDID caches this value.
    /// </summary>
    public static string GetUDID()
    {
        string udid = null;
        udid = SystemInfo.deviceUniqueIdentifier;
        return GameConfig.Channel.name + "_" + udid;
    }

    /// <summary>
    /// Android-only. It calls Settings.Secure.getString(contentResolver, "android_id") through JNI
    /// on Game.activity.
    /// </summary>
    public static string GetADID()
    {
        AndroidJavaObject contentResolver = Game.activity.Call<AndroidJavaObject>("getContentResolver");
        AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", contentResolver, "android_id");
        return android_id;
    }

    /// <summary>
    /// Returns response.ok. On failure with an error object, it can show an alert whose text comes
    /// from the localized error table, falling back to error.ToString(). It then logs the error and
    /// sends a "response_fail" DDNA game-flow event. On success, a message implementing IResult is
    /// applied here, so callers see its side effects before they read the message.
    /// </summary>
    public static bool CheckResponse(ServiceResponse response, bool showErrorMessage = true)
    {
        if (!response.ok)
        {
            if (response.error != null)
            {
                if (showErrorMessage)
                {
                    string message = DataHelper.GetErrorMessage(response.error.errorCode);
                    message = !string.IsNullOrEmpty(message) ? message : response.error.ToString();
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(message).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                    // For this error code only, the alert button also closes the alert and logs
                    // out through the SDK.
                    if (response.error.errorCode == 9009)
                    {
                        alert.SetBlueBtnHandler(() =>
                        {
                            Game.ViewManager.CloseView<AlertView>();
                            Game.sdk.Logout(LoginAsync.LogoutOver);
                        });
                    }
                }

                Log.Warn("Response fail:", response.error.errorCode, response.error.errorMessage);

                Game.DDNAManager.SendGameFlow("response_fail", string.Empty, JSON.Encode(response.error));
            }
            else
            {
                Log.Warn("Response fail: Response error is null.");
            }
        }

        if (response.ok && response.message is IResult)
        {
            (response.message as IResult).Apply();
        }

        return response.ok;
    }

    public static string GetDeviceModel()
    {
        return string.Format("{0}({1})", SystemInfo.deviceModel, SystemInfo.deviceType.ToString());
    }
    private static long _countdownTimerId;

    /// <summary>
    /// Clears any earlier interval first, so only one countdown runs. Each tick adds at most one
    /// stamina point, and only while stamina is below the maximum and server time has reached
    /// absoluteTime. absoluteTime then moves forward by the recover rate. For example, max 100,
    /// value 98 and absoluteTime T: the first tick after T gives 99 with T+rate. A long absence is
    /// caught up one point per tick.
    /// </summary>
    public static void StartCountdown()
    {
        Utils.ClearInterval(_countdownTimerId);
        _countdownTimerId = Utils.SetInterval(() =>
        {
            if (GameData.actor == null)
            {
                return;
            }

            if (GameData.actor.stamina.value < ConfigValue.GetMaxStamina() && TimeUtil.ServerMilliseconds >= GameData.actor.stamina.absoluteTime)
            {
                GameData.actor.stamina.value++;
                GameData.actor.stamina.absoluteTime += ConfigValue.GetStaminaRecoverRate();
                GameData.actor.Notify("STAMINA_CHANGED");
            }
        }, 1);
    }

    /// <summary>
    /// The path is a command, optionally followed by ";" and an argument, for example
    /// "openSite;12". openSite and openTrainingtower need a numeric argument for int.Parse. Unknown
    /// commands do nothing.
    /// </summary>
    public static void GotoPath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        string[] pathPart = path.Split(';');
        switch (pathPart[0])
        {
            case "openSite":
                int siteId = int.Parse(pathPart[1]);
                ActorSite actorSite = GameData.actor.GetActorSite(siteId);
                // A site opens only if the actor has it with status 0 or higher. Otherwise an
                // alert with the SITE_TEXT_09 text is shown.
                if (actorSite != null && actorSite.status >= 0)
                {
                    Site siteBasic = DataHelper.GetSite(siteId);
                    StoryVO storyVO = StoryVO.Initialize(siteBasic);
                    Game.ViewManager.CloseView<TaskView>();
                    Game.ViewManager.OpenStoryView(storyVO);
                }
                else
                {
                    string content = Game.LOC_TEXT("SITE_TEXT_09");
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(content).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                }
                break;
            case "openTrainingtower":
                GameFunction gameFunction = DataHelper.GetGameFunction("trainTower");
                // When the trainTower function exists but is inactive, its closeMessage is shown
                // and navigation stops. A missing function skips this check.
                if (gameFunction != null && !gameFunction.CheckActive())
                {
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                    break;
                }

                int chaptId = int.Parse(pathPart[1]);
                // The chapter is looked up with the same first argument, 4, that
                // StoryVO.Initialize receives. It opens only when the actor's status for it is
                // above -1.
                ActorChapter actorChapter = GameData.actor.GetActorChapter(4, chaptId);
                if (actorChapter != null && actorChapter.status > -1)
                {
                    StoryVO storyVO = StoryVO.Initialize(0, 4, chaptId);
                    Game.ViewManager.CloseView<TaskView>();
                    Game.ViewManager.OpenTrainingTowerView(storyVO);
                }
                else
                {
                    string content = Game.LOC_TEXT("SITE_TEXT_09");
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(content).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                }
                break;
            case "openUrl":
                Application.OpenURL(pathPart[1]);
                break;
            case "openShop":
                Game.ViewManager.OpenShopView();
                break;
            case "openHelpShift":
                // On the Braleza channel an alert replaces the HelpShift screen.
                if (GameConfig.Channel.isBraleza)
                {
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(Game.LOC_TEXT_N("GAME_SET_TEXT_16")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                }
                else
                {
                    UIUtils.ShowHelpShift();
                }
                break;
            case "openMainSetting":
                Game.ViewManager.RemoveAllView();
                Game.ViewManager.ShowView<MainSettingView>(false);
                break;
        }
    }

    /// <summary>
    /// Wraps the SDK name, method and JSON-encoded params (an empty string when data is null) into
    /// one JSON object. The native activity receives that object through onCallSDK. The APIGame
    /// object lookup is only logged.
    /// </summary>
    public static void CallSDK(string sdkName, string methodName, Dictionary<string, string> data = null)
    {
        Log.Debug("unity game.activity1 ======> " , "###################################");
        Dictionary<string, string> d = new Dictionary<string, string>();
        d["name"] = sdkName;
        d["method"] = methodName;
        d["params"] = data == null ? string.Empty : JSON.Encode(data);
        Log.Debug("unity game.activity2 ======> " , "###################################");
        Log.Debug("Unity CallSDK args : ", JSON.Encode(d));

        var g = UnityEngine.GameObject.Find("APIGame");
        Log.Debug("unity go =====>", g);
        Log.Debug("Game activity=====> ", Game.activity);

        Game.activity.Call("onCallSDK", JSON.Encode(d));

        Log.Debug("unity game.activity3 ======> " , "###################################");
    }

    /// <summary>
    /// Shows the HUD while the server creates the order, and removes it when any response arrives.
    /// The callback runs only when CheckResponse passes, so a failed order leaves BuyCrystal's
    /// callback uncalled.
    /// </summary>
    private static void AddPurchaseOrder(Product product, Action<TopupOrder> callback)
    {
        long userId = GameData.actor.user.id;
        int actorId = GameData.actor.id;
        int serverId = GameData.currentServer.id;
        string session = GameData.msGameUserInitData.gameUser.sessionId;

        HUDView.Show();
        GameService.AddOrder(userId, actorId, product.topupOptionId.ToString(), serverId, session, product.name, response =>
        {
            HUDView.Remove();
            if (CheckResponse(response))
            {
                TopupOrder order = response.message as TopupOrder;
                callback(order);
            }
        });
    }

    /// <summary>
    /// The product fields are copied before the async chain starts. After the SDK reports success,
    /// it starts balance polling and sends the purchase and Facebook events. The callback receives
    /// the SDK's success flag.
    /// </summary>
    public static void BuyCrystal(Product product, Action<bool> callback)
    {
        string productId = product.productId;
        string productName = product.name;
        float price = product.price;
        string currency = product.currency;
        AddPurchaseOrder(product, (topupOrder) =>
        {
            Game.sdk.Purchase(topupOrder.id, productId, productName, currency, price, null, (sdkResult) =>
            {
                if (sdkResult.IsOK)
                {
                    SynActorCrystal();
                    SendPurchaseEvent(product.iapType, topupOrder, productId, productName, (int)product.amount, product.gameOptionId, sdkResult);
                    FBUtils.LogPurchasedEvent(productId, productName, currency, price);
                }

                callback(sdkResult.IsOK);
            });
        }
        );
    }

    /// <summary>
    /// Every 3 interval units it asks the server for money type 21. amount is the local balance
    /// read just before each request. Polling stops once the server value is higher, once the
    /// response carries messages, or after the 10th response.
    /// </summary>
    public static void SynActorCrystal()
    {
        Utils.ClearInterval(_syncTimerId);
        _syncTimerId = 0;
        _syncAmount = 0;
        _continueSync = false;

        _syncTimerId = Utils.SetInterval(() =>
        {
            _syncAmount++;
            Log.Debug("Sync money:", _syncAmount);
            long amount = GameData.actor.GetMoney(21);
            GameService.ActorMoney(21, response =>
            {
                if (CheckResponse(response))
                {
                    Result<IdValue<long>> result = response.message as Result<IdValue<long>>;
                    IdValue<long> moneyResult = result.result;
                    if (moneyResult.value > amount)
                    {
                        _continueSync = true;
                        amount = moneyResult.value;
                        GameData.actor.Notify("MONEY_CHANGED");
                    }

                    if (result.messages != null)
                    {
                        _continueSync = true;
                        object tmp = null;
                        // Only the first entry of the "changes" list is sent with
                        // ACTOR_BUY_CRYSTAL_SUCCESS.
                        if (result.messages.TryGetValue("changes", out tmp))
                        {
                            List<ActorChanges> changesList = tmp as List<ActorChanges>;
                            GameData.actor.Notify("ACTOR_BUY_CRYSTAL_SUCCESS", changesList[0]);
                        }
                    }
                }

                if (_syncAmount >= 10 || _continueSync)
                {
                    Utils.ClearInterval(_syncTimerId);
                    _syncTimerId = 0;
                    _syncAmount = 0;
                }

            });
        }, 3);
    }

    /// <summary>
    /// With an unfinished local summon, it opens CheckView and SummonTipsView for that summon's
    /// focus id and reports true. Otherwise it reports false without showing anything.
    /// </summary>
    public static void CheckInLocalSummon(Action<bool> callback)
    {
        LocalSummon localSummon = LocalSummon.GetLocalSummon();
        if (localSummon == null || localSummon.isEndSummon)
        {
            callback(false);
        }
        else
        {
            Game.ViewManager.ShowView<CheckView>();
            Game.ViewManager.ShowView<SummonTipsView>(localSummon.localActorSummonRecord.summonFocusId);
            callback(true);
        }
    }

    /// <summary>
    /// Runs only while the actor owns 4 or fewer heroes. The new hero goes into the default team
    /// one slot past the highest occupied slot: slots 1, 2 and 3 give slot 4, and an empty team
    /// gives slot 1, so the dictionary key is always new. The team is then written back, saved
    /// through LocalTeams.Update, and refreshed in the hero view model.
    /// </summary>
    public static void CheckInFirstSummonHeroTeams(long actorHeroId)
    {
        int teamSum = GameData.actor.heroes.Count;
        if (teamSum <= 4)
        {
            LocalTeams localTeams = LocalTeams.GetLocalTeams();
            ActorHeroTeam actorHeroTeam = localTeams.heroTeams[localTeams.defaultIndex];
            int slot = 0;
            foreach (var item in actorHeroTeam.members)
            {
                if (item.Value.slot > slot)
                {
                    slot = item.Value.slot;
                }
            }
            {
                ActorHeroTeamMember actorHeroTeamMemberUpdate = new ActorHeroTeamMember();

                actorHeroTeamMemberUpdate.actorHeroId = actorHeroId;
                actorHeroTeamMemberUpdate.actorId = GameData.actor.id;
                actorHeroTeamMemberUpdate.teamSn = localTeams.defaultIndex;
                actorHeroTeamMemberUpdate.slot = slot + 1;
                actorHeroTeam.members.Add(actorHeroTeamMemberUpdate.slot, actorHeroTeamMemberUpdate);

                GameData.actor.heroTeams[localTeams.defaultIndex] = actorHeroTeam;
                LocalTeams.Update();
                Game.ViewModelManager.mainHeroViewModel.UpdateHeroTeam();
            }
        }
    }

    private static string _bralezaUdid;
    /// <summary>
    /// Computed once from GetUDID and reused for the rest of the session.
    /// </summary>
    public static string GetBralezaUDID()
    {
        if (!string.IsNullOrEmpty(_bralezaUdid))
        {
            return _bralezaUdid;
        }
        _bralezaUdid = GetUDID();

        Log.Debug("_bralezaUdid:", _bralezaUdid);
        return _bralezaUdid;
    }

    /// <summary>
    /// When Utils.IsEmpty reports no awards, the callback runs immediately. Otherwise AwardView
    /// receives the list and the callback together.
    /// </summary>
    public static void ShowCombatAwards(List<AwardVO> vos, Action callback = null)
    {
        if (Utils.IsEmpty(vos))
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        Game.ViewManager.ShowView<AwardView>(new Tuple<List<AwardVO>, Action>(vos, callback));
    }

    /// <summary>
    /// Shows two stages. First come status-2 tasks, each reported as "task_complete" to DDNA, in
    /// TaskCompleteView. Then come status-1 tasks in TaskProgressView. An empty stage is skipped.
    /// Task changes are cleared at the end, after the callback when no status-1 tasks exist, and
    /// before it otherwise. A null change list only runs the callback.
    /// </summary>
    public static void ShowTaskTips(Action callback = null)
    {
        List<TaskChangeVO> taskList = GameData.actor.tasksChange;
        if (taskList == null)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        Action showUnCompletedView = delegate ()
        {
            List<TaskChangeVO> completedtaskList = taskList.FindAll(item => item.currentStatus == 1);
            if (Utils.IsEmpty(completedtaskList))
            {
                if (callback != null)
                {
                    callback();
                }
                GameData.actor.CleanTaskChanges();
            }
            else
            {
                Game.ViewManager.ShowView<TaskProgressView>(new Tuple<List<TaskChangeVO>, Action>(completedtaskList, () =>
                {
                    GameData.actor.CleanTaskChanges();
                    if (callback != null)
                    {
                        callback();
                    }
                }));
            }
        };

        Action showCompletedView = delegate ()
        {
            List<TaskChangeVO> completedtaskList = taskList.FindAll(item => item.currentStatus == 2);

            for (int i = 0; i < completedtaskList.Count; i++)
            {
                TaskChangeVO taskChangeVO = completedtaskList[i];
                Game.DDNAManager.SendGameFlow("task_complete", string.Empty, taskChangeVO.taskId.ToString());
            }

            if (Utils.IsEmpty(completedtaskList))
            {
                showUnCompletedView();
            }
            else
            {
                Game.ViewManager.ShowView<TaskCompleteView>(new Tuple<List<TaskChangeVO>, Action>(completedtaskList, () =>
                {
                    showUnCompletedView();
                }));
            }
        };
        showCompletedView();
    }

    /// <summary>
    /// Shows one alert per tip, in list order. Each button press removes the first entry and shows
    /// the next, so the caller's list is empty afterwards. The callback runs after the last tip is
    /// dismissed, or at once for an empty list.
    /// </summary>
    public static void ShowTips(List<string> tipList, Action callback = null)
    {
        Action showTip = null;
        showTip = delegate ()
        {
            if (Utils.IsEmpty(tipList))
            {
                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                AlertView alertView = Game.ViewManager.ShowView<AlertView>();
                alertView.SetContent(tipList[0]).SetBlueLabel(Game.LOC_TEXT("BTN_01")).SetBlueBtnHandler(() =>
                {
                    tipList.RemoveAt(0);
                    showTip();
                });
            }
        };
        showTip();
    }

    public static void CheckGuideTip(string targetName)
    {
        // The tip is suppressed only when this site exists with status 1.
        ActorSite asite = GameData.actor.GetActorSite(100003);

        bool canShow = true;

        if (asite != null && asite.status == 1)
        {
            canShow = false;
        }

        if (canShow)
        {
            Game.ViewManager.ShowView<GuideTipView>(targetName);
        }
    }

    /// <summary>
    /// For openMainCity and openMainHero, the view opens first and the guide tip for gf.code is
    /// shown from its completion callback. openUrl only opens the link. Any other command shows the
    /// tip directly.
    /// </summary>
    public static void GotoGuideGameFunction(GameFunction gf)
    {
        string[] pathPart = gf.path.Split(';');
        switch (pathPart[0])
        {
            case "openMainCity":
                Game.ViewManager.OpenMainCityView(() =>
                {
                    Game.ViewManager.ShowView<GuideTipView>(gf.code);
                });
                break;
            case "openUrl":
                Application.OpenURL(pathPart[1]);
                break;
            case "openMainHero":
                Game.ViewManager.OpenMainHeroView(() =>
                {
                    Game.ViewManager.ShowView<GuideTipView>(gf.code);
                });
                break;
            default:
                Game.ViewManager.ShowView<GuideTipView>(gf.code);
                break;
        }
    }

    /// <summary>
    /// Concatenates rewards and then bonus, skipping null lists, and maps each entry to an AwardVO.
    /// The result is never null; with no entries it is empty.
    /// </summary>
    public static List<AwardVO> InitializeCombatAcquisition(List<Acquisition> rewards, List<Acquisition> bonus = null)
    {
        List<Acquisition> acquisition = new List<Acquisition>();
        if (rewards != null)
        {
            acquisition.AddRange(rewards);
        }
        if (bonus != null)
        {
            acquisition.AddRange(bonus);
        }

        List<AwardVO> vos = new List<AwardVO>();
        if (acquisition.Count <= 0)
        {
            return vos;
        }

        acquisition.ForEach(acquisitionItem =>
        {
            vos.Add(AwardVO.Initialize(acquisitionItem));
        });

        return vos;
    }

    /// <summary>
    /// Replaces the actor's task list only on success. The callback runs whether or not the request
    /// succeeded.
    /// </summary>
    public static void LoadActorTasks(Action callback = null)
    {
        GameService.ActorTasks(response =>
        {
            if (CheckResponse(response))
            {
                Result<ActorTaskDashboard> result = (Result<ActorTaskDashboard>)response.message;
                GameData.actor.tasks = result.result.tasks;
            }

            if (callback != null)
            {
                callback();
            }
        });
    }

    public static void UnloadUnusedAssets()
    {
        // Deferred to the next frame through SuperTween, then followed by a full managed garbage
        // collection.
        superTween.SuperTween.Instance.NextFrameCall(() =>
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        });
    }

    /// <summary>
    /// 清理 头像中的武器图标
    /// </summary>
    public static void CleanHeroHeadWeaponSprites(GameObject go)
    {
        // The true argument includes inactive children, so hidden head items are cleaned too.
        HeroHeadItem[] heroHeadItems = go.GetComponentsInChildren<HeroHeadItem>(true);
        foreach (var heroHeadItem in heroHeadItems)
        {
            heroHeadItem.Clean();
        }
    }

    public static void GetUserIP()
    {
        // The timestamp query makes each request URL distinct. The raw response text becomes
        // GameData.UserIP.
        Game.HttpManager.GET(GameService.GET_IP_URL + "?t=" + TimeUtil.Milliseconds, result =>
        {
            Log.Debug("GetUserIP result:", result.dataAsText);
            GameData.UserIP = result.dataAsText;
        }, 15);
    }

    private static void SendPurchaseEvent(IapType iapType, TopupOrder topupOrder, string productId, string productName, int productCount, int gameOptionId, SDKResult sdkResult)
    {
        // Nothing is sent unless the SDK result is present, successful and carries a result. Only
        // AppsFlyer is notified, and only when the channel enables it.
        if (sdkResult == null || !sdkResult.IsOK || sdkResult.result == null)
        {
            return;
        }

        if (GameConfig.Channel.enabledAppsFlyer)
        {
            AppsFlyerManager.Instance.Purchase(productId, topupOrder.amount, topupOrder.CurrencyISO4217, string.Empty);
        }
    }

    /// <summary>
    /// Builds the same envelope as CallSDK directly for the GooglePlay bridge, with the leaderboard
    /// id in params.
    /// </summary>
    public static void ShowLeaderboardUI()
    {
        Dictionary<string, string> p = new Dictionary<string, string>() { { "leaderboardId", "YOUR_LEADERBOARD_ID" } };
        Dictionary<string, string> d = new Dictionary<string, string>();
        d["name"] = "GooglePlay";
        d["method"] = "doDisplayingLeaderboards";
        d["params"] = JSON.Encode(p);
        Game.activity.Call("onCallSDK", JSON.Encode(d));
    }

    public static void ShowAchievementUI()
    {
        Dictionary<string, string> d = new Dictionary<string, string>();
        d["name"] = "GooglePlay";
        d["method"] = "doDisplayingAchievements";
        // The achievements call sends an empty params string.
        d["params"] = string.Empty;
        Game.activity.Call("onCallSDK", JSON.Encode(d));
    }
}
