/*
 * Base for the animated guide tip panels: Init binds the mask, path and hand images and the tip
 * text by slot, then writes the label through a virtual hook that subclasses override. OnEnter
 * loads the three sprites each time the view opens, and OnExit resets them through
 * UIUtils.SetLucidSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTipsAnimationView : BaseView
{
	public const string UI_RES_NAME = "GuideTipAnimationPanel";

	protected Image _maskImg;
	protected Image _pathImg;
	protected Image _handImg;
	protected Text  _tipText;

	public GuideTipsAnimationView() : base()
	{
		
	}
	

	public override void Init()
	{
		base.Init();
		InitComponent();
		InitStaticalLabels();
	}

	private void InitComponent()
	{
		_maskImg 			= uiComponents.images[0];
		_pathImg 			= uiComponents.images[1];
		_handImg 			= uiComponents.images[2];
		_tipText	 		= uiComponents.texts[0];
	}

	/// <summary>
	/// Called from Init after InitComponent, so _tipText is already bound; subclasses override it
	/// to show a different localized string.
	/// </summary>
	protected virtual void InitStaticalLabels()
	{
		_tipText.text 				= Game.LOC_TEXT_N("GUIDE_TEXT_03");
	}

	public override void OnEnter()
	{
		base.OnEnter();
		textureFactory.SpriteFactory.SetSprite(_maskImg, "hand_zz");
		textureFactory.SpriteFactory.SetSprite(_pathImg, "guide_path");
		textureFactory.SpriteFactory.SetSprite(_handImg, "hand");
	}

	public override void OnExit()
	{
		base.OnExit();
		UIUtils.SetLucidSprite(_maskImg);
		UIUtils.SetLucidSprite(_pathImg);
		UIUtils.SetLucidSprite(_handImg);
	}
}
