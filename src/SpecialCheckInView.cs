/*
 * Check-in dialog with one confirm button that closes it. Each exit sends
 * "SPECIAL_CHECKIN_VIEW_CLOSE" through GameData.actor, so listeners learn the dialog has closed.
 */
using UnityEngine;

public class SpecialCheckInView : Dialog
{
    public const string UI_RES_NAME = @"CheckInPanel";

    private UIButton _confirmButton;
    private CheckInViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        _viewModel = Game.ViewModelManager.checkInViewModel;
        InitComponent();
    }

    private void InitComponent()
    {
        _confirmButton = uiComponents.buttons[0] as UIButton;
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

    }

    public override void OnExit()
    {
        base.OnExit();
        // Sent on every exit, whatever closed the dialog.
        GameData.actor.Notify("SPECIAL_CHECKIN_VIEW_CLOSE", null);
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
    }

    private void OnClickConfirmButton(GameObject go)
    {
        Close();
    }
}
