/*
 * Confirmation dialog for ending a summon run, opened with a summon focus id as data. End closes
 * the dialog and asks the summon view model to end that summon. When that finishes, it returns to
 * MainSummonView, first fetching the actor summon records if none are cached. Continue only closes
 * the dialog.
 */
using UnityEngine;

public class SummonEndView : Dialog
{
    public const string UI_RES_NAME = "SummonEndPanel";

    private UIText _titleText;
    private UIText _endDescriableText;
    private UIButton _endButton;
    private UIButton _continueButton;

    private int _summonFocusId;
    private SummonViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = Game.ViewModelManager.summonViewModel;
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("SUMMON_VIEW_12");
        _endDescriableText = uiComponents.texts[1] as UIText;
        _endDescriableText.text = Game.LOC_TEXT_N("SUMMON_VIEW_13", 5);

        _endButton = uiComponents.buttons[0] as UIButton;
        _continueButton = uiComponents.buttons[1] as UIButton;
        _endButton.buttonText.text = Game.LOC_TEXT("BTN_16");
        _continueButton.buttonText.text = Game.LOC_TEXT("BTN_17");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // data must be a boxed int; any other type makes this cast throw.
        _summonFocusId = (int)data;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_endButton).onClick = OnClickEnd;
        UIEventTrigger.Get(_continueButton).onClick = OnClickSummonButton;
        // Only the end button gets the cancel sound; continue has no sound bound here.
        Game.SoundManager.Binder.BindGameObjectClickSound(_endButton.gameObject, "audio_button_cancel");
    }

    private void OnClickEnd(GameObject go)
    {
        Close();
        // The dialog closes before the request, and navigation waits for the EndSummon callback.
        _viewModel.EndSummon(_summonFocusId, delegate ()
        {
            // With records already cached, the main view opens at once; otherwise it opens from
            // the GetActorSummonRecords callback.
            if (_viewModel.actorSummonRecords != null) OpenMainSummonView();
            else _viewModel.GetActorSummonRecords(OpenMainSummonView);
        });
    }

    private void OpenMainSummonView()
    {
        // In order: all views are removed, the summon views are unloaded, then MainSummonView is
        // shown.
        Game.ViewManager.RemoveAllView();
        Game.ViewManager.UnloadSummonViews();
        Game.ViewManager.ShowView<MainSummonView>();
    }

    private void OnClickSummonButton(GameObject go)
    {
        Close();
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_endButton).onClick = null;
        UIEventTrigger.Get(_continueButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
