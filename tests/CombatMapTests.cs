/*
 * Checks CombatUtils' tile geometry: a map point maps to its tile and a tile's centre maps back to
 * it, with (-1,-1) off the map, and Direction numbers a tile's eight neighbours. Tests in this
 * assembly run one at a time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The battle map turns a touch on the map into the tile under it (BattleMapView through CombatUtils).
public class CombatMapTests
{
    [Fact]
    public void TouchOnTheMapFindsTheTileUnderIt()
    {
        var tile = CombatUtils.LocalPointToTilePoint(new Vector2(200, -370));
        Assert.Equal((1, 2), (tile.x, tile.y));
        var centre = CombatUtils.TilePointToLocalPoint(tile);
        Assert.Equal(tile, CombatUtils.LocalPointToTilePoint(centre));
        var off = CombatUtils.LocalPointToTilePoint(new Vector2(-10, 10));
        Assert.Equal((-1, -1), (off.x, off.y));
    }

    [Fact]
    public void NeighbourDirectionsAreDistinctAndOthersAreNone()
    {
        var at = new Vector5(3, 3);
        // The index of each pair is the code expected for that neighbour of (3,3): the four sides
        // first, then the four corners.
        var codes = new[] { (4, 3), (3, 2), (2, 3), (3, 4), (4, 4), (4, 2), (2, 2), (2, 4) };
        for (int i = 0; i < codes.Length; i++)
            Assert.Equal(i, CombatUtils.Direction(new Vector5(codes[i].Item1, codes[i].Item2), at));
        Assert.Equal(-1, CombatUtils.Direction(at, at));
        // (5,3) is two tiles off, not a neighbour, so it gets -1 too.
        Assert.Equal(-1, CombatUtils.Direction(new Vector5(5, 3), at));
    }
}
