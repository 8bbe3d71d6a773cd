using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header of one chain's chapters (ChainChallengeChapterView), given the chain's difficulty
/// (model): back returns to the chain list on that difficulty.
/// </summary>
public class ChainChallengeChapterTopView : ChainChallengeTopView
{
	public const string UI_RES_NAME = "HeadPanel";

	private int _model = (int)ChainChallengeType.CHALLENGE_NORMAL;

	public ChainChallengeChapterTopView() : base()
	{
	}

	public override void OnEnter()
	{
		if (data != null)
		{
			_model = (int)data;
		}
		base.OnEnter();
	}

	protected override void OnBackBtnClick(GameObject go)
	{
		if (this._backBtn.IsActive())
		{
			// The story bundles that the chapter screen came with hold the chain list too.
			Game.ViewManager.RemoveAllView();
			Game.ViewManager.ShowView<ChainChallengeView>(_model);
		}
	}
}
