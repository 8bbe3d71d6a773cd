/*
 * Boots the game: Awake starts core services, asset-bundle setup, language data and SDK
 * initialization, and a coroutine waits for three flags (asset manager ready, language loaded,
 * logo view entered) before OnStart sets up analytics and third-party helpers and preloads
 * bundles. When the loading bundle's objects are initialized, OpenLoadingView closes the logo,
 * builds a pool of five tap effects and shows the loading view. Each frame, Update drives the tap
 * effect, the back key and a five-release gesture that uploads captured Unity log text. Native
 * callbacks wrap SDK result strings in TPSDKResult objects and pass them to the account or payment
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using superFunction;
using UnityEngine;

public class Euclid : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance: created by TurnOnRecordLog, written by
    /// UnityLogCallback, and read back through ms by Upload.
    /// </summary>
    private static System.IO.StreamWriter sw;//创建一个写入流对象
    private static System.IO.MemoryStream ms;//创建一个内存流对象
    /// <summary>
    /// 同一时间点击次数
    /// </summary>
    int clickNum = 0;
    /// <summary>
    /// 上一次点击的时间
    /// </summary>
    int lastTime = 0;

    /// <summary>
    /// Set only by TurnOnRecordLog; while false, CheckUploadUnityLogClicks returns at once.
    /// </summary>
    public static bool isRecordLog { get; private set; } = false; // 记录logs
    /// <summary>
    /// Becomes true five seconds after Awake; until then OnApplicationPause logs no resume event.
    /// </summary>
    private static bool IsStarted { get; set; }                   // 游戏是否启动
    /// <summary>
    /// Set to true by GetDeviceToken once a token has arrived.
    /// </summary>
    public static bool getDeviceToken { get; private set; }       // 是否获取try设备码
    public static string deviceToken;
    /// <summary>
    /// Pool of five tap effects, null until InitTapEffect's callback runs; ClickAddEffect ignores
    /// clicks until the pool exists.
    /// </summary>
    private List<GameObject> _tapList;                            // 点击的列表
    /// <summary>
    /// Round-robin cursor into _tapList, kept in 0..5 by GetTapEffect.
    /// </summary>
    private int index;
    /// <summary>
    /// InitAllEnd waits on this flag and the two below, in any order of completion.
    /// </summary>
    private bool _logoviewOpened;
    private bool _initAssetBundleEnd;
    private bool _initLanguageEnd;
    private LogoView _logoView;

    /// <summary>
    /// Startup order: services first, then asset, language and SDK setup, then the coroutine that
    /// joins their three completion flags.
    /// </summary>
    private void Awake()
    {
        Log.Debug("Euclid Awake...", TimeUtil.Milliseconds);

        // 初始化游戏
        Game.Init(this);
        NorrorixApple.Init();
        // The delay keeps resume analytics from firing during the first five seconds of startup.
        Utils.SetTimeout(() => IsStarted = true, 5f);

        _logoviewOpened = false;
        _initAssetBundleEnd = false;
        _initLanguageEnd = false;
        // Asset setup finishes asynchronously through a callback; language setup sets its flag
        // before it returns; the SDK callback opens the logo view.
        InitAssetBundleSetting();
        InitLanguageSetting();
        InitializeSDK(OpenLogoView);

        Game.Mono.StartCoroutine(InitAllEnd());
    }

    /// <summary>
    /// 初始化自动更新完毕后，初始化logo界面
    /// </summary>
    private void InitializeSDK(System.Action callback)
    {
        // The callback runs when the SDK reports it is initialized, so the logo view opens only
        // after that point.
        Game.sdk.Initialize(() => callback());
    }

    private void OpenLogoView()
    {
        // Returning early leaves _logoviewOpened false, and that is the flag InitAllEnd waits on.
        GameObject prefab = Instantiate(Resources.Load("LogoPanel", typeof(GameObject))) as GameObject;
        if (prefab == null)
        {
            return;
        }

        GameObject frontContainer = GameObject.Find("FrontUICanvas");
        // Passing false keeps the prefab's local layout rather than its world position under the
        // canvas.
        prefab.transform.SetParent(frontContainer.transform, false);

        _logoView = prefab.AddComponent<LogoView>();

        // Startup may continue only after the logo's enter transition has reported completion.
        _logoView.OnEnter(() =>
        {
            _logoviewOpened = true;
        });
    }

    private void OpenLoadingView()
    {
        // The logo is destroyed after its exit transition; the loading view is shown without
        // waiting for it.
        _logoView.OnExit(() =>
        {
            Destroy(_logoView.gameObject);
            _logoView = null;
        });

        // Closes the pair of events begun by GAMEFLOW_PRELOADASSET_START in PreloadAssets.
        AnalyticsUtils.LogEvent("GAMEFLOW_PRELOADASSET_END");

        // 初始化点击特效
        InitTapEffect();

        // 打开loading界面
        Game.ViewManager.ShowView<LoadingView>();

        // 设置屏幕
        SetScreen();
    }

    //初始化assetbundle
    void InitAssetBundleSetting()
    {
        //重置网络文件的加载路径
        Game.WWWManager.SetUrlFixFun(CheckResourcePath);

        // Asset names are lowercased before lookup, so the manager resolves them regardless of
        // letter case.
        Game.AssetManager.getAssetPathDelegate = GetAssetPath;
        Game.AssetManager.Init(() =>
        {
            _initAssetBundleEnd = true;
        });

        // The pointer must move 15 pixels before the event system treats the gesture as a drag
        // rather than a click.
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = 15;

        var t = new TextStyle();//不能删除，强制执行类的静态构造函数
    }

    /// <summary>
    /// 初始化语言包
    /// </summary>
    void InitLanguageSetting()
    {
        // Hotfix must be initialized before its data path is read, and DataHelper before its
        // localized texts are pulled.
        Hotfix.Init();
        var languageConfig = Hotfix.ReadTextFromDataPath("language_config.json");
        Game.LanguageManager.Init(languageConfig);

        DataHelper.Init();
        Game.LanguageManager.SetLocalizationData(DataHelper.GetLocalTexts());
        // Icon sprites requested by IconText are fetched by name through the texture factory.
        IconText.loadCallBack = (string spName, Action<Sprite> callback) =>
         {
             textureFactory.TextureFactory.Instance.GetTexture(spName, callback);
         };

        Log.Debug("Language:", Game.LanguageManager.language);
        Log.Debug("Device: " + SystemInfo.deviceName + '-' + SystemInfo.deviceType + '-' + SystemInfo.deviceModel);
        Log.Debug("Application.persistentDataPath:", Application.persistentDataPath);
        Log.Debug("Application.streamingAssetsPath:", Application.streamingAssetsPath);

        _initLanguageEnd = true;
    }

    IEnumerator InitAllEnd()
    {
        // The condition is checked once per frame until all three flags are true; OnStart then
        // runs once.
        yield return new WaitUntil(() => _initAssetBundleEnd && _initLanguageEnd && _logoviewOpened);
        OnStart();
    }

    private static string GetAssetPath(string asset, System.Type type)
    {
        // For example, "UI/Icon" is looked up as "ui/icon".
        return DataHelper.GetAssetPath(asset.ToLower(), type);
    }

    /// <summary>
    /// 检查加载路径
    /// </summary>
    /// <param name="path">路径</param>
    private static bool CheckResourcePath(ref string path)
    {
        var fileName = path.Replace("AssetBundles/", string.Empty);
        var tempfileName = System.IO.Path.Combine(Hotfix.downloadedPath, fileName);
        if (System.IO.File.Exists(tempfileName))
        {
            path = "file:///" + tempfileName;
            Log.Debug("Load resource path:", path);
            return true;
        }

        Log.Debug("Load resource path:", path);
        return false;
    }

    private void OnStart()
    {
        Log.Debug("Hello Euclid!~", GameConfig.Channel.name, GameConfig.Channel.version);

        // The background upload of analytics events repeats every 5 seconds.
        DeltaDNA.DDNA.Instance.Settings.BackgroundEventUploadRepeatRateSeconds = 5;
        Game.DDNAManager = new DDNAManager();

        string uniqueId = string.Empty;
        // uniqueId stays an empty string for every source except BRALEZA.
        if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
        {
            uniqueId = GameUtil.GetBralezaUDID();
        }

        string groupInfo = PlatformUtils.DeviceInfo();
        if (GameConfig.Channel.enabledAppsFlyer)
        {
            // These objects are expected to exist in the scene; the components are added to them
            // at run time.
            GameObject appsFlyerObj = GameObject.Find("AppsFlyer");
            appsFlyerObj.AddComponent<AppsFlyerManager>();

            appsFlyerObj = GameObject.Find("AppsFlyerTrackerCallbacks");
            appsFlyerObj.AddComponent<AppsFlyerTrackerCallbacks>();
        }

        //gameflow_start_game
        Game.DDNAManager.SendGameFlow("gameflow_start_game", string.Empty, groupInfo, uniqueId, string.Empty);
        AnalyticsUtils.LogEvent("gameflow_start_game");
        FBUtils.LogActivatedAppEvent();
        FireBaseManager.Start();

        // The flag disables the helper, so it is set up only when disabledHelpShift is false.
        if (!GameConfig.Channel.disabledHelpShift)
        {
            GameObject helpShiftObj = GameObject.Find("HelpShift");
            helpShiftObj.AddComponent<HelpshiftExampleScript>();

            HelpShiftUtil.Init();
        }

        //预加载资源
        PreloadAssets(OpenLoadingView);

        // The HUD is shown when combat resources start loading and removed once the combat view
        // appears.
        Game.EventDispatcher.AddEventListener("EVENT_LOAD_COMBAT_RESOURCES", (MelneMex.CEvent evt) => { HUDView.Show(); });
        Game.EventDispatcher.AddEventListener("EVENT_COMBAT_VIEW_SHOW", (MelneMex.CEvent evt) => { HUDView.Remove(); });
    }


    /// <summary>
    /// Both bundle loads are requested one after the other and complete independently; only the
    /// loading bundle's completion calls callback, so OpenLoadingView does not wait for the base
    /// bundle or the font.
    /// </summary>
    private static void PreloadAssets(Action callback)
    {
        // 加载必要的文件
        Game.AssetBundleManager.Load(GameConstant.BASE_ASSETBUNDLES, () =>
        {
            // The font is requested only once the base bundles are loaded.
            SetFont();

            var abManager = Game.AssetBundleManager.GetAssetBundle("base_prefab");
            Game.GameObjectFactory.InitializeAll(abManager.AssetNames, () =>
             {
             });
        });

        Game.AssetBundleManager.Load(GameConstant.LOADING_ASSETBUANDLES, () =>
        {
            var abManager = Game.AssetBundleManager.GetAssetBundle("loadingpanel");
            Game.GameObjectFactory.InitializeAll(abManager.AssetNames, callback);

            // Registers the loading view's bundle name with the view manager.
            Game.ViewManager.AddAssetBundlesName("loadingview_assetbundle");
        });

        AnalyticsUtils.LogEvent("GAMEFLOW_PRELOADASSET_START");
    }

    /// <summary>
    /// 设置字体
    /// </summary>
    private static void SetFont()
    {
        // Text styles and fonts are installed only after the font asset arrives; style key 1 maps
        // to that font, and UIText receives the factory at the same time.
        Game.AssetManager.GetAsset<Font>("SourceHanSansCN-Medium", (Font font) =>
        {
            TextStyleFactory.GetInstance().SetStyles(DataHelper.GetTextStyles());
            TextStyleFactory.GetInstance().SetFonts(new Dictionary<int, Font>()
            {
                {1, font}
            });

            UIText.textStyleFactory = TextStyleFactory.GetInstance();
        });
    }

    void Update()
    {

        // The branches exclude one another, so the effect follows the pointer only on frames with
        // no press, release or Escape.
        if (Input.GetMouseButtonDown(0))
        {
            SuperFunction.Instance.DispatchEvent(Game.Mono.gameObject, "EVENT_MOUSE_DOWN");
            ClickAddEffect();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Clearing the reference stops MoveWithMouse from moving the effect after release.
            _currentEffectObj = null;
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackKeyHandler();
        }
        else
        {
            MoveWithMouse();
        }


        //检测上传unity日志点击数据（原逻辑时间不获取.unscaledTime）
        CheckUploadUnityLogClicks();
    }


    /// <summary>
    /// Android返回键
    /// </summary>
    public void OnBackKeyHandler()
    {
        Log.Debug("OnBackKeyHandler");
        // The back key is handled only by the view on top of the stack; with an empty stack,
        // nothing happens.
        var topView = Game.ViewManager.GetStackTopView();
        if (topView != null)
        {
            topView.OnBackKeyHandler();
        }
    }

    //初始化点击特效
    Transform _norrorixTapPanel;
    public Transform NorrorixTapPanel
    {
        get
        {
            // Looked up by name on first access and cached after that.
            return _norrorixTapPanel ?? (_norrorixTapPanel = GameObject.Find("NorrorixTapPanel").transform);
        }
    }
    Camera _frontUICamera;
    public Camera FrontUICamera
    {
        get
        {
            return _frontUICamera ?? (_frontUICamera = GameObject.Find("FrontUICamera").GetComponent<Camera>());
        }
    }

    /// <summary>
    /// The clone passed in becomes the first of five pool entries; each entry is hidden, parented
    /// under the tap panel, moved to the FrontUI layer and sorted above other renderers, and the
    /// loop stops once the list holds five.
    /// </summary>
    private void InitTapEffect()
    {
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject("click", (GameObject clone) =>
        {
            _tapList = new List<GameObject>();
            GameObject _temp = clone;
            while (true)
            {
                _temp.SetActive(false);
                _temp.transform.SetParent(this.NorrorixTapPanel, false);

                //无模态界面层，主要做点击特效
                _temp.SetTransforLayer("FrontUI", true);

                //排序到最前面
                var mutRenders = _temp.GetComponentsInChildren<Renderer>();
                foreach (var renderer in mutRenders)
                {
                    // 32767 is the highest value a renderer's sorting order can hold, so the
                    // effect draws in front.
                    renderer.sortingOrder = 32767;
                }

                _tapList.Add(_temp);
                if (_tapList.Count >= 5)
                {
                    break;
                }

                // Copies are made from the first entry after it has been configured, and each copy
                // is set up again on the next pass.
                _temp = Instantiate(clone, this.NorrorixTapPanel, false);
            }
        });
    }

    /// <summary>
    /// Cycles 0,1,2,3,4,0...: after entry 4 is returned, index is 5, and the next call resets it to
    /// 0 first.
    /// </summary>
    private GameObject GetTapEffect()
    {
        if (index >= 5)
        {
            index = 0;
        }

        return _tapList[index++];
    }

    private GameObject _currentEffectObj;

    /// <summary>
    /// Reuses the oldest pool entry; turning it off and on again restarts an effect that is still
    /// playing.
    /// </summary>
    void ClickAddEffect()
    {
        if (_tapList == null)
            return;

        GameObject _tap = GetTapEffect();
        Vector3 position = Vector3.zero;
        position = FrontUICamera.ScreenToWorldPoint(Input.GetTouch(0).position);
        if (_tap.activeSelf)
        {
            _tap.SetActive(false);
        }

        _tap.SetActive(true);
        // The depth is fixed at 100 whatever the touch point gives.
        position.z = 100;
        _tap.transform.position = position;

        _currentEffectObj = _tap;
    }

    void MoveWithMouse()
    {
        if (_currentEffectObj == null)
        {
            return;
        }

        Vector3 position = Vector3.zero;
        // With no touch, position stays at x=0, y=0.
        if (Input.touchCount > 0)
        {
            position = FrontUICamera.ScreenToWorldPoint(Input.GetTouch(0).position);
        }

        position.z = 100;
        _currentEffectObj.transform.position = position;
    }

    /// <summary>
    /// 清除屏幕上所有的点击效果
    /// </summary>
    public void ClearClickEffect()
    {
        // Hides every pooled effect without changing the round-robin cursor.
        _tapList.Each((tap) =>
        {
            tap.SetActive(false);
        });
    }

    //打开日志记录，在控制台输出点击日志
    public void TurnOnRecordLog()
    {
        isRecordLog = true;
        ms = new System.IO.MemoryStream();
        sw = new System.IO.StreamWriter(ms);
        Application.logMessageReceived += UnityLogCallback;
        // AutoFlush pushes each logged line into ms at once, so Upload sees every line written so
        // far.
        sw.AutoFlush = true;
        Debug.Log("Debug Mode is on!");
    }

    //检测上传unity日志点击数据
    void CheckUploadUnityLogClicks()
    {
        // Counts left-button releases in a window of about one to two seconds: at unscaledTime 3.4
        // the count resets and lastTime becomes 4, and the next reset comes at 5.0. The fifth
        // release in a window triggers exactly one upload.
        if (!isRecordLog) return;
        if (Input.GetMouseButtonUp(0))
        {
            this.clickNum++;
            if (this.clickNum == 5)
            {
                //5连击执行点击方法
                UpLoadLogData();
            }
        }

        // Releases are counted before the window check, so a release on a reset frame is cleared
        // as well.
        int nowTime = (int)Time.unscaledTime;
        if (nowTime > this.lastTime)
        {
            this.clickNum = 0;
            this.lastTime = nowTime + 1;
        }
    }

    /// <summary>
    /// 上传unity日志数据
    /// </summary>
    public void UpLoadLogData()
    {
        Debug.Log("UpLoadLogData!");
        // The coroutine runs on this component.
        StartCoroutine(Upload());
    }
    static void UnityLogCallback(string condition, string stackTrace, LogType type)
    {
        // Only the message text is kept, one line per entry; the stack trace and log type are
        // dropped.
        sw.WriteLine(condition);
    }
    /// <summary>
    /// Sends all captured text as the data field, plus a game id taken from the enum value and a
    /// player id built from the actor id, or a zero-filled id when no actor exists. ms is not
    /// cleared, so later uploads resend earlier lines. Success is logged only for a non-error 200
    /// response.
    /// </summary>
    static IEnumerator Upload()
    {
        var dic = new Dictionary<string, string>();
        dic.Add("data", System.Text.Encoding.UTF8.GetString(ms.ToArray()));
        dic["gameId"] = ((int)EuclidGame.dadoudou).ToString();
        dic["playerId"] = GameData.actor == null ? "unity_error_000000" : "unity_error_" + GameData.actor.id.ToString();
        var r = Post("http://fileupload.game.example/stringupload", dic);
        yield return r.Send();

        if (!r.isError)
        {
            if (r.responseCode == 200)
            {
                Debug.Log("Form upload complete!");
            }
        }
    }
    /// <summary>
    /// Returns an unsent request with a URL-encoded body; the caller must call Send. With null or
    /// empty fields, the upload data is null.
    /// </summary>
    public static UnityEngine.Networking.UnityWebRequest Post(string uri, System.Collections.Generic.Dictionary<string, string> formFields)
    {
        UnityEngine.Networking.UnityWebRequest request = new UnityEngine.Networking.UnityWebRequest(uri);
        request.method = "POST";
        byte[] data = null;

        if (formFields != null && formFields.Count > 0)
        {
            data = SerializeSimpleForm(formFields);
        }

        request.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(data)
        {
            contentType = "application/x-www-form-urlencoded"
        };
        request.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();

        return request;
    }

    /// <summary>
    /// 序列化form请求
    /// </summary>
    /// <returns>The simple form.</returns>
    /// <param name="formFields">Form fields.</param>
    private static byte[] SerializeSimpleForm(System.Collections.Generic.Dictionary<string, string> formFields)
    {
        // Joins the pairs as key=value with &; for example, {"a":"x y","b":"1"} gives
        // "a=x%20y&b=1".
        string formData = string.Empty;

        foreach (KeyValuePair<string, string> kvp in formFields)
        {
            if (formData.Length > 0)
            {
                formData += "&";
            }
            formData += System.Uri.EscapeDataString(kvp.Key) + "=" + EscapeLongDataString(kvp.Value);
        }

        return System.Text.Encoding.UTF8.GetBytes(formData);
    }

    /// <summary>
    /// Uri.EscapeDataString rejects long input on some .NET runtimes, so the value is escaped in
    /// chunks of 32766 characters and the results are joined: a 70000-character string is escaped
    /// as 32766, 32766 and 2468.
    /// </summary>
    private static string EscapeLongDataString(string stringToEscape)
    {
        int maxLength = 32766; //max length of url param string
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0, length = stringToEscape.Length; i < length; i += maxLength)
        {
            int amount = System.Math.Min(maxLength, length - i);
            sb.Append(System.Uri.EscapeDataString(stringToEscape.Substring(i, amount)));
        }
        return sb.ToString();
    }


    /// <summary>
    /// 初始化融合渠道方法(和谐sdk)
    /// </summary>
    /// <param name="result"></param>
    void BralezaInitCallback(string result)
    {
        Log.Debug("=====> BralezaInitCallback be call");
        TPSDKResult tPSDKResult = new TPSDKResult
        {
            type = "init",
            message = new List<string> { result }
        };
        Game.sdk.accountSdk.DefaultHandler(tPSDKResult);
    }

    /// <summary>
    /// 登录回调(和谐sdk)
    /// 登录成功返回示例：token:String、uid:String
    /// </summary>
    /// <param name="result"></param>
    void BralezaLoginCallback(string result)
    {
        Log.Debug("fastaccess_Unity ", "BralezaLoginCallback be call ====>");
        Log.Debug("fastaccess_Unity loginCallback result:" + result);
        TPSDKResult tPSDKResult = new TPSDKResult
        {
            type = "login",
            message = new List<string> { result }
        };
        Game.sdk.accountSdk.DefaultHandler(tPSDKResult);
    }

    /// <summary> 
    /// 付款回调(和谐sdk)
    /// 付款成功，UID：Integer，OrderNo：String，Status：Integer
    /// </summary>
    /// <param name="result"></param>
    void BralezaPayCallback(string result)
    {
        Log.Debug("fastaccess_Unity ", "BralezaPayCallback be call ====>");
        Log.Debug("fastaccess_Unity ", "Pay Result = ", result);
        TPSDKResult tPSDKResult = new TPSDKResult
        {
            type = "payment",
            message = new List<string> { result }
        };
        Game.sdk.paymentSdk.DefaultHandler(tPSDKResult);
    }

    /// <summary>
    /// 游戏中心退出回调方法(和谐sdk)
    /// </summary>
    /// <param name="result">参数</param>
    void BralezaExitCallback(string result)
    {
        Log.Debug("fastaccess_Unity ", "BralezaExitCallback be call ====>");
        TPSDKResult tPSDKResult = new TPSDKResult
        {
            type = "exit",
            message = new List<string> { result }
        };
        Game.sdk.accountSdk.DefaultHandler(tPSDKResult);
    }

    /// <summary>
    /// 退出登录游戏方法(和谐sdk)
    /// </summary>
    /// <param name="result"></param>
    void BralezaLogoutCallback(string result)
    {
        Log.Debug("fastaccess_unity ", "BralezaLogoutCallback be call =====>");

        // When the logout did not come from the SDK, the logout flow is finished through
        // LoginAsync with an empty result.
        if (TPSDK.IsSdkLogout)
        {
            TPSDKResult tPSDKResult = new TPSDKResult
            {
                type = "logout",
                message = new List<string> { result }
            };
            Game.sdk.accountSdk.DefaultHandler(tPSDKResult);
        }
        else
        {
            LoginAsync.LogoutOver(new SDKResult(null, null));
        }

    }

    /// <summary>
    /// 查询商城道具列表回调(和谐sdk)
    /// </summary>
    /// <param name="result">包含商品数组的Json字符串 {"productlist"：[{"productId":"XXXXXX","productName":"商品1","currencyCode":"USD","price":20,"priceAmountMicros":20000000,"content":"这是一个商品的内容"},
    /// {"productId":"WWWWWW","productName":"商品2","currencyCode":"USD","price":25,"priceAmountMicros":25000000,"content":"这是一个商品的内容"}]}
    /// </param>
    void BralezaGetProductListCallback(string result)
    {
        Log.Debug("fastaccess_unity,BralezaGetProductListCallback  result =====>", result);
        TPSDKResult tPSDKResult = new TPSDKResult
        {
            type = "GetThirdPartyProductList",
            message = new List<string> { result }
        };
        Game.sdk.paymentSdk.DefaultHandler(tPSDKResult);
    }

    /// <summary>
    /// In shrink mode, each bar gets half the container height beyond 1920: a height of 2160 gives
    /// two bars of 120. Child 0 is the top bar and child 1 the bottom bar.
    /// </summary>
    private void SetScreen()
    {
        var screenTopPanel = GameObject.Find("ScreenTopPanel");
        if (Game.ViewManager.isShrinkScreen)
        {
            screenTopPanel.SetActive(true);
            var height = Game.ViewManager.FrontContainer.GetComponent<RectTransform>().GetHeight();

            var topImage = screenTopPanel.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
            var bottomImage = screenTopPanel.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>();
            UIUtils.SetSprite(topImage, "bg_screen_top");
            UIUtils.SetSprite(bottomImage, "bg_screen_bottom");

            var topRT = topImage.transform.GetComponent<RectTransform>();
            var bottomRT = bottomImage.transform.GetComponent<RectTransform>();

            var h = (height - 1920f) / 2f;
            topRT.SetHeight(h);
            bottomRT.SetHeight(h);
        }
        else
        {
            screenTopPanel.SetActive(false);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        Log.Debug("OnApplicationPause:", pauseStatus);
        // Logs a resume event only on unpause, and only after the five-second startup delay.
        if (pauseStatus || !IsStarted)
            return;

        Log.Debug("I'm back!");
        AnalyticsUtils.LogEvent("gameflow_activated_resume");
    }

    #region android平台

    /// <summary>
    /// 获取设备token
    /// </summary>
    /// <param name="token">设备唯一id</param>
    public static void GetDeviceToken(string token)
    {
        deviceToken = token;
        if (GameConfig.Channel.source.Equals(GameConfig.Source.GOOGLE))
        {
            //helpshift
            HelpShiftUtil.RegisterDeviceToken(deviceToken);
        }

        getDeviceToken = true;
        Debug.Log("received deviceToken:" + token);
        if (GameData.initialBean != null)
        {
            SendDeviceToken();
        }
    }


    /// <summary>
    /// 告知服务器,Token
    /// </summary>
    public static void SendDeviceToken()
    {
    }

    /// <summary>
    /// Android2大C#回调
    /// </summary>
    /// <param name="message"></param>
    public void ReceiveAnroid2UnityPermissionMessage(string message)
    {
        Log.Debug("ReceiveAnroid2UnityPermissionMessage:", message);
    }

    /// <summary>
    /// 回到游戏
    /// </summary>
    /// <param name="message"></param>
    public void ReceiveAnroid2UnityResumeMessage(string message)
    {
        Log.Debug("ReceiveAnroid2UnityResumeMessage:", message);
    }

    /// <summary>
    /// Android2大C#回调
    /// </summary>
    /// <param name="message"></param>
    public void ReceiveAnroid2UnityMessage(string message)
    {
        Log.Debug("Main.ReceiveAnroid2UnityMessage:", message);
        //反序列化json字符串
        var jsonResult = JSON.Decode<TPSDKResult>(message);
        Game.sdk.DefaultHandler(jsonResult);
    }

    #endregion android平台
}
