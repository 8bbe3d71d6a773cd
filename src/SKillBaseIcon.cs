/*
 * Base skill icon: it shows a SkillVO's icon sprite, or an empty-slot sprite for null, and opens a
 * skill tip for the stored skill when tapped. The icon Image is taken from the first child. Clean
 * swaps it to a lucid sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SKillBaseIcon : CustomComponent
{
    public Image skillIcon;
    public SkillVO _SkillVo;

    protected override void InitComponent()
    {
        skillIcon = transform.GetChild(0).gameObject.GetComponent<Image>();
        UIEventTrigger.Get(gameObject).onClick = ShowTip;
    }

    /// <summary>
    /// The stored skill is replaced even when null, so a later tap shows a tip with null data.
    /// </summary>
    public virtual void SetSkillIcon(SkillVO skillVo)
    {
        _SkillVo = skillVo;
        if (skillVo != null)
        {
            UIUtils.SetSprite(skillIcon, skillVo.icon, true);
        }
        else
        {
            UIUtils.SetSprite(skillIcon, "skill_empty");
        }
    }

    public override void Clean()
    {
        UIUtils.SetLucidSprite(skillIcon);
    }

    public virtual void ShowTip(GameObject go)
    {
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        tipsData.trigger = gameObject;
        tipsData.data = _SkillVo;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        tipsData.clickBGName = "bg_click_tip_circle";
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }
}
