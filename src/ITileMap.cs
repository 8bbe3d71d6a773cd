/*
 * Declares the main menu button kinds and a tile map contract that initializes, creates a
 * width-by-height grid and sets the attacker base tiles.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyTeam.UI;

public enum MainButtonType{
    MAIN_OTHER,
	MAIN_SUMMON,
    MAIN_HERO,
    MAIN_CITY,
    MAIN_SETTING,
    MAIN_STORE,
    MAIN_GUILD
}

public interface ITileMap
{
    CustomComponent Initialize();
    void CreateTiles(int width, int height);
    void SetAttackerBase(List<Vector5> attackerBase);
}
