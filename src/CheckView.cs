/*
 * Backdrop view: on entry it calls Fade(1.0f, 0.5f) and loads the "bg_09" sprite into its first
 * image, and on exit it hands that image to UIUtils.SetLucidSprite.
 */
using UnicLegend;
using UnityEngine;
using UnityEngine.UI;

public class CheckView : BaseView
{
    public const string UI_RES_NAME = "CheckPanel";

    private Image _background;

    public override void Init()
    {
        base.Init();
        _background = uiComponents.images[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Fade(1.0f, 0.5f);
        
        UIUtils.SetOnceSprite(_background, "bg_09");
    }

    public override void OnExit()
    {
        base.OnExit();
        UIUtils.SetLucidSprite(_background);
    }
}
