/*
 * Colours one map tile. Each Show method sets the image alpha at once with a zero-length DOTween
 * fade, and most also swap the sprite by name. Hide resets the sprite through SetLucidSprite.
 * ShowAttackerTile, ShowDefenderTile and ShowSupportTile only raise alpha to 1 and keep the sprite
 * that was last set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Tile : CustomComponent
{
	private Image _tileImage;

	protected override void InitComponent()
	{
		base.InitComponent();
        _tileImage = uiComponents.images[0];
	}

	public void ShowReachableTile()
	{
        _tileImage.DOFade(0.5f, 0.0f);
        UIUtils.SetOnceSprite(_tileImage, "tile_blue");
    }

	public void ShowHittableTile()
	{
        _tileImage.DOFade(0.5f, 0.0f);
        UIUtils.SetOnceSprite(_tileImage, "tile_red");
    }

	public void ShowAttackerTile()
	{
        _tileImage.DOFade(1, 0.0f);
	}

	public void ShowDefenderTile()
	{
        _tileImage.DOFade(1, 0.0f);
    }

	public void ShowSwapTile()
	{
        _tileImage.DOFade(0.5f, 0.0f);
        UIUtils.SetOnceSprite(_tileImage, "tile_green");
    }

	public void ShowStunttableTile()
	{
        _tileImage.DOFade(0.5f, 0.0f);
        UIUtils.SetOnceSprite(_tileImage, "tile_green");
    }

    /// <summary>
    /// Alpha defaults to 1; TileMap passes 0.5 when showing a range.
    /// </summary>
    public void ShowReachableExTile(float alpha = 1)
    {
        _tileImage.DOFade(alpha, 0.0f);
        UIUtils.SetOnceSprite(_tileImage, "tile_lblue");
    }

    public void ShowSupportTile()
	{
        _tileImage.DOFade(1, 0.0f);
    }

	public virtual void Hide()
	{
        UIUtils.SetLucidSprite(_tileImage);
    }
}
