/*
 * Shows a before-and-after attribute value with an Animator-driven highlight and a sound. The
 * owner sets the current value with UpdateValue, sets the new one with ShowAfterValue, which
 * decides whether the value changed, and then calls PlayAttributeAnimation. InitAnimator resets
 * the animator flags before another run.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleAttributeChangeItem : CustomComponent
{
    public UIText valueText;
    public UIText afterValueText;
    public Image bgImage;

    public int value;
    public int afterValue;
    /// <summary>
    /// Set by ShowAfterValue and read by PlayAttributeAnimation, so ShowAfterValue must run first.
    /// </summary>
    public bool valueChanged;
    public Animator animator;

    protected override void InitComponent()
    {
        base.InitComponent();
        valueText = uiComponents.texts[0] as UIText;
        afterValueText = uiComponents.texts[1] as UIText;
        bgImage = uiComponents.images[0];
        animator = GetComponent<Animator>();
    }

    public void UpdateValue(int value)
    {
        this.value = value;
        valueText.text = value.ToString();
    }

    /// <summary>
    /// Sets only the label; the numeric value used by ShowAfterValue(int) stays as it was.
    /// </summary>
    public void UpdateValue(string valueText)
    {
        this.valueText.text = valueText;
    }

    public virtual void InitAnimator()
    {
        animator.SetBool("ValueChanged", false);
        animator.SetBool("PlayAnimation", false);
    }

    public virtual void PlayAttributeAnimation()
    {
        // Chooses both the animator state and the sound from the flag; the two private helpers
        // differ only in the "ValueChanged" bool.
        if (valueChanged)
        {
            PlayAttrChangeAnimation();
            Game.SoundManager.PlaySound("audio_fd_level_point", false);
        }
        else
        {
            PlayAttrUnChangeAnimation();
            Game.SoundManager.PlaySound("audio_fd_level_point_none", false);
        }
    }

    private void PlayAttrChangeAnimation()
    {
        animator.SetBool("ValueChanged", true);
        animator.SetBool("PlayAnimation", true);
    }

    private void PlayAttrUnChangeAnimation()
    {
        animator.SetBool("ValueChanged", false);
        animator.SetBool("PlayAnimation", true);
    }
    public virtual void ShowAfterValue(int afterValue)
    {
        this.afterValue = afterValue;
        // Compares against the value stored by UpdateValue(int); for example, 10 then 12 marks the
        // value changed and shows the background.
        if (this.afterValue != this.value)
        {
            valueChanged = true;
            bgImage.gameObject.SetActive(true);
        }
        else
        {
            valueChanged = false;
            bgImage.gameObject.SetActive(false);
        }
        afterValueText.text = afterValue.ToString();
    }

    /// <summary>
    /// With the string form the caller decides whether the value changed, because no comparison is
    /// possible.
    /// </summary>
    public void ShowAfterValue(string valueText,bool isChanged = false)
    {
        valueChanged = isChanged;
        if (isChanged)
        {
            bgImage.gameObject.SetActive(true);
        }
        else
        {
            bgImage.gameObject.SetActive(false);
        }
        afterValueText.text = valueText;
    }
}
