/*
 * Runs a full-screen summon screen that pages through the summon focus entries from the summon
 * view model, one at a time. OnEnter loads the entries, builds one page dot per entry and shows
 * the entry at _currentIndex. Arrow buttons and quick horizontal swipes move the index with
 * wrap-around and slide the focus image out and back. The title, image and countdown are refreshed
 * halfway through that slide. A per-second tick updates the end-time text and reloads the list
 * once the shown entry expires, and a finished summon reloads records behind a click mask.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

public class MainSummonView : BaseView
{
	public const string UI_RES_NAME = "MainSummonPanel";

	private UIButton _summonButton;
	private UIButton _leftButton;
	private UIButton _rightButton;
	private UIButton _infoButton;
	private UIButton _helpButton;

	private UIText _endTimeText;
	private UIText _titleText;
	private UIText _summonText;
	private UIText _freeText;
	private UIText _costAmountText;

	private Image _titleBG;
	private Image _summonFocusImage;
	private Image _currencyImage;
	private Image _currencyBG;
	private Image _background;
	private Image _clickMask;
	private CanvasGroup _canvasGroup;

	private Transform _pointLayout;
	private GameObject _pointObj;
	/// <summary>
	/// Page dots keyed by entry index. Key 0 is the template object itself, and clones are kept and
	/// reused rather than destroyed.
	/// </summary>
	private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();
	private List<SummonFocusVO> _vos;

	private SummonFocusVO _currentVo;
	private int _summonFocusCount;
	/// <summary>
	/// Index into _vos of the shown entry. It is not reset in OnEnter, so it must still be in range
	/// whenever the list is read again.
	/// </summary>
	private int _currentIndex;
	private SummonViewModel _viewModel;
	private GameObject _currentPoint;
	/// <summary>
	/// Set for 0.4 seconds by each page change, so a second click or swipe in that window is
	/// ignored.
	/// </summary>
	private bool _isScrolling;

	/// <summary>
	/// Swipe rules used by OnEndDrag: a drag counts only if it moves more than distance pixels
	/// horizontally and ends less than delayTime seconds after it began.
	/// </summary>
	public float delayTime = 0.5f;
	public float distance = 100;
	private float _startTime;

	public float _startPosX;
	public float _endPosX;


	public MainSummonView () : base()
	{
	}

	public override void Init()
	{
		base.Init ();
		_viewModel = Game.ViewModelManager.summonViewModel;
		InitComponents ();
		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
	}
	private void InitComponents()
	{
		// These fixed indices must match the order of the uiComponents lists, or the wrong control
		// is bound or an as-cast gives null.
		this._leftButton = this.uiComponents.buttons[0] as UIButton;
		this._rightButton = this.uiComponents.buttons[1] as UIButton;
		this._summonButton = this.uiComponents.buttons[2] as UIButton;
		this._infoButton = this.uiComponents.buttons[3] as UIButton;
		this._helpButton = this.uiComponents.buttons [4] as UIButton;

		this._summonText = this.uiComponents.texts [0] as UIText;
		this._summonText.text = Game.LOC_TEXT ("BTN_15");
		this._costAmountText = this.uiComponents.texts[1] as UIText;
		this._freeText = this.uiComponents.texts [2] as UIText;
		this._freeText.text = Game.LOC_TEXT ("BTN_58");
		this._titleText = this.uiComponents.texts [3] as UIText;
		this._endTimeText = this.uiComponents.texts [4] as UIText;

		this._currencyImage = this.uiComponents.images [0];
		this._titleBG = this.uiComponents.images [1];
		this._summonFocusImage = this.uiComponents.images [2];
		this._currencyBG = this.uiComponents.images[3];
		this._background = this.uiComponents.images[4];
		this._clickMask = this.uiComponents.images[5];

		this._pointLayout = this.uiComponents.objs[0].transform;
		this._pointObj = this.uiComponents.objs[1];
		this._canvasGroup = this.uiComponents.objs[2].GetComponent<CanvasGroup>();
	}

	public override void OnEnter()
	{
		base.OnEnter ();

		Game.DDNAManager.SendGameFlow ("open_main_summon", string.Empty, string.Empty, string.Empty, string.Empty);
		Game.ViewManager.ShowView<MainButtonView> (MainButtonType.MAIN_SUMMON);
		Game.ViewManager.ShowView<SummonTopView> ();
		SetBackground ();

		Fade (1, 0.5f, () => {});
		_vos = _viewModel.GetAllSummonFocusVos();
		// Reads the entry at the kept _currentIndex, so an empty list, or one shorter than before,
		// throws here.
		_currentVo = _vos [_currentIndex];
		_summonFocusCount = _vos.Count;
		// Only the first configured cost is shown.
		List<Money> costs = ConfigValue.GetSummonCost ();
		Money money = costs [0];
		UIUtils.SetSprite (this._currencyImage, money.currency.resource.icon1);
		this._costAmountText.text = money.amount.ToString ();

		// Dots are built before RefreshPoint, because RefreshPoint looks up _pointDic by
		// _currentIndex and needs that key to exist.
		CreatePoint (_summonFocusCount);
		RefreshPoint();
		RefreshCurrentSummonFocus ();

		_clickMask.gameObject.SetActive (false);
	}

	protected void SetBackground()
	{
		UIUtils.SetOnceSprite(this._background,"bg_09");
	}

	public override void AddListener ()
	{
		base.AddListener ();

		UIEventTrigger.Get(this._summonButton).onClick = OnClickSummonButton;
		UIEventTrigger.Get(this._leftButton).onClick = OnClickLeftButton;
		UIEventTrigger.Get(this._rightButton).onClick = OnClickRightButton;
		UIEventTrigger.Get(this._infoButton).onClick = OnClickInfoButton;
		UIEventTrigger.Get(_summonFocusImage).onBeginDrag = OnBeginDarg;
		UIEventTrigger.Get(_helpButton).onClick = OnClickHelpButton;
		UIEventTrigger.Get (_summonFocusImage).onEndDrag = OnEndDrag;
		// Removed again in RemoveListener. If it stayed attached, a closed view would still reload
		// records after every finished summon.
		this._viewModel.endSummonCallBack += EndSummonCallBack;

	}

	public override void OnBackKeyHandler ()
	{
		Game.ViewManager.OpenMainCityView ();
	}

	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (this._summonButton).onClick = null;
		UIEventTrigger.Get (this._leftButton).onClick = null;
		UIEventTrigger.Get (this._rightButton).onClick = null;
		UIEventTrigger.Get (this._infoButton).onClick = null;
		UIEventTrigger.Get (this._helpButton).onClick = null;
		UIEventTrigger.Get (_summonFocusImage).onBeginDrag = null;
		UIEventTrigger.Get (_summonFocusImage).onEndDrag = null;
		this._viewModel.endSummonCallBack -= EndSummonCallBack;
	}

	private void OnBeginDarg(GameObject go, PointerEventData data)
	{
		// Records the time and x position of the press so OnEndDrag can measure the swipe's speed
		// and length.
		_startTime = Time.time;
		_endPosX = 0;
		_startPosX = data.position.x;
	}

	private void OnEndDrag(GameObject go, PointerEventData data)
	{
		_endPosX = data.position.x;
		// Example with the defaults: a drag from 300 to 450 that ends after 0.3 seconds moves 150,
		// which is more than 100, in under 0.5 seconds. Being positive, it calls LeftChange; a
		// leftward drag calls RightChange.
		if (Math.Abs (_endPosX - _startPosX) <= distance) {
			return;
		}
		if (Time.time - _startTime >= delayTime) {
			return;
		}
		if (_endPosX - _startPosX > 0) {
			LeftChange ();
		} else {
			RightChange ();
		}
	}
	public override void OnExit ()
	{
		base.OnExit ();
		// Stops the countdown tick so it does not keep running for a closed view.
		TickUtil.StopPerSecondTick (RefreshTimeItem);
		UIUtils.SetLucidSprite (_summonFocusImage);
		UIUtils.SetLucidSprite (_background);
	}

	private void EndSummonCallBack()
	{
		// The mask blocks clicks until the reload returns. The index is kept and the dots are not
		// rebuilt, so this relies on the list keeping its length.
		_clickMask.gameObject.SetActive (true);
		_viewModel.GetActorSummonRecords (() => {
			_vos = _viewModel.GetAllSummonFocusVos();
			_currentVo = _vos [_currentIndex];
			_summonFocusCount = _vos.Count;
			List<Money> costs = ConfigValue.GetSummonCost ();
			Money money = costs [0];
			UIUtils.SetSprite (this._currencyImage, money.currency.resource.icon1);
			this._costAmountText.text = money.amount.ToString ();

			RefreshCurrentSummonFocus ();
			_clickMask.gameObject.SetActive (false);
		});
	}

	private void CreatePoint(int pointCount)
	{
		// The template doubles as dot 0. A clone is made only for indices not yet present: going
		// from 2 to 4 entries adds keys 2 and 3.
		_pointDic [0] = _pointObj;
		for (int i = 1; i < pointCount; i++) {
			if (i >= _pointDic.Count) {
				GameObject obj = UnityEngine.GameObject.Instantiate (this._pointObj, this._pointLayout, false);
				_pointDic [i] = obj;
			}
		}
		// Dots past pointCount are hidden, not destroyed. Each visible dot's highlight child
		// (child 0) is switched off here, and RefreshPoint turns one back on.
		foreach(KeyValuePair<int, GameObject> item in _pointDic)
		{
			if (item.Key < pointCount) {
				item.Value.gameObject.SetActive (true);
				if (item.Value.transform.childCount != 0) {
					item.Value.transform.GetChild (0).gameObject.SetActive (false);
				}
			} else {
				item.Value.gameObject.SetActive(false);
			}
		}
	}

	private void RefreshPoint()
	{
		// On the first call there is no previous dot to clear. Later calls turn off the old
		// highlight first, so it is not left on beside the new one.
		if (_currentPoint == null) {
			_currentPoint = _pointDic [_currentIndex]; 
			_currentPoint.transform.GetChild (0).gameObject.SetActive (true);
		} else {
			if (_currentPoint.transform.GetChild (0).gameObject.activeSelf) {
				_currentPoint.transform.GetChild (0).gameObject.SetActive (false);
			}
			_currentPoint = _pointDic [_currentIndex]; 
			_currentPoint.transform.GetChild (0).gameObject.SetActive (true);
		}
	}

	private void RefreshCurrentSummonFocus()
	{
		this._titleText.text = _currentVo.titleName;
		if (_currentVo.isGoldTitle) {
			UIUtils.SetSprite (this._titleBG, "summon_title_bg_02");
			this._titleText.StyleName = "1_40_C014_4_C013";
		} else {
			UIUtils.SetSprite (this._titleBG, "summon_title_bg_01");
			this._titleText.StyleName = "1_40_C014_4_C005";
		}
		// An empty image name keeps whatever sprite was shown before.
		if (!string.IsNullOrEmpty (_currentVo.summonFocusImage)) {
			textureFactory.SpriteFactory.SetSprite (this._summonFocusImage, _currentVo.summonFocusImage);
		}
		// A first summon shows the free label in place of the summon label and the cost.
		this._summonText.gameObject.SetActive (!_currentVo.isFirstSummon);
		this._currencyBG.gameObject.SetActive (!_currentVo.isFirstSummon);
		this._freeText.gameObject.SetActive (_currentVo.isFirstSummon);
		RefreshTime ();
		Game.DDNAManager.SendGameFlow ("current_summon_focus", string.Empty, _currentVo.focusId.ToString(), string.Empty, string.Empty);

	}

	private void OnClickLeftButton(GameObject go)
	{
		LeftChange ();
	}

	private void OnClickRightButton(GameObject go)
	{
		RightChange ();
	}

	/// <summary>
	/// Moves to the next entry and wraps from the last to the first: with 3 entries, index 2
	/// becomes 0. The index, _currentVo and the dot change at once, but the text and image change
	/// only at MoveAnimation's midpoint.
	/// </summary>
	private void RightChange()
	{
		if (_isScrolling) {
			return;
		}
		_isScrolling = true;
		Utils.SetTimeout (()=>{
			_isScrolling = false;
		},0.4f);
		if (_currentIndex == _summonFocusCount - 1) {
			_currentIndex = 0;
		} else {
			_currentIndex ++;
		}
		_currentVo = _vos [_currentIndex];
		RefreshPoint ();
		MoveAnimation (-1, () => {RefreshCurrentSummonFocus();});
	}

	/// <summary>
	/// Mirror of RightChange: index 0 wraps to _summonFocusCount - 1, and the image slides to the
	/// right.
	/// </summary>
	private void LeftChange()
	{
		if (_isScrolling) {
			return;
		}
		_isScrolling = true;
		Utils.SetTimeout (()=>{
			_isScrolling = false;
		},0.4f);
		if (_currentIndex == 0) {
			_currentIndex =  _summonFocusCount - 1;
		} else {
			_currentIndex --;
		}
		_currentVo = _vos [_currentIndex];
		RefreshPoint ();
		MoveAnimation (1,  () => {RefreshCurrentSummonFocus();});
	}

	private void MoveAnimation(int direction, Action callBack)
	{
		RectTransform focusImageRect = this._summonFocusImage.GetComponent<RectTransform> ();
		RectTransform titleRect = this._titleBG.GetComponent<RectTransform> ();
		// The travel distance is the screen width plus 100, so the image fully leaves the screen;
		// a 1080-wide screen gives 1180.
		float moveDistance = Screen.width + 100;
		Sequence seq = DOTween.Sequence ();
		float duration = 0.2f;
		// First half: the image slides to direction * moveDistance in 0.2 seconds. When that
		// completes, the content is refreshed and the image jumps to the opposite side; with -1 it
		// slides to -1180 and reappears at +1180.
		seq.Insert (0, focusImageRect.DOAnchorPosX (direction * moveDistance, duration).OnComplete (()=> {
			callBack();
			focusImageRect.gameObject.SetActive(false);
			focusImageRect.anchoredPosition = new Vector2 (-direction * moveDistance, focusImageRect.anchoredPosition.y);
			focusImageRect.gameObject.SetActive(true);

		}));
		// Second half starts at 0.2 seconds and slides the image back to 0. The whole move takes
		// 0.4 seconds, the same as the scroll lock.
		seq.Insert (duration, focusImageRect.DOAnchorPosX (0, duration));
	}

	private void OnClickSummonButton(GameObject go)
	{
		// A first summon skips the balance check.
		if (_currentVo.isFirstSummon) {
			Game.ViewManager.ShowView<SummonConfirmView> (_currentVo);
		} else {
			List<Money> costs = ConfigValue.GetSummonCost ();
			Money money = costs [0];
			UIUtils.SetSprite (this._currencyImage, money.currency.resource.icon1);
			// Compares the actor's balance in the first cost's currency with that cost's amount. A
			// short balance opens an alert whose blue button leads to the shop.
			long amount = GameData.actor.GetMoney(money.currency.id);
			if (amount < money.amount) {
				var ui = Game.ViewManager.ShowView<AlertView> ();
				ui.SetContent(Game.LOC_TEXT_N("TIPS_STAMINA_VIEW_06",money.currency.name))
					.SetRedLabel(Game.LOC_TEXT("BTN_02"))
					.SetBlueLabel(Game.LOC_TEXT_N("BTN_55"))
					.SetBlueBtnHandler(()=>{Game.ViewManager.OpenShopView();});
			} else {
				Game.ViewManager.ShowView<SummonConfirmView> (_currentVo);
			}
		}
	}

	private void OnClickInfoButton(GameObject go)
	{
		// Rates are fetched for the current focus id, and the detail view opens only in the
		// callback, receiving the rates and the entry as an object array.
		_viewModel.GetSummonFocusRates (_currentVo.focusId, (List<SummonRate> summonRates) => {
			Game.ViewManager.ShowView<SummonDetailView>(new object[]{ summonRates, this._currentVo});
		});
	}

	private void OnClickHelpButton(GameObject go)
	{
		Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, System.Action>(GameConstant.HELP_SUMMON, null));
	}

	private void RefreshTime()
	{
		// Stopping first keeps only one tick registered. The direct call fills the text at once
		// rather than after the first second.
		TickUtil.StopPerSecondTick (RefreshTimeItem);
		RefreshTimeItem ();
		TickUtil.TickPerSecond (RefreshTimeItem);
	}
	private void RefreshTimeItem()
	{
		long leftTime = 0;
		long thresholdTime = 0;
		thresholdTime = _currentVo.endTime;
		// Remaining time is the entry's end time minus server time, both in milliseconds.
		leftTime = thresholdTime - TimeUtil.ServerMilliseconds;
		// Once the entry has expired, the text shows zero and records are reloaded. The callback
		// resets to the first entry and rebuilds the dots, since the list length can change.
		if (leftTime <= 0) {
			leftTime = 0;
			_viewModel.GetActorSummonRecords (()=>{
				_vos = _viewModel.GetAllSummonFocusVos();
				_summonFocusCount = _vos.Count;
				_currentIndex = 0;
				_currentVo = _vos[_currentIndex];
				CreatePoint(_vos.Count);
				RefreshPoint();
				RefreshCurrentSummonFocus();
			});
		}
		var time = TimeUtil.FormatCountdown (leftTime);
		this._endTimeText.text = Game.LOC_TEXT ("MAIN_SUMMON_VIEW_01", time);
	}
}
