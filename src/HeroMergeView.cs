/*
 * Drives the hero merge panel. The player puts the hero clicked in heroView's list into a left
 * slot, the target, and a right slot, the consumed hero. OnClickLeftSlot and OnClickRightSlot
 * build a fresh HeroHeadVO from the clicked entry's instanceId, update the slots and the list's
 * choose flags, and then call RefreshMergeView. RefreshMergeView shows a description or, when both
 * slots hold heroes with the same prototypeId and star, the current and previewed attributes, and
 * it enables or darkens the confirm button. Show and MergeOverCallBack both reset the panel
 * through RefreshMergeEmptyView.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroMergeView : HeroBaseView
{
    UIComponents _uiComponents;
    /// <summary>
    /// Its click opens the merge help tips through OnClickMergeHelp.
    /// </summary>
    public UIButton helpButton;

    public UIButton mergeConfirmButton;
    UIText selectHeroText;
    UIText consumeHeroText;
    UIText titleText;
    UIText desText;
    UIText tipText;
    /// <summary>
    /// The left slot's hero becomes targetHeroVO and the right slot's hero becomes consumeHeroVO
    /// when the pair is valid.
    /// </summary>
    public HeroHeadSlot leftSlot;      //左侧槽位
    public HeroHeadSlot rightSlot;       //右侧槽位

    /// <summary>
    /// Holds heroView's clicked list entry at the moment a slot is clicked. Its isChoose and
    /// isClick flags are updated, and the list item is then refreshed.
    /// </summary>
    HeroHeadVO _currentSelectHeroVo;
    /// <summary>
    /// Assigned only in the valid-pair branch of RefreshMergeView and set to null by
    /// RefreshMergeEmptyView. RefreshCurrentAttr and RefreshTargetHeroAttribute read it.
    /// </summary>
    public HeroHeadVO targetHeroVO;
    public HeroHeadVO consumeHeroVO;

    /// <summary>
    /// The left panel shows the target's current attributes; the right panel shows the preview
    /// after merging.
    /// </summary>
    public UIComponents leftAttributeComponent;      //左侧槽位
    public UIComponents rightAttributeComponent;    //右侧槽位

    /// <summary>
    /// Fields ending in _1 belong to the left (current) panel, and fields ending in _2 to the right
    /// (preview) panel.
    /// </summary>
    UIText _hpText_1, _atkText_1, _spdText_1, _defPhyText_1, _defMagText_1, _lvText_1, _spText_1;
    UIText _hpValueText_1, _atkValueText_1, _spdValueText_1, _defPhyValueText_1, _defMagValueText_1, _lvValueText_1, _spValueText_1;

    UIText _hpText_2, _atkText_2, _spdText_2, _defPhyText_2, _defMagText_2, _lvText_2, _spText_2;
    UIText _hpValueText_2, _atkValueText_2, _spdValueText_2, _defPhyValueText_2, _defMagValueText_2, _lvValueText_2, _spValueText_2;


    /// <summary>
    /// The attribute container is shown in place of desText only when the pair is valid.
    /// </summary>
    GameObject _attrObj;//属性

    public HeroMergeView(UIComponents uiComponents) : base(uiComponents)
    {
        _uiComponents = uiComponents;

        // The view type is set before InitComponent runs.
        heroViewType = HeroViewType.merge;//界面类型

        InitComponent();

    }
    //初始化组件
    void InitComponent()
    {
        //一系列文本信息
        selectHeroText = uiComponents.texts[0] as UIText;
        // The indices of texts 0 to 4, buttons 0 and 1 and objs 0 to 4 must match the order of the
        // prefab's component lists.
        selectHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_30");

        consumeHeroText = uiComponents.texts[1] as UIText;
        consumeHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_36");

        titleText = uiComponents.texts[2] as UIText;
        titleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_33");

        desText = uiComponents.texts[3] as UIText;
        desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_34");

        tipText = uiComponents.texts[4] as UIText;
        tipText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_35");


        helpButton = uiComponents.buttons[0] as UIButton;
        mergeConfirmButton = uiComponents.buttons[1] as UIButton;
        mergeConfirmButton.buttonText.text = Game.LOC_TEXT("BTN_70");

        // HeroHeadSlot is added at runtime and initialized before its click handler is bound.
        leftSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
        leftSlot.Initialize();
        UIEventTrigger.Get(leftSlot).onClick = OnClickLeftSlot;

        rightSlot = uiComponents.objs[1].AddComponent<HeroHeadSlot>();
        rightSlot.Initialize();
        UIEventTrigger.Get(rightSlot).onClick = OnClickRightSlot;

        UIEventTrigger.Get(helpButton).onClick = OnClickMergeHelp;


        //初始化属性
        leftAttributeComponent = uiComponents.objs[2].GetComponent<UIComponents>();
        rightAttributeComponent = uiComponents.objs[3].GetComponent<UIComponents>();

        // The attribute components must be assigned before the two Init calls, which read their
        // objs.
        _attrObj = uiComponents.objs[4];
        InitLeftAttribute();
        InitRightAttribute();
    }


    /* 初始化左侧属性内容 */
    void InitLeftAttribute()
    {
        //文本信息
        _hpText_1 = leftAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
        // Each attribute row has its label at child 0 and its value at child 1. Rows 0 to 6 are
        // hp, attack, speed, physical defence, magic defence, level and sp.
        _atkText_1 = leftAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
        _spdText_1 = leftAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
        _defPhyText_1 = leftAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
        _defMagText_1 = leftAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
        _lvText_1 = leftAttributeComponent.objs[5].transform.GetChild(0).GetComponent<UIText>();
        _spText_1 = leftAttributeComponent.objs[6].transform.GetChild(0).GetComponent<UIText>();

        // Both panels use the same label keys; only the value texts differ.
        _hpText_1.text = Game.LOC_TEXT("HERO_DETAIL_013");
        _atkText_1.text = Game.LOC_TEXT("HERO_DETAIL_014");
        _spdText_1.text = Game.LOC_TEXT("HERO_DETAIL_015");
        _defPhyText_1.text = Game.LOC_TEXT("HERO_DETAIL_016");
        _defMagText_1.text = Game.LOC_TEXT("HERO_DETAIL_017");
        _lvText_1.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12");
        _spText_1.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_SP_1");


        //属性值信息
        _hpValueText_1 = leftAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
        // RefreshCurrentAttr fills these value texts from targetHeroVO.
        _atkValueText_1 = leftAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
        _spdValueText_1 = leftAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
        _defPhyValueText_1 = leftAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>();
        _defMagValueText_1 = leftAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
        _lvValueText_1 = leftAttributeComponent.objs[5].transform.GetChild(1).GetComponent<UIText>();
        _spValueText_1 = leftAttributeComponent.objs[6].transform.GetChild(1).GetComponent<UIText>();


    }

    /* 初始化右侧属性内容 */
    void InitRightAttribute()
    {
        //文本信息
        _hpText_2 = rightAttributeComponent.objs[0].transform.GetChild(0).GetComponent<UIText>();
        // Same row layout as the left panel.
        _atkText_2 = rightAttributeComponent.objs[1].transform.GetChild(0).GetComponent<UIText>();
        _spdText_2 = rightAttributeComponent.objs[2].transform.GetChild(0).GetComponent<UIText>();
        _defPhyText_2 = rightAttributeComponent.objs[3].transform.GetChild(0).GetComponent<UIText>();
        _defMagText_2 = rightAttributeComponent.objs[4].transform.GetChild(0).GetComponent<UIText>();
        _lvText_2 = rightAttributeComponent.objs[5].transform.GetChild(0).GetComponent<UIText>();
        _spText_2 = rightAttributeComponent.objs[6].transform.GetChild(0).GetComponent<UIText>();

        _hpText_2.text = Game.LOC_TEXT("HERO_DETAIL_013");
        _atkText_2.text = Game.LOC_TEXT("HERO_DETAIL_014");
        _spdText_2.text = Game.LOC_TEXT("HERO_DETAIL_015");
        _defPhyText_2.text = Game.LOC_TEXT("HERO_DETAIL_016");
        _defMagText_2.text = Game.LOC_TEXT("HERO_DETAIL_017");
        _lvText_2.text = Game.LOC_TEXT("MAIN_HERO_VIEW_12");
        _spText_2.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_SP_1");


        //属性值信息
        _hpValueText_2 = rightAttributeComponent.objs[0].transform.GetChild(1).GetComponent<UIText>();
        // RefreshTargetHeroAttribute fills these value texts and restyles each one to mark changed
        // values.
        _atkValueText_2 = rightAttributeComponent.objs[1].transform.GetChild(1).GetComponent<UIText>();
        _spdValueText_2 = rightAttributeComponent.objs[2].transform.GetChild(1).GetComponent<UIText>();
        _defPhyValueText_2 = rightAttributeComponent.objs[3].transform.GetChild(1).GetComponent<UIText>();
        _defMagValueText_2 = rightAttributeComponent.objs[4].transform.GetChild(1).GetComponent<UIText>();
        _lvValueText_2 = rightAttributeComponent.objs[5].transform.GetChild(1).GetComponent<UIText>();
        _spValueText_2 = rightAttributeComponent.objs[6].transform.GetChild(1).GetComponent<UIText>();

    }

    /* 显示 */
    public override void Show()
    {
        base.Show();
        // The panel always opens with both slots empty and the button disabled.
        RefreshMergeEmptyView();
    }

    /* 打开融合帮助 */
    private void OnClickMergeHelp(GameObject go)
    {
        // Opens HelpTipsView with the HELP_MERGEUP key and a null action; the two booleans are
        // passed as written.
        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, System.Action>(GameConstant.HELP_MERGEUP, null), false, true);
    }

    /* 保存一个空的融合界面 */
    public void RefreshMergeEmptyView()
    {
        // Clears both slots and both chosen heroes. RefreshMergeView then takes the left-empty
        // path: description key 34, no attributes, button darkened.
        leftSlot.isEmpty = true;
        rightSlot.isEmpty = true;
        targetHeroVO = null;
        consumeHeroVO = null;
        RefreshMergeView();
    }

    /// <summary>
    /// Puts the hero clicked in the list into the left slot. If nothing is clicked, or
    /// TransformActorHero returns null, only RefreshMergeView runs.
    /// </summary>
    void OnClickLeftSlot(GameObject go)
    {
        _currentSelectHeroVo = heroView.currentClickHeroHeadVO;
        HeroHeadVO heroHeadVO = null;
        if (_currentSelectHeroVo != null) heroHeadVO = HeroHeadVO.TransformActorHero(_currentSelectHeroVo.instanceId);
        if (heroHeadVO != null)
        {
            if (leftSlot.isEmpty)
            {
                // If the same hero already sits in the right slot, that slot is marked empty, so
                // one hero never fills both slots.
                if (!rightSlot.isEmpty && heroHeadVO.instanceId == rightSlot.heroHeadItem.heroHeadVO.instanceId) rightSlot.isEmpty = true;
                //刷新数据
                leftSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                leftSlot.isClick = false;
                _currentSelectHeroVo.isChoose = true;
                _currentSelectHeroVo.isClick = false;
                heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
            }
            else
            {
                // Swap case: the clicked hero is already on the right. For example, with A on the
                // left and B on the right, clicking B for the left gives B on the left and A on
                // the right.
                if (!rightSlot.isEmpty && heroHeadVO.instanceId == rightSlot.heroHeadItem.heroHeadVO.instanceId)
                {
                    //如果右侧槽位也不为空，且选择重复的时候,交换数据就可以了
                    HeroHeadVO leftheroVo = leftSlot.heroHeadItem.heroHeadVO;
                    heroHeadVO.isChoose = false;
                    leftSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                    leftSlot.isClick = false;
                    _currentSelectHeroVo.isChoose = true;
                    _currentSelectHeroVo.isClick = false;
                    heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
                    leftheroVo.isChoose = false;
                    rightSlot.RefreshHeroHeadItem(leftheroVo, 1);
                    rightSlot.isClick = false;
                }
                else
                {
                    //刷新数据
                    if (heroHeadVO.instanceId != leftSlot.heroHeadItem.heroHeadVO.instanceId)
                    {
                        HeroHeadVO tempHeroHeadVO = leftSlot.heroHeadItem.heroHeadVO;
                        tempHeroHeadVO.isChoose = false;
                        heroView.RefreshHeroListChooseState(tempHeroHeadVO.instanceId, false);
                        leftSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                        leftSlot.isClick = false;
                        _currentSelectHeroVo.isChoose = true;
                    }
                    _currentSelectHeroVo.isClick = false;
                    heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
                }
            }
        }
        // Runs after every click so the description, attributes and button match the slots.
        RefreshMergeView();
    }

    /// <summary>
    /// Mirrors OnClickLeftSlot with the left and right roles exchanged.
    /// </summary>
    void OnClickRightSlot(GameObject go)
    {
        _currentSelectHeroVo = heroView.currentClickHeroHeadVO;
        HeroHeadVO heroHeadVO = null;
        if (_currentSelectHeroVo != null) heroHeadVO = HeroHeadVO.TransformActorHero(_currentSelectHeroVo.instanceId);
        if (heroHeadVO != null)
        {
            if (rightSlot.isEmpty)
            {
                // The left slot is emptied if it held the same hero.
                if (!leftSlot.isEmpty && heroHeadVO.instanceId == leftSlot.heroHeadItem.heroHeadVO.instanceId) leftSlot.isEmpty = true;
                //刷新数据
                rightSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                rightSlot.isClick = false;
                _currentSelectHeroVo.isChoose = true;
                _currentSelectHeroVo.isClick = false;
                heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
            }
            else
            {
                // Swap case: the right slot's previous hero moves to the left slot.
                if (!leftSlot.isEmpty && heroHeadVO.instanceId == leftSlot.heroHeadItem.heroHeadVO.instanceId)
                {
                    //如果左侧槽位也不为空，且选择重复的时候,交换数据就可以了
                    HeroHeadVO rightHeroVo = rightSlot.heroHeadItem.heroHeadVO;
                    heroHeadVO.isChoose = false;
                    rightSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                    rightSlot.isClick = false;
                    _currentSelectHeroVo.isChoose = true;
                    _currentSelectHeroVo.isClick = false;
                    heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
                    rightHeroVo.isChoose = false;
                    leftSlot.RefreshHeroHeadItem(rightHeroVo, 1);
                    leftSlot.isClick = false;
                }
                else
                {
                    //刷新数据
                    if (heroHeadVO.instanceId != rightSlot.heroHeadItem.heroHeadVO.instanceId)
                    {
                        HeroHeadVO tempHeroHeadVO = rightSlot.heroHeadItem.heroHeadVO;
                        tempHeroHeadVO.isChoose = false;
                        heroView.RefreshHeroListChooseState(tempHeroHeadVO.instanceId, false);
                        rightSlot.RefreshHeroHeadItem(heroHeadVO, 1);
                        rightSlot.isClick = false;
                        _currentSelectHeroVo.isChoose = true;
                    }
                    _currentSelectHeroVo.isClick = false;
                    heroView.RefreshHeroListHeroHeadItem(_currentSelectHeroVo);
                }
            }
        }
        RefreshMergeView();
    }


    /* 刷新融合界面 */
    void RefreshMergeView()
    {
        // This stays false unless both slots are filled with heroes that share prototypeId and
        // star.
        var magerCanUse = false;//融合按钮置灰状态

        // Left empty gives key 34. Left filled with right empty gives key 37. Both filled but
        // mismatched gives key 38 and a cross on the right slot.
        if (leftSlot.isEmpty)
        {
            RefreshAttribute(false);
            desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_34");
        }
        else
        {
            if (rightSlot.isEmpty)
            {
                RefreshAttribute(false);
                desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_37");
            }
            else
            {

                //限制只有名称相同且星级相同的英雄可以进行融合
                if (leftSlot.heroHeadItem.heroHeadVO.prototypeId == rightSlot.heroHeadItem.heroHeadVO.prototypeId && leftSlot.heroHeadItem.heroHeadVO.star == rightSlot.heroHeadItem.heroHeadVO.star)
                {
                    // For example, two heroes with prototypeId 1001 and star 3 pass, while star 3
                    // against star 4 fails. The target and consumed heroes are set before
                    // RefreshAttribute(true), because the preview reads targetHeroVO.
                    magerCanUse = true;
                    rightSlot.heroHeadItem.isCross = false;
                    targetHeroVO = leftSlot.heroHeadItem.heroHeadVO;
                    consumeHeroVO = rightSlot.heroHeadItem.heroHeadVO;

                    RefreshAttribute(true);
                }
                else
                {
                    RefreshAttribute(false);
                    desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_38");
                    // The cross marks the right slot's hero as unable to merge with the left one.
                    rightSlot.heroHeadItem.isCross = true;
                }
            }
        }
        // The button state is applied last, from the result of the checks above.
        RefreshMergeButton(magerCanUse);
    }


    /// <summary>
    /// Enables or disables the button's UIEventTrigger when one is present. It then un-greys or
    /// darkens every MaskableGraphic below the button, inactive ones included, because true is
    /// passed.
    /// </summary>
    void RefreshMergeButton(bool canMerge)
    {
        if (canMerge)
        {
            if (mergeConfirmButton.GetComponent<UIEventTrigger>() != null)
                mergeConfirmButton.GetComponent<UIEventTrigger>().enabled = true;
            foreach (var masketGraphic in mergeConfirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(masketGraphic);
            }
        }
        else
        {
            if (mergeConfirmButton.GetComponent<UIEventTrigger>() != null)
                mergeConfirmButton.GetComponent<UIEventTrigger>().enabled = false;
            foreach (var masketGraphic in mergeConfirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(masketGraphic);
            }
        }
    }

    /********属性************/
    void RefreshAttribute(bool isShowAttr)
    {
        // Either the attribute panel or desText is visible, never both. When attributes are
        // hidden, desText shows whatever the caller set.
        if (isShowAttr)
        {
            RefreshCurrentAttr();
            RefreshTargetHeroAttribute();
            _attrObj.SetActive(true);
            desText.gameObject.SetActive(false);
        }
        else
        {
            _attrObj.SetActive(false);
            desText.gameObject.SetActive(true);
        }

    }

    //刷新当前属性
    void RefreshCurrentAttr()
    {
        // The level shows as "level+grade" when grade is non-zero; for example, level 30 with
        // grade 2 shows "30+2", and grade 0 shows "30".
        if (targetHeroVO != null)
        {
            if (targetHeroVO.grade != 0)
            {
                _lvValueText_1.text = targetHeroVO.level + "+" + targetHeroVO.grade;
            }
            else
            {
                _lvValueText_1.text = targetHeroVO.level.ToString();
            }
            _hpValueText_1.text = targetHeroVO.hp.value.ToString();
            _atkValueText_1.text = targetHeroVO.dmg.value.ToString();
            _spdValueText_1.text = targetHeroVO.speed.value.ToString();
            _defPhyValueText_1.text = targetHeroVO.defPhy.value.ToString();
            _defMagValueText_1.text = targetHeroVO.defMag.value.ToString();
            _spValueText_1.text = targetHeroVO.sp.value.ToString();
        }
    }

    //刷新目标英雄属性

    void RefreshTargetHeroAttribute()
    {
        // Works on a Clone() of the owned ActorHero. Grade goes up by one, and sp rises by the
        // gainSp of the hero grade entry for the hero's star. figureRoleVo is cleared before
        // FigureVO.TransformActorHero builds the preview figure.
        ActorHero tempHeroVO = GameData.actor.GetActorHero(this.targetHeroVO.instanceId);
        ActorHero tempActorHero = tempHeroVO.Clone() as ActorHero;

        tempActorHero.grade += 1;//升级属性加一位

        var gradeData = DataHelper.GetHeroGrade(tempActorHero.star);
        tempActorHero.sp += gradeData.gainSp;//星级属性加一位
        tempActorHero.figureRoleVo = null;//清空属性重置
        var figureVO = FigureVO.TransformActorHero(tempActorHero);

        // Each preview value whose number equals the current one gets one style, and any changed
        // value gets the other. The level shows as figure level plus the new grade; for example,
        // current 30+2 previews as 30+3.
        _lvValueText_2.StyleName = (figureVO.level == targetHeroVO.level && figureVO.grade == targetHeroVO.grade) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _lvValueText_2.text = figureVO.level + "+" + tempActorHero.grade;

        _hpValueText_2.StyleName = (figureVO.hp.value == targetHeroVO.hp.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _hpValueText_2.text = figureVO.hp.value.ToString();

        _atkValueText_2.StyleName = (figureVO.dmg.value == targetHeroVO.dmg.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _atkValueText_2.text = figureVO.dmg.value.ToString();

        _spdValueText_2.StyleName = (figureVO.speed.value == targetHeroVO.speed.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _spdValueText_2.text = figureVO.speed.value.ToString();

        _defPhyValueText_2.StyleName = (figureVO.defPhy.value == targetHeroVO.defPhy.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _defPhyValueText_2.text = figureVO.defPhy.value.ToString();

        _defMagValueText_2.StyleName = (figureVO.defMag.value == targetHeroVO.defMag.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _defMagValueText_2.text = figureVO.defMag.value.ToString();

        _spValueText_2.StyleName = (figureVO.sp.value == targetHeroVO.sp.value) ? "1_36_C001_4_C005" : "1_36_C014_4_C005";
        _spValueText_2.text = figureVO.sp.value.ToString();
    }

    public void MergeOverCallBack()
    {
        // Returns the panel to its empty state, as Show does.
        RefreshMergeEmptyView();
    }
}
