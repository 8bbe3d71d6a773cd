/*
 * Shows one attribute's formatted value from an AttributeVO and opens a TipsClickView with that VO
 * when the item is clicked. Both update methods store the VO and write its value, and subclasses
 * override them to add more. Unload drops the icon and text references after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributeItem : CustomComponent
{
    protected UIText attributeValueText;
    protected AttributeVO _attributeVo;
    protected Image _icon;
    protected Image _background;
    

    public AttributeItem() { }

    protected override void InitComponent()
    {
        attributeValueText = uiComponents.texts[0] as UIText;
        _icon = uiComponents.images[0];
        UIEventTrigger.Get(this.gameObject).onClick = ShowDescription;
    }

    public virtual void UpdateAttributeItemWithType(AttributeVO vo)
    {
        _attributeVo = vo;
        UpdateShowValue();
        
    }

    public virtual void UpdateAttributeItem(AttributeVO vo)
    {
        _attributeVo = vo;
        UpdateShowValue();
    }

    protected virtual void UpdateShowValue()
    {
        attributeValueText.text = _attributeVo.resultformatValue;
    }

    /// <summary>
    /// The tip is anchored to this item's own object rather than the argument, so the parameter may
    /// be null.
    /// </summary>
    protected virtual void ShowDescription(GameObject go = null)
    {
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        tipsData.trigger = this.gameObject;
        tipsData.data = _attributeVo;
        tipsData.direction = TipsDirection.VERTICAL;
        tipsData.isShowClickObjBG = true;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }
	
    public override void Unload()
    {
        base.Unload();

        // Clearing the sprite first detaches it from the Image before the reference is dropped.
        _icon.sprite = null;
        _icon = null;
        attributeValueText = null;
    }
}
