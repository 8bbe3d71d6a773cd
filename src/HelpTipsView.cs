/*
 * A paged help dialog: the data tuple gives a help type and a callback, and the tips for that type
 * are loaded. Left and right buttons cycle through the tips with wraparound, while a row of dots
 * marks the current page. Each page change slides the background off screen, swaps the content at
 * the midpoint and slides it back in. A tip with a resource code shows an image and caption; one
 * without shows only text, whose width is capped after a layout pass. Close runs the callback and
 * then clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class HelpTipsView : Dialog
{
	public const string UI_RES_NAME = "HelpTipsPanel";

	private Image 					_tipImage;
	private UIText 					_tipImageText;
	private UIText 					_tipText;
	private LayoutElement 			_tipLayout;
	private UIButton				_OKButton;
	private UIButton				_leftButton;
	private UIButton				_rightButton;
	private GameObject				_pointLayout;
	private GameObject				_pointObj;
	private GameObject 				_bg;

	private string					_helpType;
	private List<HelpTip> 			_helpTips;
	private System.Action			_callback;
	private int 					_currentIndex;
	private bool					_isScrolling;


	/// <summary>
	/// Page dots by index. Entry 0 is the template object from the prefab, and later entries are
	/// clones kept across openings.
	/// </summary>
	private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();


	public HelpTipsView() : base()
	{
	}

	public override void Init()
	{
		base.Init();
		InitComponent();
	}

	private void InitComponent()
	{
		_tipImage 				= uiComponents.images[0];
		_tipImageText 			= uiComponents.texts[0] as UIText;
		_tipText 				= uiComponents.texts[1] as UIText;
		// The outline sample settings for the tip text are set once here.
		CircleOutline circle 	= _tipText.GetComponent<CircleOutline>();
		circle.circleCount 		= 3;
		circle.firstSample 		= 2;
		circle.sampleIncrement 	= 2;
		_tipLayout				= _tipText.GetComponent<LayoutElement>();
		_leftButton 			= uiComponents.buttons[0] as UIButton;
		_rightButton 			= uiComponents.buttons[1] as UIButton;
		_OKButton 				= uiComponents.buttons[2] as UIButton;
		_OKButton.buttonText.text = Game.LOC_TEXT("BTN_01");
        _pointLayout            = uiComponents.objs[0];
		_pointObj               = uiComponents.objs[1];
		_bg						= uiComponents.objs[3];
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// This cast throws if data is not a Tuple<string, Action>, so callers must pass one.
		var tuple = (Tuple<string, System.Action>) data;
		_helpType = tuple.First;
		_callback = tuple.Second;
		_helpTips = DataHelper.GetHelpTipByType(_helpType);
		_currentIndex = 0;
		CreatePoint();
		RefreshPoint(_currentIndex);
		RefreshView();
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_OKButton).onClick = OnClickOK;
		UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
		UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_OKButton).onClick = null;
		UIEventTrigger.Get(_leftButton).onClick = null;
		UIEventTrigger.Get(_rightButton).onClick = null;
	}

	private void OnClickOK(GameObject go)
	{
		Close();
	}

	public override void Close(string type = null)
	{
		Game.ViewManager.CloseView(this);
		// Cleared after the invoke, so a later Close does not run the callback again.
		Utils.SafeInvoke(_callback);
		_callback = null;
	}

	private void OnClickLeftButton(GameObject go)
	{
		if(_isScrolling)
			return;
		_isScrolling = true;
		// The left lock lasts 0.2 seconds, while the right button uses 0.4 seconds.
		Utils.SetTimeout(() =>
		{
			_isScrolling = false;
		}, 0.2f);
		// Wraps around: from index 0 with three tips, it moves to index 2.
		if (_currentIndex <= 0)
		{
			_currentIndex = _helpTips.Count - 1;
		}
		else
		{
			_currentIndex--;
		}
		RefreshPoint(_currentIndex);
		MoveAnimation(1, () =>
		{
			RefreshView();
		});
	}

	private void OnClickRightButton(GameObject go)
	{
		if(_isScrolling)
			return;
		_isScrolling = true;
		Utils.SetTimeout(() =>
		{
			_isScrolling = false;
		}, 0.4f);
		if (_currentIndex >= _helpTips.Count - 1)
		{
			_currentIndex = 0;
		}
		else
		{
			_currentIndex++;
		}
		RefreshPoint(_currentIndex);
		MoveAnimation(-1, () =>
		{
			RefreshView();
		});
	}

	private void MoveAnimation(int direction, System.Action callBack)
	{
		RectTransform bgRect = _bg.GetComponent<RectTransform>();
		float moveDistance = Screen.width + 100;
		var sq = DG.Tweening.DOTween.Sequence();
		float time = 0.2f;
		// The first tween slides out toward direction times the distance over 0.2 seconds; on
		// completion the content is refreshed and the panel jumps to the opposite side. Example:
		// the right button passes -1, so the panel leaves to -(width + 100) and re-enters from
		// +(width + 100).
		sq.Insert(0, bgRect.DOAnchorPosX(direction * moveDistance, time).OnComplete(() =>
		{
			callBack.Invoke();
			bgRect.gameObject.SetActive(false);
			bgRect.anchoredPosition = new Vector2(-direction * moveDistance, bgRect.anchoredPosition.y);
			bgRect.gameObject.SetActive(true);
		}));
		// The second tween starts at 0.2 seconds, after the first one, and slides the panel back
		// to x = 0.
		sq.Insert(time, bgRect.DOAnchorPosX(0, time));
	}

	private void CreatePoint()
	{
		_pointDic[0] = _pointObj;
		// With no tips, only the template dot exists, and it is hidden.
		if (_helpTips.Count == 0)
		{
			_pointDic[0].gameObject.SetActive(false);
			return;
		}
		for (int i = 1; i < _helpTips.Count; i++)
		{
			// Only clones dots missing from earlier openings, so the dictionary grows but never
			// shrinks.
			if (i >= _pointDic.Count)
			{
				var obj = Instantiate(_pointObj, _pointLayout.transform, false);
				_pointDic.Add(i, obj);
			}
		}
		// Every dot that has a child is hidden along with its highlight first, so dots left from a
		// longer tip list do not stay visible.
		foreach (var point in _pointDic)
		{
			if (point.Value.transform.childCount != 0)
			{
				point.Value.gameObject.SetActive(false);
				point.Value.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < _helpTips.Count; i++)
		{
			GameObject go;
			// A single tip shows no dots at all.
			if (_pointDic.TryGetValue(i, out go) && _helpTips.Count > 1)
			{
				go.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Turns on the highlight child only for the dot whose key matches index.
	/// </summary>
	private void RefreshPoint(int index)
	{
		foreach (var point in _pointDic)
		{
			if (point.Key == index)
			{
				point.Value.transform.GetChild(0).gameObject.SetActive(true);
			}
			else
			{
				point.Value.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}

	private void RefreshView()
	{
		if (_helpTips.Count <= 1)
		{
			_leftButton.gameObject.SetActive(false);
			_rightButton.gameObject.SetActive(false);
		}
		else
		{
			_leftButton.gameObject.SetActive(true);
			_rightButton.gameObject.SetActive(true);
		}
		// An empty tip list stops here, before indexing.
		if (_helpTips.Count == 0)
			return;
		HelpTip tip = _helpTips[_currentIndex];
		if (string.IsNullOrEmpty(tip.resourceCode))
		{
			_tipImage.gameObject.SetActive(false);
			// Started by name, so it runs as a Unity coroutine on this component.
			StartCoroutine("SetTipText", tip.description);
		}
		else
		{
			_tipImage.gameObject.SetActive(false);
			_tipText.gameObject.SetActive(false);
			// Both text elements stay hidden here; the image turns on only in the callback after
			// its sprite is set, and the caption goes into _tipImageText.
			UIUtils.SetOnceSprite(_tipImage, tip.resource.icon1, () =>
			{
				_tipImage.gameObject.SetActive(true);
			});
			// Turns the literal backslash-n sequence in the data into real line breaks.
			_tipImageText.text = tip.description.Replace("\\n", "\n");
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		UIUtils.SetLucidSprite(this._tipImage);
	}

	private IEnumerator SetTipText(string des)
	{
		this._tipText.gameObject.SetActive(false);
		this._tipText.text = des.Replace("\\n", "\n");
		// Waits one fixed update so the layout has computed preferredWidth for the new text before
		// it is measured.
		yield return new WaitForFixedUpdate();
		Log.Debug("tipText width ", this._tipText.preferredWidth);
		// Text wider than 850 is wrapped at 850 through the LayoutElement; narrower text keeps its
		// natural width.
		if (this._tipText.preferredWidth > 850)
		{
			this._tipLayout.enabled			= true;
			this._tipLayout.preferredWidth	= 850;
		}
		else
		{
			this._tipLayout.enabled	= false;
		}
		this._tipText.gameObject.SetActive(true);
	}
}
