/*
 * Represents one purchasable item, built from a server topup option and a local shop IAP entry and
 * later refined with store data returned by a payment SDK.
 */
using System;

public class Product
{
    public int iapId { get; set; }
    public int gameOptionId { get; set; }
    public String productId { get; set; }
    public int topupOptionId { get; set; }
    public String name { get; set; }
    public int sn { get; set; }
    public String currency { get; set; }
    public String paymentGateway { get; set; }
    public String paymentMethod { get; set; }
    public long amount { get; set; }
    public float price { get; set; }
    public IapType iapType { get; set; }
    public String goodsIcon { get; set; }
    public String displayText { get; set; }
    public String description { get; set; }

    public Product()
    {

    }

    /// <summary>
    /// price is taken from the option's amount, while amount is the shop IAP's total, so the two
    /// fields hold different quantities. Shop IAP fields are read without null checks, including
    /// resource.
    /// </summary>
    public static Product Initialize(TopupOption option, ShopIap shopIap)
    {
        return new Product
        {
            gameOptionId = option.gameOptionId,
            iapId = shopIap.id,
            topupOptionId = option.id,
            productId = option.productId,
            name = shopIap.name,
            sn = shopIap.sn,
            price = option.amount,
            amount = shopIap.GetTotalAmount(),
            displayText = option.displayText,
            description = shopIap.description,
            goodsIcon = shopIap.resource.icon1,
            paymentGateway = option.paymentGateway,
            paymentMethod = option.paymentMethod,
            iapType = shopIap.iapType,
        };
    }

    /// <summary>
    /// Each SDK field replaces its value only when present. An empty string or a price of zero or
    /// less keeps the earlier value. For example, priceLocal "", price 4.99 and priceTag "" change
    /// only price.
    /// </summary>
    public void UpdateByThirdParty(ThirdProduct thirdProduct)
    {
        if (!String.IsNullOrEmpty(thirdProduct.priceLocal))
        {
            currency = thirdProduct.priceLocal;
        }

        if (thirdProduct.price > 0)
        {
            price = thirdProduct.price;
        }

        if (!String.IsNullOrEmpty(thirdProduct.priceTag))
        {
            displayText = thirdProduct.priceTag;
        }
    }
}
