/*
 * Fills a click tip panel from a TipsManager.TipsData, choosing what to show by the runtime type
 * of its data: a string pair, SkillVO, AttributeVO, string, RoleWeapon, RoleArm, or null. OnEnter
 * resets the layout and fitter, then starts the SetTipsContent coroutine. That coroutine hides
 * every text, shows only the ones it fills, and parks the background off screen. It then waits one
 * fixed update so the fitter can size the panel, caps the width at 650, and hands placement to the
 * inherited SetPositionOnTargetBottom.
 */
using System;
using System.Collections;
using Dict;
using UnityEngine;
using UnityEngine.UI;

public class TipsClickView : TipsView
{
	public const string UI_RES_NAME = "TipsClickPanel";

	private Image _bgImage;

	private ContentSizeFitter _contentSF;

	private UIText _tipsName;

	private UIText _description;

	private IconText _subhead;

	private UIText _apCost;

	public override void Init()
	{
		base.Init();
		InitComponent();
		this._tipsName.text = string.Empty;
		this._description.text = string.Empty;
		this._subhead.text = string.Empty;
		// GetSize and the base placement both work on the background image's rect, not the view
		// root.
		_rectTransform = _bgImage.rectTransform;
	}

	private void InitComponent()
	{
		_bgImage = uiComponents.images[0];
		// The text slots are taken by index from uiComponents.texts: 0 name, 1 description, 2
		// subhead, 3 AP cost. The subhead must be an IconText, because the as-cast yields null for
		// any other type.
		_tipsName = (uiComponents.texts[0] as UIText);
		_description = (uiComponents.texts[1] as UIText);
		_subhead = (uiComponents.texts[2] as IconText);
		_apCost = (uiComponents.texts[3] as UIText);
		_contentSF = _bgImage.GetComponent<ContentSizeFitter>();
	}

	public override Vector2 GetSize()
	{
		// Because the fitter uses preferred size, this is only meaningful after a layout pass,
		// which is why SetTipsContent waits before reading it.
		return _bgImage.rectTransform.sizeDelta;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		_tipsName.gameObject.SetActive(value: true);
		_description.gameObject.SetActive(value: true);
		_subhead.gameObject.SetActive(value: false);
		_apCost.gameObject.SetActive(value: false);
		// These fitter settings are restored on every enter because a wide tip switches
		// horizontalFit to Unconstrained at width 650. Without the reset, the next short tip would
		// keep that width.
		_description.transform.parent.gameObject.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
		_bgImage.GetComponent<VerticalLayoutGroup>().spacing = 0f;
		_contentSF.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
		_contentSF.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
		TipsManager.TipsData tipsData = data as TipsManager.TipsData;
		// Started by name so that its one argument is passed as an object. A name-started
		// coroutine can also be stopped by name.
		StartCoroutine("SetTipsContent", tipsData);
	}

	private IEnumerator SetTipsContent(TipsManager.TipsData tipsData)
	{
		// Everything starts hidden, and each branch turns on only what it fills. A data type that
		// matches no branch therefore leaves all four texts hidden.
		_tipsName.gameObject.SetActive(value: false);
		_description.gameObject.SetActive(value: false);
		_subhead.gameObject.SetActive(value: false);
		_apCost.gameObject.SetActive(value: false);
		if (tipsData.data is Tuple<string, string>)
		{
			Tuple<string, string> tuple = tipsData.data as Tuple<string, string>;
			_tipsName.text = tuple.First;
			_tipsName.gameObject.SetActive(value: true);
			if (!string.IsNullOrEmpty(tuple.Second))
			{
				// Turns the two-character sequence backslash-n from the data into a real line
				// break.
				_description.text = tuple.Second.Replace("\\n", "\n");
				_description.gameObject.SetActive(value: true);
			}
			else
			{
				_description.gameObject.SetActive(value: false);
			}
		}
		else if (tipsData.data is SkillVO)
		{
			SetSkillIconTips(tipsData);
		}
		else if (tipsData.data is AttributeVO)
		{
			SetAttributeItemTips(tipsData);
		}
		else if (tipsData.data is string)
		{
			_description.text = (tipsData.data as string).Replace("\\n", "\n");
			_description.gameObject.SetActive(value: true);
		}
		else if (tipsData.data is RoleWeapon)
		{
			SetWeaponTypeTips(tipsData);
		}
		else if (tipsData.data is RoleArm)
		{
			SetArmTypeTips(tipsData);
		}
		else if (tipsData.data == null)
		{
			// With no data, only the description shows, holding the localized fallback text.
			_description.text = Game.LOC_TEXT("TIPS_CLICK_VIEW_07");
			_tipsName.gameObject.SetActive(value: false);
			_description.gameObject.SetActive(value: true);
			_subhead.gameObject.SetActive(value: false);
			_apCost.gameObject.SetActive(value: false);
		}
		// The background is toggled and moved far off screen, for example to (2920, 2080) on a
		// 1920x1080 screen. This lets it lay out with the new content without flashing at its old
		// spot.
		_bgImage.gameObject.SetActive(value: false);
		int offset = 1000;
		_bgImage.transform.localPosition = new Vector3(Screen.width + offset, Screen.height + offset);
		_bgImage.gameObject.SetActive(value: true);
		// One fixed update gives the ContentSizeFitter time to resize before GetSize is read.
		yield return new WaitForFixedUpdate();
		// A tip wider than 650 is fixed at width 650 with vertical preferred size, so the text
		// wraps and the panel grows taller instead.
		if (GetSize().x > 650f)
		{
			_contentSF.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
			_contentSF.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
			_bgImage.rectTransform.SetWidth(650f);
		}
		// Placement runs only after the final size is known.
		StartCoroutine(SetPositionOnTargetBottom());
	}

