/*
 * Shows one hero's stats, level, name, weapon type, skill icons and Spine animation in a single
 * panel, and opens detail views or tips when its parts are tapped. InitComponent must run first:
 * it binds the widgets by index, builds the skill-slot and attribute maps, and attaches a
 * SkillIcon or FigureAttributeItem to each. RefreshHeroInfo is the single entry point; it stores
 * the FigureVO in figureDetailVo and then refreshes attributes, skills and animation in that
 * order. The click handlers and RefreshHeroAnimation read that stored field, so it must be set
 * before they run. Passing null, as Clean does, resets every part to an empty state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using System;

public class HeroInfoComponent : CustomComponent
{
    public Slider hpSlider;
    public Slider atkSlider;
    public Slider spdSlider;
    public Slider defSlider;
    public Slider resSlider;
    public Slider expSlider;

    public UIText hpText;
    public UIText atkText;
    public UIText spdText;
    public UIText defText;
    public UIText resText;
    public UIText levelText;
    public UIText heroNameText;

    public UIButton lookButton;

    public Image weaponTypeImage;
    public Image starImage;
    public Image clickImage;

    private GameObject _ASkillPos;
    private GameObject _BSkillPos;
    private GameObject _CSkillPos;
    private GameObject _SSkillPos;
    private GameObject _normal_1_pos;
    private GameObject _normal_2_pos;
    private GameObject _normal_3_pos;
    private GameObject _animationPos;
    private GameObject _heroAnimationObj;
    /// <summary>
    /// Name of the skeleton now on screen; RefreshHeroAnimation compares against it to skip
    /// reloading the same asset.
    /// </summary>
    private string _currentSkeletonName;
    /// <summary>
    /// Counter bumped on every RefreshHeroAnimation call; each async load captures its own value
    /// and gives up if the counter has moved on.
    /// </summary>
    private int _animationRequestId;

    /// <summary>
    /// Slot key to the GameObject holding that slot's icon. Keys 1 to 7 are also passed to
    /// SkillIcon.SetSkillType and matched against SkillVO.type, so they double as skill type
    /// values.
    /// </summary>
    private Dictionary<int, GameObject> _skillPosDic = new Dictionary<int, GameObject>();

    public Dictionary<int, SkillIcon> skillIconDic = new Dictionary<int, SkillIcon>();
    /// <summary>
    /// Keyed 11 to 15, one entry per stat slider: hp, attack, speed, physical defence and magic
    /// defence, in that order.
    /// </summary>
    public Dictionary<int, FigureAttributeItem> attrItemDic = new Dictionary<int, FigureAttributeItem>();

    public FigureVO figureDetailVo;

    protected override void InitComponent()
    {
        base.InitComponent();

        // Each widget is bound by its index in the prefab's UIComponents lists, so reordering
        // those lists changes which widget each field points to.
        hpSlider = uiComponents.sliders[0];
        atkSlider = uiComponents.sliders[1];
        spdSlider = uiComponents.sliders[2];
        defSlider = uiComponents.sliders[3];
        resSlider = uiComponents.sliders[4];
        expSlider = uiComponents.sliders[5];

        hpText = uiComponents.texts[0] as UIText;
        atkText = uiComponents.texts[1] as UIText;
        spdText = uiComponents.texts[2] as UIText;
        defText = uiComponents.texts[3] as UIText;
        resText = uiComponents.texts[4] as UIText;
        levelText = uiComponents.texts[5] as UIText;
        heroNameText = uiComponents.texts[6] as UIText;

        lookButton = uiComponents.buttons[0] as UIButton;

        weaponTypeImage = uiComponents.images[0];
        starImage = uiComponents.images[1];
        clickImage = uiComponents.images[2];

        _ASkillPos = uiComponents.objs[0];
        _BSkillPos = uiComponents.objs[1];
        _CSkillPos = uiComponents.objs[2];
        _SSkillPos = uiComponents.objs[3];
        _normal_1_pos = uiComponents.objs[4];
        _normal_2_pos = uiComponents.objs[5];
        _normal_3_pos = uiComponents.objs[6];
        _animationPos = uiComponents.objs[7];

        // Keys 1 to 3 map to the normal slots and 4 to 7 to the A, B, C and S slots; the keys must
        // match the skill types that RefreshHeroSkill compares.
        _skillPosDic.Add(1, _normal_1_pos);
        _skillPosDic.Add(2, _normal_2_pos);
        _skillPosDic.Add(3, _normal_3_pos);
        _skillPosDic.Add(4, _ASkillPos);
        _skillPosDic.Add(5, _BSkillPos);
        _skillPosDic.Add(6, _CSkillPos);
        _skillPosDic.Add(7, _SSkillPos);

        // Both helpers depend on the maps and sliders bound above, so they must run after those
        // lines.
        InitSkillIcon();
        InitAttribute();

        UIEventTrigger.Get(lookButton).onClick = OnClickLookButton;
        UIEventTrigger.Get(weaponTypeImage).onClick = OnClickWeaponType;
        // heroNameText gets a handler here and again on the next line; the assignment on the
        // following line is the one left in place.
        UIEventTrigger.Get(levelText).onClick = OnClickLevel;
        UIEventTrigger.Get(heroNameText).onClick = OnClickLevel;
        UIEventTrigger.Get(heroNameText).onClick = OnClickNameText;
        UIEventTrigger.Get(clickImage).onClick = OnClickLookButton;
    }

    private void InitSkillIcon()
    {
        foreach (var item in _skillPosDic)
        {
            // The SkillIcon goes on the slot's first child, not on the slot itself, so each slot
            // object needs at least one child.
            SkillIcon skillIcon = item.Value.transform.GetChild(0).gameObject.AddComponent<SkillIcon>();
            skillIcon.Initialize();
            skillIcon.SetSkillType(item.Key);
            skillIconDic.Add(item.Key, skillIcon);
        }
    }

    private void InitAttribute()
    {
        // Each attribute item sits on its slider's GameObject and is initialised only after all
        // five are in the map.
        FigureAttributeItem hpAttrItem = hpSlider.gameObject.AddComponent<FigureAttributeItem>();
        attrItemDic.Add(11, hpAttrItem);

        FigureAttributeItem atkAttrItem = atkSlider.gameObject.AddComponent<FigureAttributeItem>();
        attrItemDic.Add(12, atkAttrItem);

        FigureAttributeItem spdAttrItem = spdSlider.gameObject.AddComponent<FigureAttributeItem>();
        attrItemDic.Add(13, spdAttrItem);

        FigureAttributeItem defAttrItem = defSlider.gameObject.AddComponent<FigureAttributeItem>();
        attrItemDic.Add(14, defAttrItem);

        FigureAttributeItem resAttrItem = resSlider.gameObject.AddComponent<FigureAttributeItem>();
        attrItemDic.Add(15, resAttrItem);
        foreach(var item in attrItemDic)
        {
            item.Value.Initialize();
        }
    }

    private void OnClickLookButton(GameObject go)
    {
        // The hero detail view receives the current FigureVO together with the value 2.
        Tuple<FigureVO, int> Pair = new Tuple<FigureVO, int>(figureDetailVo, 2);
        Game.ViewManager.OpenHeroDetailView(Pair);
    }

    private void OnClickWeaponType(GameObject go)
    {
        var tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.clickBGName = "bg_click_tip_circle";
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        // Looks up the weapon entry by the hero's weapon type and color, so this handler needs
        // figureDetailVo to be set.
        RoleWeapon roleWeapon = DataHelper.GetRoleWeapon(figureDetailVo.weaponType, figureDetailVo.color);
        tipsData.data = roleWeapon;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }

    private void OnClickLevel(GameObject go)
    {
        var tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        // Attribute 18 supplies the title and description shown in the tip; the title is wrapped
        // in a white color tag.
        RoleAttribute roleAttribute = DataHelper.GetRoleAttribute(18); //等级
        string title = string.Format("<color=#FFFFFFFF>{0}</color>",roleAttribute.name);
        string description = roleAttribute.description;
        var content = new Tuple<string,string>(title,description);
        tipsData.data = content;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }

    private void OnClickNameText(GameObject go)
    {
        var tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        // If there is no hero or its description is empty, the localized fallback text is shown
        // instead.
        string description = figureDetailVo != null ? figureDetailVo.description : null;
        if (string.IsNullOrEmpty(description))
        {
            description = Game.LOC_TEXT("TIPS_CLICK_VIEW_07");
        }
        string content = description;
        tipsData.data = content;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }

    public void RefreshHeroInfo(FigureVO figureDetailVo)
    {
        // Only a non-null hero shows the weapon image; an empty weaponIcon is logged and the image
        // keeps its previous sprite while staying visible.
        if(figureDetailVo != null)
        {
            this.figureDetailVo = figureDetailVo;
            if(string.IsNullOrEmpty(figureDetailVo.weaponIcon))
            {
                Log.Debug(string.Format("{0} weaponIcon is null", figureDetailVo.prototypeId));
            }
            else
            {
                UIUtils.SetOnceSprite(weaponTypeImage, figureDetailVo.weaponIcon);
            }
            weaponTypeImage.gameObject.SetActive(true);
        }
        else
        {
            this.figureDetailVo = null;
            weaponTypeImage.gameObject.SetActive(false);
        }

        // All three refreshes run even for null, and each has its own empty-state branch.
        RefreshHeroAttribute(figureDetailVo);
        RefreshHeroSkill(figureDetailVo);
        RefreshHeroAnimation(figureDetailVo);
    }


    public void RefreshHeroAttribute(FigureVO figureDetailVo)
    {
        // With no hero, each attribute item gets a fresh AttributeVO of its own type, the star is
        // hidden, the level shows the localized level text with 0 and the name shows "--".
        if(figureDetailVo == null)
        {
            attrItemDic[11].UpdateAttributeItemWithType(new AttributeVO(11));
            attrItemDic[12].UpdateAttributeItemWithType(new AttributeVO(12));
            attrItemDic[13].UpdateAttributeItemWithType(new AttributeVO(13));
            attrItemDic[14].UpdateAttributeItemWithType(new AttributeVO(14));
            attrItemDic[15].UpdateAttributeItemWithType(new AttributeVO(15));
            starImage.gameObject.SetActive(false);
            levelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07",0);
            heroNameText.text = "--";
        }
        else
        {
            attrItemDic[11].UpdateAttributeItemWithType(figureDetailVo.hp);
            attrItemDic[12].UpdateAttributeItemWithType(figureDetailVo.dmg);
            attrItemDic[13].UpdateAttributeItemWithType(figureDetailVo.speed);
            attrItemDic[14].UpdateAttributeItemWithType(figureDetailVo.defPhy);
            attrItemDic[15].UpdateAttributeItemWithType(figureDetailVo.defMag);
            starImage.gameObject.SetActive(true);
            UIUtils.SetTSSprite(starImage, "hero_detail_star_" + figureDetailVo.star);
            // A positive grade is appended after the level in a second color; for example, level
            // 30 with grade 2 shows the localized level text for 30 followed by "+2".
            if (figureDetailVo.grade > 0)
            {
                levelText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#00C0FFFF>{1}</color>", Game.LOC_TEXT("MAIN_HERO_VIEW_07", figureDetailVo.level),"+" + figureDetailVo.grade);
            }
            else
            {
                levelText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_07",figureDetailVo.level);
            }
            heroNameText.text = figureDetailVo.name;
        }
        // The exp bar is refreshed here, so RefreshHeroInfo needs no separate call for it.
        RefreshExpSlider(figureDetailVo);
    }


    public void RefreshHeroSkill(FigureVO figureDetailVo)
    {
        if(figureDetailVo == null)
        {
            foreach(var item in skillIconDic)
            {
                item.Value.SetSkillIcon(null);
            }
            return;
        }
        // Each slot scans the whole skill list; if two skills share a slot's type, the later one
        // wins, and a slot with no match is cleared with null.
        var skillVoList = figureDetailVo.SkillVos;
        foreach(var item in skillIconDic)
        {
            SkillVO currentSkill = null;
            for(int i = 0; i < skillVoList.Count; i++)
            {
                if(skillVoList[i].type == item.Key)
                {
                    currentSkill = skillVoList[i];
                }
            }
            item.Value.SetSkillIcon(currentSkill);
        }
    }

    /// <summary>
    /// Works from the figureDetailVo field rather than from its argument, so it relies on
    /// RefreshHeroInfo having stored the hero first.
    /// </summary>
    public void RefreshHeroAnimation(FigureVO figureDatailVo)
    {
        // Claims a new request id before any early return, so loads started by earlier calls are
        // ignored once they finish.
        var requestId = ++_animationRequestId;
        // With no hero, the skeleton name is cleared so that the next hero always reloads, and the
        // animation object is hidden.
        if(figureDetailVo == null)
        {
            _currentSkeletonName = string.Empty;
            _animationPos.gameObject.SetActive(false);
            return;
        }
        _animationPos.gameObject.SetActive(true);
        SkeletonGraphic skeleton = _animationPos.GetComponent<SkeletonGraphic>();
        if (skeleton == null) skeleton = _animationPos.AddComponent<SkeletonGraphic>();
        Hero hero = DataHelper.GetHero(figureDetailVo.prototypeId);
        var skeletonName = hero.resource.animation;
        // A new skeleton is swapped in only after both the fade-out and the asset load have
        // finished. For the same skeleton, the code only plays a fade-out and fade-in.
        if (skeletonName != _currentSkeletonName)
        {
            var loadCount = 0;
            var skeletonAsset = null as SkeletonDataAsset;
            // Both callbacks increment loadCount, so the swap proceeds only on the second call,
            // whichever finishes first.
            Action<int, SkeletonDataAsset> refreshImpl = (count, asset) =>
            {
                // A later refresh has taken over, so this one's late callbacks do nothing.
                if (requestId != _animationRequestId)
                {
                    return;
                }
                // Keeps the first non-null asset. If the load ends first (count 1, asset set) and
                // the fade ends second (count 2, asset null), the stored asset is still used.
                skeletonAsset = skeletonAsset ?? asset;
                // A null asset never leads to a swap, so the old skeleton name is kept and a later
                // call for the same hero will try again.
                if (count < 2 || skeletonAsset == null)
                {
                    return;
                }
                skeleton.Clear();
                skeleton.startingAnimation = "stand";
                skeleton.startingLoop = true;
                skeleton.raycastTarget = false;
                skeleton.skeletonDataAsset = skeletonAsset;
                skeleton.Initialize(false);
                skeleton.SetMaterialDirty();
                skeleton.DOFade(1, 0.2f);
                // The name is recorded only after a successful swap, so an interrupted load leaves
                // the old name in place.
                _currentSkeletonName = skeletonName;
            };
            skeleton.DOFade(0, 0.2f).OnComplete(() =>
            {
                loadCount++;
                refreshImpl(loadCount, null);
            });
            Game.AssetManager.GetAsset<SkeletonDataAsset>(skeletonName + "_SkeletonData", asset =>
            {
                loadCount++;
                refreshImpl(loadCount, asset);
            });
        }
        else
        {
            // The sequence is auto-killed once it finishes, so nothing needs to hold on to it.
            var sequence = DOTween.Sequence().SetAutoKill(true);
            sequence.Append(skeleton.DOFade(0, 0.2f));
            sequence.Append(skeleton.DOFade(1, 0.2f));
        }
    }

    public void RefreshExpSlider(FigureVO figureDetailVo)
    {
        if(figureDetailVo != null)
        {
            // When nextExp is 0, max and value are both set to exp, so the bar shows full; for
            // example, exp 500 gives 500 out of 500.
            if(figureDetailVo.nextExp != 0)
            {
                expSlider.maxValue = figureDetailVo.nextExp;
                expSlider.value = figureDetailVo.exp;
            }
            else
            {
                expSlider.maxValue = figureDetailVo.exp;
                expSlider.value = figureDetailVo.exp;
            }
        }
        else
        {
            // With no hero, the bar is set to 0 out of 0.
            expSlider.maxValue = 0;
            expSlider.value = 0;
        }
    }

    public override void Clean()
    {
        // Resets every part through the null path; the skeleton name is cleared again afterwards,
        // so the next hero always loads its animation.
        RefreshHeroInfo(null);
        _currentSkeletonName = string.Empty;
    }
}
