/*
 * Contract for a payment SDK: list products, buy one for an order with a currency, cost and extra
 * arguments, and handle raw SDK results.
 */
using System;
using System.Collections.Generic;

public interface IPaymentSdk
{
    void ProductList(string method, IEnumerable<string> productIds, Action<SDKResult> callback);
    void Purchase(long orderId, string productId, string productName, string currency, float cost,
        Dictionary<string, string> additionalArgs, Action<SDKResult> callback);
    void DefaultHandler(TPSDKResult tpsdkResult);
}
