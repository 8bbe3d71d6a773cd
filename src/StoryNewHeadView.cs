using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the story screen (StoryNewView), given the world id: back returns to the main city,
/// and the map button opens the world map on that world.
/// </summary>
public class StoryNewHeadView : StoryHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	private int _worldId;

	public StoryNewHeadView() : base()
	{
	}

	/// <summary>
	/// Shown again without data, the header keeps the world it had.
	/// </summary>
	public override void OnEnter()
	{
		if (data != null)
		{
			_worldId = (int)data;
		}
		base.OnEnter();
	}

	protected override void OnMapBtnClick(GameObject go)
	{
		// -1: no chapter has just opened, so the map only scrolls to the world.
		Game.ViewManager.OpenWorldMapView(new Tuple<int, int>(_worldId, -1));
	}
}
