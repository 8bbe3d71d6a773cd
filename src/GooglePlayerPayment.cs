/*
 * Drives Google Play purchases through the same native plugin: requests go out as JSON via
 * Game.activity.Call, DefaultHandler stores each reply in _actionStatus under its type, and
 * WaitActionResult coroutines pick it up and call back. Inventory and payment replies also carry
 * purchase JSON, which Recall redeems with the game server through GameService.RecallByGooglePlay.
 * After that, Consume tells the plugin to consume an in-app item, or the subscription is synced.
 * Purchase and PurchaseSubscription both wait on the payment key, so one reply serves whichever
 * request is waiting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using superTween;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Subscription details copied from a redeemed purchase and passed to GameService.SyncSubscription.
/// </summary>
public class SubscriptionVO{
	
	public string orderId;
	public long activeTime;
	public bool autoRenew;
	public string subscriptionId;
	public string token;
}
public class GooglePlayerPayment : IPaymentSdk
{
	/// <summary>
	/// The dictionary is created along with the object, so handlers can write to it before any
	/// request has been made.
	/// </summary>
	private Dictionary<string, Tuple<CheckResult, object>> _actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
	
	private bool isTestAccount;
	
	/// <summary>
	/// Format for the PlayerPrefs key holding the last order id per product; for example, product
	/// p1 gives saveOrderId_p1.
	/// </summary>
	private const string SAVE_ORDER_ID_KEY = "saveOrderId_{0}";

	private void CheckAccountIsTest(){
		var method = "CheckAccountIsTest";
		var pluginParams = new Dictionary<string, string>();
		var data = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"method", method},
			{"params", JSON.Encode(pluginParams)}
		};
		Game.activity.Call("onCallSDK", JSON.Encode(data));
		// The isTestAccount value set from this check is copied onto each decoded purchase as
		// isTestOrder.
		Game.Mono.StartCoroutine(WaitActionResult("accountCheck", GetAccountIsTest));
	}

	private void GetAccountIsTest(SDKResult _result){
		var result = _result.result as List<string>;
		var hasCreated = result[0];
		var needCreate = result[1];
		if(hasCreated == "dontAllow"){
			isTestAccount = true;
		}
	}
	
	public void ProductList(string method, IEnumerable<string> productIds, System.Action<SDKResult> callback)
	{
		if (_actionStatus.ContainsKey("onQueryInventory")) {
			Game.Mono.StartCoroutine(WaitActionResult("queryInventory", callback));
			return;
		}
		var pluginParams = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"params", JSON.Encode(productIds) }
		};
		Game.activity.Call("onQueryInventory", JSON.Encode(pluginParams));
		var tweenID = -1;
		// Wrapping callback lets a reply that arrives within the timeout cancel the pending
		// delayed call before reporting.
		System.Action<SDKResult> cb = (SDKResult _result)=>{
			if (tweenID != -1) {
				superTween.SuperTween.Instance.Remove(tweenID);
			}
			callback.Invoke(_result);
		};
		var ie = WaitActionResult("queryInventory", cb);
		// If 15 seconds pass first, the coroutine is stopped and the caller gets an SDKError; a
		// reply arriving later stays in _actionStatus until another queryInventory waiter takes
		// it.
		System.Action timeOut = ()=>{
			tweenID = -1;
			Game.Mono.StopCoroutine(ie);
			callback.Invoke(new SDKResult(new SDKError(1, "onQueryInventory timeout")));
		};
		// The delayed call's id is stored before the coroutine starts, so cb can cancel it; -1
		// means no delayed call is pending.
		tweenID = superTween.SuperTween.Instance.DelayCall(15f, timeOut);
		Game.Mono.StartCoroutine(ie);
	}

	public void Purchase(long orderId, string productId, string productName, string currency, float cost,
		  Dictionary<string, string> additionalArgs, System.Action<SDKResult> callback)
	{
		// The order id is stored under the product before the plugin's payment flow opens, and a
		// later purchase of the same product overwrites it.
		SaveOrderId(orderId, productId);
		var pluginParams = new Dictionary<string, string>
		{
			{ "orderId", orderId.ToString() },
			{ "productId", productId }
		};
		
		var paymentData = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"params", JSON.Encode(pluginParams)}
		};
		Game.activity.Call("onPayment", JSON.Encode(paymentData));
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}

	public void PurchaseSubscription(long orderId, string productId, string productName, string data, System.Action<SDKResult> callback)
	{
		var pluginParams = new Dictionary<string, string>
		{
			{ "orderId", orderId.ToString() },
			{ "productId", productId }
		};
		// The optional data is forwarded as oldProductId only when it is neither null nor empty.
		if(!string.IsNullOrEmpty(data)){
			pluginParams["oldProductId"] = data;
		}
		
		var paymentData = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{ "method", "onPaymentSubscription" },
			{"params", JSON.Encode(pluginParams)}
		};
		Game.activity.Call("onCallSDK", JSON.Encode(paymentData));
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}

	public void QueryInventory(System.Action<SDKResult> callback)
	{
		var pluginParams = new Dictionary<string, string>
		{
			{"name", "GooglePlay"},
			{"params", string.Empty }
		};
		// The plugin answers with a checkInventory reply, which DefaultHandler parses like
		// queryInventory and whose pending purchases go to Recall.
		Game.activity.Call("onCheckInventory", JSON.Encode(pluginParams));
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}
	
	private IEnumerator WaitActionResult(string actionType, System.Action<SDKResult> callback)
	{
		// Checks the key each frame, then removes the entry so the next request of that type gets
		// a fresh reply.
		yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType));
		var checkData = _actionStatus.SafeGet(actionType);
		_actionStatus.Remove(actionType);
		if(checkData.First.success) {
			callback(new SDKResult(result:checkData.Second));
		}
        else
        {
			callback(new SDKResult(new SDKError(1, checkData.First.message)));
        }
	}
	
	public void DefaultHandler(TPSDKResult result){
		Log.Debug("DefaultHandler:", result.type);
		
		if(result.IsOK){
			if(result.type == "queryInventory"
				|| result.type == "checkInventory"){
				
				// Reply layout: message[0] is a JSON object mapping product id to price tag,
				// message[1] is the count N of pending purchases, and message[2] to message[N+1]
				// each hold one purchase's JSON. For example, [prices, "2", a, b] redeems a and b.
				var priceListJson = result.message.SafeGet(0);
				var purchaseNum = int.Parse(result.message.SafeGet(1));
				Log.Debug("priceListJson:", priceListJson);
				Log.Debug("purchaseNum:", purchaseNum);
				var metaData = JSON.Decode<Dictionary<string, string>>(priceListJson);
				// ToDictionary keys by item id, and these ids are unique because they come from
				// the keys of a JSON object.
				var productList = metaData.Select(entry => new ThirdProduct()
				{
					itemId = entry.Key,
					priceTag = entry.Value
				}).ToDictionary(val => val.itemId);
				var ProductList = new ThirdPartyProductList("googleplayMobile" );
				ProductList.noData = false;
				ProductList.productList = productList;
				// The list is stored as soon as it is parsed; the Recall calls below start server
				// requests on their own and do not change this result.
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, ProductList);
				
				for(var i=0; i<purchaseNum; i++){
					var purchaseJson = result.message.SafeGet(2+i);
					Log.Debug("purchaseJson:", purchaseJson);
					var purchaseInfo = JSON.Decode<GooglePurchase>(purchaseJson);
					purchaseInfo.isTestOrder = isTestAccount;
					Recall(purchaseInfo, (SDKResult sdkResult) =>
                    {
						Debug.Log("Consume result0!");
                    });
				}
			}else if(result.type == "payment"){
				var purchaseJson = result.message[0];
				var purchaseInfo = JSON.Decode<GooglePurchase>(purchaseJson);
				purchaseInfo.isTestOrder = isTestAccount;
				// The purchase is passed to Recall for server redemption and, separately, returned
				// to the waiting caller as the payment result.
				Recall(purchaseInfo, (SDKResult sdkResult) =>
                {
					Debug.Log("Consume result1!");
                });
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, purchaseInfo);
			}else if(result.type == "consume"){
				_actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.SUCCESS, null);
			}
		}
        else if (result.type == TPSDKResult.EXCEPTION && result.errorCode == 9100)
        {
            // Exception code 9100 is only logged with actor, version and server; no status is
            // stored, so no waiter resumes from it.
            var exceptionType = result.message[0];
            Game.DDNAManager.SendExceptionLog(GameData.actor.id.ToString(), GameConfig.Channel.version, GameData.currentServer.id.ToString(), exceptionType);
        }
        else
        {
            Log.Warn(string.Format("Error: Google Error: {0} ({1}).", result.type, result.errorCode));
            // The error text comes from the account class's static table, which
            // GooglePlayerAccount.Initialize fills.
            _actionStatus[result.type] = Tuple.Create<CheckResult, object>(CheckResult.FAIL(GooglePlayerAccount.GetErrorMessage(result.errorCode)), null);
        }
	}
	
	private void Recall(GooglePurchase purchaseInfo, System.Action<SDKResult> callback){
        long orderId;
        if(purchaseInfo.orderId != "error")
			orderId = System.Convert.ToInt64(purchaseInfo.orderId);
        else{ //for promo rec
			// recreate order from game server
			Debug.Log("Recall get a promo trade:"+purchaseInfo.productId);
			// If no product matches the id, the purchase is only logged and is neither redeemed
			// nor consumed.
			var product = Payment.GetProductByProductId(purchaseInfo.productId);
            if (product == null)
            {
                Log.Error("Product not found by productId:", purchaseInfo.productId);
                return;
            }
            var optionId = product.topupOptionId;
			Debug.Log("get optionId:"+optionId);
			var userID = GameData.actor.user.id;
			var actorID = GameData.actor.id;
			var server = GameData.currentServer.id;
			var ss = GameData.msGameUserInitData.gameUser.sessionId;
			// The new server order's id stands in for the unusable one when redeeming; if
			// AddOrder's response fails the check, no callback is made.
			GameService.AddOrder(userID, actorID, optionId.ToString(), server, ss, "1", (response2) => {
                if (GameUtil.CheckResponse(response2))
                {
                    var topupOrder = response2.message as TopupOrder;
					GameService.RecallByGooglePlay(topupOrder.id, purchaseInfo.originalJson, purchaseInfo.signature, (response) => {
						if (GameUtil.CheckResponse(response))
						{
							GameUtil.SynActorCrystal();
							Consume(purchaseInfo.productId, callback);
						}
						else if (callback != null)
						{
							callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage)));
						}
					});
                }
            });
			return;
		}
		GameService.RecallByGooglePlay(orderId, purchaseInfo.originalJson, purchaseInfo.signature, (response) => {
			if (GameUtil.CheckResponse(response))
			{
				// Only in-app items are consumed; any other type is treated as a subscription and
				// synced without consuming.
				if(purchaseInfo.type == "inapp"){
					Consume(purchaseInfo.productId, callback);
				}else{
					var sub = new SubscriptionVO();
					sub.orderId = purchaseInfo.orderId;
					// Each access to googleTopupOrder decodes originalJson again.
					sub.activeTime = purchaseInfo.googleTopupOrder.purchaseTime;
					sub.autoRenew = purchaseInfo.googleTopupOrder.autoRenewing;
					sub.subscriptionId = purchaseInfo.productId;
					sub.token = purchaseInfo.googleTopupOrder.purchaseToken;
					Log.Debug("get subscription**************************************");
					Log.Debug("orderId:"+purchaseInfo.orderId);
					Log.Debug("activeTime:"+purchaseInfo.googleTopupOrder.purchaseTime);
					Log.Debug("autoRenew:"+purchaseInfo.googleTopupOrder.autoRenewing);
					Log.Debug("subscriptionId:"+purchaseInfo.productId);
					Log.Debug("token: <hidden>");
					Log.Debug("***********************************************");
					GameService.SyncSubscription(sub);
					if(callback != null){
						// Subscriptions report success with a null SDKResult rather than a result
						// object.
						callback(null);
					}
				}
			}
			else if (callback != null && response.error != null)
			{
				// A failed response with no error object invokes no callback.
				callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage)));
			}
		});
	}
	
	public void Consume(string productId, System.Action<SDKResult> callback)
	{
		Debug.Log("Consume:"+productId);
		var pluginParams = new Dictionary<string, string>
		{	
			{ "name", "GooglePlay" },
			{ "params", productId }
		};
		// The plugin receives the bare product id as params, not as encoded JSON.
		Game.activity.Call("onConsumeInventory", JSON.Encode(pluginParams));
		Game.Mono.StartCoroutine(WaitActionResult("consume", callback));
	}
	
	private void SaveOrderId(long _orderId, string _productId)
	{
		PlayerPrefs.SetString(string.Format(SAVE_ORDER_ID_KEY, _productId), _orderId.ToString());
	}
	
	private long LoadOrderId(string _productId)
	{
		var key = string.Format(SAVE_ORDER_ID_KEY, _productId);
		if (PlayerPrefs.HasKey(key))
		{
			return long.Parse(PlayerPrefs.GetString(key));
		}
		return 0L;
	}
}
