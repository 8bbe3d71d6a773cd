/*
 * Lets the player choose a target level for one hero and previews the stats and material cost of
 * reaching it. RefreshView loads the hero and shows its current stats in the left slot. It also
 * clones the hero into _newActorHero, then either picks a first target with GetCurrentUpMaxLevel
 * or switches to the max-level layout at 40. Every later target change goes through
 * RefreshTargetLevel, which rebuilds the right slot and calls RefreshConsumeArticleAmount. That
 * method computes the cost and enables or disables the confirm and arrow buttons through
 * RefreshButton. InitComponent must run before RefreshView, because it binds every widget the
 * other methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SRF;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroLevelUpView : CustomComponent
{
    private UIButton _confirmButton;
    private UIButton leftButton;
    private UIButton rightButton;

    private UIButton helpButton;
    private UIButton _closeButton;

    private UIText article_1_amount;
    private UIText article_2_amount;
    private UIText _targetLevelText;
    private UIText _articleText;
    private UIText _desText;
    private UIText _desText2;
    private UIText _maxLevelText;

    private Image article_1_icon;
    private Image article_2_icon;

    private HeroHeadSlot _leftHeroSlot;
    private HeroHeadSlot _rightHeroSlot;

    private UIComponents _attrComponent;

    private long _actorHeroId;
    private ActorHero _actorHero;
    /// <summary>
    /// Clone of _actorHero whose level is overwritten with each previewed target. The right slot,
    /// the target attributes and the right-slot detail view are built from it.
    /// </summary>
    private ActorHero _newActorHero;

    /// <summary>
    /// Previewed level. Clicks and long presses move it up to at most 40, and RefreshButton's arrow
    /// visibility keeps it at or above the hero's level plus one.
    /// </summary>
    private int _targetLevel;
    private HeroHeadVO _currentHeroHeadVO;
    private HeroHeadVO _targetHeroHeadVO;

    private GameObject _articleObj;

	protected RoleAttributeChangeItem _hpAttribute;

	protected RoleAttributeChangeItem _atkAttribute;

	protected RoleAttributeChangeItem _defPhyAttribute;

	protected RoleAttributeChangeItem _defMagAttribute;

	protected RoleAttributeChangeItem _speedAttribute;

	protected RoleAttributeChangeItem _spAttribute;
    
    /// <summary>
    /// Set by a long press on either arrow and cleared on release. Each step of LongClickButton
    /// checks it before scheduling the next step.
    /// </summary>
    private bool _isLongClick = false;

    /// <summary>
    /// Widgets are bound by index: buttons 0 to 4 are right arrow, left arrow, help, close and
    /// confirm. objs 0 and 1 are the hero slots, 2 holds the attribute rows and 3 is the material
    /// row. Reordering the prefab's lists breaks these bindings.
    /// </summary>
    protected override void InitComponent()
    {
        rightButton = uiComponents.buttons[0] as UIButton;
        leftButton = uiComponents.buttons[1] as UIButton;

        helpButton = uiComponents.buttons[2] as UIButton;
        _closeButton = uiComponents.buttons[3] as UIButton;
        _closeButton.buttonText.text = Game.LOC_TEXT("BTN_14");
        _confirmButton = uiComponents.buttons[4] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_13");
        article_1_amount = uiComponents.texts[0] as UIText;
        article_2_amount = uiComponents.texts[1] as UIText;
        _targetLevelText = uiComponents.texts[2] as UIText;
        _articleText = uiComponents.texts[3] as UIText;
        _articleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_31");
        _desText = uiComponents.texts[4] as UIText;
        _desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_29");
        _desText2 = uiComponents.texts[5] as UIText;
        _desText2.text = Game.LOC_TEXT("MAIN_HERO_VIEW_40");
        _maxLevelText = uiComponents.texts[6] as UIText;
        _maxLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_46");

        article_1_icon = uiComponents.images[0];
        article_2_icon = uiComponents.images[1];

        _leftHeroSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
        _leftHeroSlot.Initialize();
        _leftHeroSlot.GetComponent<UIButton>().touchedScale = 1f;

        _rightHeroSlot = uiComponents.objs[1].AddComponent<HeroHeadSlot>();
        _rightHeroSlot.Initialize();
        _rightHeroSlot.GetComponent<UIButton>().touchedScale = 1f;

        UIEventTrigger.Get(rightButton).onClick  = OnClickRightButton;
        UIEventTrigger.Get(leftButton).onClick = OnClickLeftButton;
        // Both arrows share one long-press handler and one release handler. OnLongClickButton
        // tells them apart by the GameObject it receives.
        UIEventTrigger.Get(rightButton).onLongClick = OnLongClickButton;
        UIEventTrigger.Get(leftButton).onLongClick = OnLongClickButton;
        UIEventTrigger.Get(rightButton).onUp = OnUpButton;
        UIEventTrigger.Get(leftButton).onUp = OnUpButton;
        UIEventTrigger.Get(helpButton).onClick = OnClickLevelUpHelp;
        UIEventTrigger.Get(_closeButton).onClick = OnClickCloseButton;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickLevelUpConfirm;
        UIEventTrigger.Get(_leftHeroSlot).onLongClick = OnLongClickLeftHeroSlot;
        UIEventTrigger.Get(_rightHeroSlot).onLongClick= OnLongClickRightHeroSlot;

        _attrComponent = uiComponents.objs[2].GetComponent<UIComponents>();
        _articleObj = uiComponents.objs[3];

        // Must follow the assignment of _attrComponent, because the rows are added to its
        // children.
        InitRoleAttributeItem();
    }

    /// <summary>
    /// Adds a change row to each of the six children of the attribute container, in the order hp,
    /// atk, speed, defPhy, defMag, sp. Each row later gets a before value from
    /// RefreshCurrentAttribute and an after value from RefreshTargetAttribute.
    /// </summary>
    private void InitRoleAttributeItem() {
        this._hpAttribute = _attrComponent.objs[0].AddComponent<RoleAttributeChangeItem>();
        this._hpAttribute.Initialize();

        this._atkAttribute = _attrComponent.objs[1].AddComponent<RoleAttributeChangeItem>();
        this._atkAttribute.Initialize();
        this._speedAttribute = _attrComponent.objs[2].AddComponent<RoleAttributeChangeItem>();
        this._speedAttribute.Initialize();
        this._defPhyAttribute = _attrComponent.objs[3].AddComponent<RoleAttributeChangeItem>();
        this._defPhyAttribute.Initialize();
        this._defMagAttribute = _attrComponent.objs[4].AddComponent<RoleAttributeChangeItem>();
        this._defMagAttribute.Initialize();
        this._spAttribute = _attrComponent.objs[5].AddComponent<RoleAttributeChangeItem>();
        this._spAttribute.Initialize();
    }

    /// <summary>
    /// 通过武将ID刷新界面
    /// </summary>
    /// <param name="actorHeroId"></param>
    public void RefreshView(long actorHeroId)
    {
        // An id of 0, or an id that GetActorHero cannot resolve, leaves the view showing whatever
        // it showed before.
        if (actorHeroId == 0)
        {
            return;
        }
        _actorHeroId = actorHeroId;
        _actorHero= GameData.actor.GetActorHero(_actorHeroId);
        if (null != _actorHero)
        {
            _currentHeroHeadVO = HeroHeadVO.TransformActorHero(actorHeroId);
            RefreshCurrentAttribute(_currentHeroHeadVO);
            _leftHeroSlot.RefreshHeroHeadItem(_currentHeroHeadVO, 2);
            // Below level 40 the first target is the highest level the owned materials can pay
            // for, and never less than current plus one. At 40 or above no target is picked.
            if (_actorHero.level < 40)
            {
                _newActorHero = _actorHero.Clone() as ActorHero;
                var targetLevel = GetCurrentUpMaxLevel();
                RefreshTargetLevel(targetLevel);
            }
            else
            {
                // Still cloned so that a long press on the right slot has a hero to show.
                _newActorHero = _actorHero.Clone() as ActorHero;
                RefreshMaxLevel();
            }
        }
    }

    /// <summary>
    /// 刷新目标等级
    /// </summary>
    /// <param name="targetLevel"></param>
    private void RefreshTargetLevel(int targetLevel)
    {
        // The clone's level must be set before TransActorHeroAndChangeAttributes. Otherwise the
        // target stats would be built from the previous target level.
        _targetLevel = targetLevel;
        _newActorHero.level = _targetLevel;
        _targetHeroHeadVO = HeroHeadVO.TransActorHeroAndChangeAttributes(_newActorHero);
        RefreshTargetAttribute(_targetHeroHeadVO);
        _rightHeroSlot.RefreshHeroHeadItem(_targetHeroHeadVO, 2);
        RefreshConsumeArticleAmount(_actorHero, targetLevel);

        // Restores the normal layout. RefreshMaxLevel hides the material row and shows the
        // max-level text.
        _maxLevelText.gameObject.SetActive(false);
        _articleObj.SetActive(true);
    }

    /// <summary>
    /// 刷新最大等级
    /// </summary>
    private void RefreshMaxLevel() {
        // The right side shows the current attributes, so before and after match. The confirm
        // trigger is disabled, and all of the button's graphics, inactive ones included, are
        // darkened.
        this._targetLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12") + 40;
        RefreshTargetAttribute(_currentHeroHeadVO);
        _rightHeroSlot.RefreshHeroHeadItem(_currentHeroHeadVO, 2);
        this._confirmButton.GetComponent<UIEventTrigger>().enabled = false;
        var images = this._confirmButton.GetComponentsInChildren<MaskableGraphic>(true);
        foreach (var image in images)
        {
            UIUtils.DarkImage(image);
        }
        this.rightButton.gameObject.SetActive(false);
        this.leftButton.gameObject.SetActive(false);
        this._maxLevelText.gameObject.SetActive(true);
        this._articleObj.SetActive(false);

    }

    /// <summary>
    /// Raises the target by one up to 40 without checking cost. Affordability only affects the
    /// confirm button, through RefreshConsumeArticleAmount.
    /// </summary>
    private void OnClickRightButton(GameObject go)
    {
        if (_actorHeroId != 0)
        {
            var actorHero = GameData.actor.GetActorHero(_actorHeroId);
            if (_targetLevel < 40)
            {
                _targetLevel++;
                RefreshTargetLevel(_targetLevel);

            }
        }
    }

    private void OnClickLeftButton(GameObject go)
    {
        if (_actorHeroId != 0)
        {
            var actorHero = GameData.actor.GetActorHero(_actorHeroId);
            // The guard allows the target down to the current level. RefreshButton, however, hides
            // this button once the target reaches current plus one, so clicks normally stop there.
            if (_targetLevel > actorHero.level)
            {
                _targetLevel--;
                RefreshTargetLevel(_targetLevel);
            }
        }
    }

    /// <summary>
    /// Starts a stepping sequence on Game.Mono: +1 for the right arrow, -1 for the left.
    /// </summary>
    private void OnLongClickButton(GameObject go)
    {
        Log.Debug("升级长按");
        _isLongClick = true;
        if (go == rightButton.gameObject)
        {
            Game.Mono.StartCoroutine(LongClickButton(_actorHero, 1));

        }
        else if (go == leftButton.gameObject)
        {
            Game.Mono.StartCoroutine(LongClickButton(_actorHero, -1));
        }
    }

    /// <summary>
    /// Each run steps once, plays a click sound, waits 0.1 s and then starts a fresh run instead of
    /// looping. The chain ends when _isLongClick is false or the arrow for this direction is
    /// inactive. Example: holding right from 35 gives 36, 37, 38, 39 and 40 at 0.1 s intervals. At
    /// 40 RefreshButton hides the right arrow, so the next run does nothing.
    /// </summary>
    private IEnumerator LongClickButton(ActorHero ah, int addLevel)
    {
        if (_isLongClick)
        {
            if ((addLevel > 0 && rightButton.gameObject.activeSelf) || (addLevel < 0 && leftButton.gameObject.activeSelf))
            {
                _targetLevel += addLevel;
                RefreshTargetLevel(_targetLevel);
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
    /// Clearing the flag makes the next scheduled step do nothing. A plain click's release finds
    /// the flag already false and does nothing.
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
        var viewParams = new Tuple<string, Action>(GameConstant.HELP_LEVELUP, null);

        Game.ViewManager.ShowView<HelpTipsView>(viewParams);
    }

    /// <summary>
    /// Closing is done through HeroGrowUpView.
    /// </summary>
    private void OnClickCloseButton(GameObject go)
    {
        Game.ViewManager.CloseView<HeroGrowUpView>();
    }

    /// <summary>
    /// 刷新升级后的文物数量
    /// </summary>
    /// <param name="actorHero">武将实例</param>
    /// <param name="targetLevel">目标等级</param>
    private void RefreshConsumeArticleAmount(ActorHero actorHero, int targetLevel)
    {
        // Materials are counted one-for-one against missing experience. need = cumulative exp at
        // the target level − (cumulative exp at the current level + current exp). Example: 1000 +
        // 200 = 1200 owned, and the target needs 1500, so need = 300.
        var upgradeData = DataHelper.GetHeroLevelUp(actorHero.GetHero().color);
        var article1 = GameData.actor.GetActorArticle(upgradeData.consumeArticle);
        // The second material is always article 45, whatever the hero's color. Its icon comes from
        // the article table even when none is owned.
        var article2 = GameData.actor.GetActorArticle(45);
        var article45 =  DataHelper.GetArticle(45);
        UIUtils.SetSprite(article_2_icon, article45.resource.icon1);

        _targetLevel = targetLevel;

        var exp = actorHero.GetHeroExpRequire();
        var totle = exp.cumulativeExpRequired + actorHero.exp;
        var target = DataHelper.GetHeroExpRequire(targetLevel);
        int need;
        // With no table row for the target level, need is 0, so the level counts as affordable.
        if (target != null)
        {
            need = target.cumulativeExpRequired - totle;
        }
        else
        {
            need = 0;
        }
        _targetLevelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12") + targetLevel;
        var canUpgrade = false;

        // The display has three cases: the first material alone covers need, the first covers part
        // and the second the rest, or the first is not owned and the second must cover everything.
        // The first colour marks covered amounts and the second marks shortfalls.
        if (article1 != null)
        {
            UIUtils.SetSprite(article_1_icon, article1.article.resource.icon1);
            if (article1.amount >= need)
            {
                article_1_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article1.amount.ToString("N0"), need.ToString("N0"));
                article_2_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article2 == null ? "0" : article2.amount.ToString("N0"), 0);
                canUpgrade = true;
            }
            else
            {
                // The first material is shown as fully used (amount/amount), and the rest falls to
                // the second. Example: need 300 and 250 owned give 250/250, and the second
                // material must supply 50.
                article_1_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article1.amount.ToString("N0"), article1.amount.ToString("N0"));
                if (article2 != null)
                {
                    if ((need - article1.amount) > article2.amount)
                    {
                        article_2_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article2.amount.ToString("N0"), (need - article1.amount).ToString("N0"));
                    }
                    else
                    {
                        canUpgrade = true;
                        article_2_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article2.amount.ToString("N0"), (need - article1.amount).ToString("N0"));
                    }
                }
                else
                {
                    article_2_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", 0, (need - article1.amount).ToString("N0"));
                }
            }
        }
        else {
            // Without any of the first material, its icon comes from the article table and its row
            // shows 0/0.
            var article = DataHelper.GetArticle(upgradeData.consumeArticle);
            UIUtils.SetSprite(article_1_icon, article.resource.icon1);
            if (article2 != null)
            {
                article_1_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>",0, 0);
                if (need  <= article2.amount)
                {
                    article_2_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article2.amount.ToString("N0"), need.ToString("N0"));
                    canUpgrade = true;
                }
                else
                {
                    article_2_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", article2.amount.ToString("N0"), need.ToString("N0"));
                }
            }
            else
            {
                article_1_amount.text = string.Format("<color=#FF9076FF>{0}</color>/<color=#FFFFFFFF>{1}</color>", 0, need.ToString("N0"));
                article_2_amount.text = string.Format("<color=#FFC51DFF>{0}</color>/<color=#FFFFFFFF>{1}</color>", 0, 0);
            }
        }

        // canUpgrade stays false unless one of the covered branches set it.
        RefreshButton(actorHero, targetLevel, canUpgrade);
    }

    /// <summary>
    /// 刷新按钮功能
    /// </summary>
    /// <param name="actorHero"></param>
    /// <param name="targetLevel"></param>
    /// <param name="canUpgrade"></param>
    private void RefreshButton(ActorHero actorHero, int targetLevel, bool canUpgrade = false) {

        // canUpgrade decides whether the confirm trigger is enabled and whether all its graphics
        // are restored or darkened.
        if (canUpgrade)
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null) {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = true;
            }
            var images = _confirmButton.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (var image in images)
            {
                UIUtils.UnGreyImage(image);
            }
        }
        else {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = false;
            }
            var images = _confirmButton.GetComponentsInChildren<MaskableGraphic>(true);
            foreach (var image in images)
            {
                UIUtils.DarkImage(image);
            }
        }

        // The arrows stay visible only while a move is possible in the allowed range, from current
        // level plus one to 40. LongClickButton also reads these states to stop stepping.
        if (targetLevel >= 40)
        {
            rightButton.gameObject.SetActive(false);
        }
        else {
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
    /// Fills the before half of each row from the current stats.
    /// </summary>
    private void RefreshCurrentAttribute(FigureVO roleVo)
    {
        _hpAttribute.UpdateValue(roleVo.hp.value);
        _atkAttribute.UpdateValue(roleVo.dmg.value);
        _defMagAttribute.UpdateValue(roleVo.defMag.value);
        _defPhyAttribute.UpdateValue(roleVo.defPhy.value);
        _speedAttribute.UpdateValue(roleVo.speed.value);
        _spAttribute.UpdateValue(roleVo.sp.value);
    }


    /// <summary>
    /// Fills the after half of each row from the given stats.
    /// </summary>
    private void RefreshTargetAttribute(FigureVO roleVo)
    {
        _hpAttribute.ShowAfterValue(roleVo.hp.value);
        _atkAttribute.ShowAfterValue(roleVo.dmg.value);
        _defMagAttribute.ShowAfterValue(roleVo.defMag.value);
        _defPhyAttribute.ShowAfterValue(roleVo.defPhy.value);
        _speedAttribute.ShowAfterValue(roleVo.speed.value);
        // SP after is not read from the target stats. It is current SP plus GetGainSp for the span
        // from the current to the target level.
        int gainSp = ActorHero.GetGainSp(_currentHeroHeadVO.level, roleVo.level);
        _spAttribute.ShowAfterValue(_currentHeroHeadVO.sp.value + gainSp);
    }


    private void OnClickLevelUpConfirm(GameObject go)
    {

        // HeroLevelUpConfirmView receives the hero id and target level in this order.
        object[] viewParams = new object[]{_actorHeroId, _targetLevel};
        Game.ViewManager.ShowView<HeroLevelUpConfirmView>(viewParams);

    }

    /// <summary>
    /// Opens details for the clone at the previewed level. The left slot's handler uses the stored
    /// hero instead.
    /// </summary>
    private void OnLongClickRightHeroSlot(GameObject go)
    {
        var heroSlot = go.GetComponent<HeroHeadSlot>();
        if (!heroSlot.isEmpty)
        {
            var figureVo = FigureVO.TransformActorHero(_newActorHero);
            var param = new Tuple<FigureVO, int>(figureVo, 2);
            Game.ViewManager.OpenHeroDetailView(param);
        }

    }

    private void OnLongClickLeftHeroSlot(GameObject go)
    {
        var heroSlot = go.GetComponent<HeroHeadSlot>();

        if (!heroSlot.isEmpty)
        {
            var figureVo = FigureVO.TransformActorHero(_actorHero);
            var param = new Tuple<FigureVO, int>(figureVo, 2);
            Game.ViewManager.OpenHeroDetailView(param);
        }

    }

    /// <summary>
    /// 获取一个当前武将链级的最大等级
    /// </summary>
    /// <returns></returns>
    private int GetCurrentUpMaxLevel()
    {
        var level = _currentHeroHeadVO.level;
        var upgradeData = DataHelper.GetHeroLevelUp(_actorHero.GetHero().color);

        var article1 = GameData.actor.GetActorArticle(upgradeData.consumeArticle);
        var article1Amount = article1 == null ? 0 : article1.amount;

        var article2 = GameData.actor.GetActorArticle(45);
        var article2Amount = article2 == null ? 0 : article2.amount;

        var totleArticle = article2Amount + article1Amount;

        var exp = _actorHero.GetHeroExpRequire();
        var totle = exp.cumulativeExpRequired + _actorHero.exp;

        var need = 0;
        while (need <= totleArticle && level < 40)
        {
            level++;
            var target = DataHelper.GetHeroExpRequire(level);
            if (target != null)
            {
                need = target.cumulativeExpRequired - totle;
            }
            else
            {
                need = 0;
            }
            if (need > totleArticle)
            {
                level--;
            }

        }

        // If the budget cannot reach even the next level, the target is still set to current plus
        // one. RefreshConsumeArticleAmount then shows it as unaffordable.
        if (level <= _currentHeroHeadVO.level)
        {
            level = _currentHeroHeadVO.level + 1;
        }

        return level;
    }



}
