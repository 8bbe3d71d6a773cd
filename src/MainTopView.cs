/*
 * Shows the player's top bar: actor id, stamina with a slider, feather and crystal counts, one of
 * four arena count images and the monthly card button. OnEnter and each change event from
 * MainTopViewModel run the same full RefreshTopView. Stamina clicks open a tip or a buy flow, and
 * crystal clicks open the shop. Members are protected and virtual, so header views for other
 * screens can reuse this logic with their own component layout, refresh set and listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainTopView : BaseView
{
	public const string UI_RES_NAME = "MainTopPanel";

	protected UIText _nameText;
	protected UIText _staminaText;
	protected UIText _featherCount;
	protected UIText _crystalCount;
	protected UIButton _staminaBtn;
	protected UIButton _crystalBtn;
	protected UIButton _monthlyCard;
	protected Slider _staminaProgress;

	protected Image _arena_0;
	protected Image _arena_1;
	protected Image _arena_2;
	protected Image _arena_3;
	protected Image _leftArrow;

	protected GameObject _staminaContainerObj;
	protected GameObject _arenaCountObj;
	protected GameObject _crystalObj;

	protected MainTopViewModel _viewModel;

	/// <summary>
	/// Read from config once, when the view object is created, so an existing view does not see
	/// later config changes.
	/// </summary>
	protected int _maxStaminaValue = ConfigValue.GetMaxStamina();
	protected int _recover_stamina_point = ConfigValue.GetStaminaRecoverPoint();

	public MainTopView() : base()
	{
	}
		
	public override void Init()
	{
		base.Init();
		// InitComponent is virtual, so subclasses with a different layout bind their own controls
		// here.
		InitComponent();
		_viewModel = Game.ViewModelManager.mainTopViewModel;
	}

	public virtual void InitComponent()
	{
		_staminaBtn = uiComponents.buttons [0] as UIButton;
		_crystalBtn = uiComponents.buttons [1] as UIButton;
		_monthlyCard = uiComponents.buttons [2] as UIButton;
		_nameText = uiComponents.texts [0] as UIText;
		_staminaText = uiComponents.texts [1] as UIText;
		_crystalCount = uiComponents.texts [2] as UIText;
		this._featherCount = this.uiComponents.texts [3] as UIText;
		_arena_0 = uiComponents.images [0];
		_arena_1 = uiComponents.images [1];
		_arena_2 = uiComponents.images [2];
		_arena_3 = uiComponents.images [3];
		this._leftArrow = this.uiComponents.images[4];
		_staminaProgress = uiComponents.sliders [0];
		_staminaContainerObj = uiComponents.objs [0];
		_arenaCountObj = uiComponents.objs [1];
		_crystalObj = uiComponents.objs [2];
	}

	public override void OnEnter()
	{
		base.OnEnter();
		RefreshTopView ();
	}

	public override void AddListener()
	{
		// All four events run the same handler, which redraws the whole bar. RemoveListener must
		// detach the same four.
		_viewModel.ChangeHandler += OnChangeHander;
		_viewModel.MoneyChangeCallBack += OnChangeHander;
		_viewModel.ArticleChangeCallBack += OnChangeHander;
		_viewModel.ArenaDuelingChanceChangeCakkBack += OnChangeHander;
		UIEventTrigger.Get(this._staminaBtn).onClick = BuyStamina;
		UIEventTrigger.Get(this._crystalBtn).onClick = this.BuyCrystal;
		UIEventTrigger.Get(this._staminaContainerObj).onClick = ShowStaminaTip;
		UIEventTrigger.Get(this._monthlyCard).onClick = OnClickMonthlyCard;
		UIEventTrigger.Get(this._crystalObj).onClick = BuyCrystal;
	}

	public override void RemoveListener()
	{
		_viewModel.ChangeHandler -= OnChangeHander;
		_viewModel.MoneyChangeCallBack -= OnChangeHander;
		_viewModel.ArticleChangeCallBack -= OnChangeHander;
		_viewModel.ArenaDuelingChanceChangeCakkBack -= OnChangeHander;
		UIEventTrigger.Get(this._staminaBtn).onClick = null;
		UIEventTrigger.Get(this._crystalBtn).onClick = null;
		UIEventTrigger.Get(this._staminaContainerObj).onClick = null;
		UIEventTrigger.Get(this._monthlyCard).onClick = null;
		UIEventTrigger.Get(this._crystalObj).onClick = null;
	}

	private void OnClickMonthlyCard(GameObject go)
	{
	}

	private void CheckMonthlyCard()
	{
		if (GameData.actor.membership != null) {
			if (GameData.actor.membership.subscription.expireTime < TimeUtil.ServerMilliseconds) {
				this._monthlyCard.gameObject.SetActive (true);
			} else {
				this._monthlyCard.gameObject.SetActive (false);
			}
		} else {
			this._monthlyCard.gameObject.SetActive (false);
		}

	}

	/// <summary>
	/// Below the maximum, the tip shows the time left until the stamina's absoluteTime as mm:ss,
	/// along with the configured recovery points. At or above the maximum it shows a full-stamina
	/// text. The count line uses the config maximum, while the comparison uses the view model's
	/// maximum.
	/// </summary>
	protected virtual void ShowStaminaTip(GameObject go)
	{
		TipsManager.TipsData tipsData = new TipsManager.TipsData ();
		tipsData.trigger = this._staminaContainerObj;
		string stamainCount = string.Format ("{0}/{1}",GameData.actor.stamina.value,_maxStaminaValue);
		string decText;
		var stamina = _viewModel.GetStamina ();
		if (stamina.value < _viewModel.GetMaxStamina ()) {
			var stamTime = TimeUtil.Format (stamina.absoluteTime-TimeUtil.ServerMilliseconds,"mm:ss");
			decText = Game.LOC_TEXT ("TIPS_STAMINA_VIEW_02",stamTime,_recover_stamina_point);
		} else {
			decText = Game.LOC_TEXT ("TIPS_STAMINA_VIEW_03");
		}
		Tuple<string,string> data = new Tuple<string, string> (stamainCount, decText);
		tipsData.data = data;
		tipsData.direction = TipsDirection.VERTICAL;
		tipsData.isShowClickObjBG = true;
		Game.TipsManager.ShowTips<TipsStaminaView> (tipsData);
	}

	protected virtual void BuyArena(GameObject go)
	{
		Log.Debug("购买竞技场徽章");
	}

	protected virtual void BuyCrystal(GameObject go)
	{
		Game.ViewManager.OpenShopView ();
	}
		
	/// <summary>
	/// Checks in this order: full stamina shows an alert; enough of the exchange article opens the
	/// consume view in article mode; otherwise enough money opens it in money mode; otherwise an
	/// alert offers the shop. Articles are preferred when both would do.
	/// </summary>
	protected virtual void BuyStamina(GameObject go)
	{
		var stamina = _viewModel.GetStamina ();
		int maxStam = _viewModel.GetMaxStamina ();
		if (stamina.value >= maxStam) {
			var ui = Game.ViewManager.ShowView<AlertView> ();
			ui.SetContent(Game.LOC_TEXT("STAMIN_TIP_TEXT_01")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
		} else {
			ObjectValue<Article> costArt = ConfigValue.GetExchangeStaminaCost();
			ActorArticle artAmount =  GameData.actor.GetActorArticle(costArt.obj.id);
			if (artAmount != null && artAmount.amount >= costArt.value) {
				Game.ViewManager.ShowView<BuyStaminaConsumeView>("article");
			} else {
				Money cost = ConfigValue.GetStaminaCost();
				long amount =  GameData.actor.GetMoney(cost.currency.id);
				if (amount >= cost.amount) {
					Game.ViewManager.ShowView<BuyStaminaConsumeView>("money");
				} else {
					var ui = Game.ViewManager.ShowView<AlertView> ();
					ui.SetContent(Game.LOC_TEXT_N("TIPS_STAMINA_VIEW_06",cost.currency.name))
						.SetRedLabel(Game.LOC_TEXT("BTN_02"))
						.SetBlueLabel(Game.LOC_TEXT_N("BTN_55"))
						.SetBlueBtnHandler(()=>{Game.ViewManager.OpenShopView();});
				}
			}
		}
	}

	public override void OnExit()
	{
		base.OnExit ();
	}

	protected virtual void RefreshTopView()
	{
		RefreshActorName ();
		RefreshStamain ();
		RefreshFeather ();
		RefreshCrystal ();
		RefreshArenaCount ();
		CheckMonthlyCard ();
	}

	protected virtual void OnChangeHander()
	{
		RefreshTopView ();
	}

	protected virtual void RefreshActorName()
	{
		this._nameText.text = GameData.actor.id.ToString ();
	}

	protected virtual void RefreshStamain()
	{
		this._staminaText.text = string.Format("{0}/{1}",GameData.actor.stamina.value,_maxStaminaValue);
		// maxValue is set before value because a Unity Slider clamps value to its current range.
		// For example, 80 stamina against a maximum of 120 shows 80/120.
		_staminaProgress.maxValue = _maxStaminaValue ;
		_staminaProgress.value = GameData.actor.stamina.value;
	}
	protected virtual void RefreshFeather()
	{
		ActorArticle feather = GameData.actor.GetActorArticle (31);
		// A missing article shows 0. N0 adds digit grouping with no decimals, so 12345 shows as
		// 12,345 in an English culture.
		if (feather != null) {
			this._featherCount.text = feather.amount.ToString ("N0");
		} else {
			this._featherCount.text = "0";
		}
	}
	protected virtual void RefreshCrystal()
	{
		Money crystal = GameData.actor.money [21];
		// A null entry shows 0.
		if (crystal != null) {
			this._crystalCount.text = crystal.amount.ToString ("N0");
		} else {
			this._crystalCount.text = "0";
		}
	}
	protected virtual void RefreshArenaCount()
	{
		int count = _viewModel.GetArenaCount ();
		// All four images are hidden first, so only the one for the count stays on. Counts outside
		// 0 to 3 leave none shown, though the container is still made visible.
		this._arena_0.gameObject.SetActive (false);
		this._arena_1.gameObject.SetActive (false);
		this._arena_2.gameObject.SetActive(false);
		this._arena_3.gameObject.SetActive(false);
		switch (count) {
			case 0:
				this._arena_0.gameObject.SetActive(true);
				break;
			case 1:
				this._arena_1.gameObject.SetActive(true);
				break;
			case 2:
				this._arena_2.gameObject.SetActive(true);
				break;
			case 3:
				this._arena_3.gameObject.SetActive(true);
				break;
		}
		this._arenaCountObj.gameObject.SetActive (true);
	}
}
