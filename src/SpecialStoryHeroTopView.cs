using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of one hero's special story (SpecialStoryHeroView): back returns to the special stories.
/// </summary>
public class SpecialStoryHeroTopView : SpecialStoryTopView
{
	public const string UI_RES_NAME = "HeadPanel";

	public SpecialStoryHeroTopView() : base()
	{
	}

	protected override void OnBackBtnClick(GameObject go)
	{
		if (this._backBtn.IsActive())
		{
			Game.ViewManager.OpenSpecialStoryView ();
		}
	}
}
