/*
 * Dialog that takes a redeem code and sends it through the game settings view model. On success it
 * opens the award view with the returned awards and then closes itself. Each edit to the input is
 * cleaned in place, and the field is emptied whenever the dialog is entered.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class RedeemCodeView : Dialog {

	public const string UI_RES_NAME = "RedeemCodePanel";
	
	private UIButton _cancelButton;
	private UIButton _confirmButton;
	private UIText _tipText;
	private UIText _inputTipsText;
	private InputField _inputField;
	private GameSettingViewModel _viewModel;

	public override void Init()
	{
		base.Init ();
		InitComponent ();
		InitLocText ();
		_viewModel = Game.ViewModelManager.gameSettingViewModel;
		// Registered once in Init and not cleared by RemoveListener, so input cleaning stays
		// active across enter and exit.
		_inputField.onValueChanged.AddListener ((string a) => {
			ValueChangeCheck();
		});
	}

	private void InitComponent()
	{
		_tipText = uiComponents.texts [0] as UIText;
		_inputField = uiComponents.inputs [0];
		_inputTipsText = uiComponents.texts [1] as UIText;
		_confirmButton = uiComponents.buttons [0] as UIButton;
		_cancelButton = uiComponents.buttons [1] as UIButton;
	}

	private void InitLocText()
	{
		_tipText.text = Game.LOC_TEXT ("GAME_SET_TEXT_09");
		_inputTipsText.text = Game.LOC_TEXT ("GAME_SET_TEXT_08");
		_confirmButton.buttonText.text = Game.LOC_TEXT ("BTN_12");
		_cancelButton.buttonText.text = Game.LOC_TEXT ("BTN_04");
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		_inputField.text = "";
	}

	public override void AddListener()
	{
		base.AddListener ();
		UIEventTrigger.Get (_cancelButton).onClick = OnClickCancel;
		UIEventTrigger.Get (_confirmButton).onClick = OnClickConfirm;
	}

	private void OnClickCancel(GameObject go)
	{
		Close (null);
	}

	private void OnClickConfirm(GameObject go)
	{
		string text =  _inputField.text;
		// The award view opens and this dialog closes only inside the callback, so nothing changes
		// on screen until the view model invokes it.
		_viewModel.SendRedeemCodeRequest (text, (List<AwardVO>vos) => {
			Game.ViewManager.ShowView<RedeemCodeAwardView>(vos);
			Game.ViewManager.CloseView<RedeemCodeView>();
		});
	}

	public override void RemoveListener()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_cancelButton).onClick = null;
		UIEventTrigger.Get (_confirmButton).onClick = null;
	}

	private void ValueChangeCheck()
	{
		string txt = _inputField.text;
		// \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
		// Plane, such as most emoji, are removed whole.
		string content = System.Text.RegularExpressions.Regex.Replace (txt, "\\p{Cs}", "");
		string format = content.Replace ("\r","").Replace ("\n","");
		_inputField.text = format;
	}
}
