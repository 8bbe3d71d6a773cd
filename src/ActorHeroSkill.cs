/// <summary>
/// One hero's skill: its category, level and status.
/// </summary>
public class ActorHeroSkill 
{
	public long actorHeroId {get; set;}

	public int skillCategoryId {get; set;}

	public int skillLevel {get; set;}

	public int status {get; set;}
}
