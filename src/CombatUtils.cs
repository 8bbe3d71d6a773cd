/*
 * Maps between local positions and a grid of 180-unit tiles whose y runs downward, so local y is
 * negated; Direction encodes a step between tiles as 0–7.
 */
using UnityEngine;

public static class CombatUtils
{
	public static Vector5 LocalPointToTilePoint(Vector2 localPosition)
	{
		// Example: local (200, -370) floors to tile (1, 2), and TilePointToLocalPoint turns that
		// back into the centre (270, -450).
		int tileX = (int)Mathf.Floor(localPosition.x / 180f);
		int tileY = (int)Mathf.Floor((-localPosition.y) / 180f);

		return new Vector5 (tileX, tileY);
	}

	public static Vector2 TilePointToLocalPoint(int x, int y)
	{
		return new Vector2 (x * 180 + 90, -(y * 180 + 90));
	}

	public static Vector2 TilePointToLocalPoint(Vector5 point)
	{
		return new Vector2 (point.x * 180 + 90, -(point.y * 180 + 90));
	}

	public static Vector2 TilePointToDangerTilePoint(int x, int y)
	{
		// Half-size grid: cells 90 units wide, centred at offset 45.
		return new Vector2 (x * 90f + 45f, -(y * 90f + 45f));
	}

	public static int Direction(Vector5 a, Vector5 b)
	{
		// Offset is a minus b; only the four straight and four diagonal unit steps get a code,
		// anything else returns -1.
		int x = a.x - b.x;
		int y = a.y - b.y;
		if(x == 1 && y == 0)
			return 0;
		if(x == 0 && y == -1)
			return 1;
		if(x == -1 && y == 0)
			return 2;
		if(x == 0 && y == 1)
			return 3;
		if(x == 1 && y == 1)
			return 4;
		if(x == 1 && y == -1)
			return 5;
		if(x == -1 && y == -1)
			return 6;
		if(x == -1 && y == 1)
			return 7;
		return -1;
	}
}
