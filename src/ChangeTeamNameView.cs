/*
 * Dialog for renaming a team whose sequence number is passed as data. Each edit of the input field
 * is stripped of surrogate characters and line breaks and decides whether the confirm button is
 * usable. RefreshConfirmButton turns the button's event trigger on or off and greys or ungreys all
 * its graphics. Confirm sends the typed name to MainHeroViewModel.ChangeTeamName and closes only
 * when its callback runs; Cancel closes directly.
 */
using System;
using DragonU3DSDK.Asset;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChangeTeamNameView : Dialog
{
    public const string UI_RES_NAME = "ChangeTeamNamePanel";

    private UIButton _cancelButton;

    private UIButton _confirmButton;

    private UIText _titleText;

    private UIText _describeText;

    private UIText _inputTipsText;

    private InputField _inputField;

    private MainHeroViewModel _viewModel;

    private int _teamSn;

    private string _changeName;

    /// <summary>
    /// Passed to the input field as its characterLimit in Init.
    /// </summary>
    private const int CHANGE_TEAM_CHAPTER_LIMIT = 12;

    private bool _canClick;

    public override void Init()
    {
        base.Init();

        InitComponent();

        _viewModel = Game.ViewModelManager.mainHeroViewModel;

        _inputField.characterLimit = CHANGE_TEAM_CHAPTER_LIMIT;
        //validate change name char
        _inputField.onValueChanged.AddListener(delegate (string a)
        {
            ValueChangeCheck();
        });
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("CHANGE_TEAM_NAME_VIEW_01");
        _describeText = uiComponents.texts[1] as UIText;
        _describeText.text = Game.LOC_TEXT_N("CHANGE_TEAM_NAME_VIEW_03");
        _confirmButton = uiComponents.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_12");
        _cancelButton = uiComponents.buttons[1] as UIButton;
        _cancelButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _inputField = uiComponents.inputs[0];
        _inputTipsText = uiComponents.texts[2] as UIText;
        _inputTipsText.text = Game.LOC_TEXT("CHANGE_TEAM_NAME_VIEW_02");
    }


    public override void OnEnter()
    {
        base.OnEnter();

        // data must be a boxed int. On every entry, the field is cleared and the confirm button
        // starts disabled.
        _teamSn = (int)data;
        _inputField.text = string.Empty;
        _canClick = false;
        RefreshConfirmButton();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_cancelButton).onClick = OnClickCancel;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;

        // Only the cancel button gets an explicit click sound here.
        Game.SoundManager.Binder.BindGameObjectClickSound(_cancelButton.gameObject, "audio_button_cancel");

    }

    private void OnClickCancel(GameObject go)
    {
        Close();


    }

    private void OnClickConfirm(GameObject go)
    {
        _changeName = _inputField.text;

        // Empty input sends nothing, and the dialog stays open.
        if (!string.IsNullOrEmpty(_changeName))
        {
            _viewModel.ChangeTeamName(_teamSn, _changeName, () =>
            {
                Close();
            });


        }
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_cancelButton).onClick = null;
        UIEventTrigger.Get(_confirmButton).onClick = null;
    }

    private void ValueChangeCheck()
    {
        //strip surrogate and line break chars
        var content_endLine = _inputField.text;
        // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic Multilingual
        // Plane, such as emoji, are removed; then CR and LF are removed too. For example, "AB"
        // followed by an emoji and "\n" becomes "AB".
        var content_stripLast = System.Text.RegularExpressions.Regex.Replace(content_endLine, @"\p{Cs}", string.Empty);
        var _content = content_stripLast.Replace("\r", string.Empty).Replace("\n", string.Empty);

        _inputField.text = _content;
        var content = _inputField.text;
        // Whitespace-only text disables the button. Non-blank text enables it only on the first
        // change away from disabled, so RefreshConfirmButton isn't rerun on every keystroke.
        if (content.Trim() == string.Empty)
        {
            _canClick = false;
            RefreshConfirmButton();
        }
        else if (!_canClick)
        {
            _canClick = true;            
            RefreshConfirmButton();

        }
    }

    private void RefreshConfirmButton()
    {
        if (_canClick)
        {
            // The event trigger is toggled only if the button has one.
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = true;
            }

            foreach (var text in _confirmButton.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(text);
            }

        }
        else
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = false;
            }

            // The disabled branch also resets the tip text and clears the input field, so blank
            // input such as spaces is wiped.
            var _desText = _confirmButton.GetComponentsInChildren<UnityEngine.UI.MaskableGraphic>(true);

            _inputTipsText.text = Game.LOC_TEXT("CHANGE_TEAM_NAME_VIEW_02");
            _inputField.text = string.Empty;

            for (int i = 0; i < _desText.Length; i++)
            {
                UIUtils.DarkImage(_desText[i]);
            }    
        }
    }
}
