/*
 * Shows a hero's star-advance preview: current stats beside those computed for the next star at
 * level 1, the two articles it consumes with owned/required counts, and a confirm button. The
 * button is enabled only when the hero's level and both article counts meet the HeroAdvance
 * requirements. InitComponent must run first; it binds widgets by index, attaches HeroHeadSlot and
 * RoleAttributeChangeItem components, and wires clicks. RefreshView is the per-hero entry point
 * and stores the id and ActorHero that the long-click and confirm handlers later read. Below star
 * 5 it goes through RefreshTargetStar; at star 5 or above, RefreshMaxStar hides the cost section
 * and disables confirming.
 */
using UnityEngine;
using UnityEngine.UI;
using DutyDeferred;
using System;
using ProtoBuf;

public class HeroAdvanceStarView : CustomComponent
{
    private UIButton _confirmButton;
    private UIButton _helpButton;
    private UIButton _closeButton;

    private UIText article_1_amount;
    private UIText article_2_amount;
    private UIText _articleText;

    private UIText _desText;
    private UIText _desText2;
    private UIText _maxStarText;

    private Image article_1_icon;
    private Image article_2_icon;

    private HeroHeadSlot _leftHeroSlot;
    private HeroHeadSlot _rightHeroSlot;

    private UIComponents _attrComponent;

    public const int COMMON_LEVEL_UP_ARTICLE = 38;

    private long _actorHeroId;

    private ActorHero _actorHero;
    private ActorHero _newActorHero;
    private HeroAdvance _heroAdvance;
    private HeroHeadVO _currentHeroHeadVO;
    private HeroHeadVO _targetHeroHeadVO;

    private RoleAttributeChangeItem _lvAttribute;
    private RoleAttributeChangeItem _hpAttribute;
    private RoleAttributeChangeItem _atkAttribute;
    private RoleAttributeChangeItem _defPhyAttribute;
    private RoleAttributeChangeItem _defMagAttribute;
    private RoleAttributeChangeItem _speedAttribute;

    private GameObject _articleObj;

    protected override void InitComponent()
    {
        _helpButton = uiComponents.buttons[0] as UIButton;
        _closeButton = uiComponents.buttons[1] as UIButton;

        _closeButton.buttonText.text = Game.LOC_TEXT("BTN_14");

        _confirmButton = uiComponents.buttons[2] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_41");

        _desText = uiComponents.texts[0] as UIText;
        _desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_39");

        _desText2 = uiComponents.texts[1] as UIText;
        _desText2.text = Game.LOC_TEXT("MAIN_HERO_VIEW_32");

        // The indices cross over: article 1 uses texts[3] and images[1], and article 2 uses
        // texts[2] and images[0]. Swapping them in the prefab would swap which cost entry each
        // slot shows.
        article_2_amount = uiComponents.texts[2] as UIText;
        article_1_amount = uiComponents.texts[3] as UIText;

        _maxStarText = uiComponents.texts[4] as UIText;
        _maxStarText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_47");

        _articleText = uiComponents.texts[5] as UIText;
        _articleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_31");

        article_1_icon = uiComponents.images[1];
        article_2_icon = uiComponents.images[0];
        
        _leftHeroSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
        _leftHeroSlot.Initialize();
        _leftHeroSlot.GetComponent<UIButton>().touchedScale = 1;

        _rightHeroSlot = uiComponents.objs[1].AddComponent<HeroHeadSlot>();
        _rightHeroSlot.Initialize();
        _rightHeroSlot.GetComponent<UIButton>().touchedScale = 1;

        // Only long clicks are wired on the hero slots.
        UIEventTrigger.Get(_leftHeroSlot).onLongClick = OnLongClickLeftHeroSlot;
        UIEventTrigger.Get(_rightHeroSlot).onLongClick = OnLongClickRightHeroSlot;

        UIEventTrigger.Get(_helpButton).onClick = OnClickHelp;
        UIEventTrigger.Get(_closeButton).onClick = OnClickCloseButton;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickAdvanceConfirm;

        // The attribute rows sit in a nested UIComponents, so _attrComponent must be assigned
        // before InitRoleAttributeItem runs.
        _attrComponent = uiComponents.objs[2].GetComponent<UIComponents>();

        InitRoleAttributeItem();

        _articleObj = uiComponents.objs[3];
    }

    /// <summary>
    /// Both slots open details for the current hero, although the right slot displays the advanced
    /// clone below max star.
    /// </summary>
    private void OnLongClickRightHeroSlot(GameObject go)
    {
        HeroHeadSlot slot = go.GetComponent<HeroHeadSlot>();
        if (!slot.isEmpty)
        {
            FigureVO figureVO = FigureVO.TransformActorHero(_actorHero);
            Tuple<FigureVO, int> tuple = new Tuple<FigureVO, int>(figureVO, 2);
            Game.ViewManager.OpenHeroDetailView(tuple);
        }
    }

