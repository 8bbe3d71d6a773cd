/*
 * Reuses the story header on a site detail screen: it hides the map and back buttons and shows
 * both images and the second background. With the back button hidden, the back key does nothing
 * here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SiteDetailHeadView : StoryHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public SiteDetailHeadView() : base()
	{
	}

	public override void InitComponent()
	{
		base.InitComponent ();
		_mapBtn.gameObject.SetActive (false);
		_backBtn.gameObject.SetActive (false);
		_bImage.gameObject.SetActive (true);
		_aImage.gameObject.SetActive (true);
		_bg_1.gameObject.SetActive (false);
		_bg_2.gameObject.SetActive (true);
	}
}
