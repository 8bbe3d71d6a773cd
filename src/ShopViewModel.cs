/*
 * Backs the shop screen. It loads crystal and promotion products through Payment, sorts them by
 * sn, starts purchases and fetches the shop dashboard from the server. GetShopDashboard stores
 * actorShopDashboard and passes its promotions to GetPromotionProducts, which answers through
 * GetPromotionCallback. A crystal purchase reported by notification is forwarded to
 * SynActorChangeCallback and triggers a fresh dashboard fetch.
 */
using System.Collections.Generic;
using System;
using LorriraCommon;
using LorriraObject;

public class ShopViewModel : ViewModel
{
	public event Action MoneyChangeCallBack;
	public event Action BuySuccessed;
	public event Action<List<PromotionProduct>> GetPromotionCallback;
	public event Action GetMembershipCallback;


	public event Action<ActorChanges> SynActorChangeCallback;

	/// <summary>
	/// Null until GetShopDashboard gets a good response.
	/// </summary>
	public ActorShopDashboard actorShopDashboard = null;
	public MembershipProduct membershipProduct = null;//月卡产品信息

	public override string[] InterestedNotifications()
	{
		return new string[] {
			"MONEY_CHANGED",
			"ACTOR_BUY_CRYSTAL_SUCCESS"
		};
	}

	public override void HandleNotification(Notice notice)
	{
		base.HandleNotification(notice);
		switch (notice.Name)
		{
			case "MONEY_CHANGED":
				if (this.MoneyChangeCallBack != null)
				{
					this.MoneyChangeCallBack();
				}
				break;
			case "ACTOR_BUY_CRYSTAL_SUCCESS":
				// Nothing happens, not even the dashboard refetch, unless SynActorChangeCallback
				// has a subscriber and the body is an ActorChanges.
				if (this.SynActorChangeCallback != null)
				{
					var actorChanges = notice.Body as ActorChanges;
					if (actorChanges != null)
					{
						this.SynActorChangeCallback(actorChanges);
						GetShopDashboard();
					}
				}
				break;
			default:
				break;
		}
	}

	public void LoadProducts(Action<List<Product>> callback)
	{
		Payment.LoadProducts((products) =>
		{
			List<Product> result = SortProducts(products);

			//至此 result 中存储的水晶产品已根据sn排序完毕
			callback(result);
		},false);
	}

	public void ReloadProducts(Action<List<Product>> callback)
	{
		Payment.ReLoadProducts((products) =>
		{
			List<Product> result = SortProducts(products);

			//至此 result 中存储的水晶产品已根据sn排序完毕
			callback(result);
		});
	}

    List<Product> SortProducts(Dictionary<int, List<Product>> products)
    {
        // Flattens every product list in the dictionary and keeps only Crystal products; empty
        // inner lists contribute nothing.
        List<Product> result = new List<Product>();
        if (!products.IsEmpty())
        {
            foreach (var kv in products)
            {
                if (kv.Value.IsEmpty())
                    continue;
                foreach (var r in kv.Value)
                {
                    if (r.iapType == IapType.Crystal)
                    {
                        result.Add(r);
                    }
                }
            }
        }
        result.Sort((a, b) => {
            // Subtracting sn values gives ascending order; for example, sn 3, 1, 2 come out as 1,
            // 2, 3.
            return a.sn - b.sn;
        });
        return result;
    }

	//购买水晶
	public void BuyCrystal(Product product)
	{
        // BuySuccessed is raised only when GameUtil.BuyCrystal reports success; a failed purchase
        // raises nothing.
        GameUtil.BuyCrystal(product,(isBuySuccess)=> {
            if (isBuySuccess)
            {
                BuySuccessed();
            }
        });
	}

	//购买促销
	public void BuyPromotion(PromotionProduct promotionProduct)
	{
		// Promotions go through the same GameUtil.BuyCrystal path and the same success event as
		// crystal products.
		GameUtil.BuyCrystal(promotionProduct,(isBuySuccess)=> {
            if (isBuySuccess)
                BuySuccessed();
        });
	}

	//购买月卡
	public void BuyMonthlyCard(MembershipProduct membershipProduct){

	}

	//获取水晶数量
	public long GetCrystal()
	{
		return GameData.actor.GetMoney(21);
	}

	#region 服务器接口
	//商店仪表盘
	public void GetShopDashboard()
	{
		HUDView.Show();

		GameService.ShopDashboard((response) => {
			HUDView.Remove();
			if (response.ok)
			{
				var result = response.message as Result<ActorShopDashboard>;
				// A successful response both caches the dashboard and starts loading its
				// promotions, so GetPromotionCallback fires after each successful fetch.
				actorShopDashboard = result.result;
				GetPromotionProducts(actorShopDashboard.promotions);
			}
		});
	}

	//得到商店促销的产品
	private void GetPromotionProducts(List<ShopPromotion> shopPromotions)
	{
		if (shopPromotions.IsEmpty())
		{
			if (GetPromotionCallback != null)
			{
				// An empty promotion list still answers subscribers, but with null rather than an
				// empty list, so handlers must accept null.
				GetPromotionCallback(null);
			}
			return;
		}

		Payment.LoadPromotionProducts(shopPromotions, (promotionProducts) =>
		{
			// Only IapType.Promotion products are kept, sorted by ascending sn in the same way as
			// SortProducts.
			List<PromotionProduct> result = SortPromotionProduct(promotionProducts);
			if (GetPromotionCallback != null)
			{
				GetPromotionCallback(result);
			}
		});
	}

    List<PromotionProduct> SortPromotionProduct(Dictionary<int, List<PromotionProduct>> promotionProducts)
    {
        List<PromotionProduct> result = new List<PromotionProduct>();
        if (!promotionProducts.IsEmpty())
        {
            foreach (var kv in promotionProducts)
            {
                if (kv.Value.IsEmpty())
                    continue;
                foreach (var r in kv.Value)
                {
                    if (r.iapType == IapType.Promotion)
                    {
                        result.Add(r);
                    }
                }
            }
        }
        result.Sort((a, b) => {
            return a.sn - b.sn;
        });
        return result;
    }

	//获取月卡产品信息
	public void GetMembership()
	{
		Payment.LoadMembershipProduct((membershipProduct) => {
			// The product is stored before the callback so that handlers can read
			// membershipProduct.
			this.membershipProduct = membershipProduct;
			this.GetMembershipCallback();
		});
	}
	#endregion
}
