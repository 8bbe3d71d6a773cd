/*
 * Lists every promotion product in a scrolling dialog and asks the shop view model to buy one when
 * its row is tapped. The list comes from the dialog data on entry and is replaced whenever the
 * view model raises GetPromotionCallback; an empty update closes the dialog. Each refresh reuses a
 * growing pool of PromotionItem rows by index, then resizes the background to the row count and
 * enables scrolling only from four rows up. Init must run before OnEnter and AddListener, because
 * both use the fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class ShopAllPromotionView : Dialog
{
    public const string UI_RES_NAME = "ShopAllPromotionPanel";

    private UIText _titleText;
    private UIButton _returnButton;
    private UnityEngine.RectTransform _bgRectTransform;
    private ScrollRect _scroll;

    /// <summary>
    /// Products currently shown. When OnEnter gets no data, the list from an earlier entry or
    /// callback is kept.
    /// </summary>
    private List<PromotionProduct> _allPromotionProducts;
    /// <summary>
    /// Pool of rows created so far. It only grows, and rows past the current product count stay
    /// hidden.
    /// </summary>
    private List<PromotionItem> _allPromotionItems;
    private ShopViewModel _viewModel;


    public override void Init()
    {
        base.Init();
        _titleText = this.uiComponents.texts[0] as UIText;
        this._titleText.text = Game.LOC_TEXT("SHOP_VIEW_07");

        _returnButton = this.uiComponents.buttons[0] as UIButton;
        this._returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");

        _scroll = this.uiComponents.scrollRects[0];
        _allPromotionItems = new List<PromotionItem>();    
        _viewModel = Game.ViewModelManager.shopViewModel;
        _bgRectTransform = this.uiComponents.objs[0].GetComponent<RectTransform>();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Without data the previous list is kept, so re-entering shows the last set again.
        if (this.data != null)
        {
            this._allPromotionProducts = this.data as List<PromotionProduct>;
        }

        this.RefreshPromotionItems();
        this.SetContentSize();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._returnButton).onClick = this.OnClickReturn;
        // Paired with the removal in RemoveListener, so the handler is attached once per listener
        // cycle.
        _viewModel.GetPromotionCallback += RefreshPromotionCallback;
    }
    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.GetPromotionCallback -= RefreshPromotionCallback;
    }

    private void RefreshPromotionCallback(List<PromotionProduct> promotions)
    {
        // An empty update leaves nothing to buy, so the dialog closes instead of showing an empty
        // panel.
        if (promotions.IsEmpty())
        {
            this.Close();
        }
        else
        {
            this._allPromotionProducts = promotions;
            this.RefreshPromotionItems();
            this.SetContentSize();
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }


    private void OnClickReturn(GameObject go)
    {
        this.Close();
    }

    private void SetContentSize()
    {
        // From four rows up, the background stays at 1400 and the content scrolls.
        if (this._allPromotionProducts.Count >= 4)
        {
            this._scroll.enabled = true;
            this._bgRectTransform.SetHeight(1400);
        }
        else
        {
            // Each row below three takes 334 off 1250: 3 rows give 1250, 2 give 916, 1 gives 582
            // and 0 gives 248.
            float height = 1250 - (3 - this._allPromotionProducts.Count) * 334;
            this._scroll.enabled = false;
            this._bgRectTransform.SetHeight(height);
        }
    }

    private void RefreshPromotionItems()
    {
        // Hide every pooled row first, so rows past the new product count stay hidden.
        for (int i = 0; i < _allPromotionItems.Count; i++)
        {
            _allPromotionItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _allPromotionProducts.Count; i++)
        {
            PromotionItem item;
            // An index past the end of the pool creates a new row under the scroll content and
            // appends it, so pool index and product index always match.
            if (i > this._allPromotionItems.Count - 1)
            {
                item = PrefabUtils.GetGameObject("PromotionItem").AddComponent<PromotionItem>();
                item.Initialize();
                item.transform.SetParent(this._scroll.content, false);
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(false);
                this._allPromotionItems.Add(item);
                // The click handler is bound once, when the row is created; reused rows keep it.
                UIEventTriggerInScrollRect.Get(item).onClick = this.OnClickPromotionItem;
            }
            else
            {
                item = this._allPromotionItems[i];
            }

            PromotionProduct product = this._allPromotionProducts[i];
            item.UpdateItem(product);
            item.gameObject.SetActive(true);
        }
    }

    private void OnClickPromotionItem(GameObject go)
    {
        // The click arrives with the row's GameObject, and a GameObject without a PromotionItem is
        // ignored.
        PromotionItem item = go.GetComponent<PromotionItem>();
        if (item != null)
        {
            _viewModel.BuyPromotion(item.promotionProduct);
        }
    }


}
