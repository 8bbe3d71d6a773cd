/*
 * A skill-filter picker built on the shared sort-order popup. It supplies eight localization keys
 * for the filter types and reads the current type string from the view's data on entry. Picking an
 * item broadcasts HERO_SKILL_FILTER with that item's sortType through GameData.actor and then
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSkillSortOrderView : HeroChooseSortOrderView
{
    public const string UI_RES_NAME = "HeroSkillSortOrderPanel";

	private string _currentType;

	public override void Init()
	{
		// Filled before base.Init is called, so the list is already in place while the base
		// initialization runs.
		_sortStrings = new string[] { 
			"SKILL_FILTER_TYPE_ALL",
			"SKILL_FILTER_TYPE_WEAPON",
			"SKILL_FILTER_TYPE_ULT",
			"SKILL_FILTER_TYPE_STUNT",
			"SKILL_FILTER_TYPE_A",
			"SKILL_FILTER_TYPE_B",
			"SKILL_FILTER_TYPE_C",
			"SKILL_FILTER_TYPE_S"
		};

		base.Init();
        _titleText.text = Game.LOC_TEXT("SKILL_FILTER_TYPE");
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// The data must be a string, or this cast throws.
		_currentType =  (string)data;
		RefreshCurrentSortType();
	}

	public override void OnExit() {
		base.OnExit();
	}

	public override void AddListener() {
		base.AddListener();
	}

	public override void RemoveListener() {
		base.RemoveListener();
	}

	protected override void OnClickSortItemCallBack(SortOrderHeroItem sortItem) {
		// Replaces the item's click handler with one that sends the filter and then closes this
		// view.
		UIEventTrigger.Get(sortItem.sortItemButton).onClick = (p) =>
		{
            GameData.actor.Notify("HERO_SKILL_FILTER", sortItem.sortType);
			Game.ViewManager.CloseView<HeroSkillSortOrderView>();	
		};
	}
}
