/// <summary>
/// Places one hero into one slot of a team.
/// </summary>
public class ActorHeroTeamMember 
{
	public int actorId{ get; set; }

	public int teamSn{ get; set; }

	public int slot{ get; set; }

	public long actorHeroId {get; set;}
}
