/*
 * A dialog that shows a fixed localized confirmation message with one button, and pressing that
 * button only closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class BindSuccessView : Dialog
{
    public const string UI_RES_NAME = "BindSuccessPanel";
    private UIText _desText;
    private UIButton _claimButton;

    public BindSuccessView()
    {
    }

    public override void Init()
    {
        base.Init();
        // Both casts rely on the prefab listing the description as its first text and the claim
        // button as its first button; a different element type makes the cast give null.
        _desText = uiComponents.texts[0] as UIText;
        _desText.text = Game.LOC_TEXT("BIND_CONFIRM_04");
        _claimButton = uiComponents.buttons[0] as UIButton;
        _claimButton.buttonText.text = Game.LOC_TEXT("BTN_01");
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimButton).onClick = OnClickClaimButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        // Clearing onClick undoes the assignment made in AddListener.
        UIEventTrigger.Get(_claimButton).onClick = null;
    }

    void OnClickClaimButton(GameObject go)
    {
        this.Close();
    }
}
