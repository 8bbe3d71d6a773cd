/// <summary>
/// A membership subscription and the next time a daily claim becomes available.
/// </summary>
public class ActorMembership : Model
{
	public ActorSubscription subscription {get; set;}

	public long nextDailyClaimTime {get; set;}

}
