/*
 * Confirmation dialog for buying one shop Product. OnEnter takes the product from the dialog data
 * and shows its icon, its name inside a localized title, its description, and its price on the
 * confirm button. Confirming closes the dialog, reports an account SDK event and asks the shop
 * view model to buy the product; returning reports a cancel event and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopPurchaseConfirmView : Dialog
{
    public const string UI_RES_NAME = "ShopPurchaseConfirmPanel";

    private Image _goodsImage;
    private UIText _titleNameText;
    private UIText _amountText;
    private UIButton _returnButton;
    private UIButton _confirmButton;

    private Product _product;

    private ShopViewModel _viewModel;

    public override void Init()
    {
        base.Init();

        InitComponent();
        _viewModel = Game.ViewModelManager.shopViewModel;
    }

    private void InitComponent()
    {
        _goodsImage = this.uiComponents.images[0];
        _titleNameText = this.uiComponents.texts[0] as UIText;
        _amountText = this.uiComponents.texts[1] as UIText;
        _confirmButton = this.uiComponents.buttons[0] as UIButton;
        _returnButton = this.uiComponents.buttons[1] as UIButton;
        this._returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _product = this.data as Product;
        RefreshShopCurrency();
    }

    private void RefreshShopCurrency()
    {
        UIUtils.SetTSSprite(_goodsImage, _product.goodsIcon);

        _titleNameText.text = Game.LOC_TEXT("SHOP_VIEW_02", _product.name);
        _amountText.text = _product.description;
        _confirmButton.buttonText.text = _product.displayText;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._returnButton).onClick = this.OnClickReturnButton;
        UIEventTrigger.Get(this._confirmButton).onClick = this.OnClickConfirmButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        // The handlers are cleared, so the buttons do nothing while the dialog is not listening.
        UIEventTrigger.Get(this._returnButton).onClick = null;
        UIEventTrigger.Get(this._confirmButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        // The goods image is reset on exit, and the next OnEnter sets it again from the new
        // product.
        UIUtils.SetLucidSprite(this._goodsImage);
    }

    private void OnClickReturnButton(GameObject go)
    {
        Game.sdk.accountSdk.SetExtData("purchase_canceled");
        this.Close();
    }
    private void OnClickConfirmButton(GameObject go)
    {
        // The dialog closes and the payment-info event is reported before the purchase is sent.
        this.Close();
        Game.sdk.accountSdk.SetExtData("add_payment_info");
        _viewModel.BuyCrystal(_product);
    }
}
