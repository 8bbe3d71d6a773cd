/*
 * Holds one Google Play purchase as decoded from the plugin's JSON, and googleTopupOrder decodes
 * the raw originalJson again on every access.
 */
using System.Text.RegularExpressions;

public class GooglePurchase
{
	public string type { get; set; }
	public string orderId { get; set; }
	public string productId { get; set; }
	
	public string signature { get; set; }
	public string originalJson { get; set; }
	
	public bool isTestOrder { get; set; }
	
	public GoogleTopupOrder googleTopupOrder
	{
		get
		{
			return JSON.Decode<GoogleTopupOrder>(originalJson);
		}
	}
	
	public bool IsAvailableOrder()
	{
		var topupOrderId = googleTopupOrder == null ? string.Empty : googleTopupOrder.orderId;
		// An order counts as available only if the decoded order id is non-empty, starts with
		// "GPA." and the purchase is not marked as a test order.
		return !string.IsNullOrEmpty(topupOrderId) && Regex.Match(topupOrderId, "^GPA\\.").Success && !isTestOrder;
	}
}

public class GoogleTopupOrder
{
	public string orderId { get; set; }
	public string productId { get; set; }
	public string packageName { get; set; }
	public bool autoRenewing { get; set; }
	public long purchaseTime { get; set; }
	public string purchaseToken { get; set; }
}
