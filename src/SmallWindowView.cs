/*
 * Base for a two-button dialog. The first button is cached as red and the second as blue, and both
 * default handlers close this dialog through the ViewManager. Subclasses can override the virtual
 * hooks to change component lookup or handlers; AddListener and RemoveListener route through
 * AddBtnsListener and RemoveBtnsListener.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallWindowView : Dialog
{
	public const string UI_RES_NAME = @"AlertPanel";

	protected Button _redBtn;
	protected Button _blueBtn;

	public override void Init()
	{
		base.Init();
		InitCompnent();
	}

	protected virtual void InitCompnent()
	{
		_redBtn = uiComponents.buttons[0];
		_blueBtn = uiComponents.buttons[1];
		// The cancel click sound is bound once at init, on the red button only.
		Game.SoundManager.Binder.BindGameObjectClickSound(_redBtn.gameObject, "audio_button_cancel");
    }

	public override void AddListener()
	{
		base.AddListener();
		AddBtnsListener();
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		RemoveBtnsListener();
	}

	protected virtual void AddBtnsListener()
	{
		UIEventTrigger.Get(_blueBtn).onClick = OnBlueButtonClicked;
		UIEventTrigger.Get(_redBtn).onClick = OnRedButtonClicked;
	}

	protected virtual void RemoveBtnsListener()
	{
		UIEventTrigger.Get(_blueBtn).onClick = null;
		UIEventTrigger.Get(_redBtn).onClick = null;
	}

	protected virtual void OnRedButtonClicked(GameObject go)
	{
        Game.ViewManager.CloseView(this);
	}

	protected virtual void OnBlueButtonClicked(GameObject go)
	{
		Game.ViewManager.CloseView(this);
	}

	public override void OnExit()
	{
		base.OnExit();
	}
}
