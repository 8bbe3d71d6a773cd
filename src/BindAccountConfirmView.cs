/*
 * Shows a confirm-or-return dialog with localized texts that are set once in Init. OnEnter takes
 * an Action<bool> from data; confirm passes true and return passes false, and each then closes the
 * dialog.
 */
using UnityEngine;
using SRF;

using System;
public class BindAccountConfirmView : Dialog
{
    public const string UI_RES_NAME = "BindAccountConfirmPanel";

    public UIButton _confirmButton;
    public UIButton _returnButton;
    private UIText _desText;
    private UIText _dexText2;
    private UIText _dexText3;
    private Action<bool> callback;
    public BindAccountConfirmView() : base()
    {

    }
    public override void Init()
    {
        base.Init();
        _confirmButton = uiComponents.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");

        _returnButton = uiComponents.buttons[1] as UIButton;
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");


        _desText = uiComponents.texts[0] as UIText;
        _desText.text = Game.LOC_TEXT_N("BIND_CONFIRM_01");

        _dexText2 = uiComponents.texts[1] as UIText;
        _dexText2.text = Game.LOC_TEXT_N("BIND_CONFIRM_02");

        _dexText3 = uiComponents.texts[2] as UIText;
        _dexText3.text = Game.LOC_TEXT_N("BIND_CONFIRM_03");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // If data is not an Action<bool>, callback is null and either button click throws.
        this.callback = data as Action<bool>;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_confirmButton).onClick = null;
        UIEventTrigger.Get(_returnButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    void OnClickReturn(GameObject go)
    {
        // The callback runs before Close, so it sees the dialog still open.
        this.callback(false);

        Close();
    }

    void OnClickConfirm(GameObject go)
    {
        this.callback(true);

        Close();
    }

}
