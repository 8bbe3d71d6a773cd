/*
 * Exposes the saved team layout and raises CombatTeamChanged whenever a HEROES_CHANGED
 * notification arrives, so bound views can redraw their teams.
 */
using System;
/// <summary>
/// 出征队伍表ViewModel
/// </summary>
public class CombatTeamsViewModel : ViewModel {

	public event Action CombatTeamChanged;

	protected override void DispatchChange () {
		base.DispatchChange ();
	}
	public override string[] InterestedNotifications () {
		return new string[] { "HEROES_CHANGED" };
	}
	public override void HandleNotification (Notice notice) {
		base.HandleNotification (notice);
		switch (notice.Name) {
		case "HEROES_CHANGED":
			if (CombatTeamChanged != null) {
				CombatTeamChanged ();
			}
			break;
		}
	}
	/// <summary>
	/// 获取玩家的队伍编成
	/// </summary>
	/// <returns>The local teams.</returns>
	public LocalTeams GetLocalTeams() {
		return LocalTeams.GetLocalTeams ();
	}
}
