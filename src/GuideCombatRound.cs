/*
 * Holds one scripted round: an optional panel shown when the round begins and a list of steps
 * picked by step index. The three-argument Initialize calls the two-argument one, then adds the
 * panel name.
 */
using System.Collections.Generic;

public class GuideCombatRound
{
	public static GuideCombatRound Initialize(int round, List<RoundStep> steps)
	{
		GuideCombatRound guideCombatRound = new GuideCombatRound();
		guideCombatRound.round = round;
		guideCombatRound.steps = steps;
		return guideCombatRound;
	}

	public static GuideCombatRound Initialize(int round, string tipPanel, List<RoundStep> steps)
	{
		GuideCombatRound guideCombatRound = GuideCombatRound.Initialize(round, steps);
		guideCombatRound.tipPanel = tipPanel;
		return guideCombatRound;
	}

	public int round { get; set; }

	public string tipPanel { get; set; }

	/// <summary>
	/// Guide treats a null list as a round without steps.
	/// </summary>
	public List<RoundStep> steps;
}
