/*
 * Builds the full-screen settings page. Init looks up the widgets and sets the static localized
 * labels once. OnEnter refreshes per-visit state: backgrounds, the player id, the on/off toggles,
 * the language name and the account-bind button. Several rows are shown or hidden depending on
 * GameConfig.Channel.source. The combat animation, music and sound toggles each flip their stored
 * setting, redraw their button through SetBtn and notify the view model. The view model's
 * BindGuestSuccess event, subscribed only while listeners are attached, re-evaluates the bind
 * button and shows a success view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSettingView : BaseView
{
	public const string UI_RES_NAME = "MainSettingPanel";
	
	protected Text _codeLabel;
	protected Text _titleText;
	protected Text _idText;
	
	protected Text _animationSetText;
	protected Text _musicSetText;
	protected Text _soundSetText;
	protected Text _languageLabel;
	protected Text _changeAccountText;
	protected Text _facebookLabel;
    protected Text _serviceLabel;
    protected Text _rankText;
    protected Text _achievementText;
	
	protected UIButton _codeBtn;
	protected UIButton _backBtn;
	protected UIButton _animationSetBtn;
	protected UIButton _musicSetBtn;
	protected UIButton _soundSetBtn;
	
	protected UIButton _changeLanguageBtn;
	protected UIButton _changeAccountBtn;
	protected UIButton _facebookShareBtn;
	protected UIButton _serviceBtn;
	protected UIButton _googlebindBtn;
    protected UIButton _rankBtn;
    protected UIButton _achievementBtn;
    
	protected GameSettingViewModel _viewModel;
	
	protected Image _background;
	protected Image _background2;
	protected GameObject _changeAccountObj;
	protected GameObject _exchangeCode;
	protected GameObject _fbShare;
	protected GameObject _googleBind;
    protected GameObject _customerService;
    protected GameObject _rank;
    protected GameObject _achievement;
    
    private bool _isShowReturn;
    
    public override void Init()
    {
	    base.Init();

	    _viewModel = Game.ViewModelManager.gameSettingViewModel;
	    InitComponents();
	    InitStaticalLabels();
	    
	    // Marks the page for the view manager as a full-screen modal window.
	    viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }
    
    public override void OnBackKeyHandler()
    {
	    Game.ViewManager.OpenMainCityView();
    }
    
    protected void InitComponents()
    {
	    _background = this.uiComponents.images[0];
	    _background2 = this.uiComponents.images[1];

	    _backBtn = this.uiComponents.buttons[0] as UIButton;
	    _animationSetBtn = this.uiComponents.buttons[1] as UIButton;
	    _musicSetBtn = this.uiComponents.buttons[2] as UIButton;
	    _soundSetBtn = this.uiComponents.buttons[3] as UIButton;
	    _changeAccountBtn = this.uiComponents.buttons[4] as UIButton;
	    _codeBtn = this.uiComponents.buttons[5] as UIButton;
	    _changeLanguageBtn = this.uiComponents.buttons[6] as UIButton;
	    _facebookShareBtn = this.uiComponents.buttons[7] as UIButton;
        // The share button is hidden here on every channel, and its container _fbShare is hidden
        // again below.
        _facebookShareBtn.gameObject.SetActive(false);
	    _serviceBtn = this.uiComponents.buttons[8] as UIButton;
	    _googlebindBtn = this.uiComponents.buttons[9] as UIButton;
        _rankBtn = this.uiComponents.buttons[10] as UIButton;
        _achievementBtn = this.uiComponents.buttons[11] as UIButton;
        
	    _titleText = this.uiComponents.texts[0];
	    _idText = this.uiComponents.texts[1];

	    _animationSetText = this.uiComponents.texts[2];
	    _musicSetText = this.uiComponents.texts[3];
	    _soundSetText = this.uiComponents.texts[4];
	    _changeAccountText = this.uiComponents.texts[5];
	    _codeLabel = this.uiComponents.texts[6];
	    _languageLabel = this.uiComponents.texts[7];
	    _facebookLabel = this.uiComponents.texts[8];
	    _serviceLabel = this.uiComponents.texts[9];
	    _rankText = this.uiComponents.texts[10];
	    _achievementText = this.uiComponents.texts[11];
	    
	    // Redeem codes are shown only for the BRALEZA source. OnCodeBtnClick checks the channel
	    // flag again before opening.
	    _exchangeCode = this.uiComponents.objs[4];
	    if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
	    {
		    _exchangeCode.SetActive(true);
	    }
	    else
	    {
		    _exchangeCode.SetActive(false);    
	    }
	    _fbShare = this.uiComponents.objs[6];
	    _fbShare.gameObject.SetActive(false);
	    _googleBind = this.uiComponents.objs[7];
	    // Account binding is shown only for the GOOGLE source; RefreshBindButton later decides
	    // whether the visible button can be pressed.
	    if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
	    {
		    _googleBind.SetActive(true);
	    }
	    else
	    {
		    _googleBind.SetActive(false);
	    }
	    _changeAccountObj = this.uiComponents.objs[3];
	    // UNIC hides the change-account row; other sources leave the row in whatever state the
	    // layout gives it.
	    if (GameConfig.Channel.source == GameConfig.Source.UNIC)
	    {
		    _changeAccountObj.SetActive(false);
	    }
	    _customerService = this.uiComponents.objs[8];
        _rank = this.uiComponents.objs[9];
        _achievement = this.uiComponents.objs[10];
        // The leaderboard and achievement rows use the same GOOGLE condition as the bind row;
        // their clicks call GameUtil's ShowLeaderboardUI and ShowAchievementUI.
        if (GameConfig.Channel.source == GameConfig.Source.GOOGLE)
        {
            _rank.SetActive(true);
            _achievement.SetActive(true);
        }
        else
        {
            _rank.SetActive(false);
            _achievement.SetActive(false);    
        }
    }

    protected void InitStaticalLabels()
    {
	    _titleText.text = Game.LOC_TEXT("GAME_SET_TEXT_01");
	    _animationSetText.text = Game.LOC_TEXT("GAME_SET_TEXT_02");
	    _musicSetText.text = Game.LOC_TEXT("GAME_SET_TEXT_03");
	    _soundSetText.text = Game.LOC_TEXT("GAME_SET_TEXT_04");
	    _changeAccountText.text = Game.LOC_TEXT("GAME_SET_TEXT_06");
	    _codeLabel.text = Game.LOC_TEXT("GAME_SET_TEXT_10");
	    _facebookLabel.text = Game.LOC_TEXT("GAME_SET_TEXT_14");
	    _serviceLabel.text = Game.LOC_TEXT("GAME_SET_TEXT_15");
        _rankText.text = Game.LOC_TEXT("BTN_82");
        _achievementText.text = Game.LOC_TEXT("BTN_83");

        // The change-account and change-language buttons share the BTN_42 caption.
        _changeAccountBtn.buttonText.text = Game.LOC_TEXT("BTN_42");
	    _codeBtn.buttonText.text = Game.LOC_TEXT("GAME_SET_TEXT_11");
	    _changeLanguageBtn.buttonText.text = Game.LOC_TEXT("BTN_42");
	    _facebookShareBtn.buttonText.text = Game.LOC_TEXT("BTN_67");
	    _serviceBtn.buttonText.text = Game.LOC_TEXT("BTN_68");
        _rankBtn.buttonText.text = Game.LOC_TEXT("BTN_82");
        _achievementBtn.buttonText.text = Game.LOC_TEXT("BTN_83");

    }

    public override void OnEnter()
    {
	    base.OnEnter();
	    // Opens the shared MainButtonView with the MAIN_SETTING type each time the page is
	    // entered.
	    Game.ViewManager.ShowView<MainButtonView>(MainButtonType.MAIN_SETTING);
	    // Backgrounds are loaded on every entry because OnExit replaces them with a lucid sprite.
	    SetBackground();
	    SetUserIdText();
	    // Each toggle reads its stored value, so the button matches that value on entry.
	    SetBtn(_animationSetBtn, IsCombatAnimationOpened);
	    SetBtn(_musicSetBtn, Game.SoundManager.IsBGMOpen);
	    SetBtn(_soundSetBtn, Game.SoundManager.IsSoundFxOpen);
	    SetLanguageLabel();
	    RefreshBindButton();
	    Game.DDNAManager.SendGameFlow("open_main_setting", string.Empty, string.Empty, string.Empty, string.Empty);
    }

    public override void OnExit()
    {
	    base.OnExit();
	    // Releases the background art on exit; SetBackground puts it back on the next OnEnter.
	    UIUtils.SetLucidSprite(_background);
	    UIUtils.SetLucidSprite(_background2);
    }

    protected void SetBackground()
    {
	    UIUtils.SetTSSprite(_background, "bg_09", null);
	    UIUtils.SetTSSprite(_background2, "bg_11", null);
    }

    /// <summary>
    /// The localized prefix is followed directly by the numeric actor id from the view model.
    /// </summary>
    private void SetUserIdText()
    {
	    long userId = _viewModel.GetActorId();
	    _idText.text = Game.LOC_TEXT("GAME_SET_TEXT_05") + userId;
    }

    /// <summary>
    /// Draws a toggle as on or off. On uses sprite button_09, the C004 text style and BTN_13; off
    /// uses button_010, the C017 style and BTN_14. It takes the first Image and UIText found on the
    /// button or its children, and that Image can be the button's own.
    /// </summary>
    private void SetBtn(Button button , bool openEnable)
    {
	    Image buttonImg = button.transform.GetComponentInChildren<Image>();
	    UIText buttonT = button.transform.GetComponentInChildren<UIText>();
	    if (openEnable)
	    {
		    UIUtils.SetSprite(buttonImg, "button_09");
		    buttonT.StyleName = "1_48_C001_4_C004";
		    buttonT.text = Game.LOC_TEXT("BTN_13");
	    }
	    else
	    {
		    UIUtils.SetSprite(buttonImg, "button_010");
		    buttonT.StyleName = "1_48_C001_4_C017";
		    buttonT.text = Game.LOC_TEXT("BTN_14");
	    }
    }

    private void SetLanguageLabel()
    {
	    _languageLabel.text = Game.LanguageManager.name;
    }

	public bool IsCombatAnimationOpened
	{
		// Stored as an int in PlayerPrefs with a default of 1, so animation is on until it is
		// turned off; any non-zero value reads as on.
		get { return PlayerPrefs.GetInt("prefs_key_combat_animation", 1) == 0 ? false : true; }
		set { PlayerPrefs.SetInt("prefs_key_combat_animation", value ? 1 : 0); }
	}
    
    public override void AddListener()
    {
	    base.AddListener();
	    UIEventTrigger.Get(_animationSetBtn).onClick = OnAnimationSetBtnClick;
	    UIEventTrigger.Get(_musicSetBtn).onClick = OnMusicSetBtnClick;
	    UIEventTrigger.Get(_soundSetBtn).onClick = OnSoundSetBtnClick;
	    UIEventTrigger.Get(_backBtn).onClick = OnBackBtnClick;
	    UIEventTrigger.Get(_changeAccountBtn).onClick = OnClickChangeAccount;
	    UIEventTrigger.Get(_codeBtn).onClick = OnCodeBtnClick;
	    UIEventTrigger.Get(_changeLanguageBtn).onClick = OnChangeLanguageBtnClick;
	    UIEventTrigger.Get(_facebookShareBtn).onClick = OnFacebookBtnClick;
	    UIEventTrigger.Get(_googlebindBtn).onClick = OnClickGoogleBindClick;
	    UIEventTrigger.Get(_serviceBtn).onClick = OnServiceBtnClick;
        UIEventTrigger.Get(_rankBtn).onClick = OnRankBtnClick;
        UIEventTrigger.Get(_achievementBtn).onClick = OnAchievementBtnClick;
	    Game.SoundManager.Binder.BindGameObjectClickSound(_backBtn.gameObject, "audio_button_cancel");
	    // Paired with the removal in RemoveListener, so this view reacts to bind results only
	    // while its listeners are attached.
	    _viewModel.BindGuestSuccess += BindGuestSuccess;
    }

    
    public override void RemoveListener()
    {
	    base.RemoveListener();
	    UIEventTrigger.Get(_animationSetBtn).onClick = null;
	    UIEventTrigger.Get(_musicSetBtn).onClick = null;
	    UIEventTrigger.Get(_soundSetBtn).onClick = null;
	    UIEventTrigger.Get(_backBtn).onClick = null;
	    UIEventTrigger.Get(_changeAccountBtn).onClick = null;
	    UIEventTrigger.Get(_codeBtn).onClick = null;
	    UIEventTrigger.Get(_changeLanguageBtn).onClick = null;
	    UIEventTrigger.Get(_facebookShareBtn).onClick = null;
	    UIEventTrigger.Get(_googlebindBtn).onClick = null;
	    UIEventTrigger.Get(_serviceBtn).onClick = null;
        UIEventTrigger.Get(_rankBtn).onClick = null;
        UIEventTrigger.Get(_achievementBtn).onClick = null;
        _viewModel.BindGuestSuccess -= BindGuestSuccess;
    }
    
        
	/// <summary>
	/// Used by the back button; OnBackKeyHandler opens the same main city view directly.
	/// </summary>
	protected void ClickBackBtn()
	{
		Game.ViewManager.OpenMainCityView();	
	}
	
	/// <summary>
	/// Asks for confirmation first; only the blue button closes the alert and logs out.
	/// </summary>
	private void OnClickChangeAccount(GameObject go = null)
	{
		AlertView alertView = Game.ViewManager.ShowView<AlertView>();
		alertView.SetContent(Game.LOC_TEXT("GAME_SET_TEXT_07"))
				 .SetBlueLabel(Game.LOC_TEXT("BTN_01"))
				 .SetRedLabel(Game.LOC_TEXT("BTN_02"))
				 .SetBlueBtnHandler(() =>
		{
			Game.ViewManager.CloseView<AlertView>();
			LoginAsync.Logout(null);
		});
	}

    private void OnAnimationSetBtnClick(GameObject go = null)
    {
	    // Setting the property writes PlayerPrefs at once; the button is then redrawn and the
	    // click reported before the view model is notified.
	    IsCombatAnimationOpened = !IsCombatAnimationOpened;
	    SetBtn(_animationSetBtn, IsCombatAnimationOpened);
	    Game.DDNAManager.SendGameFlow("click_combat_animation", string.Empty, string.Empty, string.Empty, string.Empty);
	    _viewModel.OnGameSettingChanged();
    }

    private void OnMusicSetBtnClick(GameObject go = null)
    {
	    Game.SoundManager.IsBGMOpen = !Game.SoundManager.IsBGMOpen;
	    SetBtn(_musicSetBtn, Game.SoundManager.IsBGMOpen);
	    _viewModel.OnGameSettingChanged();
    }

    private void OnSoundSetBtnClick(GameObject go = null)
    {
	    Game.SoundManager.IsSoundFxOpen = !Game.SoundManager.IsSoundFxOpen;
	    SetBtn(_soundSetBtn, Game.SoundManager.IsSoundFxOpen); 
	    _viewModel.OnGameSettingChanged();
    }

    private void OnBackBtnClick(GameObject go = null)
    {
	    ClickBackBtn();
    }
    
    /// <summary>
    /// Checks isBraleza, while InitComponents compares source against BRALEZA to show the row.
    /// </summary>
    private void OnCodeBtnClick(GameObject go)
    {
	    if (GameConfig.Channel.isBraleza)
	    {
		    Game.ViewManager.ShowView<RedeemCodeView>();
	    }
    }

    private void OnChangeLanguageBtnClick(GameObject go)
    {
		Game.ViewManager.ShowView<LanguagesView>();
    }

	private void OnFacebookBtnClick(GameObject go)
	{
	}

    private void OnClickGoogleBindClick(GameObject go)
    {
	    LoginAsync.Bind();
    }
    private void OnServiceBtnClick(GameObject go)
    {
        // Channels other than BRALEZA open the help desk directly. BRALEZA only shows an
        // informational alert.
        if (!GameConfig.Channel.isBraleza)
        {
            UIUtils.ShowHelpShift();
            return;
        }
        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetContent(Game.LOC_TEXT_N("GAME_SET_TEXT_16"))
            .SetBlueLabel(Game.LOC_TEXT("BTN_01"));
    }

    private void OnAchievementBtnClick(GameObject go)
    {
        GameUtil.ShowAchievementUI();
    }

    private void OnRankBtnClick(GameObject go)
    {
        GameUtil.ShowLeaderboardUI();
    }

    /// <summary>
    /// Only guests can bind. For a guest, every graphic under the button is un-greyed and the
    /// button is interactable; otherwise the graphics are greyed and clicks are blocked. Inactive
    /// children are not searched, because no include-inactive flag is passed.
    /// </summary>
    private void RefreshBindButton()
    {
	    bool isGuest = GameData.isGuest;
	    MaskableGraphic[] mgArr = _googlebindBtn.GetComponentsInChildren<MaskableGraphic>();
	    if (isGuest)
	    {
		    for (int i = 0; i < mgArr.Length; i++)
		    {
			    UIUtils.UnGreyImage(mgArr[i]);
		    }
	    }
	    else
	    {
		    for (int i = 0; i < mgArr.Length; i++)
		    {
			    UIUtils.GreyImage(mgArr[i]);
		    }
	    }
	    _googlebindBtn.interactable = isGuest;
    }
    
    /// <summary>
    /// Re-reads GameData.isGuest to redraw the bind button, then shows the success view.
    /// </summary>
    private void BindGuestSuccess()
    {
	    RefreshBindButton();
	    Game.ViewManager.ShowView<BindSuccessView>();
    }
    
}
