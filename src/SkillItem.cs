/*
 * One row of a skill list: a SkillIcon and the skill's name. The row takes taps itself: it turns
 * off the icon's own trigger and opens a skill tip for the stored SkillVO when the row is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : CustomComponent
{
    public SkillIcon skillIcon;
    public UIText skillNameText;

    public Image itemBG;

    public SkillVO skillVO;

    protected override void InitComponent()
    {
        skillIcon = uiComponents.objs[0].AddComponent<SkillIcon>();
        skillIcon.Initialize();

        skillNameText = uiComponents.texts[0] as UIText;

        itemBG = uiComponents.images[0];


        // 禁用事件触发，让自己处理点击事件
        UIEventTrigger trigger = skillIcon.GetComponent<UIEventTrigger>();
        if (trigger != null)
        {
            trigger.enabled = false;
        }

        // The handler is hooked to the whole row, so a tap anywhere on it opens the tip.
        UIEventTrigger.Get(this).onClick = ShowTip;
    }

    public void SetSkillItemType(int type)
    {
        skillIcon.SetSkillType(type);
        // The type is still recorded on the icon, but its type marker is hidden in this row.
        skillIcon.skillTypeIcon.gameObject.SetActive(false);
    }

    public void UpdateSkillItem(SkillVO vo)
    {
        skillVO = vo;
        if(vo != null)
        {
            skillNameText.text = vo.name;
        }
        else
        {
            skillNameText.text = "--";
        }
        skillIcon.SetSkillIcon(vo);
    }

    private void ShowTip(GameObject go)
    {
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        // Anchors the tip to the row, and unlike SKillBaseIcon it sets no click background sprite.
        tipsData.trigger = base.gameObject;
        tipsData.data = skillVO;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }
}
