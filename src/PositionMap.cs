/*
 * Keeps two sets of PositionTile objects under this transform: one keyed by role id, one keyed by
 * the key of each attacker base point. Initialize first calls Clean, then creates one hidden tile
 * per role at its point and one per base point. Role tips are changed through Show, which passes a
 * state code to the tile's UpdateBackground and ignores unknown role ids. Support and attack tips
 * move the tile before setting its state. Swap tiles are handled through the second dictionary and
 * are indexed by point key, not role id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layer of position tips on the battle map: one PositionTile (prefab "PositionTile") per
/// role, marking where it stands or will stand and what it can do there, and one per tile of the
/// attacker's base for swapping the formation before the battle.
/// </summary>
public class PositionMap : CustomComponent
{
    // PositionTile states
    private const int STATE_HIDE = -1;
    private const int STATE_OPERATIONAL = 1;
    private const int STATE_SUPPORT = 2;
    private const int STATE_ATTACK = 3;
    private const int STATE_SWAP = 4;
    private const int STATE_SELECTED = 5;
    private const int STATE_ULT_READY = 6;

    private readonly Dictionary<string, PositionTile> _roleTiles = new Dictionary<string, PositionTile>();
    private readonly Dictionary<string, PositionTile> _swapTiles = new Dictionary<string, PositionTile>();

    public void Initialize(List<Vector5> attackerBase, Dictionary<string, RoleVO> roles)
    {
        // Clearing first keeps a second Initialize from leaving the previous battle's tiles in the
        // dictionaries or under this object.
        Clean();
        foreach (var role in roles.Values)
        {
            _roleTiles[role.id] = CreateTile(role.point);
        }
        foreach (var point in attackerBase)
        {
            _swapTiles[point.key] = CreateTile(point);
        }
    }

    private PositionTile CreateTile(Vector5 point)
    {
        var go = PrefabUtils.GetGameObject("PositionTile");
        // Passing false keeps the prefab's local transform, so SetPosition places the tile
        // relative to the map.
        go.transform.SetParent(transform, false);
        var tile = go.AddComponent<PositionTile>();
        tile.Initialize();
        tile.SetPosition(point);
        // Every tile starts hidden; the Show methods choose its state later.
        tile.Hide();
        return tile;
    }

    private void Show(string roleId, int state)
    {
        PositionTile tile;
        if (_roleTiles.TryGetValue(roleId, out tile))
        {
            tile.UpdateBackground(state);
        }
    }

    public void MoveTile(string roleId, Vector5 point)
    {
        PositionTile tile;
        if (_roleTiles.TryGetValue(roleId, out tile))
        {
            tile.SetPosition(point);
        }
    }

    public void HideTile(string roleId)
    {
        Show(roleId, STATE_HIDE);
    }

    public void HideTiles()
    {
        foreach (var tile in _roleTiles.Values)
        {
            tile.UpdateBackground(STATE_HIDE);
        }
    }

    public void ShowSelectedTipTile(string roleId)
    {
        Show(roleId, STATE_SELECTED);
    }

    /// <summary>
    /// A role that can still act this round; one whose ultimate is ready (cd 0) shows it.
    /// </summary>
    public void ShowOperationalTipTile(string roleId, int cd)
    {
        // For example, cd 0 gives STATE_ULT_READY (6), while cd 2 gives STATE_OPERATIONAL (1).
        Show(roleId, cd == 0 ? STATE_ULT_READY : STATE_OPERATIONAL);
    }

    public void ShowSupportTipTile(string roleId, Vector5 point)
    {
        // Moving before showing makes the tip appear at the given point, not where the tile stood
        // before.
        MoveTile(roleId, point);
        Show(roleId, STATE_SUPPORT);
    }

    public void ShowAttackTipTile(string roleId, Vector5 point)
    {
        MoveTile(roleId, point);
        Show(roleId, STATE_ATTACK);
    }

    public void BeginSwap()
    {
        // HideTiles hides role tiles only; swap tiles are then all set to STATE_SWAP.
        HideTiles();
        ShowSwapTiles();
    }

    public void ShowSwapTiles()
    {
        foreach (var tile in _swapTiles.Values)
        {
            tile.UpdateBackground(STATE_SWAP);
        }
    }

    public void HideSwapTiles()
    {
        foreach (var tile in _swapTiles.Values)
        {
            tile.UpdateBackground(STATE_HIDE);
        }
    }

    public void ShowSelectedSwap(string key)
    {
        PositionTile tile;
        if (_swapTiles.TryGetValue(key, out tile))
        {
            // Other swap tiles keep their state, so an earlier selection stays until ShowSwapTiles
            // resets them all.
            tile.UpdateBackground(STATE_SELECTED);
        }
    }

    public override void Clean()
    {
        _roleTiles.Clear();
        _swapTiles.Clear();
        transform.DestroyChildren();
    }
}
