/*
 * Renders one row of the chapter list within a chain. UpdateItem stores the ChainChapterVO and
 * fills the row from the chapter name, title and chain type. It also reads the first site detail
 * only: its cost amount, its highest enemy level, one weapon icon per enemy member, and a star
 * icon for the highest enemy star. Tapping the row opens ChainChallengeDetailView with the stored
 * VO.
 */
using DragonU3DSDK.Asset;
using UnityEngine;
using UnityEngine.UI;

public class ChainChapterItem : TableViewCell
{
    public UIComponents uiComponents;

    public UIText _siteNameText;

    public UIText _siteNumText;

    public UIText _staminCountText;

    public UIText _levelText;

    private Image _tipImage;

    private Image _completeImage;

    private Image _staminImage;

    private Image _starImage;

    private Image _bg;

    private GameObject _weaponGroup;

    public ChainChapterVO chainChapterVO;

    private SiteDetailVO _firstDetailVO;

    private GameObject _effectObj;

    private GameObject _effect_1;

    public void InitComponent()
    {
        uiComponents = GetComponent<UIComponents>();
        _siteNameText = uiComponents.texts[0] as UIText;
        _siteNumText = uiComponents.texts[1] as UIText;
        _staminCountText = uiComponents.texts[2] as UIText;
        _levelText = uiComponents.texts[3] as UIText;
        _tipImage = uiComponents.images[0];
        _completeImage = uiComponents.images[1];
        _staminImage = uiComponents.images[2];
        _starImage = uiComponents.images[3];
        _bg = uiComponents.images[4];
        _weaponGroup = uiComponents.objs[0];

        UIEventTriggerInScrollRect.Get(this).onClick = OnClickChainChapterItem;

        _effectObj = uiComponents.objs[1];
        // Both effect objects start hidden.
        _effectObj.SetActive(false);
        _effect_1 = uiComponents.objs[2];
        _effect_1.SetActive(false);
    }

    public void UpdateItem(ChainChapterVO chapterVO)
    {
        chainChapterVO = chapterVO;
        _siteNameText.text = chapterVO.chapterName;
        _siteNumText.text = chapterVO.title;

        // All per-site fields below read this first entry, so it must be set before the Update
        // calls that follow.
        _firstDetailVO = chapterVO.siteDetailVOList[0];
        UpdateCostLabel();
        UpdateEnemyLevelText();
        UpdateEnemyWeapons();
        UpdateEnemyStartIcon();
        UIUtils.SetTSSprite(_bg, "fb_item_bg_2_" + chapterVO.chainType);
        SetStatus(chapterVO.status);
    }

    public void SetStatus(int status)
    {
        // FORBIDDEN shows the tip image, PASS shows the complete image, and any other status hides
        // both.
        if (status == (int)ChainChapterState.FORBIDDEN)
        {
            _tipImage.gameObject.SetActive(true);
            _completeImage.gameObject.SetActive(false);
        }
        else if(status == (int)ChainChapterState.PASS)
        {
            _tipImage.gameObject.SetActive(false);
            _completeImage.gameObject.SetActive(true);
        }
        else
        {
            _tipImage.gameObject.SetActive(false);
            _completeImage.gameObject.SetActive(false);
        }
    }

    public void OnClickChainChapterItem(GameObject go)
    {
        Game.ViewManager.ShowView<ChainChallengeDetailView>(chainChapterVO);
    }

    private void UpdateCostLabel()
    {
        _staminCountText.text = _firstDetailVO.costVo.amount.ToString();
    }

    private void UpdateEnemyLevelText()
    {
        // Levels are capped for display at 40. A level of 55 gives the level label followed by
        // "40+", while 40 gives the label followed by "40".
        if (_firstDetailVO.maxEnemyLevel > 40)
        {
            _levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + 40 + "+";
        }
        else
        {
            _levelText.text = Game.LOC_TEXT("ROLE_ATTRIBUTE_LEVEL_1") + _firstDetailVO.maxEnemyLevel;
        }
    }

    private void UpdateEnemyWeapons()
    {
        // Reuses existing children for members, cloning child 0 when members outnumber them, then
        // hides leftover children. Count is read before cloning, so clones never reach the hiding
        // loop. For example, 3 children and 5 members reuse children 0 to 2 and add two clones,
        // while 3 children and 1 member hide children 1 and 2.
        var index = 0;
        var count = _weaponGroup.transform.childCount;
        _firstDetailVO.members.ForEach(member =>
        {
            var icon = member.weaponIcon;
            GameObject obj;
            if (index < count)
            {
                obj = _weaponGroup.transform.GetChild(index).gameObject;
            }
            else
            {
                obj = GameObject.Instantiate(_weaponGroup.transform.GetChild(0).gameObject, _weaponGroup.transform);
            }

            obj.SetActive(true);
            var image = obj.GetComponent<Image>();
            // A child without an Image gets one added so the icon can be set.
            if (image == null)
            {
                image = obj.AddComponent<Image>();
            }
            UIUtils.SetOnceSprite(image, icon);
            
            index++;
        });

        while (index < count)
        {
            var obj = _weaponGroup.transform.GetChild(index).gameObject;
            obj.SetActive(false);
            index++;
        }
    }

    private void UpdateEnemyStartIcon()
    {
        // The sprite name is built from the max star count, so 3 gives icon_star_3.
        UIUtils.SetSprite(_starImage, "icon_star_" + _firstDetailVO.maxEnemyStar);
    }
}
