/*
 * Base for tooltip views on the front container's canvas, placed next to the trigger named in the
 * TipsData passed as data. SetPosition puts the tip beside, above or below the trigger by
 * direction, then pushes it back inside the canvas. SetPositionOnTargetBottom is a coroutine that
 * waits for the end of the frame before measuring, then places the tip under the trigger. Both can
 * add a highlight Image sized to the trigger. _rectTransform is not assigned in this class, and
 * GetSize returns zero here, so subclasses supply both.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
public class TipsView : BaseView
{
	protected Canvas _canvas;
	protected RectTransform _rectTransform;

	protected Image _ClickObjBG;
	/// <summary>
	/// Padding added to the trigger's width and height when sizing the highlight.
	/// </summary>
	protected float _clickObjBG_offset = 15;

    protected TipsManager.TipsData _tipsData;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
		// With both actions cleared, the tip appears and disappears with no tween.
		viewParams.enterAction = viewParams.exitAction = null;
		_canvas = Game.ViewManager.FrontContainer.GetComponent<Canvas>();
    }

	public override void OnExit ()
	{
		base.OnExit ();
		// The highlight is only hidden, so SetClickObjBG can reuse it next time.
		if (_ClickObjBG != null) {
			_ClickObjBG.gameObject.SetActive (false);
		}
	}

	public virtual Vector2 GetSize(){
		return Vector2.zero;
	}

    protected void SetPosition()
    {
        // data must hold a TipsData whose trigger has a RectTransform; anything else leaves
        // _tipsData null and the next lines throw.
        _tipsData = data as TipsManager.TipsData;

        //init position is out of screen
        _rectTransform.anchoredPosition = new Vector2(-10000, -10000);

        Vector2 targetPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera, _tipsData.trigger.transform.position);
		// The bounds checks below treat the canvas as spanning -size/2 to size/2 around its local
		// origin. If conversion fails, the tip stays parked off-screen.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (_canvas.transform as RectTransform, targetPosition, _canvas.worldCamera, out targetPosition)) {
			int offset = 2;
			Vector2 tipsPosition = targetPosition;
			Vector2 canvasSize = (_canvas.transform as RectTransform).sizeDelta;
			Vector2 targetSize = (_tipsData.trigger.transform as RectTransform).sizeDelta;

			Vector2 tipsSize = GetSize ();

			// A direction other than the two below keeps pivot zero at the trigger's centre.
			Vector2 tipsPivot = Vector2.zero;
			if (_tipsData.direction == TipsDirection.HORIZONTAL) {
				// The top edge lines up with the trigger's top. A trigger in the left half gets
				// the tip on its right with a top-left pivot; otherwise the tip goes on its left
				// with a top-right pivot.
				bool isTriggerItemAtLeftSide = targetPosition.x < 0;
				tipsPosition.y = targetPosition.y + targetSize.y / 2;
				if (isTriggerItemAtLeftSide) {
					tipsPosition.x = targetPosition.x + targetSize.x / 2 + offset;
					tipsPivot = new Vector2 (0, 1);
				} else {
					tipsPosition.x = targetPosition.x - targetSize.x / 2 - offset;
					tipsPivot = Vector2.one;
				}
			} else if (_tipsData.direction == TipsDirection.VERTICAL) {
				tipsPosition.x = targetPosition.x;
				tipsPosition.y = targetPosition.y + targetSize.y / 2 + offset;
				// For example, with a canvas 1080 high (top at 540), a trigger at y 400 that is
				// 100 tall and a tip 120 tall: 452 + 120 = 572 > 540, so the tip flips below to y
				// 348.
				if (tipsPosition.y + tipsSize.y> canvasSize.y / 2) {
					//當怪物頭上或天花板空間不夠提示顯示在採集物下方
					tipsPosition.y = targetPosition.y - targetSize.y / 2 - offset;
					tipsPivot = new Vector2 (0.5f, 1);
				} else {
					tipsPivot = new Vector2 (0.5f, 0);
				}
			}


			// This is the tip's bottom-left corner for the chosen pivot: pivot (0.5,0), size
			// (200,120) and position (100,452) give (0,452).
			Vector2 tipsPoint = new Vector2 (tipsPosition.x - tipsPivot.x * tipsSize.x, tipsPosition.y - tipsPivot.y * tipsSize.y);

			// An overflowing edge is shifted back by the overflow plus a 10 unit margin. On a
			// 1920-wide canvas, a left edge at -1000 moves right by 40 + 10 = 50.
			if (tipsPoint.x - (-canvasSize.x / 2) < 0) {
				tipsPosition.x = tipsPosition.x - (tipsPoint.x - (-canvasSize.x / 2));
				tipsPosition.x = tipsPosition.x + 10;
			} else if(tipsPoint.x + tipsSize.x - canvasSize.x / 2 > 0) {
				tipsPosition.x = tipsPosition.x - (tipsPoint.x + tipsSize.x - canvasSize.x / 2);
				tipsPosition.x = tipsPosition.x - 10;
			}

			if (tipsPoint.y - (-canvasSize.y / 2) < 0) {
				tipsPosition.y = tipsPosition.y - (tipsPoint.y - (-canvasSize.y / 2));
				tipsPosition.y = tipsPosition.y + 10;
			} else if(tipsPoint.y + tipsSize.y - canvasSize.y / 2 > 0) {
				tipsPosition.y = tipsPosition.y - (tipsPoint.y + tipsSize.y - canvasSize.y / 2);
				tipsPosition.y = tipsPosition.y - 10;
			}

			// The pivot is set first so anchoredPosition refers to the chosen pivot.
			_rectTransform.pivot = tipsPivot;
			_rectTransform.anchoredPosition = tipsPosition;

		}
        // Runs even when the conversion failed and the tip stays off-screen.
        SetClickObjBG();

    }

	protected IEnumerator SetPositionOnTargetBottom()
	{		
        _tipsData = data as TipsManager.TipsData;

		//init position is out of screen
		_rectTransform.anchoredPosition = new Vector2(-10000, -10000);

		Vector2 targetPosition = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera, _tipsData.trigger.transform.position);
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (_canvas.transform as RectTransform, targetPosition, _canvas.worldCamera, out targetPosition)) {
			int offset = 2;
			Vector2 tipsPosition = targetPosition;
			Vector2 canvasSize = (_canvas.transform as RectTransform).sizeDelta;
			Vector2 targetSize = (_tipsData.trigger.transform as RectTransform).sizeDelta;

			// Waiting until the end of the frame lets layout settle before GetSize is read; the
			// trigger's position was already taken before the wait.
			yield return new WaitForEndOfFrame();

			Vector2 tipsSize = GetSize ();


			// With centred pivots, shifting by half the size difference lines the tip's left edge
			// up with the trigger's left edge, less offset.
			tipsPosition.x = targetPosition.x - (targetSize.x/2 - tipsSize.x/2) - offset;
			tipsPosition.y = targetPosition.y - targetSize.y / 2;
			_rectTransform.localPosition = tipsPosition;


			Vector2 anchorPos = new Vector2 ();
			// leftdistance is how far the tip's right edge sits past the canvas's right edge. With
			// a right edge at 960, x 900 and width 200 it is 40, so x becomes 850 and the right
			// edge rests 10 inside.
			float leftdistance = _rectTransform.anchoredPosition.x + tipsSize.x/2 - canvasSize.x/2;
			if(leftdistance > -10){
				anchorPos.x = _rectTransform.anchoredPosition.x - leftdistance - 10;
			}else{
				anchorPos.x = _rectTransform.anchoredPosition.x;
			}

			float bottomDistance = _rectTransform.anchoredPosition.y - tipsSize.y  + canvasSize.y / 2;
			// If the bottom falls more than 10 below the canvas, the tip moves up by its height
			// plus the trigger's height.
			if(bottomDistance + 10 < 0){
				anchorPos.y = _rectTransform.anchoredPosition.y + tipsSize.y + targetSize.y;
			}else{
				anchorPos.y = _rectTransform.anchoredPosition.y;
			}
			_rectTransform.anchoredPosition = anchorPos;


			// Unlike SetPosition, the highlight is set up only when the conversion succeeds.
			SetClickObjBG();

		}

	}

	protected void SetClickObjBG()
	{
		if (_tipsData.isShowClickObjBG) {
			if (_ClickObjBG == null) {
				GameObject clickbg = new GameObject ("ClickBG");
				clickbg.transform.SetParent (this.transform, false);
				_ClickObjBG = clickbg.AddComponent<Image> ();
				_ClickObjBG.raycastTarget = false;
				_ClickObjBG.type = Image.Type.Sliced;
				// The highlight is made hidden and shown only once its sprite has loaded in the
				// callback below.
				_ClickObjBG.gameObject.SetActive (false);
			}

			SetClickObjBGPosition ();

			if (!string.IsNullOrEmpty (_tipsData.clickBGName)) {
				// Only this sprite name uses Simple; other names use Sliced, and an empty name
				// keeps the current type.
				if (_tipsData.clickBGName == "bg_click_tip_circle") {
					_ClickObjBG.type = Image.Type.Simple;
				} else {
					_ClickObjBG.type = Image.Type.Sliced;
				}
			}
			UIUtils.SetOnceSprite (_ClickObjBG, _tipsData.clickBGName, () => _ClickObjBG.gameObject.SetActive (true));
		}
	}

	private void SetClickObjBGPosition(){
		// The highlight is briefly parented to the trigger to take the trigger's origin as a world
		// position. It is then sized to the trigger plus _clickObjBG_offset and moved back under
		// the tip at that same world position.
		_ClickObjBG.gameObject.SetActive (false);
		_ClickObjBG.transform.SetParent (_tipsData.trigger.transform, false);
		_ClickObjBG.transform.localPosition = Vector2.zero;

		Vector3 pos = _ClickObjBG.transform.position;
		RectTransform clickObjBGrectTransform = _ClickObjBG.GetComponent<RectTransform>();
		RectTransform itemRectTransform = _tipsData.trigger.GetComponent<RectTransform> ();
		clickObjBGrectTransform.SetWidth (itemRectTransform.GetWidth () + _clickObjBG_offset);
		clickObjBGrectTransform.SetHeight (itemRectTransform.GetHeight () + _clickObjBG_offset);

		_ClickObjBG.transform.SetParent (this.transform, false);
		// Made the last sibling, so it draws above the tip's other children.
		_ClickObjBG.transform.SetAsLastSibling ();
		_ClickObjBG.transform.position = pos;
	}
}
