/*
 * Bottom navigation bar of the main screen, with summon, hero, main city, guild, store and setting
 * buttons. Each button gets an animator that starts closed. On entry, the button for the
 * MainButtonType passed as view data is opened and its click sound muted, and any previously
 * opened button is closed. Click handlers return early when their view is already active or their
 * type is already current. Otherwise they record the type and open a view through the view
 * manager. Summon is greyed and locked while its game function is inactive. Red points on summon
 * and setting follow the summon view model and the Helpshift unread count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MainButtonView : BaseView
{
	public const string UI_RES_NAME = "MainButtonPanel";
    private UIButton _summonButton;
    private UIButton _heroButton;
    private UIButton _guildButton;
    private UIButton _settingButton;
    private UIButton _storeButton;
    private UIButton _mainCityButton;
    private Image _summonLockImage;

	private ButtonAnimatorController _summonAC;
	private ButtonAnimatorController _heroAC;
	private ButtonAnimatorController _mainCityAC;
	private ButtonAnimatorController _guildAC;
	private ButtonAnimatorController _storeAC;
	private ButtonAnimatorController _settingAC;

	/// <summary>
	/// The last selected button type. Click handlers write it, SetClickSound reads it, and several
	/// handlers use it to ignore repeated taps.
	/// </summary>
	private MainButtonType _currentType;
	private Image _isClickBG;
	/// <summary>
	/// The button currently shown in the opened state. RefreshClickBGPosition compares against it
	/// and closes it before opening another.
	/// </summary>
	private GameObject _isClickButtonObj;

    public override void Init()
    {
		base.Init();
		currentSortingOrder = 3000;
        this.InitComponents();
		this.SetStaticalTexts();
		// The unread-count callback is registered only when the channel config does not disable
		// Helpshift.
		if (!GameConfig.Channel.disabledHelpShift) {
			InitHelpShift();
		}
    }

	private void InitHelpShift(){
		HelpShiftUtil.SetDidReceiveUnreadMessageCountCallBack ((string count) =>{
			CheckHelpShiftRedPoint(count);
		});
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_mainCityButton).onClick = this.OnClickMainCity; 
		UIEventTrigger.Get(_heroButton).onClick = this.OnClickHero; 
        UIEventTrigger.Get(_summonButton).onClick = this.OnClickSummon; 
        UIEventTrigger.Get(_guildButton).onClick = this.OnClickGuild; 
        UIEventTrigger.Get(_storeButton).onClick = this.OnClickStore; 
        UIEventTrigger.Get(_settingButton).onClick = this.OnClickSetting; 
        // The summon red point is rechecked whenever the summon record changes. RemoveListener
        // unsubscribes it so the handler does not outlive the view's listening period.
        Game.ViewModelManager.summonViewModel.actorSummonRecordChanged += this.CheckSummonRedPoint;
    }

    public override void RemoveListener()
    {
		base.RemoveListener();
		UIEventTrigger.Get(_mainCityButton).onClick = null; 
		UIEventTrigger.Get(_heroButton).onClick = null; 
        UIEventTrigger.Get(_summonButton).onClick = null; 
        UIEventTrigger.Get(_guildButton).onClick = null; 
        UIEventTrigger.Get(_storeButton).onClick = null; 
        Game.ViewModelManager.summonViewModel.actorSummonRecordChanged -= this.CheckSummonRedPoint;
    }


	private void InitComponents()
	{
		//所有按钮赋值
		this._summonButton = this.uiComponents.buttons[0] as UIButton;
		// Every animator is put in its closed state at init, so no button looks selected until
		// RefreshCurrentButton opens one.
		_summonAC = _summonButton.gameObject.AddComponent<ButtonAnimatorController>();
		_summonAC.Initialize();
		_summonAC.PlayCloseAnimation();
		this._heroButton = this.uiComponents.buttons[1] as UIButton;
		_heroAC = _heroButton.gameObject.AddComponent<ButtonAnimatorController>();
		_heroAC.Initialize();
		_heroAC.PlayCloseAnimation();
		this._mainCityButton = this.uiComponents.buttons[2] as UIButton;
		_mainCityAC = _mainCityButton.gameObject.AddComponent<ButtonAnimatorController>();
		_mainCityAC.Initialize();
		_mainCityAC.PlayCloseAnimation();
		this._guildButton = this.uiComponents.buttons[3] as UIButton;
		_guildAC = _guildButton.gameObject.AddComponent<ButtonAnimatorController>();
		_guildAC.Initialize();
		_guildAC.PlayCloseAnimation();
		this._storeButton = this.uiComponents.buttons[4] as UIButton;
		_storeAC = _storeButton.gameObject.AddComponent<ButtonAnimatorController>();
		_storeAC.Initialize();
		_storeAC.PlayCloseAnimation();
		this._settingButton = this.uiComponents.buttons[5] as UIButton;
		_settingAC = _settingButton.gameObject.AddComponent<ButtonAnimatorController>();
		_settingAC.Initialize();
		_settingAC.PlayCloseAnimation();

		this._summonLockImage = uiComponents.images[0];
	}

    private void SetStaticalTexts()
    { 
		this._summonButton.buttonText.text = Game.LOC_TEXT("BTN_15");
		this._heroButton.buttonText.text = Game.LOC_TEXT("BTN_18");
		this._mainCityButton.buttonText.text = Game.LOC_TEXT("BTN_19");
		this._guildButton.buttonText.text = Game.LOC_TEXT("BTN_20"); 
		this._storeButton.buttonText.text = Game.LOC_TEXT("BTN_21"); 
		this._settingButton.buttonText.text = Game.LOC_TEXT("BTN_44"); 
    }

	public override void OnEnter()
	{
		base.OnEnter();

		// The data is unboxed as a nullable MainButtonType, so null data falls back to MAIN_OTHER.
		this._currentType = (MainButtonType?)this.data ?? MainButtonType.MAIN_OTHER;
		// The highlight and sound update run after a 0.02 second timeout, while the function
		// check, red point and Helpshift login run at once.
		Utils.SetTimeout( () => { RefreshCurrentButton(_currentType);}, 0.02f);
		CheckGameFunction();
		CheckSummonRedPoint();
		HelpShiftUtil.Login();
	}

	private void RefreshCurrentButton(MainButtonType mainButtonType){
		GameObject clickButton = null;
		// Types without their own case fall to the default and highlight main city. For example,
		// MAIN_OTHER and MAIN_GUILD both open the main city button.
		switch(mainButtonType){
		case MainButtonType.MAIN_SUMMON:
			clickButton = _summonButton.gameObject;
			break;
		case MainButtonType.MAIN_HERO:
			clickButton = _heroButton.gameObject;
			break;
		case MainButtonType.MAIN_CITY:
			clickButton = _mainCityButton.gameObject;
			break;
		case MainButtonType.MAIN_SETTING:
			clickButton = _settingButton.gameObject;
			break;
		case MainButtonType.MAIN_STORE:
			clickButton = _storeButton.gameObject;
			break;
		default:
			clickButton = _mainCityButton.gameObject;
			break;
		}
		RefreshClickBGPosition(clickButton);
		SetClickSound();
	}

	private void OnClickMainCity(GameObject go) {
		var mainCityView = Game.ViewManager.GetView<MainCityView>();
		// A visible main city view makes the tap do nothing, so the view is not opened twice.
		if( mainCityView != null && mainCityView.gameObject.activeSelf ) {
			return;
		}

		this._currentType = MainButtonType.MAIN_CITY;	
		Game.ViewManager.OpenMainCityView();
	}

    private void OnClickHero(GameObject go)
    {
		var mainHeroView = Game.ViewManager.GetView<MainHeroView>();
		if( mainHeroView != null && mainHeroView.gameObject.activeSelf ) {
			return;
		}

		this._currentType = MainButtonType.MAIN_HERO;	
        Game.ViewManager.OpenMainHeroView();
    }

	private void OnClickSummon(GameObject go)
	{
		GameFunction gameFunction  = DataHelper.GetGameFunction("summon");
		// A missing game function counts as active. An inactive one shows its close message and
		// returns before _currentType changes.
		if(gameFunction != null && !gameFunction.CheckActive()){
			AlertView alertView = Game.ViewManager.ShowView<AlertView>();
			alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
			return;
		}
		if(_currentType == MainButtonType.MAIN_SUMMON){
			return;
		}
		this._currentType = MainButtonType.MAIN_SUMMON;	
		LocalSummon localSummon = LocalSummon.GetLocalSummon();
		// With no local summon record, or a finished one, all views are cleared and the summon
		// view opens. An unfinished summon instead shows SummonTipsView for its focus id.
		if(localSummon == null || localSummon.isEndSummon){	
			Game.ViewModelManager.summonViewModel.OpenSummonView(() => {
				Game.ViewManager.RemoveAllView();
				Game.ViewManager.ShowView<MainSummonView>();
				// The help tip appears only when CheckFirstHelpTips reports it as first-time for
				// the summon help key.
				if(LocalHelpTips.CheckFirstHelpTips(GameConstant.HELP_SUMMON)){
					Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action> (GameConstant.HELP_SUMMON, null));
				}
			});
		}else{
			Game.ViewManager.ShowView<SummonTipsView>(localSummon.localActorSummonRecord.summonFocusId);
		}

	}

	private void OnClickGuild(GameObject go)
	{
		if(this._currentType == MainButtonType.MAIN_GUILD){
			return;
		}

		// Guild opens no view, only an alert. Because the type is recorded, further guild taps are
		// ignored until another button changes it.
		this._currentType = MainButtonType.MAIN_GUILD;	
		AlertView alertView = Game.ViewManager.ShowView<AlertView>();
		alertView.SetContent(Game.LOC_TEXT("ARENA_MAIN_VIEW_01")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
	}

	public void OnClickStore(GameObject go)
	{
		var shopView = Game.ViewManager.GetView<ShopView>();
		if( shopView != null && shopView.gameObject.activeSelf ) {
			return;
		}

		// The store records MAIN_CITY as the current type and tags the SDK account before opening
		// the shop.
		this._currentType = MainButtonType.MAIN_CITY;
		Game.sdk.accountSdk.SetExtData("tap_shop_button");
		Game.ViewManager.OpenShopView();
	}

    private void OnClickSetting(GameObject go)
    {
		var settingView = Game.ViewManager.GetView<MainSettingView>();
		if( settingView != null && settingView.gameObject.activeSelf ) {
			return;
		}

		this._currentType = MainButtonType.MAIN_SETTING;	
		// All views are removed before the setting view is shown.
		Game.ViewManager.RemoveAllView();
        Game.ViewManager.ShowView<MainSettingView>(false);
    }

	//所有的按钮自动恢复，然后由后续处理函数重新查找对象后赋值
	public void RefreshClickBGPosition(GameObject go){

		// Tapping the already opened button replays nothing.
		if(go == this._isClickButtonObj){
			return;
		}
		// On the first call there is no previous button. Later calls close the previous button and
		// reset its text style before the new one is opened.
		if(_isClickButtonObj != null){
			ButtonAnimatorController _clickAC = _isClickButtonObj.GetComponent<ButtonAnimatorController>();
			_clickAC.PlayCloseAnimation();
			(_isClickButtonObj.GetComponent<UIButton>().buttonText as UIText).StyleName = "1_28_C001_4_C005";
		}
		_isClickButtonObj = go;
		(_isClickButtonObj.GetComponent<UIButton>().buttonText as UIText).StyleName = "1_28_C001_4_C005";
		ButtonAnimatorController _clickButtonAnimatorController = _isClickButtonObj.GetComponent<ButtonAnimatorController>();
		_clickButtonAnimatorController.PlayOpenAnimation();
	}

	//主界面的按钮点击后会有音效.除了点击的那个按钮,开启SoundEvents
	private void SetClickSound(){
		// All five sounds are switched on and then the current button's sound is switched off.
		// After MAIN_HERO, only hero is silent; MAIN_OTHER and MAIN_GUILD leave all five on.
		UIEventTrigger.Get(_summonButton).PlaySound(true); 
		UIEventTrigger.Get(_heroButton).PlaySound(true); 
		UIEventTrigger.Get(_mainCityButton).PlaySound(true); 
		UIEventTrigger.Get(_settingButton).PlaySound(true); 
		UIEventTrigger.Get(_storeButton).PlaySound(true); 
		switch(_currentType){
			case MainButtonType.MAIN_OTHER:
				break;
			case MainButtonType.MAIN_SUMMON:
				UIEventTrigger.Get(_summonButton).PlaySound(false);
				break;
			case MainButtonType.MAIN_HERO:
				UIEventTrigger.Get(_heroButton).PlaySound(false);
				break;
			case MainButtonType.MAIN_CITY:
				UIEventTrigger.Get(_mainCityButton).PlaySound(false);
				break;
			case MainButtonType.MAIN_SETTING:
				UIEventTrigger.Get(_settingButton).PlaySound(false);
				break;
			case MainButtonType.MAIN_STORE:
				UIEventTrigger.Get(_storeButton).PlaySound(false);
				break;
			case MainButtonType.MAIN_GUILD:
				break;
			default:
				break;
		}

	}

	private void CheckSummonRedPoint(){
		Game.ViewModelManager.summonViewModel.CheckInSummonPoint((isFirstSummon) =>{
			// The red point mirrors the callback's flag each time the check completes.
			_summonButton.redPoint = isFirstSummon;
		});
	}

	private void CheckGameFunction(){
		GameFunction gameFunction = DataHelper.GetGameFunction("summon");
		// Passing true includes inactive children, so hidden graphics are recoloured too.
		MaskableGraphic[] maskableGraphics = _summonButton.GetComponentsInChildren<MaskableGraphic>(true);
		// A locked summon is greyed and faded to 0.8 alpha with its lock shown; an active one is
		// restored to full alpha. A missing gameFunction counts as active, as in the click handler.
		if(gameFunction == null || gameFunction.CheckActive()){
			if(!Utils.IsEmpty(maskableGraphics)){
			for (int i = 0; i < maskableGraphics.Length; i++) {
					UIUtils.UnGreyImage(maskableGraphics[i]);
					// A duration of 0 applies the alpha immediately, and true makes it ignore time
					// scale.
					maskableGraphics[i].CrossFadeAlpha(1f, 0f, true);
				}
			}
			_summonLockImage.gameObject.SetActive(false);
		}else{
			if(!Utils.IsEmpty(maskableGraphics)){
			for (int i = 0; i < maskableGraphics.Length; i++) {
					UIUtils.GreyImage(maskableGraphics[i]);
					maskableGraphics[i].CrossFadeAlpha(0.8f, 0f, true);
				}
			}
			_summonLockImage.gameObject.SetActive(true);
		}
		// The lock image is ungreyed last, so it keeps its normal colours even if the loop above
		// greyed it as one of the summon button's children.
		UIUtils.UnGreyImage(_summonLockImage);
	}

	/*
	 * 检查helpshift红点状态.
	 */ 
	private void CheckHelpShiftRedPoint (string count) {
		Log.Debug("Helpshift unread message count is " + count);
		// The count arrives as a string. Any value other than exactly "0" lights the setting red
		// point; for example "3" turns it on and "0" turns it off.
		if (count != "0") {
			_settingButton.redPoint = true;
		} else {
			_settingButton.redPoint = false;
		}
	}


}
