/*
 * Corner-point record holding a position, a corner index, a slot value and an owning tile.
 */
using UnityEngine;

public class Dot
{
	public float x;

	public float y;

	public Vector5 tp;

	public int sn;

	public int even;

	public static Dot Init(float x, float y, Vector5 tp, int sn, int even)
	{
		// tp is the tile plus (x, y) plus 0.5, cast to int. For example, (3,4) with x 0.5 and y
		// -0.5 gives (4,4).
		return new Dot
		{
			x = x,
			y = y,
			tp = new Vector5((int)(tp.x + x + 0.5), (int)(tp.y + y + 0.5))
			{
				type = tp.type
			},
			sn = sn,
			even = even
		};
	}

	public static Dot Init(float x, float y, int sn, int even)
	{
		return new Dot
		{
			x = x,
			y = y,
			sn = sn,
			even = even
		};
	}
}
