/*
 * A hero skill tab built from UIComponents in its constructor, with the same six-slot layout,
 * grouping and slot-click flow as the skill panel. It shows the hero's sp value in place of a
 * learnable-skill count, and only the slot clicks are wired up. Show always resets the tab to the
 * empty state, so a hero appears only after RefreshSkillView is called with a non-zero id. The
 * slot dictionary and the loaded hero are kept between refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSkillView : HeroBaseView
{
	private UIComponents _uiComponents;

	public UIText selectHeroText;

	public UIText spValueText;
	
	public HeroHeadSlot heroSlot;

	private LearnSkillItem _learnSkillItem;

	private GameObject _learnSkillLayout;

	private Dictionary<int, LearnSkillItem> _LearnSkillDic = new Dictionary<int, LearnSkillItem>();

	private HeroHeadVO _heroHeadVO;

	private List<SkillDetailVO> _allSkillDetailVO;

	public long actorHeroId;

    public int targetLevel;

    private HeroDetailViewModel _heroDetailViewModel;

	public HeroSkillView(UIComponents uiComponents) : base(uiComponents)
	{
		_uiComponents = uiComponents;
		InitComponent();
	}

	private void InitComponent()
	{
		selectHeroText = _uiComponents.texts[0] as UIText;
		selectHeroText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_30");
		spValueText = _uiComponents.texts[1] as UIText;
	    heroSlot = uiComponents.objs[0].AddComponent<HeroHeadSlot>();
	    heroSlot.Initialize();
		// The portrait slot's button is disabled here, so it does not respond to touches.
		heroSlot.GetComponent<UIButton>().enabled = false;

	    _learnSkillLayout = uiComponents.objs[2];

		_learnSkillItem = uiComponents.objs[3].AddComponent<LearnSkillItem>();
		_learnSkillItem.Initialize();
		UIEventTrigger.Get(_learnSkillItem).onClick = OnClickLearnSkillItem;

		InitLearnSkillItem();

		_heroDetailViewModel = Game.ViewModelManager.heroDetailViewModel;
    }

	private void InitLearnSkillItem()
	{
		_learnSkillItem.SetType(1);
		_LearnSkillDic.Add(1, _learnSkillItem);
		// Creates five clones of the template slot, giving six slots typed 1 to 6 in
		// _LearnSkillDic.
		for(int i = 1; i < 6; i++)
		{
			var skillItem = GameObject.Instantiate<LearnSkillItem>(_learnSkillItem, _learnSkillLayout.transform, false);
			UIEventTrigger.Get(skillItem).onClick = OnClickLearnSkillItem;
			skillItem.Initialize();
			skillItem.SetType(i+1);
			_LearnSkillDic.Add(i+1, skillItem);
		}
    }

	public override void Show()
	{
		base.Show();
		// Every Show starts from the empty state with hero id 0.
		RefreshSkillView(0);
    }

	public override void Hide()
	{
		base.Hide();
	}

	public void RefreshSkillView(long actorHeroId)
	{
		this.actorHeroId = actorHeroId;
		RefreshView();
	}

	private void RefreshView()
	{
		// Hero id 0 clears the hero, shows "--" for sp and empties every slot. Slot clicks are
		// then ignored because _heroHeadVO is null.
		if (actorHeroId == 0) {
			_heroHeadVO = null;
			spValueText.text = "--";
			heroSlot.isEmpty = true;
			RefreshLearnSkillItemEmpty();
		} else {
			var hero = GameData.actor.GetActorHero(actorHeroId);
			_heroHeadVO = HeroHeadVO.TransformActorHero(actorHeroId);
			// Shows the hero's current sp value as plain text.
			spValueText.text = _heroHeadVO.sp.value.ToString();
			heroSlot.RefreshHeroHeadItem(_heroHeadVO, 1);
			heroSlot.heroHeadItem.isShowStarOrValue = false;
            
			_allSkillDetailVO = _heroDetailViewModel.GetAllHeroSkillDetailVO(actorHeroId);
			var equipSkillVoDic = GetEquipSkillVoDic(_heroHeadVO.SkillVos);
			var allSkillDetailDic = GetAllSkillDetailDic(_allSkillDetailVO);
			RefreshLearnSkillItem(equipSkillVoDic, allSkillDetailDic);
		}
	}

	/// <summary>
	/// When two equipped skills share a type, the last one in the list wins. A null or empty list
	/// yields an empty map.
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
	/// Builds one list per type in input order. This requires a non-null list.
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
		// Each of the six slots receives its type's equipped skill and detail list, or null where
		// the type is absent.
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
		// Opens HeroChangeSkillView with the hero and the clicked slot's skillType, but only when
		// a hero is loaded.
		if(_heroHeadVO!=null)
		{
			LearnSkillItem learnSkillItem = go.GetComponent<LearnSkillItem>();
			var data = new object[]{_heroHeadVO, learnSkillItem.skillType};
			Game.ViewManager.ShowView<HeroChangeSkillView>(data);
		}
	}
}
