/*
 * Skill icon with a second image marking the skill's type. It binds both images from UIComponents
 * and keeps ShowTip as its click handler. SetSkillType picks the type sprite from the
 * CombatConstant skill types, and any other value gets a lucid sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillIcon : SKillBaseIcon
{
    public Image skillTypeIcon;

    // 技能最左侧图标的类型
    public int iconType
    {
        get;
        set;
    }

    protected override void InitComponent()
    {
        skillIcon = uiComponents.images[0];
        skillTypeIcon = uiComponents.images[1];
        UIEventTrigger.Get(gameObject).onClick = ShowTip;
    }

    /// <summary>
    /// Updates the type marker only for a non-null skill; passing null keeps the previous type
    /// icon.
    /// </summary>
    public void SetSkillIconWithType(SkillVO skillVo)
    {
        this._SkillVo = skillVo;
        if(skillVo != null)
        {
            UIUtils.SetSprite(skillIcon, skillVo.icon, true);
        }
        else
        {
            UIUtils.SetSprite(skillIcon, "skill_empty");
        }

        if (_SkillVo != null)
        {
            SetSkillType(_SkillVo.type);
        }
    }

    public void HideSkillIcon()
    {
        skillIcon.gameObject.SetActive(false);
    }

    public void SetSkillType(int type)
    {
        iconType = type;
        // The weapon type is set through SetOnceSprite while the other types use SetSprite.
        if(iconType == CombatConstant.SKILL_TYPE_WEAPON)
        {
            UIUtils.SetOnceSprite(skillTypeIcon, "skill_weapon");
        }
        else if(iconType == CombatConstant.SKILL_TYPE_ULT)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_ult");
        }
        else if(iconType == CombatConstant.SKILL_TYPE_STUNT)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_stunt");
        }
        else if(iconType == CombatConstant.SKILL_TYPE_PASSIVE)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_A");
        }
        else if (iconType == CombatConstant.SKILL_TYPE_PASSIVE_B)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_B");
        }
        else if (iconType == CombatConstant.SKILL_TYPE_PASSIVE_C)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_C");
        }
        else if (iconType == CombatConstant.SKILL_TYPE_SPECIALITY)
        {
            UIUtils.SetSprite(skillTypeIcon, "skill_S");
        }
        else
        {
            UIUtils.SetLucidSprite(skillTypeIcon);
        }
    }
}
