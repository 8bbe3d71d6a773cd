/*
 * Shows one skill slot in a learn-skills list: its icon, its name and a plus marker. SetType fixes
 * the slot's skill type. RefreshLearnSkillItem then shows either the learned skill or an empty
 * slot whose plus sprite depends on the learnable skill details passed in.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LearnSkillItem : CustomComponent
{
    private Image _plusImage;
    public SkillIcon skillIcon;
    private UIText _nameText;

    public int skillType;
    public SkillVO skillVO;
    public List<SkillDetailVO> typeSkillDetailVoList;

    protected override void InitComponent()
    {
        base.InitComponent();

        _nameText = uiComponents.texts[0] as UIText;
        _plusImage = uiComponents.images[0];

        skillIcon = uiComponents.objs[0].AddComponent<SkillIcon>();
        skillIcon.Initialize();

        // The icon's own tap is switched off here, so tapping it does not open the skill tip that
        // SkillIcon hooks to its click.
        UIEventTrigger trigger = skillIcon.GetComponent<UIEventTrigger>();
        trigger.enabled = false;
    }

    public void SetType(int skillType)
    {
        this.skillType = skillType;
        skillIcon.SetSkillType(skillType);
    }

    public void RefreshLearnSkillItem(SkillVO skillVO = null, List<SkillDetailVO> typeSkillDetailVoList = null)
    {
        this.skillVO = skillVO;
        this.typeSkillDetailVoList = typeSkillDetailVoList;

        // The highlighted plus sprite is used when any detail has status 2 or higher; an empty or
        // missing list falls back to the plain sprite.
        if (!Utils.IsEmpty(typeSkillDetailVoList))
        {
            bool isHaveRedPoint = false;

            for(var i = 0; i < typeSkillDetailVoList.Count; i++)
            {
                if (typeSkillDetailVoList[i].status >= 2)
                {
                    isHaveRedPoint = true;
                }
            }

            if (isHaveRedPoint)
            {
                UIUtils.SetSprite(_plusImage, "learn_skill_plus_2");
            }
            else
            {
                UIUtils.SetSprite(_plusImage, "learn_skill_plus_1");
            }
        }
        else
        {
            UIUtils.SetSprite(_plusImage, "learn_skill_plus_1");
        }

        // A learned skill hides the plus marker entirely, so the sprite chosen above only shows on
        // an empty slot.
        if (skillVO != null)
        {
            skillIcon.SetSkillIcon(skillVO);
            _nameText.text = skillVO.name;
            _plusImage.gameObject.SetActive(false);
        }
        else
        {
            skillIcon.SetSkillIcon(null);
            _nameText.text = "--";
            _plusImage.gameObject.SetActive(true);
        }
    }

}
