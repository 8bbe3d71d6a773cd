/*
 * Confirmation dialog for leaving an arena duel. Init fetches the controls and sets the localized
 * texts, then takes the shared arena view model. Return only closes the dialog. Quit asks the view
 * model to abort the duel match, and its callback closes the dialog and reopens the arena main
 * view.
 */
using UIFramework;
using UnityEngine;
using UnityEngine.UI;
using UnicCommon;

public class ArenaQuitView : Dialog
{
	public const string UI_RES_NAME = "ArenaQuitPanel";

    private UIText _titleText;
    private UIText _endDescriableText;
    private UIButton _returnButton;
    private UIButton _quitButton;

    private ArenaViewModel _viewModel;

    public ArenaQuitView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComponent();

        _viewModel = Game.ViewModelManager.arenaViewModel;
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _endDescriableText = uiComponents.texts[1] as UIText;
        _returnButton = uiComponents.buttons[0] as UIButton;
        _quitButton = uiComponents.buttons[1] as UIButton;
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _quitButton.buttonText.text = Game.LOC_TEXT("BTN_38");

        _quitButton = uiComponents.buttons[1] as UIButton;
        _titleText.text = Game.LOC_TEXT("ARENA_TIPS_VIEW_01");
        _endDescriableText.text = Game.LOC_TEXT_N("ARENA_TIPS_VIEW_02");
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();

    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnBtn;
        UIEventTrigger.Get(_quitButton).onClick = OnClickQuitBtn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    private void OnClickReturnBtn(GameObject go)
    {
        Close();
    }

    private void OnClickQuitBtn(GameObject go)
    {
        // Nothing happens until the view model invokes this callback, so the dialog stays open
        // meanwhile; it closes first and the main view opens after.
        _viewModel.AbortDuelMatch(() =>
        {
            Close();
            Game.ViewManager.OpenArenaMainView();
        });
    }
}
