/*
 * Shows a role image for one second. Each call mirrors the object by the direction value,
 * activates it and schedules its deactivation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillRoleImageEffectGroup : CustomComponent
{
    private Image _img;
    private string _imgName;
    private RectTransform _rt;
    protected override void InitComponent()
    {
        base.InitComponent();
        _img = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        _rt = gameObject.GetComponent<RectTransform>();
    }

    public void show(string imgName, float direction)
    {
        // Sets the sprite only when the name differs from the last one shown.
        if (imgName != _imgName)
        {
            textureFactory.SpriteFactory.SetSprite(_img, imgName);
            _imgName = imgName;
        }
        // A direction of -1 flips the image horizontally; 1 keeps its normal orientation.
        _rt.localScale = new Vector3(direction, 1, 1);
        gameObject.SetActive(true);
        Utils.SetTimeout(() => {
            gameObject.SetActive(false);
        }, 1f);
    }
}
