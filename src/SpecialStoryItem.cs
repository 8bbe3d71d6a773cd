/*
 * Table cell for one special-story site. InitComponent must run first: it caches the texts, images
 * and weapon group by index, and installs a click handler. UpdateItem stores the SiteVO, which the
 * click handler reads, and refreshes the background, cost, level, weapon icons, star and status
 * markers in turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialStoryItem : TableViewCell
{
	public UIComponents uiComponents;
	public Image itemBG;
	public Image starImage;
	public Image tip;
	public Image complete;
	public UIText siteNameText;
	public UIText staminaCountText;
	public UIText levelText;
	public GameObject _weaponGroup;
	public SiteVO siteVO;

	public void InitComponent()
	{
		UIComponents uiComponents = GetComponent<UIComponents>();

		siteNameText = uiComponents.texts[0] as UIText;
		staminaCountText = uiComponents.texts[1] as UIText;
		levelText = uiComponents.texts[2] as UIText;

		itemBG = uiComponents.images[0];
		starImage = uiComponents.images[1];

		tip = uiComponents.images[2];
		complete = uiComponents.images[3];

        _weaponGroup = uiComponents.objs[0];

		UIEventTriggerInScrollRect.Get(gameObject).onClick = delegate(GameObject go)
		{
			// Reads siteVO at click time, so it uses the record from the last UpdateItem. A status
			// above Locked opens SpecialSiteDetailView with the site id; otherwise an alert is
			// shown.
			if(siteVO.status > (int)SiteStatus.Locked)
			{
				Game.ViewManager.ShowView<SpecialSiteDetailView>(siteVO.siteId);
			} else {
				string desc = Game.LOC_TEXT("SITE_TEXT_09");
				AlertView alertView = Game.ViewManager.ShowView<AlertView>();
				alertView.SetContent(desc).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
			}
		};
	}

	public void UpdateItem(SiteVO siteVO)
	{
		this.siteVO = siteVO;
		siteNameText.text = siteVO.name;
		UpdateItemBG();
		UpdateCostLabel();
		UpdateEnemyLevelText();
		UpdateEnemyWeapons();
		UpdateEnemyStartIcon();
		UpdateStatus();
    }

	private void UpdateItemBG()
	{
		// A diff of 0 falls back to variant 1; a diff of 3 gives "fb_item_bg_2_3".
		if (siteVO.diff != 0)
			UIUtils.SetTSSprite(itemBG, @"fb_item_bg_2_" + siteVO.diff);
		else
			UIUtils.SetTSSprite(itemBG, @"fb_item_bg_2_1");
	}

	private void UpdateCostLabel()
	{
		staminaCountText.text = siteVO.costVo.amount.ToString();
	}

	private void UpdateEnemyLevelText()
	{
		// Levels above 40 are shown as 40+. A level of 55 shows the prefix + "40+", and 40 shows
		// the prefix + "40".
		if (siteVO.maxEnemyLevel > 40)
			levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + 40 + "+";
		else
			levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + siteVO.maxEnemyLevel;
	}

	private void UpdateEnemyWeapons()
	{
		// Reuses weapon children by index and clones child 0 when there are more members than
		// children, so the group needs at least one child. With 2 children and 3 members, children
		// 0 and 1 are reused and one clone is added. With 4 children and 1 member, children 1 to 3
		// are hidden by the loop below.
		int i = 0;
		int count = _weaponGroup.transform.childCount;
		siteVO.members.ForEach(delegate (MemberVO member)
		{
			string weaponIcon = member.weaponIcon;

			GameObject weaponObj = (i >= count) ?Instantiate(_weaponGroup.transform.GetChild(0).gameObject, _weaponGroup.transform) : _weaponGroup.transform.GetChild(i).gameObject;
			weaponObj.SetActive(true);
			Image image = weaponObj.GetComponent<Image>();
			// Adds an Image when the child has none, so SetOnceSprite always gets a target.
			if (image == null)
			{
				image = weaponObj.AddComponent<Image>();
			}
			UIUtils.SetOnceSprite(image, weaponIcon);
			i++;
		});

		while (i < count)
		{
			GameObject weaponObj = _weaponGroup.transform.GetChild(i).gameObject;
			weaponObj.SetActive(false);
			i++;
		}
	}

	private void UpdateEnemyStartIcon()
	{
		UIUtils.SetSprite(starImage, "icon_star_" + siteVO.maxEnemyStar);
	}

	private void UpdateStatus()
	{
		tip.gameObject.SetActive(false);
		complete.gameObject.SetActive(false);

        // The cell is reactivated on every update because a Locked site hides it entirely, and the
        // same cell can be reused for another row.
        this.gameObject.SetActive(true);
        if (siteVO.status == (int)SiteStatus.Unlock)
		{
			tip.gameObject.SetActive(true);
		} else if(siteVO.status == (int)SiteStatus.Complete)
		{
			complete.gameObject.SetActive(true);
        } else if (siteVO.status == (int)SiteStatus.Locked)
        {
            this.gameObject.SetActive(false);
        }
	}
}
