using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the opponent choice (ArenaChooseView) and the fight result (ArenaResultView): back
/// runs the callback the choice screen passes (its own quit), and without one returns to the
/// arena lobby.
/// </summary>
public class ArenaChooseTopView : ArenaTopView
{
	public const string UI_RES_NAME = "HeadPanel";

	private ArenaChooseView.CallbackData _callbackData;

	public ArenaChooseTopView() : base()
	{
	}

	public override void OnEnter()
	{
		_callbackData = data as ArenaChooseView.CallbackData;
		base.OnEnter();
	}

	protected override void OnBackBtnClick(GameObject go)
	{
		if (!this._backBtn.IsActive())
		{
			return;
		}
		if (_callbackData != null && _callbackData.callback != null)
		{
			_callbackData.callback();
		}
		else
		{
			Game.ViewManager.OpenArenaMainView ();
		}
	}
}
