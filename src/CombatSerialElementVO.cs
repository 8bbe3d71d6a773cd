/// <summary>
/// One element of a serial action: a type code, a string code and an int id.
/// </summary>
public class CombatSerialElementVO
{
	public int type;
	public string code;
	public int id;

	public CombatSerialElementVO()
	{
	}
}
