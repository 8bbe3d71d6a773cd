/*
 * Shows the stamina tip. A string pair in the data supplies the count (First) and the time text
 * (Second) under a localized label. Like the click tip, it parks the background off screen to lay
 * out. It then waits 0.02 s, with no width cap, before the inherited bottom placement.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipsStaminaView : TipsView
{
	public const string UI_RES_NAME = "TipsStaminaPanel";

	private Image _bgImage;

	private UIText _staminaText;

	private UIText _timeText;

	private UIText _staminaCountText;

	public override void Init()
	{
		base.Init();
		InitComponent();
		_staminaText.text = string.Empty;
		_timeText.text = string.Empty;
		_staminaCountText.text = string.Empty;
		_rectTransform = _bgImage.rectTransform;
	}

	private void InitComponent()
	{
		_bgImage = uiComponents.images[0];
		_staminaText = (uiComponents.texts[0] as UIText);
		_staminaCountText = (uiComponents.texts[1] as UIText);
		_timeText = (uiComponents.texts[2] as UIText);
	}

	public override Vector2 GetSize()
	{
		return _bgImage.rectTransform.sizeDelta;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		_timeText.transform.parent.gameObject.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
		_bgImage.GetComponent<VerticalLayoutGroup>().spacing = 0f;
		TipsManager.TipsData tipsData = data as TipsManager.TipsData;
		StartCoroutine("SetTipsContent", tipsData);
	}

	private IEnumerator SetTipsContent(TipsManager.TipsData tipsData)
	{
		// Any other data type leaves the count and time texts as they last were; Init clears both
		// to empty.
		if (tipsData.data is Tuple<string, string>)
		{
			Tuple<string, string> tuple = tipsData.data as Tuple<string, string>;
			_staminaCountText.text = tuple.First;
			_timeText.text = tuple.Second;
		}
		_staminaText.text = Game.LOC_TEXT("TIPS_STAMINA_VIEW_01");
		_bgImage.gameObject.SetActive(value: false);
		int offset = 1000;
		_bgImage.transform.localPosition = new Vector3(Screen.width + offset, Screen.height + offset);
		_bgImage.gameObject.SetActive(value: true);
		// A fixed 0.02 s wait stands in for the layout pass here, rather than a fixed update.
		yield return new WaitForSeconds(0.02f);
		StartCoroutine(SetPositionOnTargetBottom());
	}
}
