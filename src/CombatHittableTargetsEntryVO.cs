/// <summary>
/// Plain record of grid x and y plus a t value.
/// </summary>
public class CombatHittableTargetsEntryVO
{
	public CombatHittableTargetsEntryVO()
	{
	}

	public int x;
	public int y;
	public int t;
}
