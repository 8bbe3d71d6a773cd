/*
 * A hero-merge panel lets the player pick a second hero to feed into the current one and previews
 * the result. RefreshView puts the hero being upgraded in the left slot and shows its stats as
 * both the current and the "after" values. Tapping the right slot opens HeroMergeChooseView with
 * the filtered candidates, and the choice returns through ChooseHeroCallback. That callback builds
 * a cloned preview hero with a raised grade and refreshes the "after" values. InitComponent must
 * run before RefreshView, because it binds the slots, attribute rows and view model that the later
 * calls use; the confirm button stays greyed until the right slot is filled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroMergeNewView : CustomComponent
{
	private UIButton _confirmButton;
	private UIButton _helpButton;
	private UIButton _closeButton;
	private UIText _selectHeroText;
	private UIText _desText;
	private UIText _desText2;

	private HeroHeadSlot _leftHeroSlot;
	private HeroHeadSlot _rightHeroSlot;

	private UIComponents _attrComponent;

	/// <summary>
	/// The id of the hero being upgraded; a zero id passed to RefreshView is ignored, so the
	/// previous id stays.
	/// </summary>
	private long _actorHeroId;
	/// <summary>
	/// Stays 0 until ChooseHeroCallback stores the chosen hero's id.
	/// </summary>
	private long _consumeHeroId;
	/// <summary>
	/// RefreshTargetAttribute recomputes this from whether the right slot holds a hero, and it
	/// decides whether the extra sp is added.
	/// </summary>
	private bool isChooseHero = false;

	// 当前的
	private ActorHero _actorHero;
	/// <summary>
	/// A preview copy of _actorHero with the merged grade applied; long-pressing the right slot
	/// shows this copy rather than the consumed hero.
	/// </summary>
	private ActorHero _newActorHero;
	private HeroHeadVO _currentHeroHeadVO;
	private HeroHeadVO _targetHeroHeadVO;

	// 其中英雄的列表
	private MainHeroViewModel _viewModel;
	private List<HeroHeadVO> _currentHeroList;

	protected RoleAttributeChangeItem _lvAttribute;
	protected RoleAttributeChangeItem _hpAttribute;
	protected RoleAttributeChangeItem _atkAttribute;
	protected RoleAttributeChangeItem _defPhyAttribute;
	protected RoleAttributeChangeItem _defMagAttribute;
	protected RoleAttributeChangeItem _speedAttribute;
	protected RoleAttributeChangeItem _spAttribute;

	public HeroMergeNewView()
	{

	}

	/// <summary>
	/// Every widget is bound by index, so the prefab order matters: buttons 0 to 2 are help, close
	/// and confirm, and objs 0 and 1 are the left and right slots while objs 2 holds the attribute
	/// rows.
	/// </summary>
	protected override void InitComponent()
	{
		_helpButton = uiComponents.buttons [0] as UIButton;
		_closeButton =  uiComponents.buttons [1] as UIButton;
		_closeButton.buttonText.text = Game.LOC_TEXT("BTN_14");

		_confirmButton = uiComponents.buttons [2] as UIButton;
		_confirmButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_42");

		_selectHeroText = uiComponents.texts [0] as UIText;
		_selectHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_30");

		_desText = uiComponents.texts [1] as UIText;
		_desText.text = Game.LOC_TEXT_N("MAIN_HERO_VIEW_25");

		_desText2 = uiComponents.texts [2] as UIText;
		_desText2.text = Game.LOC_TEXT("MAIN_HERO_VIEW_33");

		_leftHeroSlot = uiComponents.objs [0].AddComponent<HeroHeadSlot> ();
		_leftHeroSlot.Initialize ();
		_leftHeroSlot.GetComponent<UIButton> ().touchedScale = 1f;
		_rightHeroSlot = uiComponents.objs [1].AddComponent<HeroHeadSlot> ();
		_rightHeroSlot.Initialize ();
		_rightHeroSlot.GetComponent<UIButton> ().touchedScale = 1f;

		UIEventTrigger.Get (_helpButton).onClick = OnClickHelp;
		UIEventTrigger.Get (_closeButton).onClick = OnClickCloseButton;
		UIEventTrigger.Get (_confirmButton).onClick = OnClickMergeConfirm;
		UIEventTrigger.Get (_rightHeroSlot).onClick = OnClickRightHeroSlot;
		// The left slot only reacts to long presses; a plain tap on it has no handler here.
		UIEventTrigger.Get (_leftHeroSlot).onLongClick = OnLongClickLeftHeroSlot;
		UIEventTrigger.Get (_rightHeroSlot).onLongClick = OnLongClickRightHeroSlot;
		_attrComponent = uiComponents.objs [2].GetComponent<UIComponents> (); 
		InitRoleAttributeItem ();
		_viewModel = Game.ViewModelManager.mainHeroViewModel;

	}

	/// <summary>
	/// Rows are bound by index, and the order differs from the field order: index 3 is speed, 4
	/// physical defence and 5 magic defence.
	/// </summary>
	private void InitRoleAttributeItem()
	{
		_lvAttribute = _attrComponent.objs[0].AddComponent<RoleAttributeChangeItem>();
		_lvAttribute.Initialize();
		_hpAttribute = _attrComponent.objs[1].AddComponent<RoleAttributeChangeItem>(); 
		_hpAttribute.Initialize();
		_atkAttribute = _attrComponent.objs[2].AddComponent<RoleAttributeChangeItem>(); 
		_atkAttribute.Initialize();
		_speedAttribute = _attrComponent.objs[3].AddComponent<RoleAttributeChangeItem>(); 
		_speedAttribute.Initialize();
		_defPhyAttribute = _attrComponent.objs[4].AddComponent<RoleAttributeChangeItem>(); 
		_defPhyAttribute.Initialize();
		_defMagAttribute = _attrComponent.objs[5].AddComponent<RoleAttributeChangeItem>(); 
		_defMagAttribute.Initialize();
		_spAttribute = _attrComponent.objs[6].AddComponent<RoleAttributeChangeItem>(); 
		_spAttribute.Initialize();

	}

	public void RefreshView(long actorHeroId)
	{
		if (actorHeroId == 0) {
			return;
		}
		// Clearing the chosen id and marking the right slot empty resets any earlier choice, so
		// RefreshMergeConfirm below disables the confirm button.
		this.isChooseHero = false;
		_actorHeroId = actorHeroId;
		_consumeHeroId = 0;
		_rightHeroSlot.isEmpty = true;
		_actorHero = GameData.actor.GetActorHero (actorHeroId);
		_currentHeroList = _viewModel.FilterMergeHeroDataById (actorHeroId);
		if (_actorHero != null) {
			_currentHeroHeadVO = HeroHeadVO.TransformActorHero (actorHeroId);
			_leftHeroSlot.RefreshHeroHeadItem (_currentHeroHeadVO, HeroHeadVO.HeroHeadType.HeroMerge, 0);
			// isChooseHero was set false above, so the current and target rows both start from the
			// same hero and show no change.
			if (!isChooseHero) {
				RefreshCurrentAttribute (_currentHeroHeadVO);
				RefreshTargetAttribute (_currentHeroHeadVO);
			}
			RefreshMergeConfirm ();
		}

	}

	private void OnClickHelp(GameObject go)
	{
		Game.ViewManager.ShowView<HelpTipsView> (new Tuple<string, Action>(GameConstant.HELP_MERGEUP,null));
	}

	// 关闭回去
	void OnClickCloseButton(GameObject go){
		// Closes the HeroGrowUpView rather than this component itself.
		Game.ViewManager.CloseView<HeroGrowUpView> ();
	}

	// 合成
	void OnClickMergeConfirm(GameObject go){
		// The consumed hero's id comes first and the upgraded hero's id second; MergeConfirmView
		// reads them in that order.
		object[] parameters = { _consumeHeroId,_actorHeroId };
		Game.ViewManager.ShowView<MergeConfirmView> (parameters);
	}


	void RefreshMergeConfirm(){
		bool canMerge = false;
		if (!_rightHeroSlot.isEmpty) {
			canMerge = true;
		}
		RefreshConfirmButton (canMerge);
	}


	/// <summary>
	/// Disabling the UIEventTrigger stops clicks from reaching OnClickMergeConfirm, and the true
	/// argument also greys graphics on inactive children.
	/// </summary>
	void RefreshConfirmButton(bool canMerge){
		if (canMerge) {
			if (_confirmButton.GetComponent<UIEventTrigger> () != null) {
				_confirmButton.GetComponent<UIEventTrigger> ().enabled = true;
			}
			foreach (MaskableGraphic tmp in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true)) {
				UIUtils.UnGreyImage (tmp);
			}
		} else {
			if (_confirmButton.GetComponent<UIEventTrigger> () != null) {
				_confirmButton.GetComponent<UIEventTrigger> ().enabled = false;
			}
			foreach (MaskableGraphic tmp in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true)) {
				UIUtils.DarkImage (tmp);
			}
		}
	}

	void RefreshCurrentAttribute(FigureVO roleVo)
	{
		// A nonzero grade is appended in coloured rich text, for example level 30 with grade 2
		// gives "30" followed by a coloured " +2".
		if (roleVo.grade != 0) {
			string lvShow = string.Format ("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level, roleVo.grade);
			_lvAttribute.UpdateValue (lvShow);
		} else {
			_lvAttribute.UpdateValue (roleVo.level);
		}
		_hpAttribute.UpdateValue (roleVo.hp.value); 
		_atkAttribute.UpdateValue (roleVo.dmg.value);
		_defMagAttribute.UpdateValue (roleVo.defMag.value);
		_defPhyAttribute.UpdateValue (roleVo.defPhy.value);
		_speedAttribute.UpdateValue (roleVo.speed.value);
		_spAttribute.UpdateValue (roleVo.sp.value);
	}

	void RefreshTargetAttribute(FigureVO roleVo,int addSp = 0)
	{
		// If the grade differs from the current hero's, the level is flagged with true as changed;
		// the same nonzero grade is shown unflagged; grade 0 shows the bare level. RefreshView
		// passes the current hero itself, so it never takes the first branch.
		if (roleVo.grade != _currentHeroHeadVO.grade) {
			string lvShow = string.Format ("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level, roleVo.grade);
			_lvAttribute.ShowAfterValue (lvShow, true);
		} else if (roleVo.grade != 0) {
			string lvShow = string.Format ("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level, roleVo.grade);
			_lvAttribute.ShowAfterValue (lvShow, false);
		} else {
			_lvAttribute.ShowAfterValue (roleVo.level);
		}
		_hpAttribute.ShowAfterValue (roleVo.hp.value); 
		_atkAttribute.ShowAfterValue (roleVo.dmg.value);
		_defMagAttribute.ShowAfterValue (roleVo.defMag.value);
		_defPhyAttribute.ShowAfterValue (roleVo.defPhy.value);
		_speedAttribute.ShowAfterValue (roleVo.speed.value);
		// The extra sp from ChooseHeroCallback is shown only once the right slot holds a hero.
		if (!_rightHeroSlot.isEmpty) {
			isChooseHero = true;
		} else {
			isChooseHero = false;
		}

		if (isChooseHero) {

			_spAttribute.ShowAfterValue (roleVo.sp.value + addSp);
		} else {
			_spAttribute.ShowAfterValue (roleVo.sp.value);	
		}
	}

	void OnClickRightHeroSlot(GameObject go){
		// With no candidates, an alert is shown instead of the chooser.
		if (!Utils.IsEmpty (_currentHeroList)) {
			Tuple<long,long,Action<long>,List<HeroHeadVO>> tuple;
			// The second tuple value is 0 when nothing is chosen, otherwise the current pick's
			// instance id, so the chooser can tell what is already selected.
			if (_rightHeroSlot.isEmpty) {
				tuple =new Tuple<long, long, Action<long>, List<HeroHeadVO>> (_actorHeroId, 0, ChooseHeroCallback, _currentHeroList);
			} else {
				long instanceId = _rightHeroSlot.heroHeadItem.heroHeadVO.instanceId;
				tuple =new Tuple<long, long, Action<long>, List<HeroHeadVO>> (_actorHeroId, instanceId, ChooseHeroCallback, _currentHeroList);
			}
			Game.ViewManager.ShowView<HeroMergeChooseView> (tuple);

		}else{
			AlertView alertView = Game.ViewManager.ShowView<AlertView>();
			alertView.SetContent(Game.LOC_TEXT("MAIN_HERO_VIEW_20")).SetBlueLabel(Game.LOC_TEXT ("BTN_01"));
		}
	}

	/// <summary>
	/// Example: the current grade is 1 and the chosen hero has grade 2 with at least the same star,
	/// so the preview grade is 1 + 1 + 2 = 4; a lower-star hero leaves the grade unchanged. The sp
	/// gain is the grade table's gainSp for the consumed hero's star times (its grade + 1), so
	/// gainSp 10 at grade 2 gives 30.
	/// </summary>
	void ChooseHeroCallback(long consumeHeroId){
		_consumeHeroId = consumeHeroId;
		ActorHero actorHero = GameData.actor.GetActorHero (_consumeHeroId);
		if (actorHero != null) {
			HeroHeadVO heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO (actorHero);
			_rightHeroSlot.RefreshHeroHeadItem (heroHeadVO, HeroHeadVO.HeroHeadType.HeroMerge, 0);
			 // Cloning keeps the stored hero unchanged while the preview's grade is edited.
			 _newActorHero = _actorHero.Clone() as ActorHero;
			if (_newActorHero.star <= actorHero.star) {
				_newActorHero.grade = _currentHeroHeadVO.grade + 1 + heroHeadVO.grade;
			}
			_targetHeroHeadVO = HeroHeadVO.TransActorHeroAndChangeAttributes (_newActorHero);
			HeroGrade nextlight = DataHelper.GetHeroGrade (actorHero.star);
			int ttt = nextlight.gainSp * (heroHeadVO.grade + 1);
			RefreshTargetAttribute (_targetHeroHeadVO,ttt);
			RefreshMergeConfirm ();
		}
	}

	void OnLongClickRightHeroSlot(GameObject go){
		var heroSlot = go.GetComponent<HeroHeadSlot> ();
		if (!heroSlot.isEmpty) {
			// Shows the preview hero with the merged grade, not the hero that would be consumed.
			FigureVO _roleVo = FigureVO.TransformActorHero (_newActorHero);
			Tuple<FigureVO, int> tuple = new Tuple<FigureVO, int> (_roleVo, 2);
			Game.ViewManager.OpenHeroDetailView (tuple);
		}
	}

	void OnLongClickLeftHeroSlot(GameObject go){
		var heroSlot = go.GetComponent<HeroHeadSlot> ();
		if (!heroSlot.isEmpty) {
			// Shows the upgraded hero as it is now, without the preview changes.
			FigureVO _roleVo = FigureVO.TransformActorHero (_actorHero);
			Tuple<FigureVO, int> tuple = new Tuple<FigureVO, int> (_roleVo, 2);
			Game.ViewManager.OpenHeroDetailView (tuple);
		}
	}
}
