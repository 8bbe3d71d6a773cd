/*
 * Full-window modal prompt that offers to revive a role in combat. OnEnter reads an ArticleVO from
 * data to show its icon and a localized amount line. OK asks CombatManager to prepare the revive
 * and then closes the view. Cancel and the back key only close it.
 */
using UnityEngine.UI;

public class RebirthTipView : BaseView {

    public const string UI_RES_NAME = "RebirthPanel";

    private UIText _titleText;
    private UIText _contentText;
    private UIText _amountText;

    private UIButton _cancelBtn;
    private UIButton _okBtn;

    private Image _icon;

    public override void Init () {
        base.Init ();
        // Component lookup must come before InitText, which writes into the title and content
        // texts cached here.
        InitCompnent ();
        InitText ();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnBackKeyHandler () {
        OnCancelBtnClick (null);
    }

    public override void AddListener () {
        base.AddListener ();
        UIEventTrigger.Get (_cancelBtn).onClick = OnCancelBtnClick;
        UIEventTrigger.Get (_okBtn).onClick = OnOkBtnClick;
    }

    public override void RemoveListener () {
        base.RemoveListener ();
        UIEventTrigger.Get (_cancelBtn).onClick = null;
        UIEventTrigger.Get (_okBtn).onClick = null;
    }

    public override void OnEnter () {
        base.OnEnter ();
        // Data is expected to be an ArticleVO; the as-cast yields null for any other type.
        ArticleVO vo = data as ArticleVO;
        UIUtils.SetSprite (_icon, vo.icon);
        // The format receives the current amount and that amount minus one, for example 3 and 2.
        _amountText.text = Game.LOC_TEXT ("BATTLE_TEXT_14", vo.amount, vo.amount - 1);
    }

    public override void OnExit () {
        base.OnExit ();
    }

    private void InitCompnent () {
        // Indices are bound to the order of the prefab's text list: title, amount, then content.
        _titleText = uiComponents.texts [0] as UIText;
        _amountText = uiComponents.texts [1] as UIText;
        _contentText = uiComponents.texts [2] as UIText;

        _icon = uiComponents.images [0];
        _cancelBtn = uiComponents.buttons [0] as UIButton;
        _cancelBtn.buttonText.text = Game.LOC_TEXT ("BTN_02");
        _okBtn = uiComponents.buttons [1] as UIButton;
        _okBtn.buttonText.text = Game.LOC_TEXT ("BTN_10");
    }

    private void InitText () {
        _titleText.text = Game.LOC_TEXT ("BATTLE_TEXT_12");
        _contentText.text = Game.LOC_TEXT_N ("BATTLE_TEXT_13");
    }

    private void OnCancelBtnClick (UnityEngine.GameObject go) {
        Game.ViewManager.CloseView<RebirthTipView> ();
    }

    private void OnOkBtnClick (UnityEngine.GameObject go) {
        CombatManager.GetInstance ().PrepareReviveRole ();
        Game.ViewManager.CloseView<RebirthTipView> ();
    }
}
