using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the arena tiers and rewards (ArenaStepView): back returns to the arena lobby.
/// </summary>
public class ArenaStepTopView : ArenaTopView
{
	public const string UI_RES_NAME = "HeadPanel";

	public ArenaStepTopView() : base()
	{
	}

	protected override void OnBackBtnClick(GameObject go)
	{
		if (this._backBtn.IsActive())
		{
			Game.ViewManager.OpenArenaMainView ();
		}
	}
}
