/// <summary>
/// Daily counters together with the time they were last updated.
/// </summary>
public class ActorDailyValue 
{
	public long lastUpdateTime {get; set;}

	public int trainingPassCount {get; set;}
}
