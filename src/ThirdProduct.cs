/*
 * Models store products and local prices grouped by payment method: ThirdProduct is one item,
 * ThirdPartyProductList holds one method's items (empty at first) with a noData flag, and
 * MethodsProductList maps each method name to its list.
 */
using System.Collections.Generic;

/// <summary>
/// 第三方商店（Google, Apple, Braleza）的商品和本地价格
/// </summary>
public class ThirdProduct
{
    public string itemId { get; set; }
    public float price { get; set; }
    public string priceLocal { get; set; }
    public string priceTag { get; set; }

    public static ThirdProduct Initialize(string itemId, float price, string priceLocal, string priceTag)
    {
        return new ThirdProduct { itemId = itemId, price = price, priceLocal = priceLocal, priceTag = priceTag };
    }
}

/// <summary>
/// 一种支付方式的商品列表；商店没有给数据时 noData
/// </summary>
public class ThirdPartyProductList
{
    public ThirdPartyProductList(string method)
    {
        this.method = method;
        productList = new Dictionary<string, ThirdProduct>();
    }

    public string method { get; private set; }
    public bool noData { get; set; }
    public Dictionary<string, ThirdProduct> productList { get; set; }
}

/// <summary>
/// 按支付方式的商品列表
/// </summary>
public class MethodsProductList
{
    public Dictionary<string, ThirdPartyProductList> data = new Dictionary<string, ThirdPartyProductList>();

    public void Add(string method, ThirdPartyProductList list)
    {
        // The indexer overwrites a list already kept for this method rather than throwing as
        // Dictionary.Add would.
        data[method] = list;
    }
}
