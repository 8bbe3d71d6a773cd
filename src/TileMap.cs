/*
 * Holds the grid of Tile objects keyed "x_y" and, for each role id, a map from tile key to a code
 * that UpdateRange computes from a Range. ShowRange and ShowTargetTiles paint tiles from those
 * codes. Each remembers the last role it drew, so repeated calls for the same role do nothing
 * until HideTiles clears both. A separate attacker base list, set through SetAttackerBase, drives
 * the swap highlighting. CreateTiles must run before any painting, and UpdateRange must run for a
 * role before ShowTargetTiles or GetTileType use it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SRF;

public class TileMap : CustomComponent, ITileMap
{
    /// <summary>
    /// FindTile and the range maps look tiles up by Vector5.key, so those keys must use the same
    /// "x_y" form.
    /// </summary>
    private Dictionary<string, Tile> _tiles;
    private List<Vector5> _attackerBase;
    private readonly Dictionary<string, Dictionary<string, int>> _ranges = new Dictionary<string, Dictionary<string, int>>();
    /// <summary>
    /// Role whose range is drawn. Empty means none, which also makes HideTiles do nothing.
    /// </summary>
    private string _preSelectedRoleId = string.Empty;
    /// <summary>
    /// Last role painted by ShowTargetTiles, tracked apart from _preSelectedRoleId.
    /// </summary>
    private string _preRoleId2 = string.Empty;

    public bool isSelectedRole
    {
        get
        {
            if (_preSelectedRoleId == string.Empty)
                return false;
            return true;
        }
    }

    protected override void InitComponent()
    {
    }

    /// <summary>
    /// Builds width × height tiles row by row, each hidden when created; x is declared outside the
    /// loops and reset after each row. A 3×2 map yields keys 0_0 to 2_0 and 0_1 to 2_1.
    /// </summary>
    public void CreateTiles(int width, int height)
    {
        _tiles = new Dictionary<string, Tile>();
        int xMax = width;
        int yMax = height;
        int x = 0;

        for (int y = 0; y < yMax; y++)
        {
            for (; x < xMax; x++)
            {
                GameObject gameObject = PrefabUtils.GetGameObject("Tile");
                gameObject.transform.SetParent(transform, false);

                Vector2 tileMapPoint = CombatUtils.TilePointToLocalPoint(x, y);
                gameObject.transform.localPosition = tileMapPoint;

                Tile component = gameObject.AddComponent<Tile>();
                component.Initialize();
                component.Hide();
                _tiles[x + "_" + y] = component;
            }

            x = 0;
        }
    }

    public void ShowSwapRange()
    {
        foreach (Vector5 current in _attackerBase)
        {
            Tile tile = FindTile(current);
            tile.ShowSwapTile();
        }
    }

    public int FindSwapTile(Vector5 tp)
    {
        // Gives the index of tp in the attacker base list, matched with EqualWith, or -1 when it
        // is absent.
        int num = _attackerBase.FindIndex((Vector5 point) =>
        {
            return point.EqualWith(tp);
        });
        return num;
    }

    public void CancelSwapRange()
    {
        foreach (Vector5 current in _attackerBase)
        {
            Tile tile = FindTile(current);
            tile.Hide();
        }
    }

    /// <summary>
    /// Rebuilds this role's code map in layers, each overwriting the one before: reachable 4, then
    /// attack area (attackers) or danger area (others) 5, stunt area 6, reachableEx 12. Tiles
    /// holding a role are then recoded: 5 becomes 7 only for another team, 6 becomes 8, 4 becomes
    /// 10, an unlisted tile becomes 11. The role's own tile ends as 9. Example: an enemy on a tile
    /// in both reachable and attack area ends at 7.
    /// </summary>
    public void UpdateRange(SpriteComponent selectRole, Range vo, Dictionary<string, SpriteComponent> roles)
    {
        _ranges[selectRole.id] = new Dictionary<string, int>();
        Dictionary<string, int> range = _ranges[selectRole.id];

        // reachable must be non-null; the other lists are checked for null.
        List<Vector5> reachable = vo.reachable;
        reachable.ForEach(delegate (Vector5 point)
        {
            range[point.key] = 4;
        });

        List<Vector5> list = (!selectRole.IsAttacker) ? vo.dangerArea : vo.attackArea;
        if (list != null)
        {
            list.ForEach(delegate (Vector5 tp)
            {
                range[tp.key] = 5;
            });
        }

        List<Vector5> stuntArea = vo.stuntArea;
        if (stuntArea != null)
        {
            stuntArea.ForEach(delegate (Vector5 point)
            {
                range[point.key] = 6;
            });
        }

        List<Vector5> reachableEx = vo.reachableEx;
        if (reachableEx != null)
        {
            reachableEx.ForEach(delegate (Vector5 point)
            {
                range[point.key] = 12;
            });
        }

        foreach (SpriteComponent current in roles.Values)
        {
            if (current == null)
                continue;

            int num = (!range.ContainsKey(current.tilePoint.key)) ? 11 : range[current.tilePoint.key];
            switch (num)
            {
                case 5:
                    if (current.teamType != selectRole.teamType)
                    {
                        num = 7;
                    }
                    break;
                case 6:
                    num = 8;
                    break;
                case 4:
                    num = 10;
                    break;
            }
            range[current.tilePoint.key] = num;
        }

        range[selectRole.tilePoint.key] = 9;
    }

    /// <summary>
    /// Paints the role's codes: 4, 9 and 10 with tile_blue, 5 and 7 with tile_red, 6 and 8 with
    /// tile_green, all at alpha 0.5, and 12 with tile_lblue at 0.5. Code 11 and any other code only
    /// log. Each key is looked up in _tiles with the indexer, so it must belong to a created tile.
    /// </summary>
    public void ShowRange(SpriteComponent role)
    {
        if (_preSelectedRoleId == role.id)
            return;

        Dictionary<string, int> dictionary;
        _ranges.TryGetValue(role.id, out dictionary);
        // A role with no UpdateRange result leaves the current selection unchanged.
        if (dictionary == null)
            return;

        _preSelectedRoleId = role.id;
        foreach (KeyValuePair<string, int> current in dictionary)
        {
            Tile tile = _tiles[current.Key];
            switch (current.Value)
            {
                case 4:
                case 9:
                case 10:
                    tile.ShowReachableTile();
                    break;
                case 5:
                case 7:
                    tile.ShowHittableTile();
                    break;
                case 6:
                case 8:
                    tile.ShowStunttableTile();
                    break;
                case 12:
                    tile.ShowReachableExTile(0.5f);
                    break;
                default:
                    Log.Debug(string.Empty);
                    break;
            }
        }
    }

    /// <summary>
    /// Codes 4, 7 and 8 only raise alpha to 1 on whatever sprite the tile already has, and 12 gets
    /// tile_lblue at full alpha. The range map is read with the dictionary indexer, so UpdateRange
    /// must already have run for the role.
    /// </summary>
    public void ShowTargetTiles(SpriteComponent role)
    {
        if (_preRoleId2 == role.id)
            return;

        _preRoleId2 = role.id;
        Dictionary<string, int> dictionary = _ranges[role.id];
        foreach (KeyValuePair<string, int> current in dictionary)
        {
            Tile tile = _tiles[current.Key];
            switch (current.Value)
            {
                case 4:
                    tile.ShowAttackerTile();
                    break;
                case 7:
                    tile.ShowDefenderTile();
                    break;
                case 8:
                    tile.ShowSupportTile();
                    break;
                case 12:
                    tile.ShowReachableExTile();
                    break;
                default:
                    Log.Debug(string.Empty);
                    break;
            }
        }
    }

    public void ShowAttackerTile(Vector5 tp)
    {
        FindTile(tp).ShowAttackerTile();
    }

    /// <summary>
    /// Hides every tile, not only the coloured ones, and only while a ShowRange selection is
    /// active. It clears both remembered ids so the next Show call repaints.
    /// </summary>
    public void HideTiles()
    {
        if (_preSelectedRoleId == string.Empty)
            return;

        foreach (Tile current in _tiles.Values)
        {
            current.Hide();
        }

        _preSelectedRoleId = string.Empty;
        _preRoleId2 = string.Empty;
    }

    public int GetTileType(SpriteComponent role, Vector5 tp)
    {
        // Returns 0 for a tile that is not in the role's map.
        Dictionary<string, int> rangeType = _ranges[role.id];
        return (!rangeType.ContainsKey(tp.key)) ? 0 : rangeType[tp.key];
    }

    private Tile FindTile(Vector5 tp)
    {
        // Returns null for a key that has no tile.
        return (!_tiles.ContainsKey(tp.key)) ? null : _tiles[tp.key];
    }

    public override void Clean()
    {
        // Empties the tile data and destroys all child objects, so CreateTiles must run again
        // before any painting. _attackerBase is the list object given to SetAttackerBase, so the
        // caller's list is emptied as well.
        _attackerBase.Clear();
        _tiles.Clear();
        transform.DestroyChildren();
    }

    public void SetAttackerBase(List<Vector5> attackerBase)
    {
        _attackerBase = attackerBase;
    }

    public void ShowAttackerBaseTiles()
    {
        // Paints the same tiles as ShowSwapRange, using the swap sprite.
        _attackerBase.ForEach(delegate (Vector5 point)
        {
            Tile tile = FindTile(point);
            tile.ShowSwapTile();
        });
    }
}
