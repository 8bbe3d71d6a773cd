/*
 * Shop dashboard holding the list of current promotions.
 */
using System.Collections.Generic;

public class ActorShopDashboard 
{
	public List<ShopPromotion> promotions {get; set;}
}
