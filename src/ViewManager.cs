/*
 * Manages full-screen UI views and dialogs on one front canvas: it scales canvases to the screen
 * shape, creates each view type once from its prefab, and caches it for reuse until it is
 * disposed. Views are looked up by type in _viewDict, and by transform in _viewTransDict.
 * Page-level views are also kept on a back stack, and dialogs in _dialogs, which decides where the
 * shared ModalLayer sits. The Open* methods load a feature's asset bundles through a matching
 * Load* method, whose callback clears the screen when needed and shows the target view. The
 * Unload* methods and Dispose release those bundles and clear their names from _assetBundles so
 * the next open loads them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using superFunction;
using superGraphicRaycast;
using UI;
using frame8.ScrollRectItemsAdapter.Util;
using textureFactory;
using UnityEngine;
using UnityEngine.UI;

// 处理全屏界面，界面管理
public class ViewManager
{
    // 关于asset bundles的静态字符串
    public const string LOADINGVIEW_ASSETBUNDLE = "loadingview_assetbundle";
    /// <summary>
    /// These names are only keys in _assetBundles that mark a feature's bundles as loaded; they are
    /// not passed to AssetBundleManager, which gets the GameConstant lists and the panel names
    /// instead.
    /// </summary>
    public const string WORLDMAP_ASSETBUNDLE = "worldmap_assetbundle";
    public const string SUMMON_ASSETBUNDLE = "summon_assetbundle";
    public const string COMBAT_ASSETBUNDLE = "combat_assetbundle";
    public const string SHOP_ASSETBUNDLE = "shop_assetbundle";
    public const string MAINCITY_ASSETBUNDLE = "maincity_assetbundle";
    public const string MAINHERO_ASSETBUNDLE = "mainhero_assetbundle";
    public const string ARENA_ASSETBUNDLE = "arena_assetbundle";
    public const string STORY_ASSETBUNDLE = "story_assetbundle";
    public const string HERODETAIL_ASSETBUNDLE = "herodetail_assetbundle";
    public const string CHAINCHALLENGE_ASSETBUNDLE = "chainchallenge_assetbundle";

    /// <summary>
    /// SetScreenSize runs first, so canvases are scaled and the front container is found before
    /// anything else touches it.
    /// </summary>
    public ViewManager()
    {
        SetScreenSize();
        
        // 防止前界面被打穿
        FrontContainer.gameObject.AddComponent<SuperGraphicRaycast>();
        // Any mouse-down on the game object removes the current tips; the index argument is
        // ignored.
        superFunction.SuperFunction.Instance.AddEventListener(Game.Mono.gameObject,"EVENT_MOUSE_DOWN", MouseDown);
    }

    /// <summary>
    /// Handler for EVENT_MOUSE_DOWN registered in the constructor.
    /// </summary>
    private void MouseDown(int index)
    {
        Game.TipsManager.RemoveTips();
    }

    // UI模块集合
    private readonly Dictionary<Type, BaseView> _viewDict = new Dictionary<Type, BaseView>();

    // 同上，针对gameObject，因为可以由同一个gameObject去重新实例化类，所以需要保存gameObject的对应关系用作remove
    private readonly Dictionary<Transform, BaseView> _viewTransDict = new Dictionary<Transform, BaseView>();

    /// <summary>
    /// Dialogs currently shown, one per type, filled by ShowModal and emptied by UpldateModalLayer
    /// and RemoveAllView; UpdateModalLayer reads it to place the modal layer.
    /// </summary>
    private readonly Dictionary<Type, Dialog> _dialogs = new Dictionary<Type, Dialog>();
    /// <summary>
    /// Back stack of page-level views (viewType at or above CONTROLLER_PAGE_VIEW); Pop never
    /// removes the bottom entry.
    /// </summary>
    private Stack<BaseView> _viewStack = new Stack<BaseView>();
    /// <summary>
    /// Set of feature bundle groups currently loaded, stored with the name as both key and value;
    /// IsLoaded treats a missing or empty value as not loaded.
    /// </summary>
    private readonly Dictionary<string, string> _assetBundles = new Dictionary<string, string>();

    // 最前界面
    private Container _frontContainer;

    /// <summary>
    /// Lazily wraps the scene object named FrontUICanvas on first access, which happens in
    /// SetScreenSize during construction; GameObject.Find only returns active objects.
    /// </summary>
    public Container FrontContainer
    {
        get 
        {
            if (_frontContainer == null)
            {
                var frontUICanvasGo = GameObject.Find("FrontUICanvas");
                _frontContainer = Container.InstantiateWithGameObject<Container>(frontUICanvasGo);
            }

            return _frontContainer;
        }
    }

    private bool _isShrinkScreen;
    /// <summary>
    /// Set only by SetScreenSize when the screen is taller than 16:9; Instantiate and ShowView use
    /// it to fit stretched panels.
    /// </summary>
    public bool isShrinkScreen
    {
        get { return _isShrinkScreen; }
    }

    /// <summary>
    /// Reconfigures every CanvasScaler found in the scene at call time, so canvases created later
    /// keep their own settings.
    /// </summary>
    public void SetScreenSize()
    {
        // The constant is 16/9. For a 1080x2340 screen, 2340/1080 ≈ 2.167, and 2.167 − 1.778 ≈
        // 0.389 > 0.01, so this branch runs. A 1080x1920 screen gives a difference of about 0 and
        // takes the else branch.
        if ((float)Screen.height / (float)Screen.width - 1.7777778f > 0.01f)
        {
            // Taller screens match width (matchWidthOrHeight 0) against 1080x1920, so the canvas
            // height in reference units grows past 1920 (2340 in the example above).
            CanvasScaler[] cs = GameObject.FindObjectsOfType<CanvasScaler>();
            foreach (CanvasScaler c in cs)
            {
                c.matchWidthOrHeight = 0f;
                c.referenceResolution = new Vector2(1080, 1920);
            }
            
            _isShrinkScreen = true;
        }
        else
        {
            // Screens at or below 16:9 match height (matchWidthOrHeight 1) against 1600x1920, so
            // the canvas height stays at 1920 and the width varies; _isShrinkScreen stays false.
            CanvasScaler[] cs = GameObject.FindObjectsOfType<CanvasScaler>();
            foreach (CanvasScaler c in cs)
            {
                c.matchWidthOrHeight = 1f;
                c.referenceResolution = new Vector2(1600, 1920);
            }
        }

        // Only logs the resulting front canvas height; ShowView reads the same height again to
        // compute panel insets.
        var height = FrontContainer.GetComponent<RectTransform>().GetHeight();
        Log.Debug(new object[] { "FrontContainer Height", height});
    }
    
    // 初始化并显示界面
    // activeGameObject，UI中需要用到时间坐标系，所以需要从外部控制
    public T Instantiate<T>(bool activeGameObject = true) where T : BaseView
    {
        // A view type already in the cache is reused as is: its prefab is not reloaded and it is
        // not registered again.
        var view = GetView<T>();

        if (view == null)
        {
            // Each view type must declare a public static field UI_RES_NAME naming its prefab;
            // GetValue(null) reads it as static, and a missing or empty value throws here.
            var uiResField = typeof (T).GetField("UI_RES_NAME");
            var uiRes = uiResField != null ? uiResField.GetValue(null).ToString() : null;
            if (string.IsNullOrEmpty(uiRes))
            {
                throw new Exception(string.Format("{0}: UI_RES_NAME field not found.", typeof (T).FullName));
            }

            var uiGo = PrefabUtils.GetGameObject(uiRes);
            // A prefab lookup that returns no object leaves view null, and the else branch below
            // throws with the type and resource name.
            view = UnityEngine.Object.ReferenceEquals(uiGo, null) ? null : Container.InstantiateWithGameObject<T>(uiGo);

            if (!ReferenceEquals(view, null))
            {
                // Both maps are filled together and must be cleared together, as RemoveView and
                // CloseView do when disposing.
                _viewDict.Add(typeof (T), view);
                _viewTransDict.Add(view.transform, view);
            }
            else
            {
                throw new Exception("InstantiatePrefab failed! " + typeof (T).FullName + "->" + uiRes);
            }
        }

        // 自动设置
        view.gameObject.SetActive(activeGameObject);

        // Stretched panels (anchors 0,0 to 1,1) get their offsets zeroed on tall screens, so a
        // reused view starts from a full-canvas rect before ShowView applies its inset.
        if(isShrinkScreen)
        {
            RectTransform rect2 = view.GetComponent<RectTransform>();
            if (rect2.anchorMin == Vector2.zero && rect2.anchorMax == Vector2.one)
            {
                rect2.offsetMax = Vector2.zero;
                rect2.offsetMin = Vector2.zero;
            }
        }

        // A page view is pushed once even if shown many times; its position stays where it was
        // first pushed until CloseView or Pop takes it off.
        if (!_viewStack.Contains(view) && view.viewParams.viewType >= ViewType.CONTROLLER_PAGE_VIEW)
        {
            _viewStack.Push(view);
        }
        
        return view;
    }

    // 添加显示控件的调用
    // shrinkPanel 是否需要缩放
    public T ShowView<T>(object data = null, bool closeOthers = false, bool shrinkPanel = true) where T : BaseView
    {
        // Creates or reuses the view and activates it; data is assigned after that, before the
        // view is parented under FrontContainer.
        var view = Instantiate<T>();
        view.data = data;

        // 界面层渲染置顶
        FrontContainer.AddChild(view);

        // On tall screens a stretched panel is inset to a centred 1920-unit band, and any other
        // panel is sized to 1080x1920.
        if(isShrinkScreen)
        {
            if (shrinkPanel)
            {
                RectTransform rect2 = view.GetComponent<RectTransform>();
                if (rect2.anchorMin == Vector2.zero && rect2.anchorMax == Vector2.one)
                {
                    var height = FrontContainer.GetComponent<RectTransform>().GetHeight();
                    // With a canvas height of 2340, rate = (2340 − 1920) / 2 = 210, so the panel
                    // sits 210 units in from both top and bottom and keeps the 1920 reference
                    // height.
                    var rate = ((float) height - 1920f) / 2;


                    rect2.offsetMax = new Vector2(0, -rate);
                    rect2.offsetMin = new Vector2(0, rate);
                }
                else
                {
                    // Non-stretched panels get a fixed size matching the 1080x1920 reference
                    // resolution used on tall screens.
                    rect2 .sizeDelta = new Vector2(1080, 1920);
                }
                
            }
        }        
        
        // 如果是dialog类型则调用modal逻辑
        ShowModal<T>(view);

        return view as T;
    }

    /// <summary>
    /// Only Dialog instances are tracked; for any other view this returns at once.
    /// </summary>
    private void ShowModal<T>(BaseView instanceOfView) where T : BaseView
    {
        var dialog = instanceOfView as Dialog;
        if (dialog == null)
        {
            return;
        }

        // A dialog type already registered is left as is, so showing the same dialog again does
        // not move the modal layer.
        var dialog2 = GetDialog<T>();
        if (dialog2 != null)
        {
            return;
        }

        // Keyed by the generic T, which CloseView(Type) must match when looking the dialog up to
        // remove it.
        _dialogs.Add(typeof(T), dialog);

        UpdateModalLayer();
    }

    // 移除所有非ModalLayer的View 移除全部界面时调用
    public void RemoveAllView(BaseView[] exceptViews = null)
    {
        // Walks children from last to first, so closing a view that detaches its child does not
        // shift the indices still to be visited.
        for (var i = FrontContainer.transform.childCount -1 ; i >= 0; i--)
        {
            var child = FrontContainer.GetChildAt(i);
            // With a non-empty except list, listed children are kept; otherwise every child
            // carrying a BaseView is closed.
            if (exceptViews != null && exceptViews.Length > 0)
            {
                if (child && !exceptViews.Contains(child))
                {
                    var view = child.GetComponent<BaseView>();
                    if (view != null)
                    {
                        CloseView(view);
                    }
                }
            }
            else
            {
                if (child)
                {
                    var transform = child.GetComponent<BaseView>();
                    if (transform != null)
                    {
                        CloseView(transform);
                    }
                }
            }
        }
        
        // Dialog records are dropped and the modal layer detached at once, without the delayed
        // UpdateModalLayer that CloseView schedules.
        _dialogs.Clear();
        ModalLayer.Instance.RemoveFromParent();
    }
    
    /// <summary>
    /// Closes the top page view without disposing it, but never the last remaining one, which acts
    /// as the root of the back stack.
    /// </summary>
    public void Pop()
    {
        // With exactly one entry nothing happens; with none the next check also skips.
        if (_viewStack.Count == 1)
        {
            return;
        }
        
        if (_viewStack.Count > 0)
        {
            CloseView(_viewStack.Pop());
        }       
    }

    /// <summary>
    /// Logs each stacked view from top to bottom before returning the top, or null when empty.
    /// </summary>
    public BaseView GetStackTopView()
    {
        foreach(var view in _viewStack)
        {
            Log.Debug(new object[]{ "viewStack------------->",view.name});
        }
        return _viewStack.Count > 0 ? _viewStack.Peek() : null;
    }
    
    /// <summary>
    /// Drops the cached instance of T for good; unlike CloseView it does not touch the back stack
    /// or the dialog list.
    /// </summary>
    public void RemoveView<T>(float t = 0)
    {
        var type = typeof (T);
        BaseView viewToRemove;
        // The delay t is only used when the view has no parent; a parented view is removed through
        // RemoveFromParent(true) instead.
        if (_viewDict.TryGetValue(type, out viewToRemove))
        {
            _viewDict.Remove(type);
            _viewTransDict.Remove(viewToRemove.transform);

            // Entries are removed from both maps before teardown, so a later Instantiate<T> builds
            // a fresh instance from the prefab.
            if (viewToRemove.transform.parent)
            {
                viewToRemove.RemoveFromParent(true);
            }
            else
            {
                viewToRemove.Unload();
                viewToRemove.Destroy(t);
            }
        }
    }
    
    /// <summary>
    /// Closes a given instance. Registered views are routed to the Type overload, which handles
    /// caching, the back stack and dialogs.
    /// </summary>
    public void CloseView(BaseView view, bool dispose = false, Action callback = null)
    {
        // The view's runtime type is the key, so a view registered under a base type is not found
        // through this overload. A view no longer registered (closed with dispose, its exit effect
        // still playing, as RemoveAllView finds it) is removed again, which takes it off at once.
        if (!_viewDict.ContainsValue(view))
        {
            view.RemoveFromParent(dispose, callback);
            return;
        }
        // Routes by the runtime type, which must be the same type the view was registered under in
        // Instantiate.
        CloseView(view.GetType(), dispose, callback);
    }

    /// <summary>
    /// Generic shortcut to the Type overload.
    /// </summary>
    public void CloseView<T>(bool dispose = false, Action callback = null)
    {
        CloseView(typeof (T), dispose, callback);
    }

    /// <summary>
    /// Hides or destroys the registered view of a type, then updates the back stack and, for
    /// dialogs, the modal layer.
    /// </summary>
    public void CloseView(Type type, bool dispose = false, Action callback = null)
    {
        BaseView view;
        if (_viewDict.TryGetValue(type, out view))
        {
            // Either the caller or the view's own dispose flag forces disposal; otherwise the view
            // stays in both maps and the next ShowView of its type reuses it.
            var shouldDispose = dispose || view.dispose;
            if (shouldDispose)
            {
                _viewDict.Remove(type);
                _viewTransDict.Remove(view.transform);
            }

           view.RemoveFromParent(shouldDispose, callback);
        }
        else
        {
            // When no view of this type is registered, the callback still runs so callers waiting
            // on the close go on.
            callback.SafeInvoke();
        }
        
        // Runs whether or not a view was found, after RemoveFromParent has been called.
        RemoveViewForStack(view);
        UpldateModalLayer(type);
    }
    
    /// <summary>
    /// Removes one entry from the middle of the stack while keeping the order of the rest.
    /// </summary>
    private void RemoveViewForStack(BaseView view)
    {
        // Checked first because the pop loop below only ends when it meets the view.
        if (_viewStack.Contains(view))
        {
            Stack<BaseView> viewStackTemp = new Stack<BaseView>();
            while (true)
            {
                BaseView viewPop = _viewStack.Pop();
                if (viewPop != view)
                {
                    viewStackTemp.Push(viewPop);
                }
                else
                {
                    break;
                }
            }
            
            // Entries are pushed back in reverse of how they were buffered. With a stack C, B, A
            // (top first), removing B buffers C, pops B, then pushes C back, giving C, A.
            while (viewStackTemp.Count != 0)
            {
                _viewStack.Push(viewStackTemp.Pop());
            }
        }
    }

    /// <summary>
    /// Only for dialog types that were registered through ShowModal; other types return with no
    /// change.
    /// </summary>
    private void UpldateModalLayer(Type type)
    {
        Dialog dialog;
        if (!_dialogs.TryGetValue(type, out dialog))
        {
            return;
        }

        _dialogs.Remove(type);
        // The modal layer is repositioned after a 0.2 second timeout rather than at once, so it
        // reflects whichever dialogs are still registered then.
        Utils.SetTimeout(() => UpdateModalLayer(), 0.2f);
    }

    /// <summary>
    /// Shows T2 in the child slot T1 held; nothing happens unless T1 is registered and currently
    /// parented.
    /// </summary>
    public void ReplaceView<T1, T2>(object data = null) where T1 : BaseView where T2 : BaseView
    {
        BaseView view;
        if (_viewDict.TryGetValue(typeof (T1), out view))
        {
            if (view.Parent)
            {
                // The index is read before closing, because closing may detach T1 from its parent.
                var index = view.Parent.GetChildIndex(view);
                CloseView(view);

                var newView = ShowView<T2>(data,false,true);
                // ShowView appends T2 under FrontContainer, so it is moved back down to T1's
                // former index.
                newView.Parent.SetChildIndex(newView, index);
            }
        }
    }

    /// <summary>
    /// Cache lookup only; returns null for a type that was never instantiated or was disposed.
    /// </summary>
    public T GetView<T>() where T : BaseView
    {
        BaseView view;
        return _viewDict.TryGetValue(typeof (T), out view) ? (view as T) : null;
    }

    /// <summary>
    /// Returns only dialogs currently registered in _dialogs, not every cached Dialog view.
    /// </summary>
    public T GetDialog<T>() where T : BaseView
    {
        Dialog view;
        return _dialogs.TryGetValue(typeof (T), out view) ? (view as T) : null;
    }

    /// <summary>
    /// Detaches the shared modal layer, then reattaches it only if a modal dialog is still
    /// registered.
    /// </summary>
    protected void UpdateModalLayer()
    {
        ModalLayer.Instance.RemoveFromParent();
        // Takes the last modal dialog in the dictionary's enumeration; non-modal dialogs never
        // move the layer.
        var lastModalLayer = _dialogs.Values.ToList().FindLast(d => d.IsModal);
        if (lastModalLayer == null)
        {
            return;
        }
        
        Log.Debug(new object[]{ "lastModalLayer: ", lastModalLayer.name});
        // The layer is inserted into FrontContainer at the child index the dialog holds at that
        // moment.
        int index = FrontContainer.GetChildIndex(lastModalLayer.transform);
        FrontContainer.AddChild(ModalLayer.Instance, index);
    }
    
    /// <summary>
    /// Logout View Controller
    /// </summary>
    /// <param name="isAutoLogin"></param>
    public void Logout(bool isAutoLogin)
    {
        // Clears every view and dialog before showing the start screen again.
        RemoveAllView();
        OpenTapToStartView(isAutoLogin);
    }
    
    /// <summary>
    /// Open Tap To Start View
    /// </summary>
    /// <param name="isAutoLogin"></param>
    public void OpenTapToStartView(bool isAutoLogin)
    {
        loadLoadingViewAssetBundle(() =>
        {
            // The auto-login flag is passed to the view as its data object.
            ShowView<TapToStartView>(isAutoLogin, false, true);
        });
    }
    
    /// <summary>
    /// Unload Loading View resources
    /// </summary>
    public void UnloadLoadingView()
    {
        // Frees the loading screen's textures, objects and bundles, then drops its loaded mark so
        // the next open loads it again.
        TextureFactory.Instance.Dispose();
        Game.GameObjectFactory.Dispose("loadingpanel");
        Game.AssetBundleManager.Unload("loadingpanel");
        Game.AssetBundleManager.Unload("loadingui");
        GameUtil.UnloadUnusedAssets();
                
        // Cleared last, so IsLoaded reports false only once the unloads have been issued.
        RemoveAssetBundlesName(LOADINGVIEW_ASSETBUNDLE);
    }
    
     /// <summary>
     /// Runs the callback at once if already loaded; otherwise loads the bundles and runs it after
     /// the panel objects are set up.
     /// </summary>
     private void loadLoadingViewAssetBundle(Action callback)
    {
        // Same load-once pattern as the other Load* methods, keyed by the feature's constant.
        if (IsLoaded(LOADINGVIEW_ASSETBUNDLE))
        {
            callback();
            return;
        }
                
        // The mark is set before the asynchronous load starts, so a second call made while loading
        // takes the IsLoaded branch and runs its callback right away.
        AddAssetBundlesName(LOADINGVIEW_ASSETBUNDLE);
        
        HUDView.Show();
        // HUDView covers the load and is removed in the completion handler, before
        // GameObjectFactory initializes the panel's asset names.
        Game.AssetBundleManager.Load(GameConstant.LOADING_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("loadingpanel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open Summon View
    /// </summary>
    /// <param name="callback"></param>
    public void OpenSummonView(bool isNewFocus, Action callback)
    {
        // Clears the screen only after the bundles are ready, then shows the summon view with the
        // flag as data and runs the optional callback.
        LoadSummonAssetBundle(() =>
        {
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<SummonView>(isNewFocus, false, true);
            
            if (callback != null)
            {
                callback();
            }
        });
    }
    
    /// <summary>
    /// Unload Summon Views
    /// </summary>
    public void UnloadSummonViews()
    {
        // Cached summon views are destroyed before their bundles are unloaded, so none of them
        // outlives its assets.
        Game.ViewManager.RemoveView<SummonConfirmView>();
        Game.ViewManager.RemoveView<SummonDetailView>();
        Game.ViewManager.RemoveView<SummonHeroDialogView>();
        Game.ViewManager.RemoveView<SummonView>();
        TextureFactory.Instance.Dispose();
        Game.GameObjectFactory.Dispose("summon_panel");
        Game.AssetBundleManager.Unload("summon_panel");
        Game.AssetBundleManager.Unload("summon_texture");
        GameUtil.UnloadUnusedAssets();
        RemoveAssetBundlesName(SUMMON_ASSETBUNDLE);
    }

    /// <summary>
    /// Loads the summon bundle list and initializes the summon_panel assets before running the
    /// callback.
    /// </summary>
    private void LoadSummonAssetBundle(Action callback)
    {
        if (IsLoaded(SUMMON_ASSETBUNDLE))
        {
            callback();
            return;
        }
                
        AddAssetBundlesName(SUMMON_ASSETBUNDLE);
        
        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.SUMMON_ASSETBUANDLES, () =>
        {
            HUDView.Remove();   
            var asset = Game.AssetBundleManager.GetAssetBundle("summon_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }

    /// <summary>
    /// The event is sent on every call, including when the combat bundles are already loaded.
    /// </summary>
    public void LoadCombatResources(Action callback)
    {
        // Unlike the other loaders, no HUDView is shown while combat bundles load.
        Game.EventDispatcher.DispatchEvent("EVENT_LOAD_COMBAT_RESOURCES");
        if (IsLoaded(COMBAT_ASSETBUNDLE))
        {
            callback();
            return;
        }
                
        AddAssetBundlesName(COMBAT_ASSETBUNDLE);
        // After loading, only the combat_panel bundle's asset names are handed to
        // GameObjectFactory.
        Game.AssetBundleManager.Load(GameConstant.BATTLE_ASSETBUANDLES, () =>
        {
            var asset = Game.AssetBundleManager.GetAssetBundle("combat_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Unload battle resources
    /// </summary>
    public void UnloadBattleResources()
    {
        // Drops every cached combat-related view before freeing the combat and effect bundles they
        // use.
        Game.ViewManager.RemoveView<BattleMapView>();
        Game.ViewManager.RemoveView<BattlegroundView>();
        Game.ViewManager.RemoveView<BtlFaceView>();
        Game.ViewManager.RemoveView<CombatRoundView>();
        Game.ViewManager.RemoveView<CombatReportView>();
        Game.ViewManager.RemoveView<ExpUpView>();
        Game.ViewManager.RemoveView<HeroLevelUpConfirmView>();
        Game.ViewManager.RemoveView<HeroNewLevelUpedAttributeInfoView>();
        Game.ViewManager.RemoveView<LevelUpEffectView>();
        Game.ViewManager.RemoveView<DialogueView>();
        TextureFactory.Instance.Dispose();
        Game.GameObjectFactory.Dispose("combat_panel");
        Game.AssetBundleManager.Unload("combat_panel");
        Game.GameObjectFactory.Dispose("effect_combat");
        Game.AssetBundleManager.Unload("effect_combat");
        Game.AssetBundleManager.Unload("combatui");
        GameUtil.UnloadUnusedAssets();
        RemoveAssetBundlesName(COMBAT_ASSETBUNDLE);
    }
    
    /// <summary>
    /// Open Shop View
    /// </summary>
    public void OpenShopView()
    {
        // The shop replaces every open view once its bundles are ready.
        LoadShopAssetBundle(() =>
        {
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<ShopView>(null, false, true);
        });
    }
    
    /// <summary>
    /// Loads the shop bundle list and initializes the shop_panel assets before running the
    /// callback.
    /// </summary>
    private void LoadShopAssetBundle(Action callback)
    {
        if (IsLoaded(SHOP_ASSETBUNDLE))
        {
            callback();
            return;
        }
                
        AddAssetBundlesName(SHOP_ASSETBUNDLE);
        
        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.SHOP_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("shop_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open WorldMap view
    /// </summary>
    /// <param name="tuple"></param>
    public void OpenWorldMapView(Tuple<int, int> tuple = null)
    {        
        // The optional tuple is passed to WorldMapView as its data; the game-flow event is sent
        // after the view is shown.
        LoadWorldMapAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<WorldMapView>(tuple, false, true);
            Game.DDNAManager.SendGameFlow("open_world_map", string.Empty, string.Empty, string.Empty, string.Empty);
        });
    }
    
    /// <summary>
    /// Loads the world map bundle list and initializes the worldmap_panel assets before running the
    /// callback.
    /// </summary>
    private void LoadWorldMapAssetBundle(Action callback)
    {
        if (IsLoaded(WORLDMAP_ASSETBUNDLE))
        {
            callback();
            return;
        }

        AddAssetBundlesName(WORLDMAP_ASSETBUNDLE);
                
        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.WORLDMAP_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("worldmap_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open Main Hero View
    /// </summary>
    public void OpenMainHeroView(Action callback = null)
    {
        // Clears the screen, shows MainHeroView, then runs the optional callback.
        LoadMainHeroAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<MainHeroView>(null, false, true);
            callback.SafeInvoke();
        });
    }
    
    /// <summary>
    /// Loads the main hero bundle list and initializes the main_hero_panel assets before running
    /// the callback.
    /// </summary>
    private void LoadMainHeroAssetBundle(Action callback)
    {
        if (IsLoaded(MAINHERO_ASSETBUNDLE))
        {
            callback();
            return;
        }

        AddAssetBundlesName(MAINHERO_ASSETBUNDLE);
        
        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.MAINHERO_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("main_hero_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open Main City View
    /// </summary>
    public void OpenMainCityView(Action callback = null)
    {
        // The game-flow event is sent before MainCityView is shown, unlike the world map and arena
        // openers.
        LoadMainCityAssetBundle(() =>
        {
            RemoveAllView();
            Game.DDNAManager.SendGameFlow("open_main_city", string.Empty, string.Empty, string.Empty, string.Empty);
            ShowView<MainCityView>(null, false, true);
            callback.SafeInvoke();
        });
    }
    
    /// <summary>
    /// Main city objects come from the city_prefab bundle.
    /// </summary>
    private void LoadMainCityAssetBundle(Action callback)
    {
        if (IsLoaded(MAINCITY_ASSETBUNDLE))
        {
            callback();
            return;
        }
        
        AddAssetBundlesName(MAINCITY_ASSETBUNDLE);
                
        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.CITY_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("city_prefab");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open Arena Main View
    /// </summary>
    public void OpenArenaMainView()
    {
        // The arena main and choose screens replace all open views.
        LoadArenaAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<ArenaMainView>(null, false, true);
            Game.DDNAManager.SendGameFlow("open_arena", string.Empty, string.Empty, string.Empty, string.Empty);
        });
    }

    /// <summary>
    /// Open Arena Choose View
    /// </summary>
    public void OpenArenaChooseView()
    {
        LoadArenaAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<ArenaChooseView>(null, false, true);
        });
    }

    /// <summary>
    /// Open Arena Result View
    /// </summary>
    public void OpenArenaResultView()
    {
        // Shown without RemoveAllView, so the result view is added on top of whatever is already
        // open.
        LoadArenaAssetBundle(() =>
        {
            ShowView<ArenaResultView>(null, false, true);
        });
    }

    /// <summary>
    /// Loads the arena bundle list and initializes the arena_prefab assets before running the
    /// callback; all three arena openers share it.
    /// </summary>
    private void LoadArenaAssetBundle(Action callback)
    {
        if (IsLoaded(ARENA_ASSETBUNDLE))
        {
            callback();
            return;
        }

        AddAssetBundlesName(ARENA_ASSETBUNDLE);

        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.ARENA_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("arena_prefab");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }

    /// <summary>
    /// Open Story New View
    /// </summary>
    public void OpenStoryView(StoryVO vo)
    {
        // Story, training tower, special story and chain challenge screens all share the story
        // bundle group.
        LoadStoryAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<StoryNewView>(vo, false, true);
        });
    }

    /// <summary>
    /// Open TrainingTower View
    /// </summary>
    public void OpenTrainingTowerView(StoryVO vo)
    {
        LoadStoryAssetBundle(() =>
        {
            RemoveAllView();
            Game.DDNAManager.SendGameFlow("open_training_tower", string.Empty, string.Empty, string.Empty, string.Empty);
            ShowView<TrainingTowerView>(vo, false, true);
        });
    }

    /// <summary>
    /// Open SpecialStory View
    /// </summary>
    public void OpenSpecialStoryView()
    {
        LoadStoryAssetBundle(() =>
        {
            RemoveAllView();
            Game.DDNAManager.SendGameFlow("open_special_story", string.Empty, string.Empty, string.Empty, string.Empty);
            ShowView<SpecialStoryView>(null, false, true);
        });
    }
    
    /// <summary>
    /// Open SpecialStoryHero View
    /// </summary>
    public void OpenSpecialHeroView(StoryVO vo)
    {
        LoadStoryAssetBundle(() =>
        {
            RemoveAllView();
            ShowView<SpecialStoryHeroView>(vo, false, true);
        });
    }

    /// <summary>
    /// Loads the story bundle list and initializes the story_panel assets before running the
    /// callback.
    /// </summary>
    private void LoadStoryAssetBundle(Action callback)
    {
        if (IsLoaded(STORY_ASSETBUNDLE))
        {
            callback();
            return;
        }

        AddAssetBundlesName(STORY_ASSETBUNDLE);

        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.STORY_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("story_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// Open HeroDetail View
    /// </summary>
    public void OpenHeroDetailView(Tuple<FigureVO, int> tuple)
    {
        // Shown over the current views without clearing them; the tuple becomes the view's data.
        LoadHeroDetailAssetBundle(() =>
        {
            ShowView<HeroDetailView>(tuple, false, true);
        });
    }

    /// <summary>
    /// Loads the hero detail bundle list and initializes the herodetail_panel assets before running
    /// the callback.
    /// </summary>
    private void LoadHeroDetailAssetBundle(Action callback)
    {
        if (IsLoaded(HERODETAIL_ASSETBUNDLE))
        {
            callback();
            return;
        }

        AddAssetBundlesName(HERODETAIL_ASSETBUNDLE);

        HUDView.Show();
        Game.AssetBundleManager.Load(GameConstant.HERODETAIL_ASSETBUANDLES, () =>
        {
            HUDView.Remove();
            var asset = Game.AssetBundleManager.GetAssetBundle("herodetail_panel");
            var assetNames = asset.AssetNames;
            Game.GameObjectFactory.InitializeAll(assetNames, callback);
        });
    }
    
    /// <summary>
    /// open ChainChallenge view
    /// </summary>
    public void OpenChainChallengeview()
    {
        // The screen is only replaced if the view model's give-up check calls back; otherwise the
        // current views stay.
        LoadStoryAssetBundle(() =>
        {
            Game.ViewModelManager.chainChallengeViewModel.CheckChainChallengeGiveUp(() =>
            {
                Game.ViewManager.RemoveAllView();
                Game.ViewManager.ShowView<ChainChallengeView>();
                Game.DDNAManager.SendGameFlow("open_chain_challenge", string.Empty, string.Empty, string.Empty, string.Empty);
            });
        });
    }

    /// <summary>
    /// open ChainChallengeChapter view
    /// </summary>
    public void OpenChainChallengeChapterView(int chainId)
    {
        // The chain id becomes the chapter view's data.
        LoadStoryAssetBundle(() =>
        { 
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<ChainChallengeChapterView>(chainId, false, true);
        });
    }

    /// <summary>
    /// open ChainChallengeChangeTeam view
    /// </summary>
    public void OpenChainChallengeChangeTeamView()
    {
        // Added over the current views rather than replacing them.
        LoadStoryAssetBundle(() =>
        {
            Game.ViewManager.ShowView<ChainChallengeChangeTeamView>();
        });
    }

    /// <summary>
    /// Releases each bundle group that is marked as loaded and clears its mark, then unloads unused
    /// assets once at the end.
    /// </summary>
    public void Dispose()
    {
        TextureFactory.Instance.Dispose();
        // Each group is guarded by IsLoaded, so groups never opened or already unloaded are
        // skipped.
        if (IsLoaded(LOADINGVIEW_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("loadingpanel");
            Game.AssetBundleManager.Unload("loadingpanel");
            Game.AssetBundleManager.Unload("loadingui");
            RemoveAssetBundlesName(LOADINGVIEW_ASSETBUNDLE);
       }
        if (IsLoaded(SHOP_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("shop_panel");
            Game.AssetBundleManager.Unload("shop_panel");
            Game.AssetBundleManager.Unload("shop");
            RemoveAssetBundlesName(SHOP_ASSETBUNDLE);
        }
        if (IsLoaded(SUMMON_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("summon_panel");
            Game.AssetBundleManager.Unload("summon_panel");
            Game.AssetBundleManager.Unload("summon_texture");
            RemoveAssetBundlesName(SUMMON_ASSETBUNDLE);
        }
        if (IsLoaded(WORLDMAP_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("worldmap_panel");
            Game.AssetBundleManager.Unload("worldmap_panel");
            Game.AssetBundleManager.Unload("worldmap");
            RemoveAssetBundlesName(WORLDMAP_ASSETBUNDLE);
        }
        if (IsLoaded(MAINHERO_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("main_hero_panel");
            Game.AssetBundleManager.Unload("main_hero_panel");
            Game.AssetBundleManager.Unload("main_hero_texture");
            RemoveAssetBundlesName(MAINHERO_ASSETBUNDLE);
        }
        if (IsLoaded(STORY_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("story_panel");
            Game.AssetBundleManager.Unload("story_panel");
            Game.AssetBundleManager.Unload("story_texture");
            RemoveAssetBundlesName(STORY_ASSETBUNDLE);
        }
        if (IsLoaded(HERODETAIL_ASSETBUNDLE))
        {
            Game.GameObjectFactory.Dispose("herodetail_panel");
            Game.AssetBundleManager.Unload("herodetail_panel");
            Game.AssetBundleManager.Unload("herodetail_texture");
            RemoveAssetBundlesName(HERODETAIL_ASSETBUNDLE);
        }
        GameUtil.UnloadUnusedAssets();
    }

    /// <summary>
    /// True only while the name is registered with a non-empty value; TryGetValue leaves the value
    /// null when the name is absent.
    /// </summary>
    private bool IsLoaded(string bundleName)
    {
        string assetBundle;
        // The return value of TryGetValue is ignored; the null-or-empty check on the out value
        // decides the result.
        _assetBundles.TryGetValue(bundleName, out assetBundle);
        return !string.IsNullOrEmpty(assetBundle);
    }

    /// <summary>
    /// Dictionary.Add throws if the name is already present, so callers first check IsLoaded.
    /// </summary>
    public void AddAssetBundlesName(string bundleName)
    {
        _assetBundles.Add(bundleName, bundleName);
    }
    
    /// <summary>
    /// Removing a name that is not present has no effect.
    /// </summary>
    public void RemoveAssetBundlesName(string bundleName)
    {
        _assetBundles.Remove(bundleName);
    }
}
