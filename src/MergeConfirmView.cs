using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The last confirmation of a hero merge. Its data is { consumed hero, kept hero id }: the
/// consumed hero as its HeroHeadVO (HeroMergeConfirmView) or its id (HeroMergeNewView). Confirm
/// merges the first into the second and closes once the server has answered; return only closes.
/// </summary>
public class MergeConfirmView : Dialog
{
	public const string UI_RES_NAME = "MergeConfirmPanel";

	private UIText _titleText;
	private UIText _describeText;
	private UIButton _confirmButton;
	private UIButton _returnButton;

	private MainHeroViewModel _viewModel;

	private long _consumeHeroId;
	private long _actorHeroId;

	public MergeConfirmView() : base()
	{
	}

	public override void Init()
	{
		base.Init();
		dispose = true;
		_viewModel = Game.ViewModelManager.mainHeroViewModel;
		InitComponent();
	}

	private void InitComponent()
	{
		_titleText = uiComponents.texts[0] as UIText;
		_describeText = uiComponents.texts[1] as UIText;

		_confirmButton = uiComponents.buttons[0] as UIButton;
		_confirmButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_42");

		_returnButton = uiComponents.buttons[1] as UIButton;
		_returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");

		// The merge page's title, description and merge label.
		_titleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_33");
		_describeText.text = Game.LOC_TEXT_N("MAIN_HERO_VIEW_25");
	}

	public override void OnEnter()
	{
		base.OnEnter();

		object[] parameters = (object[])data;
		HeroHeadVO consumeHero = parameters[0] as HeroHeadVO;
		_consumeHeroId = consumeHero != null ? consumeHero.instanceId : (long)parameters[0];
		_actorHeroId = (long)parameters[1];
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
		UIEventTrigger.Get(_returnButton).onClick = (go) => Close();
		Game.SoundManager.Binder.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_confirmButton).onClick = null;
		UIEventTrigger.Get(_returnButton).onClick = null;
	}

	private void OnClickConfirm(GameObject go)
	{
		// MergeHero sends nothing when either hero is unknown; the dialog then stays open.
		_viewModel.MergeHero(_actorHeroId, _consumeHeroId, (ActorHero ah) => {
			Close();
		});
	}
}
