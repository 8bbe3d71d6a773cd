/*
 * Holds an Apple purchase's order, product and transaction ids and its sandbox flag.
 */
using Common.Serializer;
using SimpleJson;
using UnityEngine;

public class ApplePurchase
{
    public string orderId { get; set; }

    public string productId { get; set; }

    public string transactionId { get; set; }

    public bool isSandbox { get; set; }
}
