/*
 * Acknowledgement dialog with a single confirm button that only closes it; the title and button
 * label are localized once in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnicLegend;

/// <summary>
/// 领取成功的弹框
/// </summary>
public class ClaimSuccessView : Dialog
{
    public const string UI_RES_NAME = "TaskClaimSuccessPanel";

    private UIText _titleText;
    private UIButton _confirmButton;

    public override void Init()
    {
        base.Init();
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("TASK_VIEW_08");
        _confirmButton = uiComponents.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AddListener()
    {
        base.AddListener();
        // The click handler is attached here and cleared in RemoveListener, so it is live only
        // while the dialog is listening.
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_confirmButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnClickConfirmButton(GameObject go)
    {
        Close();
    }
}
