/*
 * Shows a floating icon above a tile point with one of three sprites (attack, support, swap). The
 * icon bobs up and down with a looping tween until Hide stops it. Each Show call first places the
 * icon, then kills any running tween and starts a new bob from the new spot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipBox : CustomComponent
{
	private Image _tipImage;

	private RectTransform _rt;

	private string _sourceName;

	protected override void InitComponent()
	{
		_tipImage = this.gameObject.transform.GetChild(0).GetComponent<Image>();
		_rt = this.gameObject.GetComponent<RectTransform>();
	}

	public void ShowAttackTip(Vector5 point)
	{
		SetSprite("icon_attack");
		Show(point);
	}

	public void ShowSupportTip(Vector5 point)
	{
		SetSprite("icon_support");
		Show(point);
	}

	public void ShowSwapTip(Vector5 point)
	{
		SetSprite("icon_positionchange");
		Show(point);
	}

	private void SetSprite(string sourceName)
	{
		// The sprite is reloaded only when the name changes, so repeated tips of the same kind
		// skip the sprite call.
		if (!(_sourceName == sourceName))
		{
			_sourceName = sourceName;
			UIUtils.SetOnceSprite(_tipImage, _sourceName);
		}
	}

	private void Show(Vector5 point)
	{
		Move(point);
		// The old tween is killed before Swing so that two bobbing loops never stack. Swing then
		// reads the y value just set by Move.
		_rt.DOKill();
		Swing();
		this.gameObject.SetActive(value: true);
	}

	private void Swing()
	{
		float y = _rt.anchoredPosition.y;
		// Bobs 20 units up and back over 0.4 s per leg, and loops forever (-1) until DOKill.
		_rt.DOAnchorPosY(y + 20f, 0.4f).SetLoops(-1, LoopType.Yoyo);
	}

	public void Hide()
	{
		this.gameObject.SetActive(value: false);
		_rt.DOKill();
	}

	private void Move(Vector5 point)
	{
		Vector2 vector = CombatUtils.TilePointToLocalPoint(point);
		base.transform.localPosition = new Vector3(vector.x, vector.y + 90f, 0f);
	}
}
