/*
 * Asks whether a skill picked for a hero should also be equipped. OnEnter expects data as an
 * object array holding the hero id as a long and a SkillDetailVO, and shows the skill's name and
 * icon. Either button calls the shared hero detail view model's LearnSkill with the equip choice
 * and closes the dialog from the callback; _isCanClick blocks a second request until OnExit resets
 * it.
 */
using UnityEngine;

public class HeroEquipSkillView : Dialog {
	public const string UI_RES_NAME = "HeroEquipSkillPanel";

	private UIText _titleText;
	private UIText _skillNameText;
	private UIButton _cancelButton; 
	private UIButton _confirmButton; 
	private SkillIcon _skillIcon;

	private long _actorHeroId;
	private SkillDetailVO _skillDetailVO;

	private HeroDetailViewModel _viewModel;

	private bool _isCanClick = true;

	public override void Init() {
		base.Init();

		dispose = true;
		_viewModel = Game.ViewModelManager.heroDetailViewModel;
		InitComponent ();

	}

	/// <summary>
	/// The title and button captions are set once here; only the skill name and icon change on each
	/// OnEnter.
	/// </summary>
	private void InitComponent() {
		_titleText = uiComponents.texts [0] as UIText;
		_titleText.text = Game.LOC_TEXT ("HERO_LEARN_SKILL_02");

		_skillNameText = uiComponents.texts [1] as UIText;

		_confirmButton = uiComponents.buttons [0] as UIButton;
		_cancelButton = uiComponents.buttons [1] as UIButton;

		_cancelButton.buttonText.text = Game.LOC_TEXT ("BTN_63");
		_confirmButton.buttonText.text = Game.LOC_TEXT ("BTN_64");

		// SkillIcon is added at runtime to the first object and initialized before OnEnter assigns
		// its skill.
		_skillIcon = uiComponents.objs [0].AddComponent<SkillIcon> ();
		_skillIcon.Initialize ();

	}

	public override void OnEnter() {
		base.OnEnter();
		object[] objArray = (object[])data;
		_actorHeroId = (long)objArray[0];
		_skillDetailVO = objArray[1] as SkillDetailVO;
		_skillNameText.text = _skillDetailVO.name;
		_skillIcon.SetSkillIcon (_skillDetailVO);
		// The skill type marker is hidden in this dialog.
		_skillIcon.skillTypeIcon.gameObject.SetActive (false);
	}

	public override void AddListener () {
		base.AddListener();
		UIEventTrigger.Get (_confirmButton).onClick = OnClickEquip;
		UIEventTrigger.Get (_cancelButton).onClick = OnClickNotEquip;
		Game.SoundManager.Binder.BindGameObjectClickSound (_cancelButton.gameObject, "audio_button_cancel");
	}

	public override void RemoveListener () {
		base.RemoveListener();
	}

	/// <summary>
	/// Confirm passes true to LearnSkill and cancel passes false; Close runs only when the view
	/// model invokes the callback.
	/// </summary>
	private void OnClickEquip(GameObject go) {
		if (!_isCanClick) {
			return;
		}

		_isCanClick = false;
		_viewModel.LearnSkill (_actorHeroId, _skillDetailVO.id, true, () => 
			{
				Close();
			});
	}

	private void OnClickNotEquip(GameObject go) {
		if (!_isCanClick) {
			return;
		}

		_isCanClick = false;
		_viewModel.LearnSkill (_actorHeroId, _skillDetailVO.id, false, () => 
			{
				Close();
			});
	}

	public override void OnExit ()
	{
		base.OnExit ();

		// Resetting here lets the next opening of the dialog accept a click again.
		_isCanClick = true;
	}
}
