/*
 * Attribute item that also shows a type-specific icon and a progress slider scaled to the
 * attribute's maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class FigureAttributeItem : AttributeItem
{
    public Slider progress;
    protected Image attributeIcon;
    public FigureAttributeItem() { }

    protected override void InitComponent()
    {
        // Replaces the base setup entirely, so image 0 becomes attributeIcon and the slider comes
        // from sliders 0.
        attributeIcon = uiComponents.images[0];
        attributeValueText = uiComponents.texts[0] as UIText;
        progress = uiComponents.sliders[0];
        UIEventTrigger.Get(this.gameObject).onClick = ShowDescription;
    }

    public override void UpdateAttributeItemWithType(AttributeVO vo)
    {
        _attributeVo = vo;
        // The sprite name is the VO's icon with "_1" appended.
        UIUtils.SetSprite(attributeIcon, _attributeVo.icon + "_1", false);
        UpdateShowValue();
        UpdateProgress();
    }

    protected void UpdateProgress()
    {
        int resultvalue = _attributeVo.resultValue;
        int maxvalue = _attributeVo.maxValue;
        progress.maxValue = maxvalue;
        // Positive values below 15% of the maximum are raised to 15% so the bar stays visible.
        // With a maximum of 200 and a value of 10, the bar shows 30. Zero or negative values show
        // an empty bar.
        if (resultvalue > 0)
        {
            if (resultvalue < progress.maxValue * 0.15f) {
                progress.value = progress.maxValue * 0.15f;
                
            } else {
                progress.value = resultvalue;
                
            }
        }
        else
        {
            progress.value = 0;

        }

    }
}
