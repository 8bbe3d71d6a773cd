/// <summary>
/// Reads args as site id, comparison symbol and target status, then compares the actor's status for
/// that site against the target.
/// </summary>
class CheckActorSiteStatus: Checker
{
	public static new string name = "check_actor_site_status";

	public override bool Check(string[] args, object data)
	{
		int siteId = int.Parse(args[0]);
		string compareSymbol = args[1];
		int status = int.Parse(args[2]);

		int actorStatus = GameData.actor.GetActorSiteStatus(siteId);

		return Compare(actorStatus, status, compareSymbol);

	}

	
}
