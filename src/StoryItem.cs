/*
 * Displays one story site as a list cell. InitComponent binds the widgets from UIComponents by
 * index and installs a click that either opens the site's detail view or shows an alert.
 * UpdateStoryItem fills the cell from a SiteVO: it first resets the tip, complete and effect
 * objects, then turns on the ones the status calls for. Background, stamina cost, level, weapon
 * icons and star come from the private helpers. The click reads siteVO when it fires, so
 * UpdateStoryItem must run first.
 */
using System.Collections.Generic;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class StoryItem : TableViewCell
{
    public Image itemBG;
    public Image tip;
    public Image complete;
    public Image starImage;
    public Image staminaIcon;

    public UIText siteNameText;
    public UIText siteNumText;
    public UIText staminaCountText;
    public UIText levelText;
    public GameObject _weaponGroup;

    public SiteVO siteVO;
    
    private GameObject _effectObj;
    private GameObject _effect_2;


    public StoryItem()
    {
    }

    public void InitComponent()
    {
        var uiComponents = GetComponent<UIComponents>();
        siteNameText = uiComponents.texts[0] as UIText;
        siteNumText = uiComponents.texts[1] as UIText;
        staminaCountText = uiComponents.texts[2] as UIText;
        levelText = uiComponents.texts[3] as UIText;

        tip = uiComponents.images[0];
        complete = uiComponents.images[1];
        staminaIcon = uiComponents.images[2];
        starImage = uiComponents.images[3];
        itemBG = uiComponents.images[4];
        _weaponGroup = uiComponents.objs[0];
        _effectObj = uiComponents.objs[1];
        _effect_2 = uiComponents.objs[2];
        _effect_2.SetActive(false);

        UIEventTriggerInScrollRect.Get(gameObject).onClick = go =>
        {
            // Any status of 0 or above opens SiteDetailView; -1 or below shows the alert instead.
            if (siteVO.status > -1)
            {
                Game.ViewManager.ShowView<SiteDetailView>(siteVO.siteId);
            }
            else
            {
                string message = Game.LOC_TEXT("SITE_TEXT_09");
                var view = Game.ViewManager.ShowView<AlertView>();
                view.SetContent(message).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            }
        };
    }

    public void UpdateStoryItem(SiteVO vo)
    {
        siteVO = vo;
        siteNameText.text = vo.name;
        siteNumText.text = vo.description;
        // Every indicator is switched off first, so a reused cell does not keep the state of its
        // previous site.
        tip.gameObject.SetActive(false);
        complete.gameObject.SetActive(false);
        _effectObj.gameObject.SetActive(false);
        _effect_2.gameObject.SetActive(false);
        if (vo.status == 0)
        {
            tip.gameObject.SetActive(true);
            _effectObj.gameObject.SetActive(true);
            _effect_2.gameObject.SetActive(true);
            RefreshEffect();
        }
        else if (vo.status == 1)
        {
            complete.gameObject.SetActive(true);
        }
        else if (vo.status == -1)
        {
            // A status of -1 hides the whole cell. Statuses other than 0, 1 and -1 leave every
            // indicator off.
            gameObject.SetActive(false);
        }

        UpdateItemBG();
        UpdateCostLabel();
        UpdateEnemyLevelText();
        UpdateEnemyWeapons();
        UpdateEnemyStartIcon();
    }

    private void UpdateItemBG()
    {
        string spriteName;
        // Types 1, 2 and 3 each pick their own background; any other type falls back to the type 1
        // sprite.
        switch (siteVO.type)
        {
            case 1:
                spriteName = "fb_item_bg_2_1";
                break;
            case 2:
                spriteName = "fb_item_bg_2_2";
                break;
            case 3:
                spriteName = "fb_item_bg_2_3";
                break;
            default:
                spriteName = "fb_item_bg_2_1";
                break;
        }
        
        UIUtils.SetTSSprite(itemBG,spriteName);
    }

    private void UpdateCostLabel()
    {
        staminaCountText.text = siteVO.costVo.amount.ToString();
    }

    private void UpdateEnemyLevelText()
    {
        // The level shown is capped. For example, 55 shows the level prefix followed by 40+, while
        // 40 itself shows 40.
        if (siteVO.maxEnemyLevel > 40)
        {
            levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + 40 + "+";
        }
        else
        {
            levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + siteVO.maxEnemyLevel;
        }
    }

    private void UpdateEnemyWeapons()
    {
        // Child slots under _weaponGroup are reused in order. When there are more members than
        // children, child 0 is cloned into the group: 5 members with 3 children reuse 3 slots and
        // clone 2. The loop below hides children left over after the last member.
        int i = 0;
        int count = _weaponGroup.transform.childCount;
        siteVO.members.ForEach(member =>
        {
            string weaponIcon = member.weaponIcon;
            
            GameObject weapon = i>=count? Instantiate(_weaponGroup.transform.GetChild(0).gameObject, _weaponGroup.transform) : _weaponGroup.transform.GetChild(i).gameObject;
            weapon.SetActive(true);
            Image image = weapon.GetComponent<Image>();
            // A slot without an Image component gets one, so the icon sprite can be set on it.
            if (image == null)
            {
                image = weapon.AddComponent<Image>();
            }
            UIUtils.SetOnceSprite(image, weaponIcon);
            
            i++;
        });
        while (i < count)
        {
            var weapon = _weaponGroup.transform.GetChild(i).gameObject;
            weapon.SetActive(false);
            i += 1;
        }
    }

    private void UpdateEnemyStartIcon()
    {
        UIUtils.SetSprite(starImage, "icon_star_" + siteVO.maxEnemyStar);
    }

    private void RefreshEffect()
    {
        int diffIndex = siteVO.diff;
        string effectName = "StoryItem_effect_" + diffIndex;
        
        // The lookup runs before every child is hidden, so a found effect is switched back on
        // below. If it is not found, the prefab is loaded and parented at the local origin of
        // _effectObj.
        Transform effectTrans = _effectObj.transform.Find(effectName);
        
        //关闭其他特效
        if (_effectObj.transform.childCount != 0)
        {
            IEnumerable<Transform> children = _effectObj.transform.GetChildren();
            foreach (Transform child in children)
            {
                child.gameObject.SetActive(false);
            }
        }
        
        if (effectTrans != null)
        {
            effectTrans.gameObject.SetActive(true);
        }
        else
        {
            GameObject effect = PrefabUtils.GetGameObject(effectName);
            effect.transform.SetParent(_effectObj.transform, false);
            effect.transform.localPosition = Vector3.zero;
            effect.SetActive(true);
        }
    }
}
