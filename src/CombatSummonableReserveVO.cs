using System.Collections.Generic;

/// <summary>
/// Pairs reserve members with the tiles open to them; both lists are null until assigned.
/// </summary>
public class CombatSummonableReserveVO 
{
    public List<int> reserveMembers;
    public List<ICoord> availableTiles;
    public CombatSummonableReserveVO() { }
}
