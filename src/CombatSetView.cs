/*
 * In-battle settings dialog that shows the stage title, the current round and the victory
 * conditions, with buttons for settings, revive, surrender and back. Init caches the view model,
 * binds fixed button and text slots and writes the localized button labels once. OnEnter reads a
 * site id and a round from the view data, looks up the site detail into _vo and fills the texts
 * from it. Revive visibility is set three times in OnEnter, and RefreshButton runs last, so its
 * result is what shows. AddListener binds the four click handlers and RemoveListener clears them
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombatSetView : Dialog
{
	public const string UI_RES_NAME = "CombatSetPanel";

	private Button _setBtn;

	private Button _rebirthBtn;

	private Button _surenderBtn;

	private Button _backBtn;

	private Text _passContent;

	private Text _roundLabel;

	private Text _passLabel;

	private Text _titleText;

	private CombatSetViewModel _viewModel;

	private SiteDetailVO _vo;

	public override void Init()
	{
		base.Init();
		this._viewModel = Game.ViewModelManager.combatSetViewModel;
		this.InitComponent();
		this.SetLabels();
	}

	private void InitComponent()
	{
		// Slot indices are fixed: buttons 0 to 3 are settings, revive, surrender and back, and
		// texts 0 to 3 are pass label, pass content, round label and title.
		this._setBtn = this.uiComponents.buttons[0];
		this._rebirthBtn = this.uiComponents.buttons[1];
		this._surenderBtn = this.uiComponents.buttons[2];
		this._backBtn = this.uiComponents.buttons[3];
		this._passLabel = this.uiComponents.texts[0];
		this._passContent = this.uiComponents.texts[1];
		this._roundLabel = this.uiComponents.texts[2];
		this._titleText = this.uiComponents.texts[3];
	}

	private void SetLabels()
	{
		this._passLabel.text = Game.LOC_TEXT("SITE_TEXT_01", new object[0]);
		// Each button's label is the first UIText among its children, and these keys are looked up
		// once per Init rather than on every OnEnter.
		UIText componentInChildren = this._setBtn.GetComponentInChildren<UIText>();
		componentInChildren.text = Game.LOC_TEXT("BTN_09", new object[0]);
		UIText componentInChildren2 = this._rebirthBtn.GetComponentInChildren<UIText>();
		componentInChildren2.text = Game.LOC_TEXT("BTN_10", new object[0]);
		UIText componentInChildren3 = this._surenderBtn.GetComponentInChildren<UIText>();
		componentInChildren3.text = Game.LOC_TEXT("BTN_11", new object[0]);
		UIText componentInChildren4 = this._backBtn.GetComponentInChildren<UIText>();
		componentInChildren4.text = Game.LOC_TEXT("BTN_04", new object[0]);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// During the guide both surrender and revive start hidden, and revive is re-evaluated
		// below.
		this._surenderBtn.gameObject.SetActive(!GameData.GuideEnable);
		this._rebirthBtn.gameObject.SetActive(!GameData.GuideEnable);
		// Direct cast: the data must be a Tuple<int, int> of site id, then round; a null or
		// differently typed value throws.
		Tuple<int, int> tuple = (Tuple<int, int>)this.data;
		int first = tuple.First;
		int second = tuple.Second;
		// _vo must be set before the helpers below, because every one of them reads it.
		this._vo = this._viewModel.GetSiteDetailVo(first);
		// Order matters here: RefreshButton runs after this and overwrites the revive visibility
		// set here.
		this.HideRebirthBtn();
		this.UpdateRoundText(second);
		this.UpdatePassLables(first);
		this.RefreshButton();
	}

	private void UpdateRoundText(int round)
	{
		// For example, round 3 gives the localized round label, a space, then "3".
		this._roundLabel.text = Game.LOC_TEXT("BATTLE_TEXT_11", new object[0]) + " " + round;
	}

	private void UpdatePassLables(int siteid)
	{
		List<string> victoryConditions = this._vo.victoryConditions;
		string condition = string.Empty;
		// Each condition key is localized with roundLimit as its format argument, and the results
		// are joined with newlines. For example, keys A and B give "textA\ntextB", and an empty
		// list leaves the content empty.
		victoryConditions.ForEach(delegate(string str)
		{
			condition = ((string.IsNullOrEmpty(condition) ? (condition + Game.LOC_TEXT(str, new object[]
			{
				this._vo.roundLimit
			})) : (condition + "\n" + Game.LOC_TEXT(str, new object[]
			{
				this._vo.roundLimit
			}))));
		});
		this._passContent.text = condition;
		Chapter chapter = DataHelper.GetChapter(this._vo.chapterId);
		// The title is the stage name and description, separated by a space.
		this._titleText.text = this._vo.name + " " + this._vo.description;
	}

	private void HideRebirthBtn()
	{
		// Revive shows only outside the guide, only when no condition equals the localized
		// "Nonitem" text, and only when the stage is not an arena duel.
		this._rebirthBtn.gameObject.SetActive(!GameData.GuideEnable && !this._vo.victoryConditions.Contains(Game.LOC_TEXT("Nonitem", new object[0])) && this._vo.type != GameConstant.CHAPTER_TYPE_ARENA_DUEL);
	}

	private void OnBackBtnClick(GameObject go = null)
	{
		base.Close(null);
	}

	private static void OnSurenderBtnClick(GameObject go)
	{
		// This dialog is closed before the alert opens, so the confirmation takes its place. Only
		// the blue button gets a handler, and that handler surrenders.
		Game.ViewManager.CloseView<CombatSetView>(false, null);
		AlertView alertView = Game.ViewManager.ShowView<AlertView>(null, false, true);
		alertView.SetTile(Game.LOC_TEXT_N("BATTLE_TEXT_05", new object[0])).SetContent(Game.LOC_TEXT_N("BATTLE_TEXT_06", new object[0])).SetBlueLabel(Game.LOC_TEXT_N("BTN_03", new object[0])).SetRedLabel(Game.LOC_TEXT_N("BTN_04", new object[0])).SetBlueBtnHandler(delegate
		{
			CombatManager.GetInstance().Surrender();
		});
	}

	private void OnSetBtnClick(GameObject go)
	{
		Game.ViewManager.ShowView<GameSettingView>(null, false, true);
	}

	private void OnRebirthBtnClick(GameObject go)
	{
		// Revive is requested at once, with no confirmation step, and this handler leaves the
		// dialog open.
		CombatManager.GetInstance().Revive();
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(this._backBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnBackBtnClick);
		// Only the back button gets a click sound bound here, the cancel sound.
		Game.SoundManager.Binder.BindGameObjectClickSound(this._backBtn.gameObject, "audio_button_cancel");
		UIEventTrigger.Get(this._surenderBtn).onClick = new UIEventTrigger.VoidDelegate(CombatSetView.OnSurenderBtnClick);
		UIEventTrigger.Get(this._setBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnSetBtnClick);
		UIEventTrigger.Get(this._rebirthBtn).onClick = new UIEventTrigger.VoidDelegate(this.OnRebirthBtnClick);
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		// Handlers are assigned with "=", not "+=", so clearing each onClick fully undoes
		// AddListener.
		UIEventTrigger.Get(this._backBtn).onClick = null;
		UIEventTrigger.Get(this._surenderBtn).onClick = null;
		UIEventTrigger.Get(this._setBtn).onClick = null;
		UIEventTrigger.Get(this._rebirthBtn).onClick = null;
	}

	private void RefreshButton()
	{
		// These stage types never offer revive. For other types, revive is hidden by a "Nonitem"
		// condition or the guide, and an empty condition list shows it outside the guide.
		if (this._vo.type == GameConstant.CHAPTER_TYPE_CHAIN_CHALLENGE || this._vo.type == GameConstant.CHAPTER_TYPE_ARENA_DUEL)
		{
			this._rebirthBtn.gameObject.SetActive(false);
		}
		else
		{
			// Each raw condition entry is compared against the localized "Nonitem" text, and the
			// first match returns without reaching the guide check below. For example, ["X",
			// localized Nonitem] hides revive at index 1.
			if (!Utils.IsEmpty<string>(this._vo.victoryConditions))
			{
				for (int i = 0; i < this._vo.victoryConditions.Count; i++)
				{
					string b = this._vo.victoryConditions[i];
					if (b == Game.LOC_TEXT("Nonitem", new object[0]))
					{
						this._rebirthBtn.gameObject.SetActive(false);
						return;
					}
				}
			}
			this._rebirthBtn.gameObject.SetActive(!GameData.GuideEnable);
		}
	}
}
