/*
 * Drives the loading screen: on entry it shows a random background, starts the login music and
 * asks Hotfix for package versions. A newer app package opens an alert whose button opens that
 * package's address, and nothing else loads. Pending resource packages are downloaded with the
 * slider counting packages, then the game restarts or loading begins. Otherwise loading begins at
 * once. Loading loads game data, waits for every preload asset bundle, then builds each asset of
 * the "panel" bundle through the object factory. When the last panel is done, the tap-to-start
 * view opens and this view closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class LoadingView : BaseView {
	public const string UI_RES_NAME = "LoadingPanel";

	private Slider _slider;
	private Text _sliderText;
	private Image _bgImage;
	private UIText _loadingText;
	private GameObject _loadObj;
	private bool _loadCompleted = false;
	private bool _checkHotFixCompleted;
	private bool _hotUpdateCompleted;

	/// <summary>
	/// Only the length of this array is used, as the bound for the random background index in
	/// RefreshBG.
	/// </summary>
	string[] loadingImages = { "loadingBG_1", "loadingBG_2", "loadingBG_3" };

	public override void Init() {
		base.Init();
		dispose = true;

		InitComponents();
		InitStaticalLabels();
	}

	private void InitComponents() {
		_slider = uiComponents.sliders[0];
		_sliderText = uiComponents.texts[0];
		_loadingText = uiComponents.texts[1] as UIText;
		_loadObj = uiComponents.objs[0];
		_bgImage = uiComponents.images[0];
		// The background stays hidden until RefreshBG has applied a sprite to it.
		_bgImage.gameObject.SetActive(false);
	}

	private void InitStaticalLabels() {
		_loadingText.text = Game.LOC_TEXT("LOADING_VIEW_02");
	}

	public override void OnEnter() {
		base.OnEnter();

		RefreshBG();
		Log.Debug("loading view on enter .....");
		_loadObj.gameObject.SetActive(true);
		////加载登录场景背景音乐
		Game.SoundManager.PlayBGM ("audio_bgm_log_in", true, 0f);
		// 加载热更新模块
		CheckHotfix();
	}

	void RefreshBG() {
		// Random.Range with int arguments excludes its upper bound, so with three names this
		// yields 0 to 2. Adding 1 gives the sprite suffixes 1 to 3, for example "loadingBG_3".
		int bgIndex = UnityEngine.Random.Range(0, loadingImages.Length) + 1;
		string spriteString = "loadingBG_" + bgIndex;
		// The image is made visible only from the callback, after the sprite has been set.
		UIUtils.SetSprite(_bgImage, spriteString, true, () => {
			_bgImage.gameObject.SetActive(true);
		});
	}

	public override void AddListener() {
		base.AddListener();
	}

	public override void RemoveListener() {
		base.RemoveListener();
	}
	private void StartLoading() {
		DataHelper.Load(false);
		PreloadAsset();
	}
	private void PreloadAsset() {
		// The callbacks share this counter, and PreloadPanels runs on the callback that brings it
		// to the array length. With four bundle names, that is the fourth completed load, in
		// whatever order they finish.
		int count = 0;
		Action<AssetBundle> action = (AssetBundle ab) => {
			count++;
			if( count == GameConstant.PRELOAD_ASSETBUNDLES.Length ) {
				PreloadPanels();
			}
		};
		foreach( var name in GameConstant.PRELOAD_ASSETBUNDLES ) {
			Game.AssetBundleManager.Load(name, action);
		}
	}
	private void PreloadPanels() {
		Game.AssetBundleManager.Load("panel", (AssetBundle ab) => {
			int i = 0;
			string[] assetNames = ab.GetAllAssetNames();
			// The slider runs from 0 to the number of panel assets. Each finished panel moves it
			// one step, so 20 assets end at 20 of 20.
			_slider.minValue = _slider.value = i;
			_slider.maxValue = assetNames.Length;
			Action onPanelLoadComplete = () => {
				i++;
				_slider.value = i;
				_sliderText.text = Game.LOC_TEXT("LOADING_VIEW_01");
				if( i == assetNames.Length ) {
					// The panel bundle is unloaded only after every asset from it has been
					// initialized.
					Game.AssetBundleManager.Unload("panel");
					this._loadCompleted = true;
					OnLoadCompleted();
				}
			};

			assetNames.Each( an => {
				gameObjectFactory.GameObjectFactory.Instance.Initialize(an, onPanelLoadComplete);
			});
		});
	}

	private void CheckHotfix() {
		// First holds a newer app package, if there is one, and Second holds the resource packages
		// to download. These give three outcomes: an alert, a download, or direct loading.
		Hotfix.CheckPackagesVersion(tuple => {
			var variantPackage = tuple.First;
			var resPkgs = tuple.Second;
			if( variantPackage != null ) {
				var alertView = Game.ViewManager.ShowView<AlertView>();
				alertView.SetContent(Game.LOC_TEXT("FOUND_NEW_VERSION"))
				.SetBlueLabel(Game.LOC_TEXT("BTN_12"))
				.SetBlueBtnHandler( () => {
					Application.OpenURL(variantPackage.uri);
				});
			} else if( !Utils.IsEmpty(resPkgs) ) {
				bool restartRequired, reloadDataRequired;
				List<string> needDeleteAssetBundles;
				Hotfix.FixedStatus(resPkgs, out restartRequired, out reloadDataRequired, out needDeleteAssetBundles);
				Game.sdk.accountSdk.SetExtData("hotupdate");
				StartDownloadPackages(resPkgs);
			} else {
				StartLoading();
			}
		});
	}

	public void StartDownloadPackages( List<ResourcePackage> resPkgs ) {
		// 统计
		Game.sdk.accountSdk.SetExtData("hotupdate_start");
		Game.DDNAManager.SendGameFlow("gameflow_hotupdate_start", string.Empty, string.Empty, string.Empty, string.Empty);

		Log.Debug("资源更新：", resPkgs.Count);

		Hotfix.DownloadResourcePackages(resPkgs, OnDownloadPackageProgress, OnDownloadAllCompleted);
	}

	private void OnDownloadPackageProgress(int total, int index, float singleProgress) {
		// The index is zero-based, so it is shown one-based. For example, index 2 of 5 shows step
		// 3 of 5.
		_slider.value = index + 1;
		_slider.maxValue = total;
		_sliderText.text = Game.LOC_TEXT("LOADING_TEXT_04", index + 1, total);
	}

	private void OnDownloadAllCompleted(bool restartRequired, bool reloadDataRequired, IList<string> abNames) {
		// A restart replaces normal loading here. Only the non-restart path reports the end of the
		// update and calls StartLoading.
		if( restartRequired ) {
			Game.Restart();
		} else {
			Game.sdk.accountSdk.SetExtData("hotupdate_end_ok");
			Game.DDNAManager.SendGameFlow("gameflow_hotupdate_end", string.Empty, string.Empty, string.Empty, string.Empty);
			StartLoading();
		}
	}

	private void OnLoadCompleted() {
		// The next view is shown before this one closes, and local notifications are set up last.
		Game.ViewManager.ShowView<TapToStartView>(false);
		Game.ViewManager.CloseView<LoadingView>();
		SetNotifications();
	}

	private void SetNotifications(){
		// Just for initialize LocalNotification.
		LocalNotificationManager.eventGo.AddComponent<LocalNotificationManager>();
	}
}