    /// <summary>
    /// An empty slot does nothing; otherwise the detail view opens for the stored current hero.
    /// </summary>
    private void OnLongClickLeftHeroSlot(GameObject go)
    {
        HeroHeadSlot slot = go.GetComponent<HeroHeadSlot>();
        if (!slot.isEmpty)
        {
            FigureVO figureVO = FigureVO.TransformActorHero(_actorHero);
            Tuple<FigureVO, int> tuple = new Tuple<FigureVO, int>(figureVO, 2);
            Game.ViewManager.OpenHeroDetailView(tuple);
        }
    }

    /// <summary>
    /// The nested objects map by index: 0 level, 1 hp, 2 attack, 3 speed, 4 physical defense, 5
    /// magic defense.
    /// </summary>
    private void InitRoleAttributeItem()
    {
        _lvAttribute = _attrComponent.objs[0].AddComponent<RoleAttributeChangeItem>();
        _lvAttribute.Initialize();

        _hpAttribute = _attrComponent.objs[1].AddComponent<RoleAttributeChangeItem>();
        _hpAttribute.Initialize();

        _atkAttribute = _attrComponent.objs[2].AddComponent<RoleAttributeChangeItem>();
        _atkAttribute.Initialize();

        _speedAttribute = _attrComponent.objs[3].AddComponent<RoleAttributeChangeItem>();
        _speedAttribute.Initialize();

        _defPhyAttribute = _attrComponent.objs[4].AddComponent<RoleAttributeChangeItem>();
        _defPhyAttribute.Initialize();

        _defMagAttribute = _attrComponent.objs[5].AddComponent<RoleAttributeChangeItem>();
        _defMagAttribute.Initialize();
    }

    public void RefreshView(long actorHeroId)
    {
        // An id of 0 returns at once and leaves everything from the previous refresh on screen.
        if(actorHeroId == 0)
        {
            return;
        }

        // The id and hero field are overwritten before the null check. An unknown id therefore
        // clears _actorHero but leaves the old display and buttons in place.
        _actorHeroId = actorHeroId;
        _actorHero = GameData.actor.GetActorHero(_actorHeroId);

        if (_actorHero != null)
        {
            _currentHeroHeadVO = HeroHeadVO.TransformActorHero(actorHeroId);
            RefreshCurrentAttribute(_currentHeroHeadVO);

            _leftHeroSlot.RefreshHeroHeadItem(_currentHeroHeadVO, 1, 0);

            // Star 5 is treated as the maximum here; any hero at star 5 or above gets the max-star
            // layout.
            if (_actorHero.star < 5)
            {
                _newActorHero = _actorHero.Clone() as ActorHero;
                _heroAdvance = _actorHero.GetHeroAdvance();

                // Cost entry [0] feeds article 1 and entry [1] feeds article 2. This matches
                // RefreshConsumeArticleAmount, so each icon sits beside its own count.
                int articleId1 = _heroAdvance.consumeArticles[0].obj;
                int articleId2 = _heroAdvance.consumeArticles[1].obj;

                Article article1 = DataHelper.GetArticle(articleId1);
                Article article2 = DataHelper.GetArticle(articleId2);

                UIUtils.SetSprite(article_1_icon, article1.resource.icon1, false, null);
                UIUtils.SetSprite(article_2_icon, article2.resource.icon1, false, null);

                // A star-3 hero previews star 4. _newActorHero and _heroAdvance must be set before
                // this call, because RefreshTargetStar and the cost count read them.
                RefreshTargetStar(_currentHeroHeadVO.star + 1);
            }
            else
            {
                RefreshMaxStar();
            }
        }
    }

    private void RefreshTargetStar(int targetStar)
    {
        // Only star and level change on the clone; other fields, grade included, keep the cloned
        // values.
        _newActorHero.star = targetStar;
        _newActorHero.level = 1;

        _targetHeroHeadVO = HeroHeadVO.TransActorHeroAndChangeAttributes(_newActorHero);

        RefreshTargetAttribute(_targetHeroHeadVO);
        _rightHeroSlot.RefreshHeroHeadItem(_targetHeroHeadVO, 1, 0);
        // This call also decides whether confirm is enabled, so re-enabling after a max-star hero
        // happens here.
        RefreshConsumeArticleAmount();

        _articleObj.SetActive(true);
        _maxStarText.gameObject.SetActive(false);
    }

