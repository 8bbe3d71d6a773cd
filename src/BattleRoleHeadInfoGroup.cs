/*
 * Shows one RoleVO in a battle panel: its name, portrait, star background, level, experience, HP,
 * four attribute rows, weapon image and seven skill icons. InitComponent binds the controls by
 * fixed index from uiComponents and attaches AttributeItem and SKillBaseIcon to objs 0–10. It must
 * run before either Show method, because those use the bound fields without null checks except for
 * name, portrait and star image. ShowRoleInfo and ShowRoleInfoInUI store the role and refresh
 * every element in the same order. They differ only in how HP is drawn. Clean passes the three
 * images to UIUtils.SetLucidSprite, and Unload unloads the attribute items and drops the portrait.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattleRoleHeadInfoGroup : CustomComponent
{
    Text _nameText;
    Text _levelText;
    Text _expAmountText;
    Slider _hpSlider;
    Slider _expSlider;

    // 属性
    AttributeItem _atkAttributeGroup;
    AttributeItem _speedAttributeGroup;
    AttributeItem _defPhyAttributeGroup;
    AttributeItem _defMagAttributeGroup;

    // 技能
    SKillBaseIcon _weaponSkillIcon;
    SKillBaseIcon _ultSkillIcon;
    SKillBaseIcon _stuntSkillIcon;
    SKillBaseIcon _aSkillIcon;
    SKillBaseIcon _bSkillIcon;
    SKillBaseIcon _cSkillIcon;
    SKillBaseIcon _sSkillIcon;
    GameObject _skillGroup;

    Image _weaponImg;
    Image _headImg;
    Image _starBackgroundImg;

    // Data
    RoleVO _roleVo;
    Button _checkBtn;

    string _currentRoleId = string.Empty;

    /// <summary>
    /// The prefab's lists must hold at least 3 texts, 3 images, 1 button, 2 sliders and 11 objs, in
    /// exactly this order; shifting an entry binds the wrong control.
    /// </summary>
    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0];
        _levelText = uiComponents.texts[1];
        _expAmountText = uiComponents.texts[2];
        _weaponImg = uiComponents.images[0];
        _headImg = uiComponents.images[1];
        _starBackgroundImg = uiComponents.images[2];
        _checkBtn = uiComponents.buttons[0];
        _expSlider = uiComponents.sliders[0];
        _hpSlider = uiComponents.sliders[1];

        _atkAttributeGroup = uiComponents.objs[0].AddComponent<AttributeItem>();
        _atkAttributeGroup.Initialize();
        _speedAttributeGroup = uiComponents.objs[1].AddComponent<AttributeItem>();
        _speedAttributeGroup.Initialize();
        _defPhyAttributeGroup = uiComponents.objs[2].AddComponent<AttributeItem>();
        _defPhyAttributeGroup.Initialize();
        _defMagAttributeGroup = uiComponents.objs[3].AddComponent<AttributeItem>();
        _defMagAttributeGroup.Initialize();

        _weaponSkillIcon = uiComponents.objs[4].AddComponent<SKillBaseIcon>();
        _weaponSkillIcon.Initialize();
        _ultSkillIcon = uiComponents.objs[5].AddComponent<SKillBaseIcon>();
        _ultSkillIcon.Initialize();
        _stuntSkillIcon = uiComponents.objs[6].AddComponent<SKillBaseIcon>();
        _stuntSkillIcon.Initialize();
        _aSkillIcon = uiComponents.objs[7].AddComponent<SKillBaseIcon>();
        _aSkillIcon.Initialize();
        _bSkillIcon = uiComponents.objs[8].AddComponent<SKillBaseIcon>();
        _bSkillIcon.Initialize();
        _cSkillIcon = uiComponents.objs[9].AddComponent<SKillBaseIcon>();
        _cSkillIcon.Initialize();
        _sSkillIcon = uiComponents.objs[10].AddComponent<SKillBaseIcon>();
        _sSkillIcon.Initialize();

        // The button is optional. The handler reads _roleVo when clicked, so it relies on a Show
        // method having set the role first.
        if (_checkBtn != null)
        {
            UIEventTrigger.Get(_checkBtn).onClick = (go) =>
            {
                // While GameData.GuideEnable is set, the click does nothing.
                if (GameData.GuideEnable)
                {
                    return;
                }
                // The second item is 1 for a role on the attack team and 0 for any other team. It
                // is passed with the role to OpenHeroDetailView.
                Tuple<FigureVO, int> values;
                if (_roleVo.teamType != CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
                {
                    values = new Tuple<FigureVO, int>(_roleVo, 0);
                }
                else
                {
                    values = new Tuple<FigureVO, int>(_roleVo, 1);
                }

                Game.ViewManager.OpenHeroDetailView(values);
            };
        }
    }

    /// <summary>
    /// Same as ShowRoleInfo except HP goes through UpdateHP: the bar is emptied and the text shows
    /// the current value alone, e.g. "75".
    /// </summary>
    public void ShowRoleInfoInUI(RoleVO roleVo)
    {
        _roleVo = roleVo;
        UpdateNameText();
        UpdateHeadImage();
        UpdateStarBackgroundImg();
        UpdateLevelText();
        UpdateExpProgressbar();
        UpdateHP();
        UpdateAtkText();
        UpdateSpeed();
        UpdateDefMagText();
        UpdateDefPhyText();
        UpdateWeaponImage();
        UpdateSkillIcons();
    }

    /// <summary>
    /// 改变头像显示
    /// </summary>
    public void ShowRoleInfo(RoleVO roleVo)
    {
        _roleVo = roleVo;
        UpdateNameText();
        UpdateHeadImage();
        UpdateStarBackgroundImg();
        UpdateLevelText();
        UpdateExpProgressbar();
        UpdateHpProgressbar();
        UpdateAtkText();
        UpdateSpeed();
        UpdateDefMagText();
        UpdateDefPhyText();
        UpdateWeaponImage();
        UpdateSkillIcons();
    }

    void UpdateLevelText()
    {
        // The label is the localized BATTLE_TEXT_03 text, a space, then the level; level 12 gives
        // "<text> 12".
        _levelText.text = Game.LOC_TEXT("BATTLE_TEXT_03") + " " + _roleVo.level;
    }

    void UpdateHeadImage()
    {
        if (_headImg != null)
        {
           // The portrait sprite name is the role's headIcon with "_battle" appended.
           UIUtils.SetSprite(_headImg, _roleVo.headIcon+ "_battle", true, null);
        }
    }

    void UpdateStarBackgroundImg()
    {
        if (_starBackgroundImg != null)
        {
            // The star count picks the sprite; 3 stars gives "name_a_bg_star_3".
            UIUtils.SetSprite(_starBackgroundImg,"name_a_bg_star_" + _roleVo.star, false, null);
        }
    }

    // 更新经验显示
    void UpdateExpText()
    {
        _expAmountText.text = _roleVo.exp.ToString();
    }

    void UpdateExpProgressbar()
    {
        // maxValue is set before value so that Unity's Slider clamps the new exp against the new
        // maximum, not the previous role's. For example, exp 40 with nextExp 100 fills 40%.
        _expSlider.maxValue = _roleVo.nextExp;
        _expSlider.value = _roleVo.exp;
    }

    void UpdateHpProgressbar()
    {
        _hpSlider.maxValue = _roleVo.hp.maxValue;
        // HP is clamped to 0..max for the bar only: -5 shows empty and 120 of 100 shows full. The
        // text below still prints the raw values, e.g. "120/100".
        _hpSlider.value = _roleVo.hp.value < 0 ? 0 : (_roleVo.hp.value < _roleVo.hp.maxValue ? _roleVo.hp.value : _roleVo.hp.maxValue);
        
        // The label is the first Text found under the slider, looked up again on each refresh.
        Text _hpText = _hpSlider.transform.GetComponentInChildren<Text>();
        _hpText.text = _roleVo.hp.value + "/" + _roleVo.hp.maxValue;
    }

    void UpdateHP()
    {
        // The bar is forced empty regardless of HP; only the text carries the value.
        _hpSlider.value = 0;

        Text _hpText = _hpSlider.transform.GetComponentInChildren<Text>();
        _hpText.text = _roleVo.hp.value.ToString();
    }

    void UpdateAtkText()
    {
        _atkAttributeGroup.UpdateAttributeItem(_roleVo.dmg);
    }

    void UpdateSpeed()
    {
        _speedAttributeGroup.UpdateAttributeItem(_roleVo.speed);
    }

    void UpdateDefPhyText()
    {
        _defPhyAttributeGroup.UpdateAttributeItem(_roleVo.defPhy);
    }

    void UpdateDefMagText()
    {
        _defMagAttributeGroup.UpdateAttributeItem(_roleVo.defMag);
    }

    // 更新名称
    void UpdateNameText()
    {
        if (_nameText != null)
        {
            _nameText.text = _roleVo.name;
        }

    }

    void UpdateWeaponImage()
    {
        UIUtils.SetOnceSprite(_weaponImg, _roleVo.weaponIcon, null);
    }

    void UpdateSkillIcons()
    {
        // Each icon gets the first skill of its type, or null when the role has none of that type,
        // which SetSkillIcon must accept.
        var _skillList = _roleVo.SkillVos;
        _weaponSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_WEAPON));
        _ultSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_ULT));
        _stuntSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_STUNT));
        _aSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_PASSIVE));
        _bSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_PASSIVE_B));
        _cSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_PASSIVE_C));
        _sSkillIcon.SetSkillIcon(_skillList.Find(vo => vo.type == CombatConstant.SKILL_TYPE_SPECIALITY));
    }

    public override void Clean()
    {
        base.Clean();
        // The portrait and star images are optional, but the weapon image is expected to be bound.
        if (_headImg != null)
        {
            UIUtils.SetLucidSprite(_headImg);
        }

        UIUtils.SetLucidSprite(_weaponImg);
        if (_starBackgroundImg != null)
        {
            UIUtils.SetLucidSprite(_starBackgroundImg);
        }
    }

    public override void Unload()
    {
        base.Unload();
        _atkAttributeGroup.Unload();
        _speedAttributeGroup.Unload();
        _defPhyAttributeGroup.Unload();
        _defMagAttributeGroup.Unload();
        // Nulling the field makes later UpdateHeadImage and Clean calls skip the portrait through
        // their null checks.
        if (_headImg != null)
        {
            _headImg.sprite = null;
            _headImg = null;
        }
    }
}
