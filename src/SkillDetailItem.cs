/*
 * Shows one skill's details in a list row: icon, name, damage and range line, description, point
 * cost, and either the learn button or condition text. InitComponent binds the widgets from
 * uiComponents by fixed index and must run before UpdateSkillDetailItem. UpdateSkillDetailItem
 * fills the texts, then chooses the attribute line from the RoleSkill record and the status view
 * from vo.status. The status views hide the optional parts first and do more only when an actor
 * hero id is given. The unlock and lock views differ in whether the star requirement is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillDetailItem : SkillItem
{
    public UIText skillPointText;
    public UIText unsatisfiedText;
    public IconText iconText;
    public UIText skillIntroduceText;
    public UIText skillCondition;
    private UIText _learnSpText;
    private UIText _learnText;
    private GameObject _learnObj;
    public Image skillItemBG;
    public Image statusImage;
    public SkillDetailVO skillDetailVO;
    /// <summary>
    /// Set on each update; when false, an affordable unlocked skill shows its cost instead of the
    /// learn button.
    /// </summary>
    private bool _isCanLearnSkill = false;

    /// <summary>
    /// Setting status also writes the value back to the bound SkillDetailVO and shows the status
    /// image only when the value is 3.
    /// </summary>
    public int status
    {
        get { return _status; }
        set
        {
            _status = value;
            if (skillDetailVO != null)
            {
                skillDetailVO.status = _status;
            }
            statusImage.gameObject.SetActive(_status == 3);
        }
    }
    
    private int _status;

    protected override void InitComponent()
    {
        // The uiComponents lists have a fixed order: texts 0 to 7, images 0 and 1, and objs 0 and
        // 1 must match these slots, and texts[3] must be an IconText for the cast to succeed.
        skillIcon = uiComponents.objs[0].AddComponent<SkillIcon>();
        skillIcon.Initialize();
        skillNameText = uiComponents.texts[0] as UIText;
        skillPointText = uiComponents.texts[1] as UIText;
        unsatisfiedText = uiComponents.texts[2] as UIText;
        unsatisfiedText.gameObject.SetActive(false);
        iconText = uiComponents.texts[3] as IconText;
        skillIntroduceText = uiComponents.texts[4] as UIText;
        skillCondition = uiComponents.texts[5] as UIText;
        _learnSpText = uiComponents.texts[6] as UIText;
        _learnText = uiComponents.texts[7] as UIText;
        // The learn label is set once here, not on each update.
        _learnText.text = Game.LOC_TEXT("HERO_LEARN_SKILL_04");
        statusImage = uiComponents.images[0];
        skillItemBG = uiComponents.images[1];
        _learnObj = uiComponents.objs[1];
    }

    public void UpdateSkillDetailItem(SkillDetailVO vo, long actorHeroId = 0, bool isCanLearnSkill = true)
    {
        skillDetailVO = vo;

        skillIcon.SetSkillIconWithType(vo);
        skillNameText.text = vo.name;
        iconText.text = string.Format(
            "<size=32><color=#FFC51DFF>{0} </color><color=#FFFFFFFF>{1}</color></size>     <size=32><color=#FFC51DFF>{2} </color><color=#FFFFFFFF>{3}</color></size>",
            Game.LOC_TEXT("HERO_DETAIL_007"), vo.power, Game.LOC_TEXT("HERO_DETAIL_008"),
            vo.range); //伤害 距离
        skillIntroduceText.gameObject.SetActive(!String.IsNullOrEmpty(vo.des));
        // Literal backslash-n sequences in the description become real line breaks, and an empty
        // description hides the text.
        skillIntroduceText.text = String.IsNullOrEmpty(vo.des) ? string.Empty : vo.des.Replace("\\n", "\n");
        skillPointText.text = Game.LOC_TEXT("HERO_DETAIL_010") + vo.skillPoint;
        _learnSpText.text = Game.LOC_TEXT("HERO_DETAIL_001", vo.skillPoint);
        // The RoleSkill record is looked up by the VO id and used by both the attribute step and
        // the status step; a missing record would throw in SetSkillAttribute.
        RoleSkill roleSkill = DataHelper.GetRoleSkill(vo.id);
        SetSkillAttribute(vo, roleSkill);
        
        // The flag must be stored before SetSkillDetailStatus runs, because the unlock view reads
        // it.
        _isCanLearnSkill = isCanLearnSkill;
        SetSkillDetailStatus(vo, actorHeroId, roleSkill);
    }

    private void SetSkillAttribute(SkillDetailVO vo, RoleSkill skill)
    {
        iconText.gameObject.SetActive(true);
        // Ultimate skills show an icon and the cooldown. Other skills show a labelled part for
        // each nonzero value: power 0 with range 3 shows only the range, and both at zero hide the
        // line.
        if (vo.type == CombatConstant.SKILL_TYPE_ULT)
        {
            iconText.text = string.Format("<img src={0} scale=1 /> <size=32><color=#FFFFFFFF>{1}</color></size>",
                "skill_ult", skill.cd);
        }
        else if (skill.power != 0 && skill.range != 0)
        {
            iconText.text = string.Format(
                "<size=32><color=#FFC51DFF>{0} </color><color=#FFFFFFFF>{1}</color></size>     <size=32><color=#FFC51DFF>{2} </color><color=#FFFFFFFF>{3}</color></size>",
                Game.LOC_TEXT("HERO_DETAIL_007"), skill.power, Game.LOC_TEXT("HERO_DETAIL_008"), skill.range); //伤害 距离
        }
        else if (skill.power == 0 && skill.range != 0)
        {
            iconText.text = string.Format(
                "<size=32><color=#FFC51DFF>{0} </color><color=#FFFFFFFF>{1}</color></size>", Game.LOC_TEXT("HERO_DETAIL_008"),
                skill.range); //距离
        }
        else if (skill.power != 0 && skill.range == 0)
        {
            iconText.text = string.Format(
                "<size=32><color=#FFC51DFF>{0} </color><color=#FFFFFFFF>{1}</color></size>", Game.LOC_TEXT("HERO_DETAIL_007"),
                skill.power); //伤害
        }
        else
        {
            iconText.gameObject.SetActive(false);
        }
    }

    private void SetSkillDetailStatus(SkillDetailVO vo, long actorHeroId, RoleSkill skill)
    {
        // All optional parts are hidden first so that a reused row does not keep the previous
        // skill's state. With no actor hero id, the row stops here as a plain description.
        skillCondition.gameObject.SetActive(false);
        _learnObj.SetActive(false);
        skillPointText.gameObject.SetActive(false);
        statusImage.gameObject.SetActive(false);
        
        if (actorHeroId == 0)
            return;
        
        ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);

        // Assigning through the property syncs the VO and shows the status image again, after it
        // was hidden above, when the status is 3.
        status = vo.status;

        switch (vo.status)
        {
            // Used and learned skills only get the highlighted background; any status not listed
            // here leaves the background unchanged.
            case SkillDetailVO.STATUS_USED:
                UIUtils.SetSprite(skillItemBG, "bg_skill_detail_item_2");
                break;
            case SkillDetailVO.STATUS_LEARNED:
                UIUtils.SetSprite(skillItemBG, "bg_skill_detail_item_2");
                break;
            case SkillDetailVO.STATUS_UNLOCK:
                SetUnlockStatus(vo, skill, actorHero);
                break;
            case SkillDetailVO.STATUS_LOCK:
                SetLockStatus(vo, skill, actorHero);
                break;
        }
    }

    private void SetUnlockStatus(SkillDetailVO vo, RoleSkill skill, ActorHero ah)
    {
        // Prerequisites count as met only if every listed skill's status is above
        // SKILL_STATUS_UNLOCK, and the condition text names the last listed skill.
        if (skill.preSkill != null && skill.preSkill.Length > 0)
        {
            bool isPreLearn = true;
            string preName = string.Empty;
            int preId = skill.preSkill[skill.preSkill.Length - 1];
            RoleSkill preNode = DataHelper.GetRoleSkill(preId);
            preName = preNode.name;
            for (int i = 0; i < skill.preSkill.Length; i++)
            {
                if (ah.GetSkillStatus(skill.preSkill[i]) <= ActorHero.SKILL_STATUS_UNLOCK)
                {
                    isPreLearn = false;
                    break;
                }
            }

            // With prerequisites met and enough sp, the learn button appears when learning is
            // allowed; otherwise the cost shows in white. Too little sp shows the cost number in
            // red.
            if (isPreLearn)
            {
                if (ah.sp >= vo.skillPoint)
                {
                    if (_isCanLearnSkill)
                    {
                        _learnObj.SetActive(true);
                    }
                    else
                    {
                        skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFFFFFFF>{1}</color>",
                            Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                        skillPointText.gameObject.SetActive(true);
                        _learnObj.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _learnObj.gameObject.SetActive(false);
                    skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FF6161FF>{1}</color>",
                        Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                    skillPointText.gameObject.SetActive(true);
                }
            
            
            
            }
            else
            {
                // With unmet prerequisites, both the cost and the condition are shown: the cost is
                // white or red depending on sp, and the condition names the last prerequisite in
                // gold.
                _learnObj.gameObject.SetActive(false);
                skillPointText.gameObject.SetActive(true);
                skillCondition.gameObject.SetActive(true);
                if (ah.sp >= vo.skillPoint)
                {
                    skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFFFFFFF>{1}</color>",
                        Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                }
                else
                {
                    skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FF6161FF>{1}</color>",
                        Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                }

                preName = string.Format("<color=#FFC51DFF>{0}</color>", preName);
                skillCondition.text = string.Format(Game.LOC_TEXT("HERO_DETAIL_011", preName));
            }
            
           
        }
        else
        {        
            // With no prerequisites, the same choice as above depends only on sp and the learn
            // flag.
            if (ah.sp >= vo.skillPoint)
            {
                if (_isCanLearnSkill)
                {
                    _learnObj.SetActive(true);
                }
                else
                {
                    skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFFFFFFF>{1}</color>",
                        Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                    skillPointText.gameObject.SetActive(true);
                    _learnObj.SetActive(false);
                }
            }
            else
            {
                _learnObj.SetActive(false);
                skillPointText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FF6161FF>{1}</color>",
                    Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
                skillPointText.gameObject.SetActive(true);
            }
        }
        
        // The background follows vo.canLearned, not the sp or prerequisite checks above.
        if (vo.canLearned)
        {
            UIUtils.SetSprite(skillItemBG, "bg_skill_detail_item_2");
        }
        else
        {
            UIUtils.SetSprite(skillItemBG, "bg_skill_detail_item_1");
        }
    }

    private void SetLockStatus(SkillDetailVO vo, RoleSkill skill, ActorHero ah)
    {
        // A locked skill always gets the dimmed background, the red star requirement and the cost,
        // with the cost number in red when sp is short.
        UIUtils.SetSprite(skillItemBG, "bg_skill_detail_item_1");
        _learnObj.SetActive(false);
        skillPointText.gameObject.SetActive(true);
        skillCondition.gameObject.SetActive(true);
        if (ah.sp >= vo.skillPoint)
        {
            skillPointText.text = string.Format(
                "<color=#FF6161FF>★{0}   </color><color=#FFFFFFFF>{1}</color><color=#FFFFFFFF>{2}</color>", vo.requireStar,
                Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
        }
        else
        {
            skillPointText.text = string.Format(
                "<color=#FF6161FF>★{0}   </color><color=#FFFFFFFF>{1}</color><color=#FF6161FF>{2}</color>", vo.requireStar,
                Game.LOC_TEXT("HERO_DETAIL_010"), vo.skillPoint);
        }


        // The condition always states the star requirement. If any prerequisite is at or below
        // SKILL_STATUS_UNLOCK, the last prerequisite's name comes first, on its own line.
        if (skill.preSkill != null && skill.preSkill.Length > 0)
        {
            bool isPreLearn = true;
            string preName = string.Empty;
            int preId = skill.preSkill[skill.preSkill.Length - 1];
            RoleSkill preNode = DataHelper.GetRoleSkill(preId);
            preName = preNode.name;
            for (int i = 0; i < skill.preSkill.Length; i++)
            {
                if (ah.GetSkillStatus(skill.preSkill[i]) <= ActorHero.SKILL_STATUS_UNLOCK)
                {
                    isPreLearn = false;
                    break;
                }
            }

            if (isPreLearn)
            {
                skillCondition.text = Game.LOC_TEXT("HERO_DETAIL_012", vo.requireStar);
            }
            else
            {
                preName = string.Format("<color=#FFC51DFF>{0}</color>", preName);
                skillCondition.text =
                    string.Format(Game.LOC_TEXT("HERO_DETAIL_011", preName) +
                    "\n" + Game.LOC_TEXT("HERO_DETAIL_012", vo.requireStar));
            }

            
        }
        else
        { 
            skillCondition.text = Game.LOC_TEXT("HERO_DETAIL_012", vo.requireStar);
        }
    }
}
