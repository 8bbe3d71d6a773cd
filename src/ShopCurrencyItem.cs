/*
 * Row component for one shop product that shows the product's icon, its price text and its amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCurrencyItem : CustomComponent
{
    private Image shopCurrencyImage;

    private UIText priceText;
    private UIText amountText;
    public Product product;

    protected override void InitComponent()
    {
        base.InitComponent();

        this.shopCurrencyImage = this.uiComponents.images[0];

        this.priceText = this.uiComponents.texts[0] as UIText;
        this.amountText = this.uiComponents.texts[1] as UIText;
    }

    public void UpdateItem(Product product)
    {
        // The product stays public so click handlers can read which product the row shows. N0
        // formats 12000 as 12,000 in an English culture.
        this.product = product;
        UIUtils.SetTSSprite(this.shopCurrencyImage, product.goodsIcon);
        this.priceText.text = product.displayText;
        this.amountText.text = product.amount.ToString("N0");
    }
}
