/*
 * Drives the hero level-up panel, which shows the selected hero's current stats beside a preview
 * of the stats at a chosen target level, plus the two resources needed to reach that level.
 * RefreshHeroUpgradeView selects the hero and calls RefreshView, which clones the hero and
 * previews the next level. The arrow buttons and their long-press repeat move targetLevel, and
 * each move runs RefreshConsumeArticleAmount, which rebuilds the preview, the cost texts and then
 * the buttons. RefreshButton enables or darkens the upgrade button and hides an arrow at either
 * end of the range, and the long-press repeat stops once its arrow is hidden. An actorHeroId of 0
 * means no hero is chosen, and placeholders are shown instead.
 */
using System;
using System.Collections;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class HeroUpgradeView : HeroBaseView
{
    private UIComponents _uiComponents;

    public UIText currentLevelText;

    public UIText targetLevelText;

    public UIText article_1_amount;

    public UIText article_2_amount;

    public UIText articleText;

    public UIText selectHeroText;

    public UIText desText;

    public Image article_1_icon;

    public Image article_2_icon;

    public UIButton upgradeButton;

    public UIButton leftButton;

    public UIButton rightButton;

    public UIButton helpButton;

    public HeroHeadSlot heroSlot;

    public UIComponents leftAttributeComponent;

    public UIComponents rightAttributeComponent;

    private UIText _hpText_1;

    private UIText _atkText_1;

    private UIText _spdText_1;

    private UIText _defPhyText_1;

    private UIText _defMagText_1;

    private UIText _hpValueText_1;

    private UIText _atkValueText_1;

    private UIText _spdValueText_1;

    private UIText _defPhyValueText_1;

    private UIText _defMagValueText_1;

    private UIText _hpText_2;

    private UIText _atkText_2;

    private UIText _spdText_2;

    private UIText _defPhyText_2;

    private UIText _defMagText_2;

    private UIText _hpValueText_2;

    private UIText _atkValueText_2;

    private UIText _spdValueText_2;

    private UIText _defPhyValueText_2;

    private UIText _defMagValueText_2;

    private GameObject _showAttrObj;

    public const int COMMON_LEVEL_UP_ARTICLE = 38;

    /// <summary>
    /// Id of the hero being upgraded; 0 means none is selected, which RefreshView and both click
    /// handlers check before doing anything.
    /// </summary>
    public long actorHeroId;

    /// <summary>
    /// Level currently previewed and costed; RefreshConsumeArticleAmount writes it, and the arrow
    /// handlers and the long-press coroutine step it.
    /// </summary>
    public int targetLevel;

    /// <summary>
    /// Stats of the hero as it is now; they fill the left column and are the baseline the preview
    /// is compared with, and the field is null when no hero is selected.
    /// </summary>
    private HeroHeadVO _heroHeadVO;

    /// <summary>
    /// Clone of the hero made in RefreshView; its level is overwritten to build the preview stats
    /// for each target level.
    /// </summary>
    private ActorHero _newActorHero;

    /// <summary>
    /// Set by a long press and cleared when the button is released; the repeat coroutine only keeps
    /// stepping while it is true.
    /// </summary>
    private bool _isLongClick;

    /// <summary>
    /// Sets the view type to levelUp and binds every widget during construction.
    /// </summary>
    public HeroUpgradeView(UIComponents uiComponents)
        : base(uiComponents)
    {
        _uiComponents = uiComponents;
        heroViewType = HeroViewType.levelUp;
        InitComponent();
    }

    /// <summary>
    /// Widgets are taken by fixed positions in the UIComponents arrays, so reordering them in the
    /// prefab breaks these bindings; static labels are localized once here.
    /// </summary>
    private void InitComponent()
    {
        article_1_amount = _uiComponents.texts[0] as UIText;
        article_2_amount = _uiComponents.texts[1] as UIText;
        targetLevelText = _uiComponents.texts[2] as UIText;
        articleText = uiComponents.texts[3] as UIText;
        articleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_31");
        selectHeroText = uiComponents.texts[4] as UIText;
        selectHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_30");
        currentLevelText = _uiComponents.texts[5] as UIText;
        desText = uiComponents.texts[6] as UIText;
        desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_29");
        article_1_icon = _uiComponents.images[0];
        article_2_icon = _uiComponents.images[1];
        upgradeButton = _uiComponents.buttons[0] as UIButton;
        upgradeButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_13");
        rightButton = _uiComponents.buttons[1] as UIButton;
        leftButton = _uiComponents.buttons[2] as UIButton;
        helpButton = uiComponents.buttons[3] as UIButton;
        // Turns off the slot's UIButton after initializing it, leaving the portrait for display.
        heroSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
        heroSlot.Initialize();
        heroSlot.GetComponent<UIButton>().enabled = false;
        leftAttributeComponent = uiComponents.objs[1].GetComponent<UIComponents>();
        rightAttributeComponent = uiComponents.objs[2].GetComponent<UIComponents>();
        _showAttrObj = uiComponents.objs[3];
        // Each arrow gets a click for single steps, a long-click that starts the auto-repeat, and
        // an up event that ends it.
        UIEventTrigger.Get(rightButton).onClick = OnClickRightButton;
        UIEventTrigger.Get(leftButton).onClick = OnClickLeftButton;
        UIEventTrigger.Get(rightButton).onLongClick = OnLongClickButton;
        UIEventTrigger.Get(leftButton).onLongClick = OnLongClickButton;
        UIEventTrigger.Get(rightButton).onUp = OnUpButton;
        UIEventTrigger.Get(leftButton).onUp = OnUpButton;
        UIEventTrigger.Get(helpButton).onClick = OnClickLevelUpHelp;
        InitLeftAttribute();
        InitRightAttribute();
    }

    /// <summary>
    /// Each attribute row holds its label as child 0 and its value as child 1, in the order hp,
    /// atk, spd, defPhy, defMag; this left column shows the current stats.
    /// </summary>
    private void InitLeftAttribute()
    {
        _hpText_1 = leftAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
        _atkText_1 = leftAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
        _spdText_1 = leftAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
        _defPhyText_1 = leftAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
        _defMagText_1 = leftAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
        _hpText_1.text = Game.LOC_TEXT("HERO_DETAIL_013");
        _atkText_1.text = Game.LOC_TEXT("HERO_DETAIL_014");
        _spdText_1.text = Game.LOC_TEXT("HERO_DETAIL_015");
        _defPhyText_1.text = Game.LOC_TEXT("HERO_DETAIL_016");
        _defMagText_1.text = Game.LOC_TEXT("HERO_DETAIL_017");
        _hpValueText_1 = leftAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
        _atkValueText_1 = leftAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
        _spdValueText_1 = leftAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
        _defPhyValueText_1 = leftAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>();
        _defMagValueText_1 = leftAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
    }

    /// <summary>
    /// Same row layout for the right column, which shows the stats at the target level.
    /// </summary>
    private void InitRightAttribute()
    {
        _hpText_2 = rightAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
        _atkText_2 = rightAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
        _spdText_2 = rightAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
        _defPhyText_2 = rightAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
        _defMagText_2 = rightAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
        _hpText_2.text = Game.LOC_TEXT("HERO_DETAIL_013");
        _atkText_2.text = Game.LOC_TEXT("HERO_DETAIL_014");
        _spdText_2.text = Game.LOC_TEXT("HERO_DETAIL_015");
        _defPhyText_2.text = Game.LOC_TEXT("HERO_DETAIL_016");
        _defMagText_2.text = Game.LOC_TEXT("HERO_DETAIL_017");
        _hpValueText_2 = rightAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
        _atkValueText_2 = rightAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
        _spdValueText_2 = rightAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
        _defPhyValueText_2 = rightAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>();
        _defMagValueText_2 = rightAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
    }

    /// <summary>
    /// Steps the target up by one and recosts it, never past 40 through this handler; with no hero
    /// selected it does nothing.
    /// </summary>
    private void OnClickRightButton(GameObject go)
    {
        if (actorHeroId != 0)
        {
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
            if (targetLevel < 40)
            {
                targetLevel++;
                RefreshConsumeArticleAmount(actorHero, targetLevel);
            }
        }
    }

    /// <summary>
    /// Steps the target down by one, but not below the hero's current level.
    /// </summary>
    private void OnClickLeftButton(GameObject go)
    {
        if (actorHeroId != 0)
        {
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
            if (targetLevel > actorHero.level)
            {
                targetLevel--;
                RefreshConsumeArticleAmount(actorHero, targetLevel);
            }
        }
    }

    /// <summary>
    /// Sets the long-press flag first, then starts the repeat in the direction of the pressed
    /// arrow, +1 for right and -1 for left.
    /// </summary>
    private void OnLongClickButton(GameObject go)
    {
        Log.Debug("升级长按");
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        _isLongClick = true;
        if (go == rightButton.gameObject)
        {
            Game.Mono.StartCoroutine(LongClickButton(ah, 1));
        }
        else if (go == leftButton.gameObject)
        {
            Game.Mono.StartCoroutine(LongClickButton(ah, -1));
        }
    }

    /// <summary>
    /// Each pass moves one level, refreshes, plays a click, waits 0.1 seconds and starts a fresh
    /// instance of itself for the next step. It stops when OnUpButton has cleared _isLongClick, or
    /// when RefreshButton has hidden this direction's arrow. Example: a hero at level 10 held on
    /// left from target 12 goes to 11, the left arrow hides because 11 &lt;= 10 + 1, and the next
    /// pass ends.
    /// </summary>
    private IEnumerator LongClickButton(ActorHero ah, int addLevel)
    {
        if (_isLongClick)
        {
            if ((addLevel > 0 && rightButton.gameObject.activeSelf) || (addLevel < 0 && leftButton.gameObject.activeSelf))
            {
                targetLevel += addLevel;
                RefreshConsumeArticleAmount(ah, targetLevel);
                Game.SoundManager.PlaySound("ui_click");
                yield return new WaitForSeconds(0.1f);
                Game.Mono.StartCoroutine(LongClickButton(ah, addLevel));
            }
            else
            {
                Game.Mono.StopCoroutine("LongClickButton");
            }
        }
        else
        {
            Game.Mono.StopCoroutine("LongClickButton");
        }
    }

    /// <summary>
    /// Releasing either arrow clears the long-press flag, which ends the repeat at its next pass.
    /// </summary>
    private void OnUpButton(GameObject go)
    {
        if (_isLongClick)
        {
            Log.Debug("升级取消长按");
            Game.Mono.StopCoroutine("LongClickButton");
            _isLongClick = false;
        }
    }

    private void OnClickLevelUpHelp(GameObject go)
    {
        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_LEVELUP, null));
    }

    /// <summary>
    /// Entry point for choosing a hero; it resets the first resource icon before RefreshView, and
    /// RefreshConsumeArticleAmount replaces that icon when the hero can still level.
    /// </summary>
    public void RefreshHeroUpgradeView(long actorHeroId)
    {
        this.actorHeroId = actorHeroId;
        UIUtils.SetSprite(article_1_icon, "article_lightjewel_1");
        RefreshView();
    }

    /// <summary>
    /// Handles three cases. With no hero, it shows placeholders, darkens the upgrade button and
    /// hides the arrows and stats. With a hero at level 40 or more, it shows that level with
    /// placeholder costs and a disabled button. Otherwise, it clones the hero and costs the next
    /// level. The slot and the current-stat column are refreshed last in every case.
    /// </summary>
    private void RefreshView()
    {
        if (actorHeroId == 0)
        {
            targetLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07") + "??";
            article_1_amount.text = "????";
            article_2_amount.text = "????";
            upgradeButton.GetComponent<UIEventTrigger>().enabled = false;
            MaskableGraphic[] componentsInChildren = upgradeButton.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (MaskableGraphic img in componentsInChildren)
            {
                UIUtils.DarkImage(img);
            }
            rightButton.gameObject.SetActive(false);
            leftButton.gameObject.SetActive(false);
            _heroHeadVO = null;
            _showAttrObj.SetActive(false);
            desText.gameObject.SetActive(true);
        }
        else
        {
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
            _heroHeadVO = HeroHeadVO.TransformActorHero(actorHeroId);
            if (actorHero.level >= 40)
            {
                targetLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07", actorHero.level);
                article_1_amount.text = "????";
                article_2_amount.text = "????";
                upgradeButton.GetComponent<UIEventTrigger>().enabled = false;
                MaskableGraphic[] componentsInChildren2 = upgradeButton.GetComponentsInChildren<MaskableGraphic>(true);
                foreach (MaskableGraphic img2 in componentsInChildren2)
                {
                    UIUtils.DarkImage(img2);
                }
                rightButton.gameObject.SetActive(false);
                leftButton.gameObject.SetActive(false);
            }
            else
            {
                // The clone must exist before RefreshConsumeArticleAmount runs, because that
                // method's first step writes the target level onto it for the preview.
                _newActorHero = actorHero.Clone() as ActorHero;
                RefreshConsumeArticleAmount(actorHero, actorHero.level + 1);
            }
            _showAttrObj.SetActive(true);
            desText.gameObject.SetActive(false);
        }
        RefreshHeroSlot(_heroHeadVO);
        RefreshCurrentHeroAttribute();
    }

    /// <summary>
    /// Recomputes the preview stats, the cost and the button state for a target level. The cost is
    /// the experience still missing: num is the hero's cumulative requirement for its level plus
    /// its current exp, and num2 is the target level's cumulative requirement minus num, or 0 when
    /// the target level has no entry. The article from the HeroLevelUp row for the hero's color is
    /// spent first, and article 45 covers the rest.
    /// </summary>
    private void RefreshConsumeArticleAmount(ActorHero actorHero, int targetLevel)
    {
        RefreshTargetLevelAttribute(targetLevel);
        HeroLevelUp heroLevelUp = DataHelper.GetHeroLevelUp(actorHero.GetHero().color);
        ActorArticle actorArticle = GameData.actor.GetActorArticle(heroLevelUp.consumeArticle);
        ActorArticle actorArticle2 = GameData.actor.GetActorArticle(45);
        Article article = DataHelper.GetArticle(45);
        UIUtils.SetSprite(article_2_icon, article.resource.icon1);
        // Stores the level before any text is built, so the arrow handlers step from the value
        // just costed.
        this.targetLevel = targetLevel;
        HeroExpRequire heroExpRequire = actorHero.GetHeroExpRequire();
        int num = heroExpRequire.cumulativeExpRequired + actorHero.exp;
        HeroExpRequire heroExpRequire2 = DataHelper.GetHeroExpRequire(targetLevel);
        int num2 = 0;
        // Example: a cumulative requirement of 1,000 plus exp 250 gives num 1,250, and a target
        // requiring 3,000 gives num2 1,750.
        num2 = ((heroExpRequire2 == null) ? 0 : (heroExpRequire2.cumulativeExpRequired - num));
        targetLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12") + targetLevel;
        bool canUpgrade = false;
        // With the level-up article owned: if it alone covers num2, article 45 shows a need of 0.
        // Otherwise all of it is shown as used, and article 45 must cover num2 minus it; for
        // example, 1,000 owned against 1,750 leaves 750.
        if (actorArticle != null)
        {
            UIUtils.SetSprite(article_1_icon, actorArticle.article.resource.icon1);
            if (actorArticle.amount >= num2)
            {
                article_1_amount.text = $"<color=#FFFFFFFF>{actorArticle.amount:N0}</color>/<color=#FFC51DFF>{num2:N0}</color>";
                article_2_amount.text = $"<color=#FFFFFFFF>{((actorArticle2 == null) ? "0" : actorArticle2.amount.ToString("N0"))}</color>/<color=#FFC51DFF>{0}</color>";
                canUpgrade = true;
            }
            else
            {
                article_1_amount.text = $"<color=#FFFFFFFF>{actorArticle.amount:N0}</color>/<color=#FFC51DFF>{actorArticle.amount:N0}</color>";
                if (actorArticle2 != null)
                {
                    // A remainder larger than article 45's stock is shown in the shortfall colour
                    // and leaves canUpgrade false.
                    if (num2 - actorArticle.amount > actorArticle2.amount)
                    {
                        article_2_amount.text = $"<color=#FFFFFFFF>{actorArticle2.amount:N0}</color>/<color=#FF9076FF>{(num2 - actorArticle.amount):N0}</color>";
                    }
                    else
                    {
                        canUpgrade = true;
                        article_2_amount.text = $"<color=#FFFFFFFF>{actorArticle2.amount:N0}</color>/<color=#FFC51DFF>{(num2 - actorArticle.amount):N0}</color>";
                    }
                }
                else
                {
                    article_2_amount.text = $"<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{(num2 - actorArticle.amount):N0}</color>";
                }
            }
        }
        else
        {
            // With none of the level-up article owned, its icon comes from the article table and
            // article 45 must cover all of num2.
            Article article2 = DataHelper.GetArticle(heroLevelUp.consumeArticle);
            UIUtils.SetSprite(article_1_icon, article2.resource.icon1);
            if (actorArticle2 != null)
            {
                article_1_amount.text = $"<color=#FFFFFFFF>{0}</color>/<color=#FFC51DFF>{0}</color>";
                if (num2 <= actorArticle2.amount)
                {
                    article_2_amount.text = $"<color=#FFFFFFFF>{actorArticle2.amount:N0}</color>/<color=#FFC51DFF>{num2:N0}</color>";
                    canUpgrade = true;
                }
                else
                {
                    article_2_amount.text = $"<color=#FFFFFFFF>{actorArticle2.amount:N0}</color>/<color=#FF9076FF>{num2:N0}</color>";
                }
            }
            else
            {
                // Owning neither article, the full num2 is shown against the first article and
                // canUpgrade stays false.
                article_1_amount.text = $"<color=#FFFFFFFF>{0}</color>/<color=#FF9076FF>{num2:N0}</color>";
                article_2_amount.text = $"<color=#FFFFFFFF>{0}</color>/<color=#FFC51DFF>{0}</color>";
            }
        }
        RefreshButton(actorHero, targetLevel, canUpgrade);
    }

    /// <summary>
    /// When affordable, it enables the upgrade trigger and restores its graphics; otherwise it
    /// disables and darkens them. The arrows mark the range ends: the right arrow hides at 40 and
    /// the left arrow at the hero's level + 1, so for a hero at level 10 the left arrow shows only
    /// for targets of 12 and up.
    /// </summary>
    private void RefreshButton(ActorHero actorHero, int targetLevel, bool canUpgrade = false)
    {
        if (canUpgrade)
        {
            if (upgradeButton.GetComponent<UIEventTrigger>() != null)
            {
                upgradeButton.GetComponent<UIEventTrigger>().enabled = true;
            }
            MaskableGraphic[] componentsInChildren = upgradeButton.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (MaskableGraphic img in componentsInChildren)
            {
                UIUtils.UnGreyImage(img);
            }
        }
        else
        {
            if (upgradeButton.GetComponent<UIEventTrigger>() != null)
            {
                upgradeButton.GetComponent<UIEventTrigger>().enabled = false;
            }
            MaskableGraphic[] componentsInChildren2 = upgradeButton.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (MaskableGraphic img2 in componentsInChildren2)
            {
                UIUtils.DarkImage(img2);
            }
        }
        if (targetLevel >= 40)
        {
            rightButton.gameObject.SetActive(false);
        }
        else
        {
            rightButton.gameObject.SetActive(true);
        }
        if (targetLevel <= actorHero.level + 1)
        {
            leftButton.gameObject.SetActive(false);
        }
        else
        {
            leftButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the left column from _heroHeadVO; with no hero selected it leaves the previous texts
    /// as they were.
    /// </summary>
    private void RefreshCurrentHeroAttribute()
    {
        if (_heroHeadVO != null)
        {
            currentLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07", _heroHeadVO.level);
            _hpValueText_1.text = _heroHeadVO.hp.value.ToString();
            _atkValueText_1.text = _heroHeadVO.dmg.value.ToString();
            _spdValueText_1.text = _heroHeadVO.speed.value.ToString();
            _defPhyValueText_1.text = _heroHeadVO.defPhy.value.ToString();
            _defMagValueText_1.text = _heroHeadVO.defMag.value.ToString();
        }
    }

    /// <summary>
    /// Sets the target level on the clone, clears its figureRoleVo and builds a FigureVO from it.
    /// Each value gets one style when it equals the current stat in _heroHeadVO and another when it
    /// differs. Both _newActorHero and _heroHeadVO must already be set by RefreshView.
    /// </summary>
    private void RefreshTargetLevelAttribute(int targetLevel)
    {
        _newActorHero.level = targetLevel;
        _newActorHero.figureRoleVo = null;
        FigureVO figureVO = FigureVO.TransformActorHero(_newActorHero);
        _hpValueText_2.StyleName = ((figureVO.hp.value == _heroHeadVO.hp.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005");
        _hpValueText_2.text = figureVO.hp.value.ToString();
        _atkValueText_2.StyleName = ((figureVO.dmg.value == _heroHeadVO.dmg.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005");
        _atkValueText_2.text = figureVO.dmg.value.ToString();
        _spdValueText_2.StyleName = ((figureVO.speed.value == _heroHeadVO.speed.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005");
        _spdValueText_2.text = figureVO.speed.value.ToString();
        _defPhyValueText_2.StyleName = ((figureVO.defPhy.value == _heroHeadVO.defPhy.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005");
        _defPhyValueText_2.text = figureVO.defPhy.value.ToString();
        _defMagValueText_2.StyleName = ((figureVO.defMag.value == _heroHeadVO.defMag.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005");
        _defMagValueText_2.text = figureVO.defMag.value.ToString();
    }

    /// <summary>
    /// Receives null when no hero is selected; the star-or-value display is turned off only when
    /// the slot ends up filled.
    /// </summary>
    private void RefreshHeroSlot(HeroHeadVO heroHeadVO)
    {
        heroSlot.RefreshHeroHeadItem(heroHeadVO, 1, 0);
        if (!heroSlot.isEmpty)
        {
            heroSlot.heroHeadItem.isShowStarOrValue = false;
        }
    }
}
