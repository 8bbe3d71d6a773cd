/*
 * Promotion product built in two stages. The first stage starts from a topup option and
 * IapPromotion config. The second copies that product for each shop promotion and adds the
 * promotion's awards, end time and artwork.
 */
using System;
using System.Collections.Generic;

public class PromotionProduct : Product
{
    public Dictionary<string, Acquisition> awards { get; set; }
    public long endTime { get; set; }
    public String imageUrl { get; set; }

    public PromotionProduct() : base()
    {

    }

    /// <summary>
    /// awards, endTime, imageUrl and goodsIcon stay unset here. The second Initialize fills them
    /// for each shop promotion.
    /// </summary>
    public static PromotionProduct Initialize(TopupOption option, IapPromotion iapPromotion)
    {
        return new PromotionProduct
        {
            gameOptionId = option.gameOptionId,
            iapId = iapPromotion.id,
            topupOptionId = option.id,
            productId = option.productId,
            name = iapPromotion.name,
            sn = iapPromotion.sn,
            price = option.amount,
            displayText = option.displayText,
            description = iapPromotion.description,
            paymentGateway = option.paymentGateway,
            paymentMethod = option.paymentMethod,
            iapType = IapType.Promotion,
        };
    }

    /// <summary>
    /// iapId becomes the shop promotion id so that results group under that promotion. The source's
    /// amount, currency and goodsIcon are not copied.
    /// </summary>
    public static PromotionProduct Initialize(PromotionProduct product, ShopPromotion shopPromotion)
    {
        PromotionProduct _promotionProduct = new PromotionProduct()
        {
            gameOptionId = product.gameOptionId,
            iapId = shopPromotion.id,
            topupOptionId = product.topupOptionId,
            productId = product.productId,
            name = product.name,
            sn = product.sn,
            price = product.price,
            displayText = product.displayText,
            description = product.description,
            paymentGateway = product.paymentGateway,
            paymentMethod = product.paymentMethod,
            iapType = IapType.Promotion,
            awards = shopPromotion.awards,
            endTime = shopPromotion.endTime,
        };

        // With a resource attached, an empty icon or image leaves goodsIcon or imageUrl unset.
        // Without one, both come from the resource looked up by resourceCode, empty values
        // included.
        if (shopPromotion.resource != null)
        {
            if (!String.IsNullOrEmpty(shopPromotion.resource.icon1))
            {
                _promotionProduct.goodsIcon = shopPromotion.resource.icon1;
            }

            if (!String.IsNullOrEmpty(shopPromotion.resource.image))
            {
                _promotionProduct.imageUrl = shopPromotion.resource.image;
            }
        }
        else
        {
            Resource resource = DataHelper.GetResource(shopPromotion.resourceCode);
            _promotionProduct.goodsIcon = resource.icon1;
            _promotionProduct.imageUrl = resource.image;
        }

        return _promotionProduct;
    }
}
