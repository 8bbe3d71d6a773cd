/*
 * One pooled range cell: it applies a DangerTileVO's sprite, grid position and z rotation, or
 * clears itself to a transparent sprite. The last sprite name is cached so that an unchanged
 * sprite is not set again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DangerTile : CustomComponent
{
	private string _str;

	private int _key;

	private int _type;

	private Image _image;

	private string _spriteName;

	protected override void InitComponent()
	{
		this._image = base.transform.GetComponentInChildren<Image>();
	}

	public void UpdateSprite(DangerTileVO vo)
	{
		if (vo.spriteSource != this._spriteName)
		{
			this._spriteName = vo.spriteSource;
			UIUtils.SetSprite(this._image, this._spriteName, false, null);
		}
		base.transform.localPosition = CombatUtils.TilePointToDangerTilePoint(vo.positon.x, vo.positon.y);
		this._image.transform.localEulerAngles = vo.angles;
	}

	public void UpdateSprite()
	{
		// "empty" marks a cleared tile, so repeated clears skip the SetLucidSprite call.
		if (this._spriteName == "empty")
		{
			return;
		}
		this._spriteName = "empty";
		UIUtils.SetLucidSprite(this._image);
	}
}
