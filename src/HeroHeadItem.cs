/*
 * Draws one hero's head icon and keeps its overlay state. The parts are a portrait, a weapon icon,
 * a frame and stars that depend on star and grade, one indicator below the head, and overlays for
 * chosen, clicked, crossed and locked. InitComponent must run first because every other method
 * uses the images and text it binds. UpdateHeroHead does a full redraw from a HeroHeadVO and
 * writes the overlay flags back into that VO. RefreshHeroHeadVOInSlot does a lighter rebind. The
 * indicator is picked through SetHeroHeadShowType, usually from a sort key. The mail and award
 * variants hide every state overlay and attach a click handler that shows a name and description
 * tip.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroHeadItem : CustomComponent
{
	public Image heroHeadImage;
	public Image weaponType;
	public Image chooseImage;
	public Image clickImage;
	public Image frameImage;
	public Image advanceImage;
	public Image starImage;
	public Image loveImage;
	public Image crossImage;
	public Image moveTypeImage;
	public CanvasGroup canvasGroup;
	public UIText valueText;
	public UIButton clickButton;
	/// <summary>
	/// Bound view data; the isClick, isChoose and isCross setters copy their flags into it, and
	/// UpdateHeroHead reads them back, so the state follows the VO when it is rebound.
	/// </summary>
	private HeroHeadVO _heroHeadVO;
	private bool _isClick;
	private bool _isChoose;
	private bool _isCross;
	private bool _isAdvance;
	private bool _isInSlot;
	/// <summary>
	/// Show type codes for SetHeroHeadShowType; SetShowTypeBySortType passes the literal values 1
	/// to 4 rather than these names.
	/// </summary>
	public const int SHOW_TYPE_STAR = 1;
	public const int SHOW_TYPE_LEVEL = 2;
	public const int SHOW_TYPE_VALUE = 3;
	public const int SHOW_TYPE_MOVE_TYPE = 4;
	private bool _isShowStarOrValue = true;
	/// <summary>
	/// Empty until SetShowTypeBySortType runs; RefreshHeroHeadVOInSlot reapplies it only when it is
	/// non-empty.
	/// </summary>
	private string _currentSortType = string.Empty;
	/// <summary>
	/// The setter only stores the VO and redraws nothing; call UpdateHeroHead or
	/// RefreshHeroHeadVOInSlot to update the visuals.
	/// </summary>
	public HeroHeadVO heroHeadVO
	{
		get
		{
			return _heroHeadVO;
		}
		set
		{
			_heroHeadVO = value;
		}
	}
	/// <summary>
	/// Besides the overlay, this rebinds the click sound: the cancel sound while clicked and the
	/// normal click sound otherwise.
	/// </summary>
	public bool isClick
	{
		get
		{
			return _isClick;
		}
		set
		{
			_isClick = value;
			if (_heroHeadVO != null)
			{
				_heroHeadVO.isClick = _isClick;
			}
			clickImage.gameObject.SetActive(_isClick);
			if (_isClick)
			{
				Game.SoundManager.Binder.BindGameObjectClickSound(base.gameObject, "audio_button_cancel");
			}
			else
			{
				Game.SoundManager.Binder.BindGameObjectClickSound(base.gameObject, "ui_click");
			}
		}
	}
	public bool isChoose
	{
		get
		{
			return _isChoose;
		}
		set
		{
			_isChoose = value;
			if (_heroHeadVO != null)
			{
				_heroHeadVO.isChoose = value;
			}
			chooseImage.gameObject.SetActive(_isChoose);
		}
	}
	/// <summary>
	/// Setting true also hides the choose overlay; setting false does not show it again.
	/// </summary>
	public bool isCross
	{
		get
		{
			return _isCross;
		}
		set
		{
			_isCross = value;
			if (_heroHeadVO != null)
			{
				_heroHeadVO.isCross = _isCross;
			}
			crossImage.gameObject.SetActive(_isCross);
			if (value)
			{
				chooseImage.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Only stores the flag; UpdateHeroHead and RefreshHeroHeadVOInSlot write the backing field
	/// directly from the VO's grade.
	/// </summary>
	public bool isAdvance
	{
		get
		{
			return _isAdvance;
		}
		set
		{
			_isAdvance = value;
		}
	}
	public bool isInSlot
	{
		get
		{
			return _isInSlot;
		}
		private set
		{
			_isInSlot = value;
		}
	}
	/// <summary>
	/// Setting true hides both the star image and the value text; setting false only records the
	/// flag.
	/// </summary>
	public bool isShowStarOrValue
	{
		get
		{
			return _isShowStarOrValue;
		}
		set
		{
			_isShowStarOrValue = value;
			if (_isShowStarOrValue)
			{
				starImage.gameObject.SetActive(false);
				valueText.gameObject.SetActive(false);
			}
		}
	}

	public int teamIndex { get; set; }

	/// <summary>
	/// Images are bound by fixed index, so the prefab's image list must follow this order. A tenth
	/// image is optional: with fewer than 10, moveTypeImage stays null and each later use checks
	/// for null. The value text comes from texts[0] and the fade group from objs[0].
	/// </summary>
	protected override void InitComponent()
	{
		this.heroHeadImage = this.uiComponents.images[0];
		this.frameImage = this.uiComponents.images[1];
		this.weaponType = this.uiComponents.images[2];
		this.loveImage = this.uiComponents.images[3];
		this.chooseImage = this.uiComponents.images[4];
		this.clickImage = this.uiComponents.images[5];
		this.advanceImage = this.uiComponents.images[6];
		this.advanceImage.gameObject.SetActive(false);
		this.starImage = this.uiComponents.images[7];
		this.crossImage = this.uiComponents.images[8];
		this.moveTypeImage = ((this.uiComponents.images.Length < 10) ? null : this.uiComponents.images[9]);
		this.clickImage.gameObject.SetActive(false);
		this.valueText = (this.uiComponents.texts[0] as UIText);
		this.canvasGroup = this.uiComponents.objs[0].GetComponent<CanvasGroup>();
	}
	/// <summary>
	/// A null VO is stored but nothing is redrawn or hidden. If grade is above 0 the head counts as
	/// advanced and uses the second select sprite and the "_1" frame. For example, star 3 with
	/// grade 1 gives "hero_box_star_3_1", and grade 0 gives "hero_box_star_3".
	/// </summary>
	public void UpdateHeroHead(HeroHeadVO heroHeadVO, int showType = 1, int value = 0)
	{
		this._heroHeadVO = heroHeadVO;
		if (this._heroHeadVO != null)
		{
			this.SetHeroHeadShowType(showType, value);
			if (heroHeadVO.grade > 0)
			{
				this._isAdvance = true;
				UIUtils.SetSprite(this.clickImage, "icon_select_hero_02", false);
			}
			else
			{
				this._isAdvance = false;
				UIUtils.SetSprite(this.clickImage, "icon_select_hero_01", false);
			}
			textureFactory.SpriteFactory.SetSprite(this.heroHeadImage, heroHeadVO.headIcon, false, false, true, null);
			// A missing weapon icon is only logged, and weaponType keeps whatever sprite it showed
			// before.
			if (string.IsNullOrEmpty(heroHeadVO.weaponIcon))
			{
				Log.Debug(new object[]
				{
					string.Format("{0} weaponIcon is null", heroHeadVO.prototypeId)
				});
			}
			else
			{
				UIUtils.SetOnceSprite(this.weaponType, heroHeadVO.weaponIcon, null);
			}
			if (heroHeadVO.grade > 0)
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star + "_1", false);
			}
			else
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star, false);
			}
			// The star sprite loads with a callback that resizes the image to its native size once
			// the sprite is set.
			UIUtils.SetSprite(this.starImage, "star_level_" + heroHeadVO.star, false, delegate
			{
				this.starImage.SetNativeSize();
			});
			// isCross is applied after isChoose because setting it true hides the choose overlay;
			// in the other order a crossed hero would still show as chosen.
			this.isChoose = heroHeadVO.isChoose;
			this.isCross = heroHeadVO.isCross;
			this.isClick = heroHeadVO.isClick;
			this.advanceImage.gameObject.SetActive(this.isAdvance);
			this.loveImage.gameObject.SetActive(heroHeadVO.locked);
			if (this.moveTypeImage != null)
			{
				// The sprite name adds armType to a fixed prefix; for example, armType 2 gives
				// "move_type_2_2".
				UIUtils.SetSprite(this.moveTypeImage, "move_type_2_" + heroHeadVO.armType, false);
			}
		}
	}
	/// <summary>
	/// Maps a sort key to an indicator: the star key shows stars, the stat keys show that stat's
	/// value in text, the move type key shows the icon, and any other key shows "Lv." text. All
	/// keys except star and move type read heroHeadVO, so a VO must be bound first.
	/// </summary>
	public void SetShowTypeBySortType(string heroSortType)
	{
		this._currentSortType = heroSortType;
		string sortType = heroSortType;
        if (sortType == "HERO_SORT_TYPE_STAR")
        {
            this.SetHeroHeadShowType(1, 0);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_TOTAL_VALUE")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.totalValue);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_HP")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.hp.value);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_ATK")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.dmg.value);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_SPEED")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.speed.value);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_DEF")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.defPhy.value);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_RES")
        {
            this.SetHeroHeadShowType(3, this.heroHeadVO.defMag.value);
            return;
        }
        if (sortType == "HERO_SORT_TYPE_MOVE_TYPE")
        {
            this.SetHeroHeadShowType(4, 0);
            return;
        }
        this.SetHeroHeadShowType(2, 0);
	}
	/// <summary>
	/// A lighter rebind than UpdateHeroHead: it replaces the VO, reapplies the last sort key, and
	/// updates the select sprite, frame and stars. The portrait, weapon icon and overlays are left
	/// as they were.
	/// </summary>
	public void RefreshHeroHeadVOInSlot(HeroHeadVO heroHeadVO)
	{
		this.heroHeadVO = heroHeadVO;
		if (!string.IsNullOrEmpty(this._currentSortType))
		{
			this.SetShowTypeBySortType(this._currentSortType);
		}
		if (heroHeadVO.grade > 0)
		{
			this._isAdvance = true;
			UIUtils.SetSprite(this.clickImage, "icon_select_hero_02", false);
		}
		else
		{
			this._isAdvance = false;
			UIUtils.SetSprite(this.clickImage, "icon_select_hero_01", false);
		}
		if (heroHeadVO.grade > 0)
		{
			UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star + "_1", false);
		}
		else
		{
			UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star, false);
		}
		UIUtils.SetSprite(this.starImage, "star_level_" + heroHeadVO.star, false, delegate
		{
			this.starImage.SetNativeSize();
		});
	}
	/// <summary>
	/// Status 2 shows the choose overlay at half opacity; any other status shows the head at full
	/// opacity with that overlay hidden.
	/// </summary>
	public void UpdateHeroHeadInMail(MailAwardVO mailAwardVO, int status = -1)
	{
		this._heroHeadVO = mailAwardVO.heroHeadVO;
		if (this._heroHeadVO != null)
		{
			this.SetHeroHeadShowType(showType: 1);
			// A failed portrait load is logged rather than rethrown, so the rest of the setup
			// still runs.
			try
			{
				UIUtils.SetSprite(this.heroHeadImage, this.heroHeadVO.headIcon, true, null);
			}
			catch (Exception ex)
			{
				Log.Error(new object[]
				{
					"heroId is " + this.heroHeadVO.prototypeId + " resource not find " + this.heroHeadVO.headIcon
				});
				Log.Error(new object[]
				{
					ex
				});
			}
			if (string.IsNullOrEmpty(this.heroHeadVO.weaponIcon))
			{
				Log.Debug(new object[]
				{
					string.Format("{0} weaponIcon is null", this.heroHeadVO.prototypeId)
				});
			}
			else
			{
				UIUtils.SetOnceSprite(this.weaponType, this.heroHeadVO.weaponIcon, null);
			}
			if (this.heroHeadVO.grade > 0)
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + this.heroHeadVO.star + "_1", false);
			}
			else
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + this.heroHeadVO.star, false);
			}
			UIUtils.SetSprite(this.starImage, "star_level_" + this.heroHeadVO.star, false, delegate
			{
				this.starImage.SetNativeSize();
			});
			this.clickImage.gameObject.SetActive(false);
			this.advanceImage.gameObject.SetActive(false);
			this.loveImage.gameObject.SetActive(false);
			this.crossImage.gameObject.SetActive(false);
			if (status == 2)
			{
				this.chooseImage.gameObject.SetActive(true);
				this.canvasGroup.alpha = 0.5f;
			}
			else
			{
				this.chooseImage.gameObject.SetActive(false);
				this.canvasGroup.alpha = 1f;
			}
			// Reusing an existing UIButton keeps repeated calls from stacking components.
			// Assigning onClick with = replaces the earlier handler instead of adding one.
			this.clickButton = base.gameObject.GetComponent<UIButton>();
			if (this.clickButton == null)
			{
				this.clickButton = base.gameObject.AddComponent<UIButton>();
			}
			UIEventTriggerInScrollRect.Get(this.clickButton).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.OnClickAwardHeroItem);
		}
	}
	/// <summary>
	/// Builds the VO from the hero prototype and the award amount. Unlike UpdateHeroHeadInMail, the
	/// weapon icon is set without an empty check and no status dimming is applied.
	/// </summary>
	public void UpdateAwardHero(AwardVO awardVO)
	{
		Hero hero = DataHelper.GetHero(awardVO.id);
		HeroHeadVO heroHeadVO = HeroHeadVO.TransformHero(hero, (int)awardVO.amount);
		this._heroHeadVO = heroHeadVO;
		if (this._heroHeadVO != null)
		{
			this.SetHeroHeadShowType(showType: 1);
			UIUtils.SetOnceSprite(this.heroHeadImage, heroHeadVO.headIcon, null);
			UIUtils.SetOnceSprite(this.weaponType, heroHeadVO.weaponIcon, null);
			if (heroHeadVO.grade > 0)
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star + "_1", false);
			}
			else
			{
				UIUtils.SetSprite(this.frameImage, "hero_box_star_" + heroHeadVO.star, false);
			}
			UIUtils.SetSprite(this.starImage, "star_level_" + heroHeadVO.star, false, delegate
			{
				this.starImage.SetNativeSize();
			});
			this.clickImage.gameObject.SetActive(false);
			this.advanceImage.gameObject.SetActive(false);
			this.loveImage.gameObject.SetActive(false);
			this.crossImage.gameObject.SetActive(false);
			this.chooseImage.gameObject.SetActive(false);
			this.clickButton = base.gameObject.GetComponent<UIButton>();
			if (this.clickButton == null)
			{
				this.clickButton = base.gameObject.AddComponent<UIButton>();
			}
			UIEventTriggerInScrollRect.Get(this.clickButton).onClick = new UIEventTriggerInScrollRect.VoidDelegate(this.OnClickAwardHeroItem);
		}
	}
	/// <summary>
	/// Hides all three indicators first so that only the chosen one is visible; an unknown showType
	/// leaves all of them hidden.
	/// </summary>
	private void SetHeroHeadShowType(int showType, int value = 0)
	{
		this.starImage.gameObject.SetActive(false);
		this.valueText.gameObject.SetActive(false);
		if (this.moveTypeImage != null)
		{
			this.moveTypeImage.gameObject.SetActive(false);
		}
		int num = showType;
		switch (num)
		{
		case 1:
			this.starImage.gameObject.SetActive(true);
			break;
		case 2:
			// Reads the level from _heroHeadVO, so show type 2 needs a bound VO.
			this.valueText.text = "Lv." + this._heroHeadVO.level;
			this.valueText.gameObject.SetActive(true);
			break;
		case 3:
			// The number is wrapped in a rich-text color tag; for example, 1520 becomes
			// "<color=#9ae8ffff>1520</color>".
			this.valueText.text = string.Format("<color=#9ae8ffff>{0}</color>", value);
			this.valueText.gameObject.SetActive(true);
			break;
		case 4:
			if (this.moveTypeImage != null)
			{
				this.moveTypeImage.gameObject.SetActive(true);
			}
			break;
		}
	}
	/// <summary>
	/// Resets only the portrait and weapon sprites; overlays, frame, stars and text are left as
	/// they are.
	/// </summary>
	public override void Clean()
	{
		UIUtils.SetLucidSprite(this.heroHeadImage);
		UIUtils.SetLucidSprite(this.weaponType);
	}
	/// <summary>
	/// The tip is anchored vertically on the clicked object. Its title is the hero name and its
	/// body is the description, or a localized fallback when the description is empty.
	/// </summary>
	private void OnClickAwardHeroItem(GameObject go)
	{
		TipsManager.TipsData tipsData = new TipsManager.TipsData();
		tipsData.trigger = go;
		tipsData.direction = TipsDirection.VERTICAL;
		string item = this._heroHeadVO.name;
		string text = this._heroHeadVO.description;
		if (string.IsNullOrEmpty(text))
		{
			text = Game.LOC_TEXT("TIPS_CLICK_VIEW_07", new object[0]);
		}
		Tuple<string, string> data = new Tuple<string, string>(item, text);
		tipsData.data = data;
		Game.TipsManager.ShowTips<TipsClickView>(tipsData);
	}
}
