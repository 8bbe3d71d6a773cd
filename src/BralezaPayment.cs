/*
 * Bridges purchases and product queries to the native "Braleza" SDK. ProductList and Purchase
 * store the caller's callback and send doProductInfo or doPay. The native answer comes back into
 * DefaultHandler, which branches on resultCode alone, not on the result type, and calls the stored
 * callback. A successful payment also reports the "purchased" event through the account SDK.
 */
using LitJson;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class BralezaPayment : IPaymentSdk
{
    private const string LOG_TAG = "Braleza HTSDK ";

    /// <summary>
    /// resultCode values that DefaultHandler switches on; a code with no case is ignored, and no
    /// callback runs for it.
    /// </summary>
    private const int TYPE_PAY_FAIL = 6;
    private const int Type_Pay_Success = 7;
    private const int TYPE_GETPRODUCTLIST_SUCCESS = 15;
    private const int TYPE_GETPRODUCTLIST_FAIL = 16;
    private const int TYPE_EXIT_CHANNEL = 8;

    private Action<SDKResult> _payCallback;
    private Action<SDKResult> _getProductListCallback;
    /// <summary>
    /// Method name from the last ProductList call, attached to the ThirdPartyProductList built when
    /// the list arrives.
    /// </summary>
    private string _method;

    public BralezaPayment()
    {
    }

    public void ProductList(string method, IEnumerable<string> productIds, Action<SDKResult> callback)
    {
        _method = method;
        _getProductListCallback = callback;
        var datas = new Dictionary<string, string>();
        Log.Debug(LOG_TAG, "ProductList  ids =====>  ", JSON.Encode(productIds));
        // The ids go to the native side as a single JSON-encoded string under "ids".
        datas["ids"] = JSON.Encode(productIds);
        GameUtil.CallSDK("Braleza", "doProductInfo", datas);
    }

    public void Purchase(long orderId, string productId, string productName, string currency, float cost, Dictionary<string, string> additionalArgs, Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "Purchase be call ====>");
        _payCallback = callback;
        var HT_Data = new Dictionary<string, string>();
        // Invariant culture keeps a dot as the decimal separator, so 4.99f becomes "4.99" in every
        // locale. The same string is used for "amount" and again inside callbackInfo.
        var price = cost.ToString(CultureInfo.InvariantCulture);
        HT_Data["itemId"] = productId;
        HT_Data["amount"] = price;
        HT_Data["itemName"] = productName;
        HT_Data["currency"] = currency;
        HT_Data["count"] = "1";
        // callbackInfo is one JSON-encoded string that carries the order id, payment gateway,
        // amount and game user id as a single value of the payload.
        HT_Data["callbackInfo"] = JSON.Encode(new Dictionary<string, string>() {
            {"oid",orderId.ToString()},
            {"g",GameConfig.Channel.paymentGateway},
            {"amount",price},
            {"uid",GameData.msGameUserInitData.gameUser.userId}
        });
        GameUtil.CallSDK("Braleza", "doPay", HT_Data);
    }

    public void DefaultHandler(TPSDKResult tpSdkResult)
    {
        Log.Debug(LOG_TAG, " DefaultHandler call=====>");
        var message = tpSdkResult.message[0];
        Log.Debug(LOG_TAG, "result = ", message);
        var json = LitJson.JSON.Parse(message);
        var resultCode = json["resultCode"].AsInt;

        switch (resultCode)
        {
            case TYPE_GETPRODUCTLIST_SUCCESS:
                Log.Debug("Braleza HTSDK get product list success");
                var productListInfos = json["productListInfo"].Childs.ToList();
                var infos = new Dictionary<string, ThirdProduct>();
                // Each product is keyed by its itemId, so a repeated itemId overwrites the earlier
                // entry.
                productListInfos.ForEach(product =>
                {
                    var itemId = product["itemId"];
                    var priaceTag = product["price"].AsFloat;
                    var priceLocal = product["priceLocal"];
                    var priceTag = product["priceTag"];
                    Log.Debug("itemId = ", itemId, " price = ", priaceTag, " priceTag = ", priceTag);
                    var p = ThirdProduct.Initialize(itemId, priaceTag, priceLocal, priceTag);
                    infos[itemId] = p;
                });

                var thirdProductList = new ThirdPartyProductList(_method) { productList = infos };
                var r = new SDKResult() { result = thirdProductList };
                _getProductListCallback(r);
                break;
            case TYPE_GETPRODUCTLIST_FAIL:
                Log.Debug("Braleza HTSDK get product list fail");
                _getProductListCallback(new SDKResult(new SDKError(1, "get product list fail"), null));
                break;
            case Type_Pay_Success:
                Log.Debug(LOG_TAG, "pay success");
                // The pay callback runs before the "purchased" event is sent through
                // Game.sdk.accountSdk.
                _payCallback(new SDKResult(null, null));
                Game.sdk.accountSdk.SetExtData("purchased");
                break;
            case TYPE_PAY_FAIL:
                Log.Debug("Braleza HTSDK pay fail");
                _payCallback(new SDKResult(new SDKError(1, "pay fail"), null));
                break;
        }
    }
}
