/// <summary>
/// Holds an amount of a currency. ToString writes "currency id|amount", using 0 when currency is
/// null, e.g. "0|0" by default.
/// </summary>
public class Money {
    public Money() : this(null,0) {

    }
    public Money(Currency currency,long amount) {
        this.currency = currency;
        this.amount = amount;
    }

    public Currency currency {
        get;
        set;
    }

    public long amount {
        get;
        set;
    }


    public override string ToString() {
        int cid = currency==null?0:currency.id;
        return cid+"|"+amount;
    }
}
