/*
 * Variant of the attribute-change item that also shows a "+N" gain text. It rebinds the text
 * widgets, tracks only the "ValueChanged" animator bool, and plays a different sound when the
 * value changed.
 */
using UnityEngine;

public class RoleAttributeChangeItem2 : RoleAttributeChangeItem
{
    public UIText addValueText;

    protected override void InitComponent()
    {
        base.InitComponent();
        // Overrides the base binding: texts[1] becomes the gain text, and the after-value moves to
        // texts[2].
        addValueText = uiComponents.texts[1] as UIText;
        afterValueText = uiComponents.texts[2] as UIText;
    }

    public override void InitAnimator()
    {
        animator.SetBool("ValueChanged", false);
    }

    /// <summary>
    /// The changed flag comes from comparing against value, while changeValue is only displayed;
    /// for example, 3 shows "+3" even when the two values are equal.
    /// </summary>
    public void ShowAfterValue(int afterValue,int changeValue = 0)
    {
        this.afterValue = afterValue;
        if (this.afterValue != this.value)
        {
            valueChanged = true;
        }
        else
        {
            valueChanged = false;
        }
        afterValueText.text = afterValue.ToString();
        addValueText.text = "+" + changeValue.ToString();
    }

    public override void PlayAttributeAnimation()
    {
        if (valueChanged)
        {
            animator.SetBool("ValueChanged", true);
            Game.SoundManager.PlaySound("audio_level_point", false);
        }
        else
        {
            animator.SetBool("ValueChanged", false);
        }
    }
}
