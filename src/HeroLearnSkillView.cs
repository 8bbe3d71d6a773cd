/*
 * Shows a confirmation popup for learning one skill on a hero, with the skill's name and icon and
 * the hero's skill points before and after the cost. OnEnter reads an object array holding the
 * hero id and a SkillDetailVO. Confirming closes this popup and opens HeroEquipSkillView with the
 * same two values; cancelling only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 英雄技能习得弹出界面
/// </summary>
public class HeroLearnSkillView : Dialog
{
    public const string UI_RES_NAME = "HeroLearnSkillPanel";

    private UIText _titleText;
    private UIText _skillNameText;
    private UIText _spConsumeText;

    private UIButton _cancelButton;
    private UIButton _confirmButton;

    private SkillIcon _skillIcon;

    private long _actorHeroId;
    private SkillDetailVO _skillDetailVO;

    public override void Init()
    {
        base.Init();
        this.dispose = true;
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("HERO_LEARN_SKILL_01");
        _skillNameText = uiComponents.texts[1] as UIText;
        _spConsumeText = uiComponents.texts[2] as UIText;

        _confirmButton = uiComponents.buttons[0] as UIButton;
        _cancelButton = uiComponents.buttons[1] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_34");
        _cancelButton.buttonText.text = Game.LOC_TEXT("BTN_04");

        // The icon component is added to the first layout object once at init and is filled with
        // the current skill on each enter.
        _skillIcon = uiComponents.objs[0].AddComponent<SkillIcon>();
        _skillIcon.Initialize();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var tempData = (object[])this.data;
        _actorHeroId = (long)tempData[0];
        _skillDetailVO = tempData[1] as SkillDetailVO;

        _skillNameText.text = _skillDetailVO.name;
        _skillIcon.SetSkillIcon(_skillDetailVO);
        // The skill type badge is hidden on this popup.
        _skillIcon.skillTypeIcon.gameObject.SetActive(false);

        var ah = GameData.actor.GetActorHero(_actorHeroId);
        // Example: with 10 points and a cost of 3 the text reads 10→7; the remaining value is only
        // displayed, and nothing is deducted here.
        _spConsumeText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF>→{1}</color>", ah.sp, ah.sp - _skillDetailVO.skillPoint);
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_confirmButton).onClick = this.OnClickConfirm;
        UIEventTrigger.Get(_cancelButton).onClick = (go) => { this.Close(null); };

        Game.SoundManager.Binder.BindGameObjectClickSound(_cancelButton.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

    }

    private void OnClickConfirm(GameObject go)
    {
        this.Close(null);
        // The payload is rebuilt in the same order, hero id then skill, which is the same layout
        // this popup's OnEnter reads.
        Game.ViewManager.ShowView<HeroEquipSkillView>(new object[] { _actorHeroId, _skillDetailVO }, false, true);
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
