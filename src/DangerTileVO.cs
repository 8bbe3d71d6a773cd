/*
 * Per-tile outline result holding a sprite name, a tile position and a z rotation. Initialize
 * creates an instance, and each Update method sets all three values and returns this, so calls can
 * be chained. SetSpriteSource builds the name from the layer type and a sprite number.
 */
using UnityEngine;

public class DangerTileVO
{
	public string spriteSource
	{
		get;
		private set;
	}

	public Vector5 positon
	{
		get;
		private set;
	}

	public Vector3 angles
	{
		get;
		private set;
	}

	public static DangerTileVO Initialize()
	{
		return new DangerTileVO();
	}

	public DangerTileVO UpdateTileSprite(Dot dot, int even, int type)
	{
		this.positon = dot.tp;
		// The rotation is sn quarter turns about z; for example, sn 3 gives 270 degrees.
		this.angles = Vector3.forward * dot.sn * 90f;
		this.spriteSource = DangerTileVO.SetSpriteSource(type, 1);
		return this;
	}

	public DangerTileVO UpdateTileSprite2(Dot dot, int even, int type)
	{
		// Defaults are sprite 2 with no rotation. Sums 2, 6, 8 and 12 map to 90, 180, 0 and 270
		// degrees. Sums 4 and 10 switch to sprite 1, turned by the Dot's own sn.
		int num = 0;
		int number = 2;
		switch (even)
		{
		case 2:
			num = 90;
			break;
		default:
			if (even != 4)
			{
				if (even == 6)
				{
					num = 180;
				}
			}
			else
			{
				number = 1;
				num = dot.sn * 90;
			}
			break;
		case 8:
			num = 0;
			break;
		case 10:
			number = 1;
			num = dot.sn * 90;
			break;
		case 12:
			num = 270;
			break;
		}
		this.spriteSource = DangerTileVO.SetSpriteSource(type, number);
		this.positon = dot.tp;
		this.angles = Vector3.forward * num;
		return this;
	}

	public DangerTileVO UpdateTileSprite3(Dot dot, int even, int type)
	{
		// The caller uses this for sum 12. Every Dot gets 270 degrees, and sn 0, 2 and 3 pick
		// sprites 6, 5 and 7; any other sn keeps sprite 1 at 0 degrees.
		int number = 1;
		int num = 0;
		int sn = dot.sn;
		if (sn != 0)
		{
			if (sn != 2)
			{
				if (sn == 3)
				{
					num = 270;
					number = 7;
				}
			}
			else
			{
				num = 270;
				number = 5;
			}
		}
		else
		{
			number = 6;
			num = 270;
		}
		this.spriteSource = DangerTileVO.SetSpriteSource(type, number);
		this.positon = dot.tp;
		this.angles = Vector3.forward * num;
		return this;
	}

	public DangerTileVO UpdateTileSprite5(Dot dot, int even, int type)
	{
		// The caller uses this for sum 10: there is no rotation, and sn 0, 1 and 3 pick sprites 7,
		// 6 and 5.
		int number = 1;
		int num = 0;
		int sn = dot.sn;
		if (sn != 0)
		{
			if (sn != 1)
			{
				if (sn == 3)
				{
					num = 0;
					number = 5;
				}
			}
			else
			{
				num = 0;
				number = 6;
			}
		}
		else
		{
			num = 0;
			number = 7;
		}
		this.spriteSource = DangerTileVO.SetSpriteSource(type, number);
		this.positon = dot.tp;
		this.angles = Vector3.forward * num;
		return this;
	}

	public DangerTileVO UpdateTileSprite6(Dot dot, int even, int type)
	{
		// The caller uses this for sum 6: all get 90 degrees, and sn 0, 1 and 2 pick sprites 5, 7
		// and 6.
		int number = 1;
		int num = 0;
		int sn = dot.sn;
		if (sn != 0)
		{
			if (sn != 1)
			{
				if (sn == 2)
				{
					num = 90;
					number = 6;
				}
			}
			else
			{
				num = 90;
				number = 7;
			}
		}
		else
		{
			num = 90;
			number = 5;
		}
		this.spriteSource = DangerTileVO.SetSpriteSource(type, number);
		this.positon = dot.tp;
		this.angles = Vector3.forward * num;
		return this;
	}

	public DangerTileVO UpdateTileSprite7(Dot dot, int even, int type)
	{
		// The caller uses this for sum 14: all get 180 degrees, and sn 1, 2 and 3 pick sprites 5,
		// 7 and 6.
		int number = 1;
		int num = 0;
		int sn = dot.sn;
		if (sn != 1)
		{
			if (sn != 2)
			{
				if (sn == 3)
				{
					num = 180;
					number = 6;
				}
			}
			else
			{
				num = 180;
				number = 7;
			}
		}
		else
		{
			num = 180;
			number = 5;
		}
		this.spriteSource = DangerTileVO.SetSpriteSource(type, number);
		this.positon = dot.tp;
		this.angles = Vector3.forward * num;
		return this;
	}

	public DangerTileVO UPdateTileSprite4(Dot dot, int even, int type)
	{
		this.spriteSource = DangerTileVO.SetSpriteSource(type, 4);
		this.positon = dot.tp;
		this.angles = Vector3.forward * dot.sn * 90f;
		return this;
	}

	public DangerTileVO UPdateTileSprite8(Dot dot, int even, int type)
	{
		this.spriteSource = DangerTileVO.SetSpriteSource(type, 3);
		this.positon = dot.tp;
		this.angles = Vector3.forward;
		return this;
	}

	private static string SetSpriteSource(int type, int number)
	{
		// For example, type 1 with number 5 gives "tile_purple_5", and any other type with number
		// 5 gives "tile_red_5".
		return (type != 1) ? ("tile_red_" + number) : ("tile_purple_" + number);
	}
}
