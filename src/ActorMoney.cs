/// <summary>
/// The amount held of one currency, keyed by currency id.
/// </summary>
public class ActorMoney 
{
	public int currencyId {get; set;}

	public long amount {get; set;}
}
