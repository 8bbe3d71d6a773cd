/*
 * Settings screen with three on/off toggles: combat animation, stored in PlayerPrefs, and
 * background music and sound effects, held by the SoundManager. OnEnter draws each toggle from its
 * current setting, shows the user id from the view model and fades the panel in. Each click flips
 * its setting, redraws the button and calls the view model's OnGameSettingChanged. The back button
 * and back key both go through the virtual ClickBackBtn, which closes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSettingView : BaseView
{

	public const string UI_RES_NAME = "GameSettingPanel";

	protected Text _titleText;

	protected Text _idText;

	protected Text _animationSetText;

	protected Text _musicSetText;

	protected Text _soundSetText;

	protected Button _backBtn;

	protected Button _animationSetBtn;

	protected Button _musicSetBtn;

	protected Button _soundSetBtn;

	protected GameSettingViewModel _viewModel;
    protected Image _background;
    protected Image _background2;
	public GameSettingView () {}
	public override void Init()
    {
		base.Init();
		_viewModel = Game.ViewModelManager.gameSettingViewModel;
		// InitComponents and InitStaticalLabels are virtual; an override must still fill the
		// fields that OnEnter and AddListener use.
		InitComponents();
		InitStaticalLabels();
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
	}
    public override void OnBackKeyHandler()
    {
        ClickBackBtn();
    }
	protected virtual void InitComponents()
    {
        // Bound by index, so the order of the images, texts and buttons lists in the prefab must
        // match these assignments.
        _background = uiComponents.images[0];
        _background2 = uiComponents.images[1];
        _titleText = uiComponents.texts [0];
		_idText = uiComponents.texts [1];
		_animationSetText = uiComponents.texts [2];
		_musicSetText = uiComponents.texts [3];
		_soundSetText = uiComponents.texts [4];
		_backBtn = uiComponents.buttons [0];
		_animationSetBtn = uiComponents.buttons [1];
		_musicSetBtn = uiComponents.buttons [2];
		_soundSetBtn = uiComponents.buttons [3];
	}

	protected virtual void InitStaticalLabels()
    {
		_titleText.text = Game.LOC_TEXT ("GAME_SET_TEXT_01");
		_animationSetText.text = Game.LOC_TEXT ("GAME_SET_TEXT_02");
		_musicSetText.text = Game.LOC_TEXT ("GAME_SET_TEXT_03");
		_soundSetText.text = Game.LOC_TEXT ("GAME_SET_TEXT_04");
	}

	public override void OnEnter () {
		base.OnEnter ();

		// Alpha is set to 0 before the content is filled in, and Fade then brings it to 1 over 0.5
		// s.
		SetCanvasGroupAlpha(0);
        SetBackground();

        SetUserIdText ();
		SetBtn (_animationSetBtn, IsCombatAnimationOpened);
		SetBtn (_musicSetBtn, Game.SoundManager.IsBGMOpen);
		SetBtn (_soundSetBtn, Game.SoundManager.IsSoundFxOpen);
        Fade(1, 0.5f);
    }

    protected void SetBackground()
    {
        UIUtils.SetTSSprite(_background, "bg_09");
        UIUtils.SetTSSprite(_background2, "bg_11");
    }

    private void SetUserIdText()
	{
		long actorId = _viewModel.GetActorId ();
		// The localized prefix is followed directly by the actor id number.
		_idText.text = Game.LOC_TEXT ("GAME_SET_TEXT_05") + actorId;
	}

	private void SetBtn(Button button, bool openEnable)
	{
		// Takes the first Image and the first UIText found under the button, including the
		// button's own Image if it has one.
		Image image = button.transform.GetComponentInChildren<Image>();
		UIText text = button.transform.GetComponentInChildren<UIText>();
		// On uses the button_09 sprite, the C004 style and the BTN_13 label; off uses button_010,
		// C017 and BTN_14.
		if (openEnable)
		{
			UIUtils.SetSprite(image, "button_09");
			text.StyleName = "1_48_C001_4_C004";
			text.text = Game.LOC_TEXT("BTN_13");
		}
		else
		{
			UIUtils.SetSprite(image, "button_010");
			text.StyleName = "1_48_C001_4_C017";
			text.text = Game.LOC_TEXT("BTN_14");
		}
	}

	private void OnAnimationSetBtnClick(GameObject go = null)
    {
		// Each handler flips the setting first and then redraws the button from the newly stored
		// value.
		IsCombatAnimationOpened = !IsCombatAnimationOpened;
		SetBtn(_animationSetBtn, IsCombatAnimationOpened);
		_viewModel.OnGameSettingChanged();
	}

	private void OnMusicSetBtnClick(GameObject go = null)
    {
		Game.SoundManager.IsBGMOpen = !Game.SoundManager.IsBGMOpen;
		SetBtn(_musicSetBtn, Game.SoundManager.IsBGMOpen);
		_viewModel.OnGameSettingChanged();
	}

	private void OnSoundSetBtnClick(GameObject go = null)
    {
		Game.SoundManager.IsSoundFxOpen = !Game.SoundManager.IsSoundFxOpen;
		SetBtn(_soundSetBtn, Game.SoundManager.IsSoundFxOpen);
		_viewModel.OnGameSettingChanged();
	}

	private void OnBackBtnClick(GameObject go = null)
    {
        ClickBackBtn();
	}

    protected virtual void ClickBackBtn()
    {
        Game.ViewManager.CloseView<GameSettingView>();
    }

	public override void AddListener ()
    {
		base.AddListener ();
		UIEventTrigger.Get (_animationSetBtn).onClick = OnAnimationSetBtnClick;
		UIEventTrigger.Get (_musicSetBtn).onClick = OnMusicSetBtnClick;
		UIEventTrigger.Get (_soundSetBtn).onClick = OnSoundSetBtnClick;
		UIEventTrigger.Get (_backBtn).onClick = OnBackBtnClick;
        // Only the back button gets the cancel click sound here.
        Game.SoundManager.Binder.BindGameObjectClickSound(_backBtn.gameObject, "audio_button_cancel");
    }

	public override void RemoveListener ()
    {
		base.RemoveListener ();
		UIEventTrigger.Get (_animationSetBtn).onClick = null;
		UIEventTrigger.Get (_musicSetBtn).onClick = null;
		UIEventTrigger.Get (_soundSetBtn).onClick = null;
		UIEventTrigger.Get (_backBtn).onClick = null;
	}

	public bool IsCombatAnimationOpened
    {
		get
        {
			// A missing key counts as on (default 1), and any stored value other than 0 is on.
			return PlayerPrefs.GetInt("prefs_key_combat_animation", 1) == 0 ? false : true;
		}
		set
        {
			PlayerPrefs.SetInt("prefs_key_combat_animation", value == false ? 0 : 1);
		}
	}

    public override void OnExit()
    {
        base.OnExit();
        UIUtils.SetLucidSprite(_background);
        UIUtils.SetLucidSprite(_background2);
    }
}
