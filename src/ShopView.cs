/*
 * Main shop screen that shows the player's crystal balance, one row per purchasable product, a
 * monthly card button, a promotion chest and an animated Spine shopkeeper. OnEnter requests
 * dashboard, membership and product data from the shop view model, and the results come back
 * through its callbacks, which AddListener attaches and RemoveListener detaches. Tapping a product
 * opens ShopPurchaseConfirmView, and the chest opens ShopAllPromotionView or an alert. A
 * successful purchase plays the shopkeeper's buy animation, after which it returns to its standing
 * loop. The data passed on entry decides whether the promotion list opens by itself when
 * promotions arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class ShopView : BaseView
{
    public const string UI_RES_NAME = "ShopPanel";

    private UIText _shopTitleText;
    private Image _chestImage;
    private Image _leftFruitImage;

    private Image _monthlyCardImage;
    private UIButton _monthlyCardButton;
    private GameObject _layout;

    private ShopCurrencyItem _shopCurrencyItem;

    private Animator _chestAnimator;

    private UIText _crystalAmountText;

    private GameObject _landladySpine;
    /// <summary>
    /// Starts with the template row, which the first refresh reuses as row 0. Clones are added as
    /// the product count grows.
    /// </summary>
    private readonly List<ShopCurrencyItem> _shopCurrencyItems = new List<ShopCurrencyItem>();
    private ShopViewModel _viewModel;
    private List<Product> _products;
    private List<PromotionProduct> _promotionProducts;

    /// <summary>
    /// False until RefreshPromotions has run for this entry, so chest taps made before promotion
    /// data arrives are ignored.
    /// </summary>
    private bool _canClickChest;
    /// <summary>
    /// Whether the promotion list opens by itself when promotions arrive. It is cleared after the
    /// list has opened once.
    /// </summary>
    private bool _isAutoOpenChest = true;

    public override void Init()
    {
        base.Init();
        dispose = true;
        InitComponent();
        _viewModel = Game.ViewModelManager.shopViewModel;
        this._shopTitleText.text = Game.LOC_TEXT("SHOP_VIEW_01");

        this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnBackKeyHandler()
    {
        Game.ViewManager.OpenMainCityView();
    }

    private void InitComponent()
    {
        _shopTitleText = this.uiComponents.texts[0] as UIText;
        _crystalAmountText = this.uiComponents.texts[1] as UIText;

        _landladySpine = this.uiComponents.objs[2];
        _monthlyCardImage = this.uiComponents.images[0];
        _chestImage = this.uiComponents.images[1];

        _leftFruitImage = this.uiComponents.images[2];

        _layout = this.uiComponents.objs[0];

        _shopCurrencyItem = this.uiComponents.objs[1].AddComponent<ShopCurrencyItem>();
        _monthlyCardButton = this.uiComponents.buttons[0] as UIButton;

        _shopCurrencyItem.Initialize();
        this._shopCurrencyItem.gameObject.SetActive(false);
        _shopCurrencyItems.Add(_shopCurrencyItem);

        this._chestImage.gameObject.SetActive(true);
        this._chestAnimator = this._chestImage.GetComponent<Animator>();

        // Rows cloned later get their own click binding in RefreshShopCurrencyItems.
        UIEventTrigger.Get(this._shopCurrencyItem).onClick = this.OnClickShopCurrencyItem;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // When data is set it must be a bool, and it overrides the default of true.
        _isAutoOpenChest = true;
        if (this.data != null)
        {
            _isAutoOpenChest = (bool) this.data;
        }

        Game.ViewManager.ShowView<MainButtonView>(MainButtonType.MAIN_STORE, false, true);

        // Reset on each entry, so the chest waits for fresh promotion data.
        this._canClickChest = false;
        this._viewModel.GetShopDashboard();
        this.RefreshActorMoney();
        // This only requests the membership. CheckMonthlyCard shows or hides the button when
        // GetMembershipCallback fires.
        this.ShowMonthlyCard();
        this.ShowProducts();
    }

    public override void AddListener()
    {
        base.AddListener();

        _viewModel.MoneyChangeCallBack += this.RefreshActorMoney;

        _viewModel.BuySuccessed += this.OnBuySuccessed;
        _viewModel.GetPromotionCallback += this.RefreshPromotions;
        _viewModel.GetMembershipCallback += this.CheckMonthlyCard;
        SkeletonGraphic skeleton = this._landladySpine.GetComponent<SkeletonGraphic>();
        // Every completed shopkeeper animation switches it back to the looping stand animation.
        skeleton.AnimationState.Complete += this.PlayLandLadyPlayAnimationEnd;

        _viewModel.SynActorChangeCallback += SynActorChangeCallback;

        UIEventTrigger.Get(this._chestImage).onClick = this.OnClickChest;
        UIEventTrigger.Get(this._monthlyCardButton).onClick = this.OnClickMonthlyCard;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        _viewModel.MoneyChangeCallBack -= this.RefreshActorMoney;
        _viewModel.BuySuccessed -= this.OnBuySuccessed;
        _viewModel.GetPromotionCallback -= this.RefreshPromotions;
        _viewModel.GetMembershipCallback -= this.CheckMonthlyCard;

        SkeletonGraphic skeleton = this._landladySpine.GetComponent<SkeletonGraphic>();
        skeleton.AnimationState.Complete -= this.PlayLandLadyPlayAnimationEnd;

        _viewModel.SynActorChangeCallback -= SynActorChangeCallback;

        UIEventTrigger.Get(this._chestImage).onClick = null;
        UIEventTrigger.Get(this._monthlyCardButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
        // The row list is emptied and the layout's children are destroyed, so the next entry
        // builds its rows again.
        this._shopCurrencyItems.Clear();

        SRFTransformExtensions.DestroyChildren(this._layout.transform);
    }

    private void RefreshActorMoney()
    {
        // N0 adds group separators and no decimals, so 12500 shows as 12,500 in an English
        // culture.
        this._crystalAmountText.text = _viewModel.GetCrystal().ToString("N0");
    }
    /// <summary>
    /// 展示所有商品，（不含促销礼包）
    /// </summary>
    private void ShowProducts()
    {
        // Rows are built only when the callback delivers the product list, which is also stored
        // for later refreshes.
        _viewModel.LoadProducts((products) =>
        {
            this._products = products;
            this.RefreshShopCurrencyItems();
        });
    }
    /// <summary>
    /// 强制重新获取Products，刷新界面
    /// </summary>
    private void RefreshProducts()
    {
        _viewModel.ReloadProducts((products) =>
        {
            this.RefreshShopCurrencyItems();
        });
    }
    private void RefreshShopCurrencyItems()
    {
        // Grows the pool to the product count. With only the template and five products, delta is
        // 4 and four clones are added; the inner loop closes the gap, so the while loop runs once.
        while (_shopCurrencyItems.Count < _products.Count)
        {
            var delta = _products.Count - _shopCurrencyItems.Count;
            for (var i = 0; i < delta; i++)
            {
                var item = Object.Instantiate(_shopCurrencyItem, _layout.transform, false);
                item.Initialize();
                item.gameObject.SetActive(true);
                _shopCurrencyItems.Add(item);

                UIEventTrigger.Get(item).onClick = this.OnClickShopCurrencyItem;
            }
        }

        // Rows past the product count are hidden and lose their product, so the pool is reused
        // rather than shrunk. For example, 5 rows for 3 products hides rows 3 and 4.
        for (var i = 0; i < _shopCurrencyItems.Count; i++)
        {
            if (i < _products.Count)
            {
                _shopCurrencyItems[i].UpdateItem(_products[i]);
                _shopCurrencyItems[i].gameObject.SetActive(true);
            }
            else
            {
                _shopCurrencyItems[i].product = null;
                _shopCurrencyItems[i].gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// 刷新促销礼包的数据， 根据数据判断宝箱动画的开启与关闭
    /// </summary>
    /// <param name="promotions"></param>
    private void RefreshPromotions(List<PromotionProduct> promotions)
    {
        // Any promotion callback, even an empty one, unlocks chest taps.
        this._canClickChest = true;

        this._promotionProducts = promotions;

        // With no promotions, the chest animation stops and nothing opens.
        if (this._promotionProducts.IsEmpty())
        {
            this._chestAnimator.enabled = false;
            return;
        }

        this._chestAnimator.enabled = true;

        // The list opens by itself only once per entry; later callbacks only update the data and
        // the chest animation.
        if (_isAutoOpenChest)
        {
            Game.ViewManager.ShowView<ShopAllPromotionView>(_promotionProducts, false, true);
            _isAutoOpenChest = false;
        }
        
    }

    private void ShowMonthlyCard()
    {
        this._viewModel.GetMembership();
    }

    private void CheckMonthlyCard()
    {
        // The card button shows only while the view model has a membership product, which
        // OnClickMonthlyCard then buys.
        if (this._viewModel.membershipProduct != null)
        {
            this._monthlyCardButton.gameObject.SetActive(true);
        }
        else
        {
            this._monthlyCardButton.gameObject.SetActive(false);
        }
    }


    private void OnClickShopCurrencyItem(GameObject go)
    {
        var item = go.GetComponent<ShopCurrencyItem>();
        // Opens the confirm dialog with the tapped row's product as its data.
        Game.ViewManager.ShowView<ShopPurchaseConfirmView>(item.product, false, true);
    }
    private void OnClickChest(GameObject go)
    {
        if (!this._canClickChest)
        {
            return;
        }

        // With promotions, the full list opens; otherwise an alert with a single labeled button is
        // shown.
        if (!this._promotionProducts.IsEmpty())
        {
            Game.ViewManager.ShowView<ShopAllPromotionView>(_promotionProducts, false, true);

        }
        else
        {
            var alertView = Game.ViewManager.ShowView<AlertView>(null, false, true);
            alertView.SetContent(Game.LOC_TEXT("SHOP_VIEW_06")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
        }

    }

    private void OnClickMonthlyCard(GameObject go)
    {
        MembershipProduct product = _viewModel.membershipProduct;
        _viewModel.BuyMonthlyCard(product);
    }

    private void OnBuySuccessed()
    {
        SkeletonGraphic skeleton = this._landladySpine.GetComponent<SkeletonGraphic>();
        // Plays buy once on track 0. When it completes, PlayLandLadyPlayAnimationEnd switches back
        // to stand.
        skeleton.AnimationState.SetAnimation(0, "buy", false);
    }

    private void PlayLandladyBuyAnimation()
    {
        SkeletonGraphic skeleton = this._landladySpine.GetComponent<SkeletonGraphic>();
        skeleton.AnimationState.SetAnimation(0, "buy", false);
    }

    private void PlayLandLadyPlayAnimationEnd(TrackEntry entry)
    {
        SkeletonGraphic skeleton = this._landladySpine.GetComponent<SkeletonGraphic>();
        // Loops the stand animation on track 0, replacing whatever animation just completed.
        skeleton.AnimationState.SetAnimation(0, "stand", true);
    }

    private void SynActorChangeCallback(ActorChanges changes)
    {
        // Only changes that carry acquisitions are shown. Each acquisition becomes an AwardVO, and
        // all of them are shown together as combat awards.
        if (changes.acquisitions != null)
        {
            var awardVos = new List<AwardVO>();
            changes.acquisitions.ForEach(acquisition =>
            {
                awardVos.Add(AwardVO.Initialize(acquisition));
            });

            GameUtil.ShowCombatAwards(awardVos);
        }
    }
}
