/*
 * A rating dialog with three panels, only one of them active at a time. OnEnter shows the start
 * panel with the opening text, and the like or unlike button swaps in its own panel and
 * description text. The buttons inside the panels either just close the dialog (next, cancel) or
 * first open another view and then close (guide opens the guide score view, advance opens the
 * help-shift view). Init must run before AddListener and OnEnter, because InitComponent fills
 * every field they use.
 */
using UnityEngine.UI;
using UnityEngine;

public class GuideScoreView : Dialog
{
	public const string UI_RES_NAME = "GuideScorePanel";
	
	private Image 		_heroImage;
	private UIButton 	_likeButton;
	private UIButton 	_unLikeButton;	
	private UIButton 	_guideButton;
	private UIButton 	_cancelButton;
	private UIButton 	_advanceButton;
	private UIButton 	_nextButton;
	private UIText 		_desText;
	private GameObject	_like;
	private GameObject	_unlike;
	private GameObject	_start;

	public GuideScoreView() : base()
	{
	}

	public override void Init()
	{
		base.Init();
		InitComponent();
	}

	/// <summary>
	/// Fields are bound by their slot in uiComponents, so the prefab's order matters: buttons 0 and
	/// 1 are unlike and like, and objs 0 to 2 are the start, like and unlike panels. Labels are
	/// localized once here, not on each open.
	/// </summary>
	private void InitComponent()
	{
		_unLikeButton		= uiComponents.buttons[0] as UIButton;
		_likeButton			= uiComponents.buttons[1] as UIButton;
		_guideButton		= uiComponents.buttons[2] as UIButton;
		_cancelButton		= uiComponents.buttons[3] as UIButton;
		_nextButton			= uiComponents.buttons[4] as UIButton;
		_advanceButton		= uiComponents.buttons[5] as UIButton;
		_desText 			= uiComponents.texts[0] as UIText;
		_heroImage			= uiComponents.images[0];

		_start 				= uiComponents.objs[0];
		_like 				= uiComponents.objs[1];
		_unlike 			= uiComponents.objs[2];

		_likeButton.buttonText.text		= Game.LOC_TEXT("BTN_74");
		_unLikeButton.buttonText.text	= Game.LOC_TEXT("BTN_75");
		_guideButton.buttonText.text	= Game.LOC_TEXT("BTN_76");
		_cancelButton.buttonText.text	= Game.LOC_TEXT("BTN_77");
		_advanceButton.buttonText.text	= Game.LOC_TEXT("BTN_78");
		_nextButton.buttonText.text		= Game.LOC_TEXT("BTN_79");

		_desText.text					= Game.LOC_TEXT_N("GUIDE_SCORE_TEXT_01");
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// The image is resized to the sprite's native size only in the completion callback, after
		// the sprite has been set.
		UIUtils.SetOnceSprite(this._heroImage, "image_yuni2", () => {
			this._heroImage.SetNativeSize();
		});

		// The dialog resets to the start panel on every open, so it never shows the like or unlike
		// state left from an earlier visit.
		_start.SetActive( true );
		_like.SetActive( false );
		_unlike.SetActive( false );
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_likeButton).onClick 			= OnClickLike;
		UIEventTrigger.Get(_unLikeButton).onClick 			= OnClickUnLike;
		UIEventTrigger.Get(_guideButton).onClick 			= OnClickGuide;
		UIEventTrigger.Get(_cancelButton).onClick 			= OnClickCancel;
		UIEventTrigger.Get(_advanceButton).onClick 			= OnClickAdvance;
		UIEventTrigger.Get(_nextButton).onClick 			= OnClickNext;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	private void OnClickLike(GameObject go)
	{
		// After each click, exactly one of the three panels is active.
		_desText.text					= Game.LOC_TEXT_N("GUIDE_SCORE_TEXT_02");
		_start.SetActive( false );
		_like.SetActive( true );
		_unlike.SetActive( false );
	}

	private void OnClickUnLike(GameObject go)
	{
		_desText.text					= Game.LOC_TEXT_N("GUIDE_SCORE_TEXT_03");
		_start.SetActive( false );
		_like.SetActive( false );
		_unlike.SetActive( true );
	}

	private void OnClickNext(GameObject go)
	{
		Game.ViewManager.CloseView(this);
	}

	private void OnClickAdvance(GameObject go)
	{
		UIUtils.ShowHelpShift();
		Game.ViewManager.CloseView(this);
	}
	
	private void OnClickCancel(GameObject go)
	{
		Game.ViewManager.CloseView(this);
	}

	private void OnClickGuide(GameObject go)
	{
		UIUtils.ShowGuideScore();
		Game.ViewManager.CloseView(this);
	}
}
