/// <summary>
/// Per-role status snapshot: HP, position, cooldown, level and experience, core stats, reversal
/// modifiers, and separate buff and debuff stat blocks.
/// </summary>
public class CombatRoleStatusVO
{
	public BuffDefiantAtk buff;
	public BuffDefiantAtk debuff;

	public string id { get; set; }

	public int hp { get; set; }

	public int x { get; set; }

	public int y { get; set; }
	public int cd { get; set; }
	public int level { get; set; }
	public int exp { get; set; }
	public int maxHp { get; set; }
	public int dmg { get; set; }
	public int defPhy { get; set; }
	public int defMag { get; set; }
	public int speed { get; set; }
	public int rvrsIncmt { get; set; }  // rvrs means reversed ATK. 
	public int rvrsDecrement { get; set; }


	/// <summary>
	/// Built fresh from x and y on every read, so it always reflects the current coordinates.
	/// </summary>
	public Vector5 point
	{
		get
		{
			return new Vector5(this.x, this.y);
		}
	}

	public bool actionMade;
}
/// <summary>
/// A lighter status with only id, HP and cooldown, used by CombatActionCDVO.roleStatus.
/// </summary>
public class CombatRoleCDStatusVO
{
	public CombatRoleCDStatusVO()
	{

	}

	public string id { get; set; }

	public int hp { get; set; }
	public int cd { get; set; }
}

public class RolePositionVO
{
	public RolePositionVO()
	{

	}

	public string id { get; set; }

	public int x { get; set; }

	public int y { get; set; }

	public static RolePositionVO Initialize(string id, int x, int y)
	{
		RolePositionVO rolePositionVO;
		rolePositionVO = new RolePositionVO
		{
			id = id,
			x = x,
			y = y
		};
		return rolePositionVO;
	}
}
/// <summary>
/// Five-stat block used for a role's buff and debuff fields.
/// </summary>
public class BuffDefiantAtk
{
	public BuffDefiantAtk()
	{

	}

	public int dmg { get; set; }
	public int defPhy { get; set; }
	public int defMag { get; set; }
	public int speed { get; set; }
	public int move { get; set; }
}
