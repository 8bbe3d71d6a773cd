/*
 * Runs App Store product queries, purchases and restores by sending a named action to the native
 * NorrorixApple bridge and starting a coroutine that waits for a result under the same name in
 * _actionStatus. DefaultHandler receives the native results and writes them into _actionStatus,
 * which lets the waiting coroutine finish. A purchase is not completed by the "payment" message
 * itself. A later "checkInventory" message sends the receipt to the game server through Recall,
 * and only the server's answer fills the "payment" entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class AppleStorePayment : IPaymentSdk
{
		/// <summary>
		/// Holds the latest unread result for each action type, as a CheckResult plus a payload.
		/// WaitActionResult removes the entry once it reads it, so the next request of the same
		/// type waits for a fresh result.
		/// </summary>
		private Dictionary<string, Tuple<CheckResult, object>> _actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();

		/// <summary>
		/// These values come from the first field of a "checkInventory" message. In Recall, 1 sends
		/// "consume" for the transaction and 2 shows a completion alert.
		/// </summary>
		private const int VERIFY_TYPE_PURCHASE = 1;
		private const int VERIFY_TYPE_RESTORE = 2;

		public AppleStorePayment()
		{

		}

		public void ProductList(string method, IEnumerable<string> productIds, Action<SDKResult> callback)
		{
				// The result arrives in DefaultHandler as a JSON map from product id to price tag.
				string param = JSON.Encode(productIds);
				NorrorixApple.SendMessage("queryInventory", param);
				Game.Mono.StartCoroutine(WaitActionResult("queryInventory", callback));
		}

		public void Purchase(long orderId, string productId, string productName,
				string currency, float cost, Dictionary<string, string> additionalArgs, Action<SDKResult> callback)
		{
				// The native side receives a two-item JSON list of the product id and the order id
				// as text.
				string param = JSON.Encode(new List<string> { productId, orderId.ToString() });
				NorrorixApple.SendMessage("payment", param);
				Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
		}

		public void PurchaseSubscription(long orderId, string productId, string productName,
        string currency, float cost, Dictionary<string, string> additionalArgs, Action<SDKResult> callback)
		{
				Purchase(orderId, productId, productName, currency, cost, additionalArgs, callback);
		}

		public void Restore(Action<SDKResult> callback)
		{
				// A restore takes no arguments, so an empty JSON list is sent.
				string param = JSON.Encode(new List<string>());
				NorrorixApple.SendMessage("restore", param);
				Game.Mono.StartCoroutine(WaitActionResult("restore", callback));
		}

		private IEnumerator WaitActionResult(string actionType, Action<SDKResult> callback)
		{
				Log.Debug("WaitActionResult:", actionType, _actionStatus.ContainsKey(actionType));
				// The wait is polled each frame until DefaultHandler or a Recall callback stores
				// an entry for this action type.
				yield return new WaitUntil(() => { return _actionStatus.ContainsKey(actionType); });
				var checkData = _actionStatus.SafeGet(actionType);
				_actionStatus.Remove(actionType);
				if (checkData.First.success)
				{
						callback(new SDKResult(null, checkData.Second));
				}
				else
				{
						// For failures recorded by DefaultHandler, the message is the native error
						// code as text, and it is turned back into the SDKError code here.
						var errorCode = checkData.First.message.CheckInt();
						string errorMessage = null;
						var tpResult = checkData.Second as TPSDKResult;
						if (tpResult != null)
						{
								// The native message text is used when the payload carries one.
								// Otherwise the CheckResult message is used.
								errorMessage = Utils.First(tpResult.message, null);
						}
						callback(new SDKResult(new SDKError(errorCode, errorMessage ?? checkData.First.message), null));
				}
		}

		public void DefaultHandler(TPSDKResult result)
		{
				Log.Debug("AppleStore - DefaultHandler:", result.type);
				if (!result.IsOK)
				{
						Log.Error("AppleStore Error:", result.type, result.errorCode, Utils.First(result.message, null));
						Game.DDNAManager.SendGameFlow("GAMEFLOW_PURCHASE", result.type, result.errorCode.ToString(), Utils.First(result.message, null), string.Empty);
						// Recording the failure under result.type resumes the coroutine waiting
						// for that action, so the caller always gets a callback for a native
						// error.
						_actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.errorCode.ToString()), (object)null);
						// No alert is shown for native error codes 2004 and 3001. The failure is
						// still recorded and logged.
						if (result.errorCode != 2004 && result.errorCode != 3001)
						{
							string errMsg = result.message == null ? String.Empty : result.message.SafeGet(0);
							Game.ViewManager.ShowView<AlertView>().SetContent(errMsg).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
						}
						return;
				}

				switch (result.type)
				{
						case "queryInventory":
							{
						string priceListJson = result.message.SafeGet(0);
						Log.Debug("priceListJson:", priceListJson);
						// For example, {"gem_1":"$0.99"} becomes one ThirdProduct with itemId
						// "gem_1" and priceTag "$0.99", keyed by its itemId. Repeated keys could
						// not survive the decode.
						var priceList = JSON.Decode<Dictionary<string, string>>(priceListJson);
						var productList = priceList
								.Select(entry =>
								{
										var val = new ThirdProduct();
										val.itemId = entry.Key;
										val.priceTag = entry.Value;
										return val;
								})
								.ToDictionary(val => val.itemId);
						var tpList = new ThirdPartyProductList("appleMac");
						tpList.noData = false;
						tpList.productList = productList;
						_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)tpList);
								}
								break;

						case "payment":
								// No result is stored here, so the "payment" waiter keeps waiting
								// until checkInventory verification completes.
								Log.Debug("Purchase finished.");
								break;

						case "restore":
								_actionStatus["restore"] = Tuple.Create(CheckResult.SUCCESS, (object)Utils.First(result.message, null));
								break;

						case "checkInventory":
								{
										// The first message is a JSON list of at least five
										// strings: verify type, order id, transaction id, product
										// id and receipt.
										var infoList = JSON.Decode<List<string>>(result.message.First());
										int verifyType = infoList[0].CheckInt();
										string orderId = infoList[1];
										string transId = infoList[2];
										string productId = infoList[3];
										string receipt = infoList[4];

										var purchaseResult = new ApplePurchase();
										purchaseResult.orderId = orderId;
										purchaseResult.productId = productId;
										purchaseResult.transactionId = transId;

										Game.DDNAManager.SendGameFlow("GAMEFLOW_PURCHASE", "RECALL", orderId + "|" + productId + "|" + transId + "|", string.Empty, string.Empty);

										Recall(verifyType, orderId, transId, receipt, sdkResult =>
										{
												if (sdkResult.IsOK)
												{
														// The purchase is marked as sandbox only when the
														// server's result text is exactly "sandbox".
														var isSandbox = (sdkResult.result != null && sdkResult.result.ToString() == "sandbox");
														purchaseResult.isSandbox = isSandbox;
														Log.Debug("Purchase is sandbox:", isSandbox);
														_actionStatus["payment"] = Tuple.Create(CheckResult.SUCCESS, (object)purchaseResult);
														GameUtil.SynActorCrystal();
												}
												else
												{
														_actionStatus["payment"] = Tuple.Create(CheckResult.FAIL(sdkResult.error.message), (object)null);
												}
										});
								}
								break;
				}
		}

		private void Recall(int verifyType, string orderId, string transId, string receipt, Action<SDKResult> callback)
		{
				Log.Debug("AppleStore recall:", orderId, transId);
				// The HUD is shown again on every retry and removed when each server response
				// arrives.
				HUDView.Show();
				GameService.RecallByAppleStore(orderId, transId, receipt, delegate (ServiceResponse response)
				{
						HUDView.Remove();
						if (GameUtil.CheckResponse(response))
						{
								if (verifyType == VERIFY_TYPE_PURCHASE)
								{
										// The transaction is consumed only after the server has
										// accepted the receipt.
										NorrorixApple.SendMessage("consume", transId);
								}
								else if (verifyType == VERIFY_TYPE_RESTORE)
								{
										var alert = Game.ViewManager.ShowView<AlertView>();
										alert.SetContent(Game.LOC_TEXT("COMMON_PROCESS_COMPLETE")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
								}

								if (callback != null)
								{
										callback(new SDKResult(null, response.message));
								}
						}
						else if (response.error != null && response.error.errorCode == -1)
						{
								Utils.SetTimeout(delegate ()
								{
										Recall(verifyType, orderId, transId, receipt, callback);
								}, 2);
						}
						else if (callback != null)
						{
								callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage), null));
						}
				});
		}
}
