/*
 * Dialog holding a hero image and a return button that closes it, with the click handler set in
 * AddListener and cleared in RemoveListener.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroDetailImageView : Dialog
{
    public const string UI_RES_NAME = "HeroDetailImagePanel";

    private UIButton _returnButton;
    private Image _heroImage;


    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _returnButton = (UIButton)uiComponents.buttons[0];
        // Button and image come from fixed slots in the prefab's component lists.
        _heroImage = uiComponents.images[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_returnButton).onClick= delegate(GameObject go) 
        {
            Close();
        };
    }


    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_returnButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

}
