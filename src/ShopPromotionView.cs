/*
 * Shows one promotion bundle in detail: its name, description lines, price, a live countdown to
 * its end time and its hero and item rewards, with a buy button. OnEnter takes the first product
 * in the list passed as data and fills the panel. Rewards are cloned from two hidden templates
 * into the extra-award layout and tracked, so that OnExit can destroy them. The countdown runs on
 * a per-second tick, which RefreshTime restarts and which stops at expiry or on exit. Buying
 * closes the dialog and hands the promotion to the view model's BuyCrystal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPromotionView : Dialog
{
    public const string UI_RES_NAME = "ShopPromotionPanel";
    private UIButton _returnBtn;
    private UIButton _buyBtn;
    private UIText _titleText;
    private UIText _endTimeText;
    private UIText _desText;
    private UIText _contentText;
    private UIText _extraText;
    private GameObject _desLayout;
    private GameObject _tipsLayout;
    private GameObject _extraAwardLayout;
    /// <summary>
    /// Hidden templates, cloned once for each hero award or item award.
    /// </summary>
    private HeroHeadItem _heroHeadItem;
    private ArticleItem _articleItem;

    /// <summary>
    /// Clones made by CreateExtraAward. ClearAwards destroys and empties them, so the next entry
    /// starts with no reward rows.
    /// </summary>
    private List<ArticleItem> _articleItemList = new List<ArticleItem>();
    private List<HeroHeadItem> _heroHeadItemList = new List<HeroHeadItem>();

    private ShopViewModel _viewModel;

    private List<PromotionProduct> _promotionProducts;
    private PromotionProduct _currentPromotion;

    /// <summary>
    /// Set to false once the countdown reaches zero.
    /// </summary>
    private bool _canBuy = true;

    public override void Init()
    {
        base.Init();
        dispose = true;
        InitComponene();
        _viewModel = Game.ViewModelManager.shopViewModel;
    }

    private void InitComponene()
    {
        _returnBtn = this.uiComponents.buttons[0] as UIButton;
        this._returnBtn.buttonText.text = Game.LOC_TEXT("BTN_04");

        _buyBtn = this.uiComponents.buttons[1] as UIButton;

        _endTimeText = this.uiComponents.texts[0] as UIText;
        _titleText = this.uiComponents.texts[1] as UIText;
        _desText = this.uiComponents.texts[2] as UIText;
        _contentText = this.uiComponents.texts[3] as UIText;

        _extraText = this.uiComponents.texts[4] as UIText;
        this._extraText.text = Game.LOC_TEXT("SHOP_VIEW_03");

        _desLayout = this.uiComponents.objs[0];
        _extraAwardLayout = this.uiComponents.objs[1];

        // Each template gets its component and is initialized once, then stays hidden. Only the
        // clones are ever shown.
        _heroHeadItem = this.uiComponents.objs[2].AddComponent<HeroHeadItem>();
        _heroHeadItem.Initialize();
        this._heroHeadItem.gameObject.SetActive(false);

        _articleItem = this.uiComponents.objs[3].AddComponent<ArticleItem>();
        _articleItem.Initialize();
        this._articleItem.gameObject.SetActive(false);

        // The description lines are built once here, not on each entry.
        this.CreateDesLayout();
    }

    private void CreateDesLayout()
    {
        var list = new List<string>();

        list.Add(Game.LOC_TEXT("SHOP_DES_01"));
        list.Add(Game.LOC_TEXT("SHOP_DES_02"));
        list.Add(Game.LOC_TEXT("SHOP_DES_03"));

        // The first child holds the first line and is cloned under the same parent for each
        // further line, so three strings give the original plus two clones.
        UIText oldText = this._desLayout.transform.GetChild(0).GetComponent<UIText>();
        oldText.text = list[0];

        for (int i = 1; i < list.Count; i++)
        {
            UIText txt = Object.Instantiate(oldText, this._desLayout.transform, false);
            txt.text = list[i];
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (this.data != null)
        {
            this._promotionProducts = this.data as List<PromotionProduct>;
            // Only the first product is shown; any other entries in the list are ignored. Nothing
            // is refreshed when data is null.
            this._currentPromotion = _promotionProducts[0];
            this.RefreshPromotionView();
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._returnBtn).onClick = this.OnClickReturn;
        UIEventTrigger.Get(this._buyBtn).onClick = this.OnClickBuyButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    public override void OnExit()
    {
        base.OnExit();

        // Destroying the clones and stopping the tick keeps reward rows from piling up across
        // entries and stops the countdown from running after exit.
        this.ClearAwards();
        TickUtil.StopPerSecondTick(this.RefreshTimeItem);
    }

    private void ClearAwards()
    {
        if (!this._heroHeadItemList.IsEmpty())
        {
            for (int i = 0; i < this._heroHeadItemList.Count; i++)
            {
                Object.Destroy(this._heroHeadItemList[i].gameObject);
            }
            this._heroHeadItemList.Clear();
        }
        if (!this._articleItemList.IsEmpty())
        {
            for (int i = 0; i < this._articleItemList.Count; i++)
            {
                Object.Destroy(this._articleItemList[i].gameObject);
            }
            this._articleItemList.Clear();
        }


    }

    private void OnClickReturn(GameObject go)
    {
        this.Close();
    }

    private void OnClickBuyButton(GameObject go)
    {
        // The dialog closes before the purchase request is sent.
        this.Close();
        _viewModel.BuyCrystal(this._currentPromotion);
    }

    /// <summary>
    /// 促销礼包数据改变时，刷新界面
    /// </summary>
    private void RefreshPromotionView()
    {
        this._titleText.text = this._currentPromotion.name;

        // Both description texts start hidden, and each is shown only if its part of the
        // description exists.
        this._desText.gameObject.SetActive(false);
        this._contentText.gameObject.SetActive(false);
        if (this._currentPromotion.description != null)
        {
            // Split on ';': "A;B;C" puts A in _desText and B in _contentText and drops C. A string
            // with no ';' fills only _desText, because Split always returns at least one element.
            var desArr = this._currentPromotion.description.Split(';');
            if (desArr.Length > 0)
            {
                this._desText.gameObject.SetActive(true);
                this._desText.text = desArr[0];
            }
            if (desArr.Length > 1)
            {
                this._contentText.gameObject.SetActive(true);
                this._contentText.text = desArr[1];
            }
        }

        this._buyBtn.buttonText.text = this._currentPromotion.displayText;

        // Rewards are added, not replaced, so ClearAwards must have run since the last fill.
        this.RefreshTime();
        this.CreateExtraAward();
    }
    private void CreateExtraAward()
    {
        // Each award value becomes an AwardVO. Heroes get a hero head clone, items and equipment
        // get an article clone, and other award types are not shown.
        foreach (var kvp in _currentPromotion.awards)
        {
            var acquisition = kvp.Value;
            var awardVo = AwardVO.Initialize(acquisition);

            if (awardVo.awardType == GameAwardType.HERO)
            {
                var headItem = Object.Instantiate(this._heroHeadItem, this._extraAwardLayout.transform, false);
                headItem.gameObject.SetActive(true);
                headItem.UpdateAwardHero(awardVo);

                this._heroHeadItemList.Add(headItem);
            }
            else if (awardVo.awardType == GameAwardType.ITEM || awardVo.awardType == GameAwardType.EQUIPMENT)
            {
                var itemItem = Object.Instantiate(this._articleItem, this._extraAwardLayout.transform, false);
                itemItem.gameObject.SetActive(true);

                itemItem.RefreshArticleItem(awardVo);
                this._articleItemList.Add(itemItem);
            }
        }
    }
    /// <summary>
    /// 设置倒计时信息
    /// </summary>
    private void RefreshTime()
    {
        // Stopping first keeps RefreshTimeItem from being registered twice when RefreshTime runs
        // again. The direct call fills the text at once rather than after the first second.
        TickUtil.StopPerSecondTick(this.RefreshTimeItem);

        RefreshTimeItem();

        TickUtil.TickPerSecond(this.RefreshTimeItem);
    }

    private void RefreshTimeItem()
    {
        long leftTime = 0;
        long endTimeTemp = 0;

        endTimeTemp = this._currentPromotion.endTime;

        // Both values are in milliseconds. For example, an end time 90,000 ms after the server
        // time gives leftTime 90000, which FormatCountdown then formats.
        leftTime = endTimeTemp - TimeUtil.ServerMilliseconds;

        // At or past the end time, the text shows the expired message, buying is flagged off and
        // the tick stops itself.
        if (leftTime <= 0)
        {
            leftTime = 0;
            this._endTimeText.text = Game.LOC_TEXT("SHOP_VIEW_05");
            this._canBuy = false;

            TickUtil.StopPerSecondTick(this.RefreshTimeItem);
            return;
        }

        string end = TimeUtil.FormatCountdown(leftTime);
        this._endTimeText.text = Game.LOC_TEXT("SHOP_VIEW_04", end);
    }


}
