/*
 * A tip tile map takes only the attacker base tile list.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyTeam.UI;

public interface ITipTileMap
{
    void SetAttackerBase(List<Vector5> attackerBase);
}
