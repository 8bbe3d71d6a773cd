/*
 * Uses the main top bar on the summon screen, but hides the arena count container after the base
 * refresh shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonTopView : MainTopView
{
	public const string UI_RES_NAME = "MainTopPanel";
	public SummonTopView() : base()
	{
	}
	protected override void RefreshArenaCount()
	{
		base.RefreshArenaCount ();
		this._arenaCountObj.gameObject.SetActive (false);
	}
}
