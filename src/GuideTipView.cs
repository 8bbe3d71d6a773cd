/*
 * Places a pointing hand over a named screen target, where the name arrives as the view's data.
 * Three fixed names map to hard-coded anchored positions, and any other name is looked up as a
 * game function whose handPos is used. With no data, the view asks to close itself and hides the
 * hand.
 */
using UnityEngine;

public class GuideTipView : BaseView
{
	public const string UI_RES_NAME  	= "GuideTipPanel";
	public const string STORY_BUTTON 	= "storyButton";
	public const string STORY_ITEM 		= "storyItem";
	public const string WORLD_MAP		= "worldMap";

	private GameObject _hand;
	private RectTransform _rt;

	private string _targetName = string.Empty;

	public GuideTipView() : base()
	{
	}

	public override void Init()
	{
		base.Init();
		_hand = uiComponents.objs[0];
		_rt = _hand.GetComponent<RectTransform>();
	}


	public override void OnEnter()
	{
		base.OnEnter();

		if (data != null)
		{
			_targetName = data as string;
		}
		else
		{
			_targetName = string.Empty;
			// _targetName is empty here, so the check below also hides the hand.
			Game.ViewManager.CloseView<GuideTipView>();
		}

		if (!string.IsNullOrEmpty(_targetName))
			RefreshHandPos(_targetName);
		else
			_hand.SetActive(false);
		
	}

	public override void AddListener()
	{
		base.AddListener();
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	private void RefreshHandPos(string targetName)
	{
		switch (targetName)
		{
			case STORY_BUTTON:
				_rt.anchoredPosition = new Vector2(43f, 686f);
				break;
			case STORY_ITEM:
				_rt.anchoredPosition = new Vector2(43f, 280f);
				break;
			case WORLD_MAP:
				_rt.anchoredPosition = new Vector2(253f, 115f);
				break;
			default:
				// An unmatched name is only logged, and the hand keeps whatever position it had,
				// since it is still activated below.
				GameFunction gameFunction = DataHelper.GetGameFunction(targetName);
				if (gameFunction != null)
				{
					_rt.anchoredPosition	= gameFunction.handPos;
				}
				else
				{
					Log.Error( "GameFunction not find :" + targetName );
				}
				break;
		}

		_hand.SetActive(true);
	}
}
