/*
 * A paged tip carousel inside a horizontal ScrollRect. _sn is the 1-based current page, and the
 * dots under _pointBox highlight page _sn. The left, right and next buttons change _sn and animate
 * the scroll with DOTween, while the _scrolling flag blocks further page changes until a tween
 * finishes. Opening the view resets it to page 1 with the next button shown, and the next button
 * swaps itself for the OK button, which closes the view.
 */
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class GuideTipsView : BaseView
{
	public const string UI_RES_NAME = "GuideTipsPanel";

	private GameObject _pointBox;
	private ScrollRect _scrollRect;
	private UIButton _leftBtn;
	private UIButton _rightBtn;
	private UIButton _okBtn;
	private UIButton _nextButton;
	private Text _tipText1;
	private Text _tipText2;
	private Text _okBtnLabel;

	private bool _scrolling;
	private int _sn = 1;
	/// <summary>
	/// Indexed by child position under the scroll content, so the content must have no more
	/// children than this array has names.
	/// </summary>
	private string[] _tipImgs = { "guide_tip01", "guide_tip02" };

	public GuideTipsView() : base()
	{
	}

	public override void Init()
	{
		base.Init();
		InitComponent();
		InitStaticalLabel();
	}

	private void InitComponent()
	{
		_scrollRect 			= uiComponents.scrollRects[0];
		_pointBox 				= uiComponents.objs[0];
		_leftBtn 				= uiComponents.buttons[0] as UIButton;
		_rightBtn 				= uiComponents.buttons[1] as UIButton;
		_okBtn 					= uiComponents.buttons[2] as UIButton;
		_nextButton				= uiComponents.buttons[3] as UIButton;
		_tipText1				= uiComponents.texts[0];
		_tipText2				= uiComponents.texts[1];
		_okBtnLabel				= uiComponents.texts[2];
	}

	private void InitStaticalLabel()
	{
		_tipText1.text 			= Game.LOC_TEXT("GUIDE_TEXT_01");
		_tipText2.text 			= Game.LOC_TEXT("GUIDE_TEXT_02");
		_okBtnLabel.text 		= Game.LOC_TEXT("BTN_01");
		_nextButton.buttonText.text = Game.LOC_TEXT("BTN_80");
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// Jumps straight to the first page without a tween, matching _sn being reset to 1 below.
		_scrollRect.horizontalNormalizedPosition = 0f;
		_nextButton.gameObject.SetActive(true);
		_okBtn.gameObject.SetActive(false);
		SetTipImages();
		_sn = 1;
		MoveTipBox();
	}

	private void SetTipImages()
	{
		var i = 0;
		foreach (var child in _scrollRect.content.transform.GetChildren())
		{
			Image tipImg = child.GetComponentInChildren<Image>();
			textureFactory.SpriteFactory.SetSprite(tipImg, _tipImgs[i]);
			i++;
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_leftBtn).onClick = OnLeftBtnBeClick;
		UIEventTrigger.Get(_rightBtn).onClick = OnRightBtnBeClick;
		UIEventTrigger.Get(_okBtn).onClick = OnOkBeClick;
		UIEventTrigger.Get(_nextButton).onClick = OnClickNext;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_leftBtn).onClick = null;
		UIEventTrigger.Get(_rightBtn).onClick = null;
		UIEventTrigger.Get(_okBtn).onClick = null;
	}

	public override void OnExit()
	{
		base.OnExit();
		foreach (var child in _scrollRect.content.transform.GetChildren())
		{
			Image tipImg = child.GetComponentInChildren<Image>();
			UIUtils.SetLucidSprite(tipImg);
		}
	}

	private void OnLeftBtnBeClick(GameObject go = null)
	{
		if (_scrolling)
			return;

		// Page 1 is the first page, so a left click there does nothing; paging does not wrap
		// around.
		if (_sn - 1 <= 0)
		{
			return;
		}

		_sn--;
		MoveContentRect(true);
	}

	private void OnRightBtnBeClick(GameObject go = null)
	{
		if (_scrolling)
			return;

		// Paging stops at the last page, whose number equals the content's child count.
		if (_sn + 1 > _scrollRect.content.childCount)
		{
			return;
		}

		_sn++;
		MoveContentRect(true);
	}

	private void MoveContentRect(bool animate = true)
	{
		_scrolling = true;
		// Captures the page this tween is heading to, so the completion callback can tell whether
		// _sn moved meanwhile.
		var sn = _sn;
		// Maps the page to a scroll position: with two children, page 1 gives 0/1 = 0 and page 2
		// gives 1/1 = 1.
		float normalizedPosiiton = (float) (_sn - 1)/(_scrollRect.content.childCount - 1);
		MoveTipBox();
		_scrollRect.DOHorizontalNormalizedPos(normalizedPosiiton, animate ? 0.5f : 0f)
			.OnComplete(() =>
			{
				// If _sn changed while the tween ran, a new tween starts toward the current page.
				if (sn != _sn)
				{
					MoveContentRect(true);
				}
				else
				{
					Utils.SetTimeout(() => _scrolling = false, 0.5f); //滑动事件完成后，过0.5秒才可以再次滑动
				}
			});
	}

	private void OnOkBeClick(GameObject go = null)
	{
		Game.ViewManager.CloseView<GuideTipsView>();
	}

	private void MoveTipBox()
	{
		// Each dot's first child is its highlight, and only the dot at index _sn - 1 keeps it
		// active.
		int count = _pointBox.transform.childCount;
		for (int i = 0; i < count; i++)
		{
			var child = _pointBox.transform.GetChild(i);
			var childImg = child.GetChild(0);
			childImg.gameObject.SetActive(i == _sn - 1);
		}
	}

	private void OnClickNext(GameObject go)
	{
		if (_scrolling)
			return;

		if (_sn + 1 > _scrollRect.content.childCount)
		{
			return;
		}

		_sn++;
		MoveContentRect(true);
		// Reached only after a page change, so the OK button appears once the user has advanced.
		_nextButton.gameObject.SetActive(false);
		_okBtn.gameObject.SetActive(true);
	}
}
