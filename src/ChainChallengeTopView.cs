using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of the chain challenge list (ChainChallengeView): the world-map header, no map button and
/// back to the main city.
/// </summary>
public class ChainChallengeTopView : WorldMapHeadView
{
	public const string UI_RES_NAME = "HeadPanel";

	public ChainChallengeTopView() : base()
	{
	}
}
