using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the arena lobby (ArenaMainView): the world-map header (no map button, back to the
/// main city) that also shows the arena chances.
/// </summary>
public class ArenaTopView : WorldMapHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public ArenaTopView() : base()
	{
	}

	protected override void RefreshTopView()
	{
		base.RefreshTopView ();
		RefreshArenaCount ();
	}
}
