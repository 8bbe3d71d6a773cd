/// <summary>
/// Effect list for a move, whose point narrows x and y to bytes.
/// </summary>
public class CombatMoveEffectVO : CombatEffectListVO
{
	public CombatMoveEffectVO()
	{
	}

	public int x { get; set; }

	public int y { get; set; }

	public Vector5 point
	{
		get
		{
			return new Vector5((byte)x, (byte)y);
		}
	}
}
