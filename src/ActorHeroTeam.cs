/// <summary>
/// A named team of hero members keyed by int, with a defensive flag.
/// </summary>
public class ActorHeroTeam 
{
	public int actorId {get; set;}

	public int teamSn {get; set;}

	public string teamName{get; set;}

	public bool defensive{ get; set; }

	public IntJsonMap<ActorHeroTeamMember> members {get; set;}
}
