/*
 * A table view row of up to five hero heads, with an undo button that only row 0 can show.
 * InitComponent creates the five items. UpdateHeroHeadItemCell binds a row's data and hides unused
 * items. SetAnimationStartPos moves the visible items 400 units and makes them transparent.
 * PlayHeroHeadItemCellAnimation then slides them back with a stagger. The horizontal layout is
 * switched off between those two calls so it does not overwrite the manual positions, and the last
 * step of the sequence switches it back on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroHeadItemCell : TableViewCell
{
	/// <summary>
	/// Methods index cellItems by positions in this list, so it must hold at most five entries.
	/// </summary>
	public List<HeroHeadVO> cellDatas;
	public List<HeroHeadItem> cellItems;
	public UIComponents uiComponents;
	public UIButton undoButton;
	private HorizontalLayoutGroup _horizontalLayout;
	/// <summary>
	/// Assumes objs 0 to 4 are the head slots and buttons[0] is the undo button; call this before
	/// any other method.
	/// </summary>
	public void InitComponent()
	{
		this.uiComponents = base.GetComponent<UIComponents>();
		this.cellItems = new List<HeroHeadItem>(5);
		for (int i = 0; i < 5; i++)
		{
			HeroHeadItem heroHeadItem = this.uiComponents.objs[i].AddComponent<HeroHeadItem>();
			heroHeadItem.Initialize();
			this.cellItems.Add(heroHeadItem);
		}
		this.undoButton = (this.uiComponents.buttons[0] as UIButton);
		this.undoButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_10", new object[0]);
	}
	/// <summary>
	/// Slots past the data count lose their VO and are hidden. Each shown item is expected to carry
	/// a UIButton, whose touch scale is set on every update.
	/// </summary>
	public void UpdateHeroHeadItemCell(List<HeroHeadVO> cellDatas, int row, bool isShowUndoButton)
	{
		this.cellDatas = cellDatas;
		bool flag;
		if (row == 0 && isShowUndoButton)
		{
			this.undoButton.gameObject.SetActive(true);
		}
		else
		{
			this.undoButton.gameObject.SetActive(false);
		}
		for (int i = 0; i < this.cellItems.Count; i++)
		{
			flag = (i < cellDatas.Count);
			if (flag)
			{
				HeroHeadVO heroHeadVO = cellDatas[i];
				this.cellItems[i].UpdateHeroHead(heroHeadVO, 1, 0);
				this.cellItems[i].GetComponent<UIButton>().touchedScale = 1.03f;
				this.cellItems[i].gameObject.SetActive(true);
			}
			else
			{
				this.cellItems[i].heroHeadVO = null;
				this.cellItems[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Only the first cellDatas.Count items are updated; the hidden ones keep their old indicator.
	/// </summary>
	public void SetShowTypeBySortType(string sortType)
	{
		for (int i = 0; i < this.cellDatas.Count; i++)
		{
			this.cellItems[i].SetShowTypeBySortType(sortType);
		}
	}
	/// <summary>
	/// Direction 1 moves the visible items 400 units right and -1 moves them 400 left, so the play
	/// step can slide them back. If the undo button is showing, it is also moved and faded out at
	/// once (duration 0).
	/// </summary>
	public void SetAnimationStartPos(int direction)
	{
		this._horizontalLayout = this.uiComponents.GetComponent<HorizontalLayoutGroup>();
		this._horizontalLayout.enabled = false;
		float num = 400f * direction;
		Sequence sequence = DOTween.Sequence();
		if (!this.undoButton.gameObject.activeSelf)
		{
			for (int i = 0; i < this.cellItems.Count; i++)
			{
				bool activeSelf = this.cellItems[i].gameObject.activeSelf;
				if (activeSelf)
				{
					RectTransform component = this.cellItems[i].GetComponent<RectTransform>();
					component.anchoredPosition = new Vector2(component.anchoredPosition.x + num, component.anchoredPosition.y);
					this.cellItems[i].canvasGroup.alpha = 0f;
				}
			}
		}
		else
		{
			RectTransform component2 = this.undoButton.GetComponent<RectTransform>();
			component2.anchoredPosition = new Vector2(component2.anchoredPosition.x + num, component2.anchoredPosition.y);
			this.SetUndoButtonAlpha(0f, 0f);
			for (int j = 0; j < this.cellItems.Count; j++)
			{
				bool activeSelf2 = this.cellItems[j].gameObject.activeSelf;
				if (activeSelf2)
				{
					RectTransform component3 = this.cellItems[j].GetComponent<RectTransform>();
					component3.anchoredPosition = new Vector2(component3.anchoredPosition.x + num, component3.anchoredPosition.y);
					this.cellItems[j].canvasGroup.alpha = 0f;
				}
			}
		}
	}
	/// <summary>
	/// Each item tweens back by 400 times direction over 0.15 s, and start times are staggered by
	/// 0.02 s. Direction 1 runs left to right; any other direction starts from the last data item.
	/// For example, three items with direction -1 start at 0, 0.02 and 0.04 s for items 2, 1 and 0.
	/// </summary>
	public void PlayHeroHeadItemCellAnimation(int direction)
	{
		float moveX = 400f * direction;
		float offsetTweenTime = 0.02f;
		float moveTime = 0.15f;
		Sequence sequence = DOTween.Sequence();
		if (!this.undoButton.gameObject.activeSelf)
		{
			for (int i = 0; i < this.cellItems.Count; i++)
			{
				if (direction == 1)
				{
					if (i < this.cellDatas.Count)
					{
						RectTransform component = this.cellItems[i].GetComponent<RectTransform>();
						sequence.Insert(offsetTweenTime * i, component.DOAnchorPosX(component.anchoredPosition.x - moveX, moveTime, false));
						sequence.Insert(offsetTweenTime * i, this.cellItems[i].canvasGroup.DOFade(1f, moveTime));
					}
				}
				else
				{
					if (i < this.cellDatas.Count)
					{
						RectTransform component2 = this.cellItems[this.cellDatas.Count - i - 1].GetComponent<RectTransform>();
						sequence.Insert(offsetTweenTime * i, component2.DOAnchorPosX(component2.anchoredPosition.x - moveX, moveTime, false));
						sequence.Insert(offsetTweenTime * i, this.cellItems[this.cellDatas.Count - i - 1].canvasGroup.DOFade(1f, moveTime));
					}
				}
			}
		}
		else
		{
			RectTransform btnRect = this.undoButton.GetComponent<RectTransform>();
			// With the undo button showing, its tween comes first when direction is 1, and the
			// items shift one step later. Otherwise it comes after the items, at count times 0.02
			// s.
			if (direction == 1)
			{
				// The button tween is created inside the callback, so its start position is read
				// when the callback fires and the tween is not part of the sequence.
				sequence.InsertCallback(0f, delegate()
				{
					btnRect.DOAnchorPosX(btnRect.anchoredPosition.x - moveX, moveTime, false);
					this.SetUndoButtonAlpha(1f, moveTime);
				});
				for (int j = 0; j < this.cellItems.Count; j++)
				{
					if (j < this.cellDatas.Count)
					{
						RectTransform component3 = this.cellItems[j].GetComponent<RectTransform>();
						sequence.Insert(offsetTweenTime * (j + 1), component3.DOAnchorPosX(component3.anchoredPosition.x - moveX, moveTime, false));
						sequence.Insert(offsetTweenTime * (j + 1), this.cellItems[j].canvasGroup.DOFade(1f, moveTime));
					}
				}
			}
			else
			{
				for (int k = 0; k < this.cellItems.Count; k++)
				{
					if (k < this.cellDatas.Count)
					{
						RectTransform component4 = this.cellItems[this.cellDatas.Count - k - 1].GetComponent<RectTransform>();
						sequence.Insert(offsetTweenTime * (k + 1), component4.DOAnchorPosX(component4.anchoredPosition.x - moveX, moveTime, false));
						sequence.Insert(offsetTweenTime * (k + 1), this.cellItems[this.cellDatas.Count - k - 1].canvasGroup.DOFade(1f, moveTime));
					}
				}
				sequence.InsertCallback(this.cellDatas.Count * offsetTweenTime, delegate()
				{
					btnRect.DOAnchorPosX(btnRect.anchoredPosition.x - moveX, moveTime, false);
					this.SetUndoButtonAlpha(1f, moveTime);
				});
			}
		}
		// Fires at 0.02 × 5 + 0.15 = 0.25 s. The latest item start is 0.1 s (the fifth item behind
		// the undo button), so every tween has finished before the layout comes back.
		sequence.InsertCallback(offsetTweenTime * 5f + moveTime, delegate()
		{
			this._horizontalLayout.enabled = true;
		});
	}
	/// <summary>
	/// Includes inactive children, so graphics that are hidden right now are faded as well.
	/// </summary>
	private void SetUndoButtonAlpha(float alpha, float time)
	{
		MaskableGraphic[] componentsInChildren = this.undoButton.GetComponentsInChildren<MaskableGraphic>(true);
		foreach (MaskableGraphic graphic in componentsInChildren)
		{
			graphic.DOFade(alpha, time);
		}
	}
	public void Clean()
	{
		this.cellItems.ForEach(delegate(HeroHeadItem item)
		{
			item.Clean();
		});
	}
}
