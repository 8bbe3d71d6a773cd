using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the special stories (SpecialStoryView): the world-map header, no map button and back
/// to the main city.
/// </summary>
public class SpecialStoryTopView : WorldMapHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public SpecialStoryTopView() : base()
	{
	}
}
