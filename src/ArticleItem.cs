/*
 * Shows one article as an icon with an amount and keeps its name and description for a tooltip.
 * The AwardVO overload also wires a click on the object's UIButton to OnClickArticleItem, which
 * opens a TipsClickView with the name and description. The ArticleVO overload only refreshes the
 * visuals. Initialize must run first so that InitComponent has filled the text, image and
 * highlight object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ArticleItem : CustomComponent
{
    public UIText amountText;
    public UIButton clickButton;
    public Image articleImage;
    public string articleName;
    public string description;

    private GameObject _clickObj;
    private bool _isClick;
    public ArticleItem() { }

    /// <summary>
    /// Setting this also shows or hides the highlight object, so it works only after InitComponent
    /// has set _clickObj.
    /// </summary>
    public bool isClick
    {
        get { return _isClick; }
        set
        {
            _clickObj.SetActive(value);
            _isClick = value;
        }
    }

    protected override void InitComponent()
    {
        amountText = uiComponents.texts[0] as UIText;
        articleImage = uiComponents.images[0];
        _clickObj = uiComponents.objs[0];
    }

    public void RefreshArticleItem(AwardVO vo)
    {
        amountText.text = vo.amount.ToString();

        articleName = vo.name;
        description = vo.description;
        UIUtils.SetSprite(articleImage,vo.icon);
        // Reuses an existing UIButton or adds one, so repeated refreshes don't stack components.
        // The onClick assignment replaces any earlier handler.
        clickButton = this.gameObject.GetComponent<UIButton>();
        if (clickButton == null)
        {
            clickButton = this.gameObject.AddComponent<UIButton>();
        }
        UIEventTriggerInScrollRect.Get(clickButton).onClick = this.OnClickArticleItem;
    }

    public void RefreshArticleItem(ArticleVO vo)
    {
        // Amounts of 999999 and above show as 999999, so 1200000 displays as 999999.
        if (vo.amount >= 999999)
        {
            amountText.text = "999999";
        }
        else
        {
            amountText.text = vo.amount.ToString();
        }
        
        // The icon stays hidden until the sprite load callback fires, so the previous image is not
        // shown meanwhile.
        articleImage.gameObject.SetActive(false);
        UIUtils.SetOnceSprite(articleImage, vo.icon, () =>
        {
            articleImage.gameObject.SetActive(true);
        });
        articleName = vo.name;
        description = vo.descriaption;
    }

    private void OnClickArticleItem(GameObject go)
    {
        TipsManager.TipsData tipsData = new TipsManager.TipsData();
        tipsData.trigger = go;
        tipsData.direction = TipsDirection.VERTICAL;
        // An empty description is replaced by a localized fallback and stored, so later clicks
        // skip the lookup.
        if (string.IsNullOrEmpty(description))
        {
            description = Game.LOC_TEXT("TIPS_CLICK_VIEW_07");
        }
        Tuple<string, string> data = new Tuple<string, string>(articleName, description);
        tipsData.data = data;
        Game.TipsManager.ShowTips<TipsClickView>(tipsData);
    }
}
