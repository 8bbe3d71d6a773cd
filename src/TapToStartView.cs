/*
 * Runs the start screen and hands off to the rest of the game once login finishes. Init registers
 * this view's methods as LoginAsync's callbacks. OnEnter uses the view data to pick between the
 * tap-to-start panel and the account-choice panel. A tap either reuses GameData.initialBean or
 * starts LoginAsync.Login, and both paths end in LoginOver. LoginOver reloads data when the
 * server's clientDB differs from the stored one, requests several startup loads, and then
 * CheckPlayerStatus routes to the guide, a pending summon, arena or combat, or the main city.
 * _canClick is shared by the guest button and the loading hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TapToStartView : BaseView {
	public const string UI_RES_NAME = "TapToStartPanel";
	private UIButton _startButton;
	private UIButton _announceBtn;
	private UIButton _helpButton;
	private UIButton _guestButton;
	private UIButton _userButton;
	private GameObject _taptoStartObj;
	private GameObject _chooseAccountObj;
	/// <summary>
	/// When true, the account-choice panel is shown and OnClickStartGame ignores taps.
	/// </summary>
	private bool _isChooseAccountLogin;
	private Action<bool> _chooseAccountAction;
	private bool _loginCompleted;
	/// <summary>
	/// Cleared when a guest login starts or the loading HUD is shown. Set again when the HUD is
	/// hidden and in OnEnter.
	/// </summary>
	private bool _canClick;

	public TapToStartView() {
	}

	public override void Init() {
		base.Init();

		dispose = true;
		InitComponents();

		// Plain assignments replace whatever callbacks LoginAsync already held, so the most
		// recently initialized view receives the login results.
		LoginAsync.loginOverCallBack = LoginOver;
		LoginAsync.bindOverCallBack = BindOver;
		LoginAsync.bindChangeAccountCallBack = BindChangeAccount;
		// For the BRALEZA channel the logout and loading hooks are left as they were, so
		// ShowAndHideLoading never toggles _canClick there.
		if (GameConfig.Channel.source != GameConfig.Source.BRALEZA) {
			LoginAsync.logoutChangeAccountCallBack = LogoutChangeAccount;
			LoginAsync.showAndHideLoadingCallBack = ShowAndHideLoading;
		}

		LoginAsync.bindConfirmCallBack = this.BindConfirm;

		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
		// Both sides use the width scale, so the aspect ratio is kept; with a scale of 1.5, a
		// 100x50 image becomes 150x75.
		var imageRT = uiComponents.images[0].GetComponent<RectTransform>();
		imageRT.SetWidth(imageRT.GetWidth() * UIUtils.GetCanvasScaleForWidth());
		imageRT.SetHeight(imageRT.GetHeight() * UIUtils.GetCanvasScaleForWidth());
	}

	/// <summary>
	/// Asks before quitting. Only the blue button gets a handler, which exits through the SDK.
	/// </summary>
	public override void OnBackKeyHandler() {
		AlertView alertView = Game.ViewManager.ShowView<AlertView>();
		alertView.SetContent(Game.LOC_TEXT("GAME_SET_TEXT_17"))
				.SetBlueLabel(Game.LOC_TEXT("BTN_01"))
				.SetRedLabel(Game.LOC_TEXT("BTN_02"))
				.SetBlueBtnHandler(() => {
					Game.sdk.Exit();
				});
	}

	/// <summary>
	/// The buttons and objects are found by position in uiComponents, so reordering them in the
	/// panel changes which field each one lands in.
	/// </summary>
	private void InitComponents() {
		_startButton = uiComponents.buttons[0] as UIButton;
		_announceBtn = uiComponents.buttons[1] as UIButton;
		_helpButton = uiComponents.buttons[2] as UIButton;
		_userButton = uiComponents.buttons[3] as UIButton;
		if (GameConfig.Channel.source == GameConfig.Source.GOOGLE) {
			_userButton.buttonText.text = Game.LOC_TEXT("BTN_85");
		}
		_guestButton = uiComponents.buttons[4] as UIButton;
		_guestButton.buttonText.text = Game.LOC_TEXT("BTN_84");
		if (GameConfig.Channel.disabledHelpShift) {
			_helpButton.gameObject.SetActive(false);
		}
		_taptoStartObj = uiComponents.objs[0];
		_chooseAccountObj = uiComponents.objs[1];
	}

	public override void OnEnter() {
		base.OnEnter();

		if (data != null) {
			// data must be a boxed bool here, or the cast throws. The UNIC channel is always
			// forced to the tap-to-start panel.
			_isChooseAccountLogin = (bool)data;
			if (GameConfig.Channel.source == GameConfig.Source.UNIC) {
				_isChooseAccountLogin = false;
			}
		} else {
			_isChooseAccountLogin = false;
		}

		Game.SoundManager.PlayBGM("audio_bgm_log_in", true);
		Log.Debug("TapToStart view on enter .....");

		// Kept hidden until CheckAnnounce finds an announcement aimed at this channel.
		_announceBtn.gameObject.SetActive(false);
		CheckAnnounce(() => { });

		// Exactly one of the two panels is visible.
		_taptoStartObj.SetActive(!_isChooseAccountLogin);
		_chooseAccountObj.SetActive(_isChooseAccountLogin);
		_loginCompleted = false;
		_canClick = true;
	}

	public override void AddListener() {
		base.AddListener();
		// The handler is also attached to the view itself, so a tap anywhere on the screen starts
		// the game.
		UIEventTrigger.Get(this).onClick = OnClickStartGame;
		UIEventTrigger.Get(_startButton).onClick = OnClickStartGame;
		UIEventTrigger.Get(_announceBtn).onClick = OnAnnounceBtnClick;
		UIEventTrigger.Get(_helpButton).onClick = OnClickHelpButton;
		UIEventTrigger.Get(_userButton).onClick = OnClickUserButton;
		UIEventTrigger.Get(_guestButton).onClick = OnClickGuestButton;
	}

	public override void RemoveListener() {
		base.RemoveListener();
		// Clears the handlers for the view, start, announce and help buttons; the user and guest
		// handlers are not touched here.
		UIEventTrigger.Get(this).onClick = null;
		UIEventTrigger.Get(_startButton).onClick = null;
		UIEventTrigger.Get(_announceBtn).onClick = null;
		UIEventTrigger.Get(_helpButton).onClick = null;
	}

	private void OnClickStartGame(GameObject go) {
		if (_isChooseAccountLogin) {
			return;
		}
		// If an InitialBean is already cached, the server login is skipped and LoginOver runs
		// directly.
		if (GameData.initialBean != null) {
			LoginOver(GameData.initialBean);
		} else {
			BeginLogin();
		}
	}


	private void BeginLogin() {
		LoginAsync.Login();
	}

	/// <summary>
	/// The server's "clientDB" value is compared as a string with the locally stored int, which
	/// defaults to 0. For example, server "42" against a stored 41 triggers ReLoad("42"). Empty
	/// configs or a missing key skip the reload.
	/// </summary>
	private void LoginOver(InitialBean initialBean) {
		string gameVersion = null;
		if (!Utils.IsEmpty(initialBean.clientConfigs)
		    && initialBean.clientConfigs.TryGetValue("clientDB", out gameVersion)) {

			int localClientDB = PlayerPrefs.GetInt("prefs_key_local_client_DB", 0);
			if (gameVersion != localClientDB.ToString()) {
				DataHelper.ReLoad(gameVersion);
			}
		}

		// Reads GameData.actor rather than initialBean, so the actor must already be set when this
		// callback runs.
		AppsFlyer.setCustomerUserID(GameData.actor.id.ToString());
		GameUtil.GetUserIP();

		GameUtil.StartCountdown();
		CombatBridge.Instance().InitJsCsvData();

		Game.sdk.accountSdk.SetExtData("1");
		Payment.LoadProducts(p => { }, true);
		GameUtil.LoadActorTasks(null);

		LocalTeams.Initialize();

		// Runs last, after the startup loads have been requested.
		CheckPlayerStatus();
	}


	/// <summary>
	/// Only logs; the handler is never invoked.
	/// </summary>
	private void LogoutChangeAccount(Action<bool> handler) {
		Log.Debug("TapToStartView:LogoutChangeAccount");
	}

	/// <summary>
	/// Two-step confirmation. Blue on the first alert gives Confirm. Red opens a second alert,
	/// where blue gives ChooseAnotherAccount and red gives Cancel. Each path closes its alert
	/// before invoking the callback, once.
	/// </summary>
	private void BindConfirm(string username, Action<LoginAsync.BindConfirmResult> callback) {
		AlertView alertView = Game.ViewManager.ShowView<AlertView>();
		alertView.SetContent(Game.LOC_TEXT("BIND_CONFIRM_TEXT_001", username))
				.SetRedLabel(Game.LOC_TEXT("BTN_02"))
				.SetBlueLabel(Game.LOC_TEXT("BTN_01"))
				.SetBlueBtnHandler(() => {
					Game.ViewManager.CloseView(alertView);
					callback.Invoke(LoginAsync.BindConfirmResult.Confirm);
				})
				.SetRedBtnHandler(() => {
					Game.ViewManager.CloseView(alertView);
					AlertView alert2 = Game.ViewManager.ShowView<AlertView>();
					alert2.SetContent(Game.LOC_TEXT("BIND_CONFIRM_TEXT_002"))
							.SetRedLabel(Game.LOC_TEXT("BTN_02"))
							.SetBlueLabel(Game.LOC_TEXT("BTN_01"))
							.SetBlueBtnHandler(() => {
								Game.ViewManager.CloseView(alert2);
								callback.Invoke(LoginAsync.BindConfirmResult.ChooseAnotherAccount);
							})
							.SetRedBtnHandler(() => {
								Game.ViewManager.CloseView(alert2);
								callback.Invoke(LoginAsync.BindConfirmResult.Cancel);
							});
				});
	}

	/// <summary>
	/// Links _canClick to the HUD so the guest button is ignored while loading is shown.
	/// </summary>
	private void ShowAndHideLoading(bool isShow) {
		if (isShow) {
			HUDView.Show();
			_canClick = false;
		} else {
			HUDView.Remove();
			_canClick = true;
		}
	}

	private void BindChangeAccount(Action<bool> callback) {
		Game.ViewManager.ShowView<BindAccountConfirmView>(callback);
	}

	private void BindOver() {
		GameData.actor.Notify("BIND_GUEST_SUCCESS", null);
	}

	private void OnClickGuestButton(GameObject go) {
		// Prevents double taps. Only ShowAndHideLoading(false) or OnEnter re-enables the button;
		// on BRALEZA that hook is not registered, so only OnEnter does.
		if (!_canClick)
			return;

		_canClick = false;
		LoginAsync.Login();
	}

	private void OnClickUserButton(GameObject go) {
		LoginAsync.LoginSync(false);
	}

	#region play guide

	/// <summary>
	/// With the guide enabled, this view closes and SpeakAsideView receives StartNewPlayerGuide as
	/// its data. Otherwise the checks run in a chain: summon, then arena, then unfinished combat.
	/// Each step runs only if the one before it returned false, and the main city opens when all
	/// three return false. This view is closed here only in the summon branch.
	/// </summary>
	private void CheckPlayerStatus() {
		if (GameData.GuideEnable) {
			CloseTapToStartView();
			Action action = StartNewPlayerGuide;
			Game.ViewManager.ShowView<SpeakAsideView>(action);
		} else {
			GameUtil.CheckInLocalSummon((isOpenSummon) =>
				{
					Log.Debug("GameUtil.CheckInLocalSummon callback ....", TimeUtil.Milliseconds);
					if (!isOpenSummon) {
						LocalArena.CheckArena((isOpenArena) =>
							{
								Log.Debug("LocalArena.CheckArena callback ....", TimeUtil.Milliseconds);
								if (!isOpenArena) {
									CombatManager.GetInstance().CheckUnFinishedCombat((isStartSiteCombat) =>
										{
											Log.Debug("CheckUnFinishedCombat callcack ....", TimeUtil.Milliseconds);
											if (!isStartSiteCombat) {
												EnterMainCityView();
											}
										});
								}
							});
					} else {
						CloseTapToStartView();
					}
				});
		}
	}

	private void StartNewPlayerGuide () {
		Guide.EventGo.AddComponent<Guide>();
	}

	private void EnterMainCityView() {
		Game.ViewManager.OpenMainCityView(null);
	}

	/// <summary>
	/// Closes this view and also unloads the loading view.
	/// </summary>
	private void CloseTapToStartView() {
		Game.ViewManager.CloseView<TapToStartView>();
		Game.ViewManager.UnloadLoadingView();
	}

	#endregion

	private void OnAnnounceBtnClick(GameObject go) {
		CheckAnnounce(() => { });
	}

	/// <summary>
	/// The HUD covers the request and is removed when the response arrives. A decode exception is
	/// logged and treated as no announcement. The channel field is a ';'-separated list; for
	/// example, "a;b" matches the channel named "b". The callback runs only when no announcement is
	/// shown.
	/// </summary>
	private void CheckAnnounce(Action callback) {
		HUDView.Show();
		GameService.CheckAnnounce(response => {
			HUDView.Remove();
			Announce announce = null;
			try {
				announce = response.ok ? JSON.Decode<Announce>(response.dataAsText) : null;
			} catch (Exception e) {
				Log.Error("CheckAnnounce exception:", e);
			}
			if (announce == null || string.IsNullOrEmpty(announce.channel)) {
				callback.Invoke();
				return;
			}
			var channels = FieldTransform.StringArrayTransform(announce.channel, ';');
			if (!channels.Contains(GameConfig.Channel.name)) {
				callback.Invoke();
				return;
			}
			Game.ViewManager.ShowView<AnnounceView>(announce);
			_announceBtn.gameObject.SetActive(true);
		});
	}

	private void OnClickHelpButton(GameObject go) {
		UIUtils.ShowHelpShift();
	}
}
