/// <summary>
/// Groups the current arena season, the actor's arena record and a reward change set.
/// </summary>
public class ActorArenaDashboard 
{
	public ArenaSeason currentSeason {get; set;}

	public ActorArenaRecord record {get; set;}

	public ActorChanges reward {get; set;}
}
