/*
 * Story header for the world map: it hides the map button and _bImage and sends back clicks and
 * the back key to the main city whether or not the back button shows. Map clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapHeadView : StoryHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public WorldMapHeadView() : base()
	{
	}

	public override void InitComponent()
	{
		base.InitComponent ();
		_mapBtn.gameObject.SetActive (false);
		_bImage.gameObject.SetActive (false);
		_aImage.gameObject.SetActive (true);
	}

	protected override void OnBackBtnClick(GameObject go)
	{
		Game.ViewManager.OpenMainCityView ();
	}

	protected override void OnMapBtnClick(GameObject go)
	{
	}
}
