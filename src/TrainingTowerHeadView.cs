/*
 * Story header for the training tower: the map button and _bImage are hidden, the back button
 * stays, and _bg_2 replaces _bg_1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingTowerHeadView : StoryHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public TrainingTowerHeadView() : base()
	{
	}

	public override void InitComponent()
	{
		base.InitComponent ();
		_mapBtn.gameObject.SetActive (false);
		_bImage.gameObject.SetActive (false);
		_aImage.gameObject.SetActive (true);
		_bg_1.gameObject.SetActive (false);
		_bg_2.gameObject.SetActive (true);
	}
}
