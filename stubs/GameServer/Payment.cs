// Stand-in of the payment server: the top-up options (one per row of the shop tables shop_iap,
// iap_promotion and iap_membership, for each payment method that channel.csv gives the gateway),
// orders, and the store notifications (paynotify/*), which answer UNPAID: nothing confirms a
// payment here. Only a test's own call of Server.SetOrderPaid makes an order deliverable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace GameServer
{
    public sealed partial class Server
    {
        static readonly string[] ShopTables = { "shop_iap", "iap_promotion", "iap_membership" };

        sealed class Option { public int id, gameOptionId; public string productId, displayText, paymentGateway, paymentMethod; public float amount; public Row row; public string table; }

        /// <summary>The options of a gateway: a row's id is its gameOptionId (the client joins on it), and
        /// the option id tells the table apart. The price is the row's price column, else one cent for
        /// every crystal (or other first reward) the row gives.</summary>
        List<Option> Options(string gateway)
        {
            var list = new List<Option>();
            var methods = PaymentMethods(gateway);
            for (int t = 0; t < ShopTables.Length; t++)
                foreach (var row in _data.T(ShopTables[t]))
                    foreach (var method in methods)
                    {
                        var reward = _data.Award(row.S("reward_code")).Select(r => r.amount).FirstOrDefault();
                        var price = row.Has("price") ? row.D("price") : Math.Max(0.99, Math.Round(reward / 100.0) - 0.01);
                        list.Add(new Option
                        {
                            id = (t + 1) * 100000 + row.I("id"), gameOptionId = row.I("id"), table = ShopTables[t], row = row,
                            productId = row.Has("product_id") ? row.S("product_id") : "euclid." + ShopTables[t] + "." + row.I("id"),
                            amount = (float)price, displayText = "$" + price.ToString("0.00", CultureInfo.InvariantCulture),
                            paymentGateway = gateway ?? "", paymentMethod = method,
                        });
                    }
            return list;
        }

        /// <summary>The price text of a shop table's row, as its top-up option shows it.</summary>
        internal string PriceText(string table, int id) => Options(null).FirstOrDefault(o => o.table == table && o.gameOptionId == id)?.displayText ?? "";

        object TopupOptions(string gateway) => Options(gateway).Select(o => new { o.id, o.gameOptionId, o.productId, o.amount, o.displayText, o.paymentGateway, o.paymentMethod }).ToList();

        /// <summary>The payment methods of the channel rows of channel.csv (beside the database) that use this gateway.</summary>
        string[] PaymentMethods(string gateway)
        {
            var csv = Path.Combine(Path.GetDirectoryName(_data.File) ?? ".", "channel.csv");
            var rows = File.Exists(csv) ? Csv(File.ReadAllText(csv)) : new List<string[]>();
            if (rows.Count > 1)
            {
                int gi = Array.IndexOf(rows[0], "paymentGateway"), mi = Array.IndexOf(rows[0], "paymentMethods");
                var found = rows.Skip(1).Where(l => mi >= 0 && mi < l.Length && (string.IsNullOrEmpty(gateway) || gi < 0 || gi >= l.Length || l[gi] == gateway))
                    .SelectMany(l => l[mi].Split(';', StringSplitOptions.RemoveEmptyEntries)).Distinct().ToArray();
                if (found.Length > 0) return found;
            }
            return new[] { "testMobile" };
        }

        /// <summary>CSV rows: fields split by commas, quoted fields may hold commas, line breaks and doubled quotes.</summary>
        static List<string[]> Csv(string text)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (quoted) { if (ch != '"') field.Append(ch); else if (i + 1 < text.Length && text[i + 1] == '"') field.Append(text[++i]); else quoted = false; }
                else if (ch == '"') quoted = true;
                else if (ch == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (ch == '\n' || ch == '\r')
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    if (row.Any(f => f != "")) rows.Add(row.ToArray());
                    row.Clear();
                }
                else field.Append(ch);
            }
            row.Add(field.ToString());
            if (row.Any(f => f != "")) rows.Add(row.ToArray());
            return rows;
        }

        object AddOrder(Dictionary<string, string> p)
        {
            var userId = NeedLong(p, "userId");
            var a = _store.Accounts.FirstOrDefault(x => x.id == userId);
            if (a == null || a.masterSession != Need(p, "msid") || a.actorId != NeedInt(p, "playerId")) throw new Fail(Err.Session, "the session is not valid");
            var optionId = NeedInt(p, "serviceId");
            var option = Options(null).FirstOrDefault(o => o.id == optionId) ?? throw new Fail(Err.Request, "no top-up option " + optionId);
            var order = new Order { id = 1000000 + _store.Orders.Count + 1, userId = userId, playerId = a.actorId, optionId = optionId, amount = option.amount, createTime = Now };
            _store.Orders.Add(order);
            _store.SaveOrders();
            Log("order " + order.id + ": option " + optionId + " (" + option.productId + "), unpaid");
            return new { order.id, order.amount, CurrencyISO4217 = "USD" };
        }

        /// <summary>paynotify/*: UNPAID unless a test has set the order as paid; a paid order is delivered once
        /// (its row's rewards, the paid points, a membership), and the player's next reply carries the changes.</summary>
        string PayNotify(string path, Dictionary<string, string> p)
        {
            var id = NeedLong(p, "orderId");
            var order = _store.Orders.FirstOrDefault(o => o.id == id) ?? throw new Fail(Err.Request, "no order " + id);
            if (!order.paid) throw new Fail(Err.Unpaid, "order " + id + " is not paid");
            if (order.delivered) return "ok";
            var pl = _store.Get(order.playerId);
            var option = Options(null).First(o => o.id == order.optionId);
            var cmd = new Cmd(this, pl, p);
            cmd.Grant(option.row.S("reward_code"));
            pl.actor.topupPoints += (int)Math.Round(order.amount * 100);
            if (option.table == "iap_membership")
                pl.actor.membership.subscription = new Subscription { iapId = option.row.I("id"), subscriptionId = option.productId, activeTime = Now, expireTime = Now + 30L * 86400000 };
            pl.pending.Add(cmd.C);
            order.delivered = true;
            _store.Save(pl);
            _store.SaveOrders();
            Log("order " + id + " delivered to actor " + pl.actor.id);
            return "ok";
        }
    }
}
