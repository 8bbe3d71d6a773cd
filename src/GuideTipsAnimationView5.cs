/*
 * Animated guide tip variant with its own panel resource, label and mask sprite; the path and hand
 * sprites come from the base OnEnter.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTipsAnimationView5 : GuideTipsAnimationView
{
	public new const string UI_RES_NAME = "GuideTipAnimationPanel5";

	public GuideTipsAnimationView5() : base()
	{
		
	}
	
	public override void Init()
	{
		base.Init();
		InitStaticalLabels();
	}
	
	public override void OnEnter()
	{
		base.OnEnter();
		// Runs after base.OnEnter, so this mask sprite replaces the one set there.
		textureFactory.SpriteFactory.SetSprite(_maskImg, "hand_zz4");
	}

	protected override void InitStaticalLabels()
	{
		_tipText.text 				= Game.LOC_TEXT_N("GUIDE_TEXT_07");
	}

	public override void OnExit()
	{
		base.OnExit();
	}
}
