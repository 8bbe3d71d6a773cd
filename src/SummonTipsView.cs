/*
 * Tips dialog opened with a summon focus id. Continue fetches the summon records, saves the record
 * for that id locally, opens the summon view, and closes this dialog and CheckView from the summon
 * view's callback.
 */
using UnityEngine;

public class SummonTipsView : Dialog
{
    public const string UI_RES_NAME = "SummonTipsPanel";

    private UIButton _continueButton;
    private UIText _titleText;
    private UIText _contentText;

    private int _summonFocusId;

    public override void Init()
    {
        base.Init();
        _continueButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _contentText = uiComponents.texts[1] as UIText;
        _continueButton.buttonText.text = Game.LOC_TEXT("BTN_36");
        _titleText.text = Game.LOC_TEXT("SUMMON_VIEW_15");
        _contentText.text = Game.LOC_TEXT("SUMMON_VIEW_16");
        OpenBackKeyEnv = false;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // data must be a boxed int; it later selects the record in actorSummonRecords.
        _summonFocusId = (int)data;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_continueButton).onClick = OnClickContinueButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_continueButton).onClick = null;
    }

    public void OnClickContinueButton(GameObject go)
    {
        var viewModel = Game.ViewModelManager.summonViewModel;

        // Records are fetched on every tap, and the callback reads the entry for _summonFocusId,
        // so that entry must exist.
        viewModel.GetActorSummonRecords(delegate ()
        {
            var local = LocalSummon.GetLocalSummon();
            var actorSummonRecord = viewModel.actorSummonRecords[_summonFocusId];
            // The chosen record is written into the local summon state and persisted before the
            // summon view opens.
            local.localActorSummonRecord = actorSummonRecord;
            LocalSummon.Save(local);

            // This dialog and CheckView close only inside OpenSummonView's callback.
            Game.ViewManager.OpenSummonView(false, delegate ()
            {
                Close();
                Game.ViewManager.CloseView<CheckView>();
            });
        });
    }
}
