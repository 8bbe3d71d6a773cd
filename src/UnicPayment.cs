/*
 * Payment side without a native SDK. ProductList answers at once with an empty "testMobile" list
 * marked noData. Purchase confirms the order through GameService.RecallByTest, Consume only logs,
 * and DefaultHandler throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnicPayment : IPaymentSdk
{
    public void ProductList(string method, IEnumerable<string> productIds, Action<SDKResult> callback)
    {
        var thirdProductList = new ThirdPartyProductList("testMobile") { noData = true };
        callback(new SDKResult(null, thirdProductList));
    }

    public void Purchase(long orderId, string productId, string productName, string currency, float cost, Dictionary<string, string> additionalArgs, Action<SDKResult> callback)
    {
        var time = TimeUtil.ServerMilliseconds.ToString();
        GameService.RecallByTest(orderId, time, new ServiceResponseHandler(response =>
        {
            // The callback runs only for a response that passes CheckResponse, so a failed
            // confirmation never reaches the caller.
            if (GameUtil.CheckResponse(response, true))
            {
                callback(new SDKResult(null, null));
            }
        }));
    }

    public void Consume(string productId, Action<SDKResult> callback)
    {
        Log.Debug("UnicPayment.Consume");
    }

    public void DefaultHandler(TPSDKResult tpsdkResult)
    {
        // TPSDK routes every non-account result here, so any such result throws
        // NotSupportedException while this class is in use.
        throw new NotSupportedException();
    }
}
