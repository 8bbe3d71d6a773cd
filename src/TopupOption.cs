using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 充值选项：支付服务器给的一个价位（支付网关和支付方式）
/// </summary>
public class TopupOption : Model
{
    public int id { get; set; }
    public int gameOptionId { get; set; }
    public string productId { get; set; }
    public float amount { get; set; }
    public string displayText { get; set; }
    public string paymentGateway { get; set; }
    public string paymentMethod { get; set; }
}

/// <summary>
/// 充值选项列表
/// </summary>
public class TopupOptionBoard : Model
{
    public List<TopupOption> options { get; set; }

    /// <summary>
    /// The options of the given payment methods, in the board's order.
    /// </summary>
    public List<TopupOption> FilterByPayments(string[] paymentMethods)
    {
        return options.Where(option => paymentMethods.Contains(option.paymentMethod)).ToList();
    }
}

/// <summary>
/// 充值订单：支付前在支付服务器创建
/// </summary>
public class TopupOrder : Model
{
    public long id { get; set; }
    public float amount { get; set; }
    public string CurrencyISO4217 { get; set; }
}