    /// <summary>
    /// At max star both columns show the current hero, so before and after values match.
    /// </summary>
    private void RefreshMaxStar()
    {
        RefreshTargetAttribute(_currentHeroHeadVO);
        _rightHeroSlot.RefreshHeroHeadItem(_currentHeroHeadVO, 1, 0);
        _articleObj.SetActive(false);
        _maxStarText.gameObject.SetActive(true);

        // Unlike RefreshConfirmButton, this does not check that the trigger exists. The button
        // stays disabled until a later refresh of a hero below star 5 enables it through
        // RefreshConfirmButton.
        _confirmButton.GetComponent<UIEventTrigger>().enabled = false; 
        foreach (var item in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true))
        {
            UIUtils.DarkImage(item);
        }
    }

    private void OnClickHelp(GameObject go)
    {
        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_RARITYUP, null), false, true);
    }

    private void OnClickCloseButton(GameObject go)
    {
        // Closing closes the whole HeroGrowUpView, not just this component.
        Game.ViewManager.CloseView<HeroGrowUpView>();
    }

    private void OnClickAdvanceConfirm(GameObject go)
    {
        // The stored hero id is passed as the view's data.
        Game.ViewManager.ShowView<HeroAdvanceConfirmNewView>(_actorHeroId, false, true);
    }

    private void RefreshConsumeArticleAmount()
    {
        int articleId1 = _heroAdvance.consumeArticles[0].obj;
        int articleAmount1 = _heroAdvance.consumeArticles[0].value;

        int articleId2 = _heroAdvance.consumeArticles[1].obj;
        int articleAmount2 = _heroAdvance.consumeArticles[1].value;

        ActorArticle actorArticle1 = GameData.actor.GetActorArticle(articleId1);
        ActorArticle actorArticle2 = GameData.actor.GetActorArticle(articleId2);

        bool canAdvance = false;
        bool canAdvance1 = false;
        bool canAdvance2 = false;
        bool canAdvance3 = false;

        // This is the level requirement. With minLevel 20, a level-19 hero leaves canAdvance1
        // false whatever it owns.
        if (_currentHeroHeadVO.level >= _heroAdvance.minLevel)
        {
            canAdvance1 = true;
        }

        // Each count is shown as owned/required, with thousands separators from "N0" under the
        // current culture. A shortfall gets a different color tag from an owned amount that is
        // enough; 3 owned against 5 needed reads "3/5" in the shortfall color.
        if (actorArticle1 != null)
        {
            if(actorArticle1.amount < articleAmount1)
            {
                article_1_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", actorArticle1.amount.ToString("N0"), articleAmount1.ToString("N0"));
            }
            else
            {
                article_1_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", actorArticle1.amount.ToString("N0"), articleAmount1.ToString("N0"));
                canAdvance2 = true;
            }
        }
        else
        {
            Article article = DataHelper.GetArticle(articleId1);
            article_1_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", 0, articleAmount1.ToString("N0"));
        }

        if (actorArticle2 != null)
        {
            if (actorArticle2.amount < articleAmount2)
            {
                article_2_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", actorArticle2.amount.ToString("N0"), articleAmount2.ToString("N0"));
            }
            else
            {
                article_2_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", actorArticle2.amount.ToString("N0"), articleAmount2.ToString("N0"));
                canAdvance3 = true;
            }
        }
        else
        {
            Article article = DataHelper.GetArticle(articleId2);
            article_2_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", 0, articleAmount2.ToString("N0"));
        }
       

        // The nested checks equal canAdvance1 && canAdvance2 && canAdvance3. Example: level met
        // and article 1 at 5/5 but article 2 at 2/3 leaves confirm disabled.
        if (canAdvance1 == true)
        {
            if (canAdvance2 == true)
            {
                if (canAdvance3 == true)
                {
                    canAdvance = true;
                }
            }
        }

        RefreshConfirmButton(canAdvance);
    }

    /// <summary>
    /// Toggling the trigger blocks or allows the click. Each MaskableGraphic under the button,
    /// inactive ones included, is restored or darkened so the look matches.
    /// </summary>
    private void RefreshConfirmButton(bool canAdvance)
    {
        if (canAdvance == true)
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = true;
            }

            foreach (var item in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(item);
            }
        }
        else
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = false;
            }

            foreach (var item in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(item);
            }
        }
    }

    /// <summary>
    /// This writes the base values through UpdateValue, and RefreshTargetAttribute writes the after
    /// values through ShowAfterValue. Both accept any FigureVO, which is how HeroHeadVO objects are
    /// passed in.
    /// </summary>
    private void RefreshCurrentAttribute(FigureVO roleVo)
    {
        _lvAttribute.UpdateValue(roleVo.level);
        _hpAttribute.UpdateValue(roleVo.hp.value);
        _atkAttribute.UpdateValue(roleVo.dmg.value);
        _defMagAttribute.UpdateValue(roleVo.defMag.value);
        _defPhyAttribute.UpdateValue(roleVo.defPhy.value);
        _speedAttribute.UpdateValue(roleVo.speed.value);
    }

    private void RefreshTargetAttribute(FigureVO roleVo)
    {
        _lvAttribute.ShowAfterValue(roleVo.level);
        _hpAttribute.ShowAfterValue(roleVo.hp.value);
        _atkAttribute.ShowAfterValue(roleVo.dmg.value);
        _defMagAttribute.ShowAfterValue(roleVo.defMag.value);
        _defPhyAttribute.ShowAfterValue(roleVo.defPhy.value);
        _speedAttribute.ShowAfterValue(roleVo.speed.value);
    }
}
