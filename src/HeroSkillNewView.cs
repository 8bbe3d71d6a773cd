/*
 * Shows a hero's six skill slots inside the panel, with a learn button, a close button and a hero
 * portrait slot. InitComponent builds the slots once by cloning a template. RefreshView either
 * blanks everything for hero id 0 or loads the hero's equipped skills and all skill details,
 * groups both by skill type, and hands each slot the entries for its type. Slot clicks open
 * HeroChangeSkillView with the hero and slot type, and the learn button opens
 * HeroChooseLearnSkillView with the loaded details. A long press on the portrait opens the hero
 * detail view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillNewView : CustomComponent
{
	private LearnSkillItem _learnSkillItem;

	private UIText _desText;
	private UIText _des2Text;
	private HeroHeadSlot _heroSlot;
	private GameObject _learnSkillLayout;
	private UIButton _learnButton;
	private UIButton _closeButton;

	/// <summary>
	/// Keyed by slot type 1 to 6, which is the same value used to look up skills by their type.
	/// </summary>
	private Dictionary<int, LearnSkillItem> _LearnSkillDic = new Dictionary<int, LearnSkillItem>();
	private long _actorHeroId;
	private ActorHero _actorHero;
	private HeroDetailViewModel _heroDetailViewModel;
	private HeroHeadVO _heroHeadVO;
	private List<SkillDetailVO> _allSkillDetailVO;

	protected override void InitComponent()
	{
		_desText = uiComponents.texts[0] as UIText;
		_desText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_43");
		_des2Text = uiComponents.texts[1] as UIText;
		_des2Text.text = Game.LOC_TEXT("MAIN_HERO_VIEW_44");

		_learnButton = uiComponents.buttons[0] as UIButton;
		_learnButton.buttonText.text = Game.LOC_TEXT("BTN_34");

		_closeButton = uiComponents.buttons[1] as UIButton;
		_closeButton.buttonText.text = Game.LOC_TEXT("BTN_14");

		_heroSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
		_heroSlot.Initialize();
		_heroSlot.GetComponent<UIButton> ().touchedScale = 1;
		_learnSkillLayout = uiComponents.objs[1];

		_learnSkillItem = uiComponents.objs[2].AddComponent<LearnSkillItem>();
		_learnSkillItem.Initialize();

		UIEventTrigger.Get(_learnSkillItem).onClick = OnClickLearnSkillItem;
		UIEventTrigger.Get(_learnButton).onClick = OnClickLearnButton;
		UIEventTrigger.Get(_closeButton).onClick = OnClickCloseButton;

		UIEventTrigger.Get (_heroSlot).onLongClick = OnLongClickHeroSlot;

		InitLearnSkillItem();

		_heroDetailViewModel = Game.ViewModelManager.heroDetailViewModel;
	}

	private void InitLearnSkillItem()
	{
		// The template becomes slot 1, and the loop clones it five times, for i = 1 to 5, into
		// types 2 to 6, giving six slots. Each clone gets its own click handler and Initialize
		// call.
		_learnSkillItem.SetType(1);
		_LearnSkillDic.Add(1, _learnSkillItem);
		for(int i = 1; i < 6; i++)
		{
			var skillItem = GameObject.Instantiate<LearnSkillItem>(_learnSkillItem, _learnSkillLayout.transform, false);
			UIEventTrigger.Get(skillItem).onClick = OnClickLearnSkillItem;
			skillItem.Initialize();
			skillItem.SetType(i+1);
			_LearnSkillDic.Add(i+1, skillItem);
		}
    }

	public void RefreshView(long actorHeroId)
	{
		_actorHeroId = actorHeroId;
		// Hero id 0 means no hero. Clearing _heroHeadVO makes slot clicks do nothing.
		if (_actorHeroId == 0) {
			_heroHeadVO = null;
			_des2Text.text = "--";
			_heroSlot.isEmpty = true;
			RefreshLearnSkillItemEmpty();
		} else {
			_actorHero = GameData.actor.GetActorHero(_actorHeroId);
			_heroHeadVO = HeroHeadVO.TransformActorHero(_actorHeroId);
			_heroSlot.RefreshHeroHeadItem(_heroHeadVO, 1);
            _heroSlot.heroHeadItem.isShowStarOrValue = false;
			_allSkillDetailVO = _heroDetailViewModel.GetAllHeroSkillDetailVO(_actorHeroId);
			// The count of skills the hero can learn is formatted into the MAIN_HERO_VIEW_44 text.
			int retSkillAmount = _heroDetailViewModel.GetCanLearnSkillAmount(_allSkillDetailVO, _actorHero);
			_des2Text.text = Game.LOC_TEXT("MAIN_HERO_VIEW_44", retSkillAmount);
			var equipSkillVoDic = GetEquipSkillVoDic(_heroHeadVO.SkillVos);
			var allSkillDetailDic = GetAllSkillDetailDic(_allSkillDetailVO);
			RefreshLearnSkillItem(equipSkillVoDic, allSkillDetailDic);
        }
	}

	/// <summary>
	/// Maps each skill type to one equipped skill, and a later entry of the same type replaces an
	/// earlier one. For example, [A type 1, B type 2, C type 1] gives {1: C, 2: B}. A null or empty
	/// list gives an empty map.
	/// </summary>
	private Dictionary<int, SkillVO> GetEquipSkillVoDic(List<SkillVO> skillVOList)
	{
		Dictionary<int, SkillVO> dics = new Dictionary<int, SkillVO>();
		if(!Utils.IsEmpty<SkillVO>(skillVOList))
		{
			for(int index = 0; index < skillVOList.Count; index++)
			{
				var vo = skillVOList[index];
				if(!dics.ContainsKey(vo.type))
				{
					dics.Add(vo.type, vo);
				}
				else
				{
					dics[vo.type] = vo;
				}
			}
		}
		return dics;
	}
	
	/// <summary>
	/// Groups the details into per-type lists in input order. The list must be non-null, since its
	/// Count is read directly.
	/// </summary>
	private Dictionary<int, List<SkillDetailVO>> GetAllSkillDetailDic(List<SkillDetailVO> skillDetailList)
	{
		Dictionary<int, List<SkillDetailVO>> dics = new Dictionary<int, List<SkillDetailVO>>();
		for(int index = 0; index < skillDetailList.Count; index++)
		{
			var detailVO = skillDetailList[index];
			if(!dics.ContainsKey(detailVO.type))
			{
				var skillDetailVos = new List<SkillDetailVO>();
				dics.Add(detailVO.type, skillDetailVos);
			}
			
			dics[detailVO.type].Add(detailVO);
		}
		
		return dics;
	}

	private void RefreshLearnSkillItem(Dictionary<int, SkillVO> equipSkillVoDic, 
	                                   Dictionary<int, List<SkillDetailVO>> allSkillVoDic)
	{
		// Every slot is refreshed. A type with no equipped skill or no details passes null for
		// that argument.
		foreach (var item in _LearnSkillDic) {
			SkillVO equipVo = null;
			List<SkillDetailVO> allVoList =null;
			if(equipSkillVoDic.ContainsKey(item.Key))
			{
				equipVo = equipSkillVoDic[item.Key];
			}
			
			if(allSkillVoDic.ContainsKey(item.Key))
			{
				allVoList = allSkillVoDic[item.Key];
			}
			item.Value.RefreshLearnSkillItem(equipVo, allVoList);
		}
	}

	private void RefreshLearnSkillItemEmpty() {
		foreach (var item in _LearnSkillDic) {
			item.Value.RefreshLearnSkillItem(null, null);
		}
	}

	private void OnClickLearnSkillItem(GameObject go)
	{
		if(_heroHeadVO!=null)
		{
			LearnSkillItem learnSkillItem = go.GetComponent<LearnSkillItem>();
			var data = new object[]{_heroHeadVO, learnSkillItem.skillType};
			Game.ViewManager.ShowView<HeroChangeSkillView>(data);
		}
	}

	private void OnClickCloseButton(GameObject go)
	{
		// Closes the HeroGrowUpView through the view manager, not this component on its own.
		Game.ViewManager.CloseView<HeroGrowUpView>();
	}

	private void OnClickLearnButton(GameObject obj) {
		// Passes whatever the last RefreshView loaded for the hero and its full skill detail list.
		var data = new object[]{_heroHeadVO, _allSkillDetailVO};
		Game.ViewManager.ShowView<HeroChooseLearnSkillView>(data);
	}

	private List<SkillDetailVO> GetSkillsByType(int type)
	{
		var List = new List<SkillDetailVO>();
		foreach (var item in _allSkillDetailVO) {
			if(item.type == type)
			{
				if(item.status == 2 || item.status == 3)
				{
					List.Add(item);
				}
			}
		}
		return List;
	}

	private void OnLongClickHeroSlot(GameObject go){
		HeroHeadSlot slot = go.GetComponent<HeroHeadSlot>();
		// Acts only when the slot holds a hero, and opens the detail view with that hero and the
		// value 2.
		if(!slot.isEmpty){
			FigureVO actorHeroVo = FigureVO.TransformActorHero (_actorHero);
			Tuple<FigureVO, int> heroInfotData = new Tuple<FigureVO, int>(actorHeroVo, 2);
			Game.ViewManager.OpenHeroDetailView(heroInfotData);
		}
	}

}
