/*
 * Drives one panel of the hero screen that previews a hero's next star. It shows the selected
 * hero, a copy with one more star, level 1 and grade 0, both attribute sets, and the two articles
 * the step consumes. The constructor resolves every widget by array index once. RefreshAdvanceView
 * is the single entry point. It fills the current hero first, because the target-column styling
 * and the level check in RefreshConsumeArticleAmount both read the cached currentVO. The advance
 * button is greyed and its clicks are disabled unless the level and both article amounts meet the
 * requirement.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SPacket;

public class HeroAdvanceView : HeroBaseView
{
	UIComponents _uiComponents;
	public Image articleImage_1, articleImage_2;
	public UIText articleText_1, articleText_2, articleText, selectHeroText, desText, tipText;
	public UIButton helpButton, advanceButton;
	public HeroHeadVO currentVO;
	public HeroHeadVO targetVO;

	/// <summary>
	/// heroSlot and leftSlot both show the current hero, and rightSlot shows the target.
	/// </summary>
	public HeroHeadSlot heroSlot, leftSlot, rightSlot;
	public UIComponents leftAttributeComponent;
	public UIComponents rightAttributeComponent;
	/// <summary>
	/// Suffix _1 is the left (current hero) column and _2 is the right (target) column. The *Text
	/// fields are row labels and the *ValueText fields hold the numbers.
	/// </summary>
	UIText _hpText_1, _atkText_1, _spdText_1, _defPhyText_1, _defMagText_1, _lvText_1;
	UIText _hpValueText_1, _atkValueText_1, _spdValueText_1, _defPhyValueText_1, _defMagValueText_1, _lvValueText_1;
	UIText _hpText_2, _atkText_2, _spdText_2, _defPhyText_2, _defMagText_2, _lvText_2;
	UIText _hpValueText_2, _atkValueText_2, _spdValueText_2, _defPhyValueText_2, _defMagValueText_2, _lvValueText_2;
    GameObject _attrObj;
    /// <summary>
    /// Zero means no hero is selected, and RefreshAdvanceView then switches the panel to its empty
    /// state.
    /// </summary>
    public long actorHeroId;
    public const int HERO_ADVANCE_ARTICLE = 31;
    Animator _animator;

    /// <summary>
    /// Widgets are looked up here, so uiComponents must already hold every image, text, button and
    /// object index that InitComponent reads.
    /// </summary>
    public HeroAdvanceView(UIComponents uiComponents) : base(uiComponents)
    {
        _uiComponents = uiComponents;
        heroViewType = HeroViewType.advance;
        InitComponent();
    }

	/// <summary>
	/// Index map: images 0 and 1 are the article icons; texts 0 to 5 are the article amounts, the
	/// article title, the select prompt, the description and the tip; buttons 0 and 1 are help and
	/// advance; objs 0 to 5 are the left slot, right slot, left attributes, right attributes, hero
	/// slot and attribute container.
	/// </summary>
	private void InitComponent() 
	{
		this.articleImage_1 = uiComponents.images[0];
		this.articleImage_2 = uiComponents.images[1];
		this.articleText_1 = uiComponents.texts[0] as UIText;
		this.articleText_2 = uiComponents.texts[1] as UIText;
		this.articleText = uiComponents.texts[2] as UIText;
		this.articleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_31");
		this.selectHeroText = uiComponents.texts[3] as UIText;
		this.selectHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_30");
		this.desText = uiComponents.texts[4] as UIText;
		this.desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_14");
		this.tipText = uiComponents.texts[5] as UIText;
		this.tipText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_32");
		this.helpButton = uiComponents.buttons[0] as UIButton;
		this.advanceButton = uiComponents.buttons[1] as UIButton;
		this.advanceButton.buttonText.text = Game.LOC_TEXT("BTN_29");
		UIEventTrigger.Get(helpButton).onClick = OnClickAdvanceHelp;

		
		// HeroHeadSlot is added at runtime and its UIButton is disabled, so the three slots only
		// display heroes and do not respond to taps.
		this.leftSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
		this.leftSlot.Initialize();
		this.leftSlot.GetComponent<UIButton>().enabled = false;

		this.rightSlot = uiComponents.objs[1].AddComponent<HeroHeadSlot>();
		this.rightSlot.Initialize();
		this.rightSlot.GetComponent<UIButton>().enabled = false;

		this.leftAttributeComponent = uiComponents.objs[2].GetComponent<UIComponents>();
		this.rightAttributeComponent = uiComponents.objs[3].GetComponent<UIComponents>();

		this.heroSlot = uiComponents.objs[4].AddComponent<HeroHeadSlot>();
		this.heroSlot.GetComponent<UIButton>().enabled = false;
        this._attrObj = uiComponents.objs[5];
        this.heroSlot.Initialize();

		// Both attribute columns rely on leftAttributeComponent and rightAttributeComponent, which
		// are assigned above, so these calls must stay last.
		InitLeftAttribute();
		InitRightAttribute();
	}

	/// <summary>
	/// Rows objs 0 to 5 are hp, attack, speed, physical defence, magic defence and level. In each
	/// row, child 0 is the localized label set here and child 1 is the value text filled later by
	/// RefreshCurrentHeroAttribute.
	/// </summary>
	private void InitLeftAttribute() 
	{
		_hpText_1 = leftAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
		_atkText_1 = leftAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
		_spdText_1= leftAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
		_defPhyText_1= leftAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
		_defMagText_1= leftAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
		_lvText_1 = leftAttributeComponent.objs[5].transform.GetChild(0).GetComponent<UIText>();

		_hpText_1.text = Game.LOC_TEXT("HERO_DETAIL_013");    
		_atkText_1.text = Game.LOC_TEXT("HERO_DETAIL_014");   
		_spdText_1.text = Game.LOC_TEXT("HERO_DETAIL_015");   
		_defPhyText_1.text = Game.LOC_TEXT("HERO_DETAIL_016");
		_defMagText_1.text = Game.LOC_TEXT("HERO_DETAIL_017");
		_lvText_1.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12"); 

		_hpValueText_1 = leftAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
		_atkValueText_1 = leftAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
		_spdValueText_1 = leftAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
		_defPhyValueText_1 = leftAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>(); 
		_defMagValueText_1 = leftAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
		_lvValueText_1 = leftAttributeComponent.objs[5].transform.GetChild(1).GetComponent<UIText>();
	}

	/// <summary>
	/// Same row and child layout as InitLeftAttribute, but for the target column that
	/// RefreshTargetHeroAttribute fills.
	/// </summary>
	private void InitRightAttribute() 
	{
		_hpText_2 = rightAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
		_atkText_2 = rightAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
		_spdText_2 = rightAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
		_defPhyText_2 = rightAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
		_defMagText_2 = rightAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
		_lvText_2 = rightAttributeComponent.objs[5].transform.GetChild(0).GetComponent<UIText>();

		_hpText_2.text = Game.LOC_TEXT("HERO_DETAIL_013");    
		_atkText_2.text = Game.LOC_TEXT("HERO_DETAIL_014");   
		_spdText_2.text = Game.LOC_TEXT("HERO_DETAIL_015");   
		_defPhyText_2.text = Game.LOC_TEXT("HERO_DETAIL_016");
		_defMagText_2.text = Game.LOC_TEXT("HERO_DETAIL_017");
		_lvText_2.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12"); 

		_hpValueText_2 = rightAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
		_atkValueText_2 = rightAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
		_spdValueText_2 = rightAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
		_defPhyValueText_2 = rightAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>(); 
		_defMagValueText_2 = rightAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
		_lvValueText_2 = rightAttributeComponent.objs[5].transform.GetChild(1).GetComponent<UIText>();
	}

    private void OnClickAdvanceHelp(GameObject go)
    { 

        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_RARITYUP, null), false, true);
    }

    /// <summary>
    /// Stores the id, then either fills every part of the panel or resets it. The field actorHeroId
    /// is overwritten even when the value is 0.
    /// </summary>
    public void RefreshAdvanceView(long actorHeroId)
    {
        this.actorHeroId = actorHeroId;
        if(actorHeroId != 0)
        {
            _attrObj.gameObject.SetActive(true);
            desText.gameObject.SetActive(false);
            this.advanceButton.gameObject.SetActive(true);
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
            HeroAdvance heroAdvance = actorHero.GetHeroAdvance();

            // This local shadows the field of the same name; the field is only assigned inside
            // RefreshCurrentHero.
            HeroHeadVO currentVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
            // The target is built from the Clone() result: star +1, level 1, grade 0, figureRoleVo
            // cleared. For example, star 3, level 40, grade 2 becomes star 4, level 1, grade 0.
            ActorHero targetHero = actorHero.Clone() as ActorHero;
            targetHero.level = 1;
            targetHero.grade = 0;
            targetHero.star = targetHero.star + 1;
            targetHero.figureRoleVo = null;
            HeroHeadVO targetVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(targetHero);

            // The order matters. RefreshTargetHero compares against this.currentVO, and
            // RefreshConsumeArticleAmount reads currentVO.level, so the current hero must be set
            // first.
            RefreshCurrentHero(currentVO);
            RefreshTargetHero(targetVO);

            RefreshConsumeArticleAmount(heroAdvance);
        }
        else
        {
            // Empty state: placeholder amounts, blank slots, hidden attributes, a visible
            // description and a greyed advance button. The button's active flag is left as it was.
            this.articleText_1.text = "--";
            this.articleText_2.text = "--";
            this.rightSlot.isEmpty = true;
            this.leftSlot.isEmpty = true;
            this.heroSlot.isEmpty = true;
            _attrObj.gameObject.SetActive(false);
            this.desText.gameObject.SetActive(true);
            RefreshConfirmButton(false);
        }
    }

    private void RefreshCurrentHero(HeroHeadVO currentVO)
    {
        this.currentVO = currentVO;
        this.heroSlot.RefreshHeroHeadItem(currentVO, 1, 0);
        // The top slot hides its star/value display, while leftSlot keeps its default display.
        this.heroSlot.heroHeadItem.isShowStarOrValue = false;
        this.leftSlot.RefreshHeroHeadItem(currentVO, 1, 0);
        RefreshCurrentHeroAttribute();    
    }

	/// <summary>
	/// The level shows as "level+grade" when grade is non-zero, for example level 40 and grade 2
	/// give "40+2"; grade 0 gives just "40". When currentVO is null, the previous texts stay.
	/// </summary>
	private void RefreshCurrentHeroAttribute()
	{
		if (currentVO != null)
        {
			if(currentVO.grade != 0)
			{
				_lvValueText_1.text = currentVO.level+"+"+currentVO.grade;
			}
			else
			{
				_lvValueText_1.text = currentVO.level.ToString();
			}
				_hpValueText_1.text = currentVO.hp.value.ToString();
				_atkValueText_1.text = currentVO.dmg.value.ToString();
				_spdValueText_1.text = currentVO.speed.value.ToString();
				_defPhyValueText_1.text = currentVO.defPhy.value.ToString();
				_defMagValueText_1.text = currentVO.defMag.value.ToString();
		}
	}

    private void RefreshTargetHero(HeroHeadVO targetVO)
    {
        this.targetVO = targetVO;
        this.rightSlot.RefreshHeroHeadItem(targetVO, 1, 0);
        RefreshTargetHeroAttribute();    
    }

	/// <summary>
	/// Each target value gets one style when it equals the current value and the other style when
	/// it differs. For example, current level 40 against target level 1 takes the second style. The
	/// level row also compares grade, but only the target level is printed. Both currentVO and
	/// targetVO must be set.
	/// </summary>
	private void RefreshTargetHeroAttribute()
	{
        _lvValueText_2.StyleName = targetVO.level == currentVO.level && targetVO.grade == currentVO.grade? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_lvValueText_2.text = targetVO.level.ToString();
	
        _hpValueText_2.StyleName = targetVO.hp.value == currentVO.hp.value ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_hpValueText_2.text = targetVO.hp.value.ToString();

        _atkValueText_2.StyleName = targetVO.dmg.value == currentVO.dmg.value ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_atkValueText_2.text = targetVO.dmg.value.ToString();

        _spdValueText_2.StyleName = targetVO.speed.value == currentVO.speed.value ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_spdValueText_2.text = targetVO.speed.value.ToString();

        _defPhyValueText_2.StyleName = targetVO.defPhy.value == currentVO.defPhy.value ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_defPhyValueText_2.text = targetVO.defPhy.value.ToString();

        _defMagValueText_2.StyleName = targetVO.defMag.value == currentVO.defMag.value ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
		_defMagValueText_2.text =targetVO.defMag.value.ToString();
	}

    /// <summary>
    /// Only entries 0 and 1 of consumeArticles are read, so the advance data must list at least
    /// two. The obj field is the article id and value is the required amount.
    /// </summary>
    private void RefreshConsumeArticleAmount(HeroAdvance heroAdvance)
    {
        int articleId_1 = heroAdvance.consumeArticles[0].obj;
        int amount_1 = heroAdvance.consumeArticles[0].value;
        

        int articleId_2 = heroAdvance.consumeArticles[1].obj;
        int amount_2 = heroAdvance.consumeArticles[1].value;

        // A null ActorArticle means the player holds none. That branch takes the icon from
        // DataHelper.GetArticle and shows 0 owned.
        ActorArticle actorArticle_1 = GameData.actor.GetActorArticle(articleId_1);
        ActorArticle actorArticle_2 =  GameData.actor.GetActorArticle(articleId_2);

        bool result = false;
        bool enoughIsLevel = false;
        bool enoughIsArticle_1 = false;
        bool enoughIsArticle_2 = false;

        // The level requirement is inclusive: level 40 meets a minLevel of 40.
        if(currentVO.level >= heroAdvance.minLevel) enoughIsLevel = true;
        
        if(actorArticle_1 != null)
        {
            UIUtils.SetSprite(articleImage_1, actorArticle_1.article.resource.icon1);
            // Amounts use "N0" grouping; for example, owning 1200 of a required 1500 shows
            // "1,200/1,500" with the required part in the shortage color and leaves the flag
            // false. Meeting or exceeding the requirement switches that color and sets the flag.
            if(actorArticle_1.amount < amount_1)
            {
                articleText_1.text = string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{1}</color>", actorArticle_1.amount.ToString("N0"), amount_1.ToString("N0"));
            }
            else
            {
                articleText_1.text =  string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FFC51DFF>{1}</color>", actorArticle_1.amount.ToString("N0"), amount_1.ToString("N0"));
                enoughIsArticle_1 = true;
            }
        }
        else
        {
            Article _article_1 = DataHelper.GetArticle(articleId_1);
            UIUtils.SetSprite(articleImage_1, _article_1.resource.icon1);
            articleText_1.text =  string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{1}</color>", 0, amount_1.ToString("N0"));
        }

        if(actorArticle_2 != null)
        {
            UIUtils.SetSprite(articleImage_2, actorArticle_2.article.resource.icon1);
            if(actorArticle_2.amount < amount_2)
            {
                articleText_2.text = string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{1}</color>", actorArticle_2.amount.ToString("N0"), amount_2.ToString("N0"));
            }
            else 
            {   
                articleText_2.text =  string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FFC51DFF>{1}</color>", actorArticle_2.amount.ToString("N0"), amount_2.ToString("N0"));
                enoughIsArticle_2 = true;
            }
        }
        else
        {
            Article _article_2 = DataHelper.GetArticle(articleId_2);
            UIUtils.SetSprite(articleImage_2, _article_2.resource.icon1);
            articleText_2.text =  string.Format("<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{1}</color>", 0, amount_2.ToString("N0"));
        }

        // The button is enabled only when the level and both articles are sufficient; any single
        // shortfall leaves result false.
        if(enoughIsLevel)
        {
            if(enoughIsArticle_1)
            {
                if(enoughIsArticle_2)result = true;
            }
        }
        RefreshConfirmButton(result);
    }

    /// <summary>
    /// Disabling the UIEventTrigger blocks clicks without hiding the button. The true argument to
    /// GetComponentsInChildren also tints inactive child graphics, so they match when shown later.
    /// </summary>
    void RefreshConfirmButton(bool canAdvance)
    {
        if (canAdvance)
        {
            if(advanceButton.GetComponent<UIEventTrigger>() != null)
            {
                advanceButton.GetComponent<UIEventTrigger>().enabled = true;
            }
            foreach (var item in advanceButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(item);
            }
        }
        else
        {
            if(advanceButton.GetComponent<UIEventTrigger>() != null)
            {
                advanceButton.GetComponent<UIEventTrigger>().enabled = false;
            }
            foreach (var item in advanceButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(item);
            }
        }
    }
}