	private void SetSkillIconTips(TipsManager.TipsData tipsData)
	{
		SkillVO skillVO = tipsData.data as SkillVO;
		if (skillVO != null)
		{
			_tipsName.text = skillVO.name;
			_tipsName.gameObject.SetActive(value: true);
			if (string.IsNullOrEmpty(skillVO.des))
			{
				_description.gameObject.SetActive(value: false);
			}
			else
			{
				_description.text = skillVO.des.Replace("\\n", "\n");
				_description.gameObject.SetActive(value: true);
			}
			// The subhead is built only from nonzero stats. Power and range are shown as they are.
			// HP, atk, spd, def and res get a leading + and one colour when positive, and their
			// own sign and another colour when negative; for example hp 5 and atk -3 give "+5" and
			// "-3". Each entry ends with five spaces. An empty result hides the subhead.
			string text = string.Empty;
			if (skillVO.power != 0)
			{
				text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_007")} </color><color=#FFFFFFFF>{skillVO.power}</color></size>     ";
			}
			if (skillVO.range != 0)
			{
				text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_008")} </color><color=#FFFFFFFF>{skillVO.range}</color></size>     ";
			}
			if (skillVO.hp != 0)
			{
				if (skillVO.hp > 0)
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_013")} </color><color=#7BFF33FF>+{skillVO.hp}</color></size>     ";
				}
				else
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_013")} </color><color=#FF6161FF>{skillVO.hp}</color></size>     ";
				}
			}
			if (skillVO.atk != 0)
			{
				if (skillVO.atk > 0)
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_014")} </color><color=#7BFF33FF>+{skillVO.atk}</color></size>     ";
				}
				else
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_014")} </color><color=#FF6161FF>{skillVO.atk}</color></size>     ";
				}
			}
			if (skillVO.spd != 0)
			{
				if (skillVO.spd > 0)
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_015")} </color><color=#7BFF33FF>+{skillVO.spd}</color></size>     ";
				}
				else
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_015")} </color><color=#FF6161FF>{skillVO.spd}</color></size>     ";
				}
			}
			if (skillVO.def != 0)
			{
				if (skillVO.def > 0)
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_016")} </color><color=#7BFF33FF>+{skillVO.def}</color></size>     ";
				}
				else
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_016")} </color><color=#FF6161FF>{skillVO.def}</color></size>     ";
				}
			}
			if (skillVO.res != 0)
			{
				if (skillVO.res > 0)
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_017")} </color><color=#7BFF33FF>+{skillVO.res}</color></size>     ";
				}
				else
				{
					text += $"<size=32><color=#FFC51DFF>{Game.LOC_TEXT("HERO_DETAIL_017")} </color><color=#FF6161FF>{skillVO.res}</color></size>     ";
				}
			}
			if (string.IsNullOrEmpty(text))
			{
				_subhead.gameObject.SetActive(value: false);
			}
			else
			{
				_subhead.gameObject.SetActive(value: true);
				_subhead.text = text;
			}
		}
	}

	private void SetAttributeItemTips(TipsManager.TipsData tipsData)
	{
		AttributeVO attributeVO = tipsData.data as AttributeVO;
		if (attributeVO != null)
		{
			// The name (coloured) and its ShowValue share one line at size 36.
			_tipsName.text = $"<size=36><color=#FFC51DFF>{attributeVO.name} </color>{attributeVO.ShowValue}</size>";
			_tipsName.gameObject.SetActive(value: true);
			if (string.IsNullOrEmpty(attributeVO.description))
			{
				_description.gameObject.SetActive(value: false);
			}
			else
			{
				_description.text = attributeVO.description.Replace("\\n", "\n");
				_description.gameObject.SetActive(value: true);
			}
		}
	}

	private void SetWeaponTypeTips(TipsManager.TipsData tipsData)
	{
		RoleWeapon roleWeapon = tipsData.data as RoleWeapon;
		// The name line holds the weapon name and attackRange. The description stays hidden from
		// the reset in SetTipsContent unless the weapon has one.
		_tipsName.text = $"{Game.LOC_TEXT("TIPS_CLICK_VIEW_03")}<color=#FFFFFFFF> {roleWeapon.name}</color>     {Game.LOC_TEXT("TIPS_CLICK_VIEW_02")}<color=#FFFFFFFF> {roleWeapon.attackRange}</color>";
		_tipsName.gameObject.SetActive(value: true);
		if (!string.IsNullOrEmpty(roleWeapon.description))
		{
			_description.text = roleWeapon.description.Replace("\\n", "\n");
			_description.gameObject.SetActive(value: true);
		}
	}

	private void SetArmTypeTips(TipsManager.TipsData tipsData)
	{
		RoleArm roleArm = tipsData.data as RoleArm;
		// Same layout as the weapon tip, but with moveRange in place of the attack range.
		_tipsName.text = $"{Game.LOC_TEXT("TIPS_CLICK_VIEW_04")}<color=#FFFFFFFF> {roleArm.name}</color>     {Game.LOC_TEXT("TIPS_CLICK_VIEW_05")}<color=#FFFFFFFF> {roleArm.moveRange}</color>";
		_tipsName.gameObject.SetActive(value: true);
		if (!string.IsNullOrEmpty(roleArm.description))
		{
			_description.text = roleArm.description.Replace("\\n", "\n");
			_description.gameObject.SetActive(value: true);
		}
	}
}
