/*
 * Header for story screens. It keeps MainTopView's name, stamina and crystal logic but binds a
 * layout with back and map buttons, two images and two background objects. The base InitComponent
 * is not called, so the feather, left arrow and monthly card fields stay unset; the narrowed
 * RefreshTopView and listener set keep clear of them. Subclasses then choose which parts show.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryHeadView : MainTopView
{
	public const string UI_RES_NAME = "HeadPanel";
	protected Button _backBtn;
	protected Button _mapBtn;
	protected Image _aImage;
	protected Image _bImage;
	protected GameObject _bg_1;
	protected GameObject _bg_2;

	public StoryHeadView() : base()
	{
	}

	public override void InitComponent()
	{
		// These indices follow this panel's own lists and differ from MainTopView's.
		_backBtn = uiComponents.buttons [0] as UIButton;
		_mapBtn = uiComponents.buttons [1] as UIButton;
		_staminaBtn = uiComponents.buttons [2] as UIButton;
		_crystalBtn = uiComponents.buttons [3] as UIButton;
		_nameText = uiComponents.texts [0] as UIText;
		_staminaText = uiComponents.texts [1] as UIText;
		_crystalCount = uiComponents.texts [2] as UIText;
		_aImage = uiComponents.images[0];
		_bImage = uiComponents.images[1];
		_bg_1 = uiComponents.objs[1];
		_bg_2 = uiComponents.objs[2];
		_staminaProgress = uiComponents.sliders[0];
		this._staminaContainerObj = this.uiComponents.objs[0];
		this._arena_0 = this.uiComponents.images[2];
		this._arena_1 = this.uiComponents.images[3];
		this._arena_2 = this.uiComponents.images[4];
		this._arena_3 = this.uiComponents.images[5];
		this._arenaCountObj = this.uiComponents.objs[3];
		this._crystalObj = this.uiComponents.objs[4];
		Game.SoundManager.Binder.BindGameObjectClickSound (_backBtn.gameObject, "audio_button_cancel");
		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
	}

	protected override void RefreshTopView()
	{
		// Only name, stamina and crystal are drawn, because the other base controls are not bound
		// in this layout.
		RefreshActorName ();
		RefreshStamain ();
		RefreshCrystal ();
	}

	protected virtual void OnBackBtnClick(GameObject go)
	{
		// The back key also comes through here, with a null object, so hiding the back button
		// disables the back key as well.
		if(this._backBtn.IsActive()){
			Game.ViewManager.OpenMainCityView ();
		}
	}
		
	public override void OnBackKeyHandler ()
	{
		OnBackBtnClick (null);
	}

	protected virtual void OnMapBtnClick(GameObject go)
	{
		Game.ViewManager.OpenWorldMapView ();
	}

	public override void AddListener()
	{
		// No article event is attached, because feathers are not shown here.
		_viewModel.ChangeHandler += OnChangeHander;
		_viewModel.MoneyChangeCallBack += OnChangeHander;
		_viewModel.ArenaDuelingChanceChangeCakkBack += OnChangeHander;
		UIEventTrigger.Get(this._staminaBtn).onClick = BuyStamina;
		UIEventTrigger.Get(this._crystalBtn).onClick = BuyCrystal;
		UIEventTrigger.Get(this._crystalObj).onClick = BuyCrystal;
		UIEventTrigger.Get(this._staminaContainerObj).onClick = ShowStaminaTip;
		UIEventTrigger.Get(this._backBtn).onClick = OnBackBtnClick;
		UIEventTrigger.Get(this._mapBtn).onClick = OnMapBtnClick;
	}

	public override void RemoveListener()
	{
		_viewModel.ChangeHandler -= OnChangeHander;
		_viewModel.MoneyChangeCallBack -= OnChangeHander;
		_viewModel.ArenaDuelingChanceChangeCakkBack -= OnChangeHander;
		UIEventTrigger.Get(this._staminaBtn).onClick = null;
		UIEventTrigger.Get(this._crystalBtn).onClick = null;
		UIEventTrigger.Get(this._crystalObj).onClick = null;
		UIEventTrigger.Get(this._staminaContainerObj).onClick = null;
		UIEventTrigger.Get(this._backBtn).onClick = null;
		UIEventTrigger.Get(this._mapBtn).onClick = null;
	}
}
