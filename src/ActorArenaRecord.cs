/// <summary>
/// Arena standing with a dueling-chance timer, win and score counters, refresh data, and the
/// current match and combat.
/// </summary>
public class ActorArenaRecord : ArenaActorState 
{
	public TimeValue duelingChance {get; set;}

	public int currentWinCount {get; set;}

	public int currentAttackScore {get; set;}

	public int refreshCount {get; set;}

	public long lastRefreshTime {get; set;}

	public ArenaDuelMatchInfo matchInfo {get; set;}

	public ArenaDuelCombatStart combat {get; set;}
}
