/*
 * Pairs one guide combat's JSON start data with its table of scripted rounds keyed by round
 * number; Initialize only stores both.
 */
using System.Collections.Generic;

public class GuideCombat
{
	public static GuideCombat Initialize(string json, Dictionary<int, GuideCombatRound> rounds)
	{
		GuideCombat guideCombat = new GuideCombat();
		guideCombat.combatJSON = json;
		guideCombat.combatRounds = rounds;
		return guideCombat;
	}

	public string combatJSON { get; set; }

	public Dictionary<int, GuideCombatRound> combatRounds { get; set; }
}
