/*
 * Shows a hero's not-yet-learned skills as a scrollable list, with the hero's skill points above
 * it. OnEnter takes the hero and its full skill list from the dialog data. RefreshView keeps
 * entries with status below 2, rechecks them against the hero, sorts them and fills pooled
 * SkillDetailItem rows, or shows a placeholder if none remain. Tapping a learnable row opens
 * HeroLearnSkillView, and a skill change from the view model updates the points, drops newly
 * learned entries and redraws.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroChooseLearnSkillView : Dialog
{
    public const string UI_RES_NAME = "HeroChooseLearnSkillPanel";
    private UIText _spText;
    private UIText _notHaveText;
    private UIButton _returnButton;
    private ScrollRect _scrollView;
    private UnityEngine.GameObject _notHaveObj;

    /// <summary>
    /// Subset of _allSkillDetailList that drives the rows; rebuilt on refresh, trimmed by
    /// HeroSkillChangeCallback and emptied in OnExit.
    /// </summary>
    private List<SkillDetailVO> _noLearnSkillDetailList = new List<SkillDetailVO>();
    private List<SkillDetailVO> _allSkillDetailList;
    private int _skillType;
    private HeroHeadVO _heroHeadVO;
    private long _actorHeroId;
    private ActorHero _actorHero;

    /// <summary>
    /// Row pool; rows are only hidden and reused, never destroyed.
    /// </summary>
    private List<SkillDetailItem> _skillDetailItemList;

    private HeroDetailViewModel _heroDetailViewModel;


    public override void Init()
    {
        base.Init();
        InitComponent();
        _skillDetailItemList = new List<SkillDetailItem>();

        _heroDetailViewModel = Game.ViewModelManager.heroDetailViewModel;
    }

    private void InitComponent()
    {
        _spText = (UIText)uiComponents.texts[0];
        _notHaveText = (UIText)uiComponents.texts[1];
        _returnButton = (UIButton)uiComponents.buttons[0];
        _scrollView = uiComponents.scrollRects[0];
        _notHaveObj = uiComponents.objs[0];

        _notHaveText.text = Game.LOC_TEXT("HERO_LEARN_SKILL_03");
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (data != null)
        {
            // Index 0 must be the hero's HeroHeadVO and index 1 its full SkillDetailVO list; the
            // ActorHero is fetched by instance id so learnability can be checked against it.
            object[] para = (object[])data;

            _heroHeadVO = (HeroHeadVO)para[0];
            _actorHeroId = _heroHeadVO.instanceId;
            _actorHero = GameData.actor.GetActorHero(_actorHeroId);

            _allSkillDetailList = (List<SkillDetailVO>)para[1];
        }

        // A value of 1 puts the list back at the top each time the dialog opens.
        _scrollView.verticalNormalizedPosition = 1;

        RefreshView();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;

        _heroDetailViewModel.heroSkillChanged += HeroSkillChangeCallback;
    }


    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_returnButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        _noLearnSkillDetailList.Clear();
    }

    private void RefreshView()
    {
        _spText.text = Game.LOC_TEXT("HERO_DETAIL_001", _heroHeadVO.sp.value);

        FilterNoLearnSkillDetails(_allSkillDetailList);

        if (Utils.IsEmpty(_noLearnSkillDetailList))
        {
            _scrollView.gameObject.SetActive(false);
            _notHaveObj.SetActive(true);
        }
        else
        {
            _scrollView.gameObject.SetActive(true);
            _notHaveObj.SetActive(false);

            RefreshSkillDetailItemList();
        }
    }

    private void FilterNoLearnSkillDetails(List<SkillDetailVO> skillDetailList)
    {
        _noLearnSkillDetailList.Clear();
        for (int i = 0; i < skillDetailList.Count; i++)
        {
            // Status 2 or above is left out, the same threshold HeroSkillChangeCallback uses to
            // remove entries; CheckSkillLearned runs first so canLearned is current for sorting.
            if (skillDetailList[i].status < 2)
            {
                skillDetailList[i].CheckSkillLearned(_actorHero);
                _noLearnSkillDetailList.Add(skillDetailList[i]);
            }
        }

        SortSkills(_noLearnSkillDetailList);
    }

    private void SortSkills(List<SkillDetailVO> skillDetailList)
    {
        // Learnable first (true before false, as the comparison is reversed), then higher status,
        // then lower type, then lower id. E.g. two learnable skills with status 1 and 0 put status
        // 1 first; with equal status and types 3 and 1, type 1 comes first.
        skillDetailList.Sort(delegate(SkillDetailVO vo1, SkillDetailVO vo2)
        {
            return vo2.canLearned.CompareTo(vo1.canLearned) == 0 ?
                vo2.status.CompareTo(vo1.status) == 0 ?
                vo2.type.CompareTo(vo1.type) == 0 ?
                vo1.id.CompareTo(vo2.id) :
                vo1.type.CompareTo(vo2.type) :
                vo2.status.CompareTo(vo1.status) :
                vo2.canLearned.CompareTo(vo1.canLearned);
        });
    }

    private void RefreshSkillDetailItemList()
    {
        // Hiding everything first keeps rows left from a longer earlier list invisible.
        for (int i = 0; i < _skillDetailItemList.Count; i++)
        {
            _skillDetailItemList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _noLearnSkillDetailList.Count; i++)
        {
            SkillDetailItem skillDetailItem;
            // The pool grows one row per pass until it matches the list. With 3 pooled rows and 5
            // entries, passes 0 and 1 add one each, so index i always exists.
            if (_skillDetailItemList.Count < _noLearnSkillDetailList.Count)
            {
                skillDetailItem = PrefabUtils.Instantial<SkillDetailItem>("SkillDetailItem");
                skillDetailItem.transform.SetParent(_scrollView.content, false);
                skillDetailItem.Initialize();
                UIEventTriggerInScrollRect.Get(skillDetailItem).onClick = OnClickLearnSkillButton;
                _skillDetailItemList.Add(skillDetailItem);
            }
            _skillDetailItemList[i].gameObject.SetActive(true);
            SkillDetailVO skillDetailVO = _noLearnSkillDetailList[i];
            Log.Debug(string.Format("SkillStatus>>>>>>>>>>>>>>> skillName:{0} sp:{1} ahSP:{2}  canLearn:{3}  preLearned:{4}",
                skillDetailVO.name, skillDetailVO.skillPoint, skillDetailVO.ahSp, skillDetailVO.canLearned, skillDetailVO.preSkillLearned));
            _skillDetailItemList[i].UpdateSkillDetailItem(_noLearnSkillDetailList[i], _heroHeadVO.instanceId, true);
        }
    }

    private void OnClickLearnSkillButton(UnityEngine.GameObject go)
    {
        // The click may come from a child of the row, so the row is found through the parents.
        SkillDetailItem item = go.GetComponentInParent<SkillDetailItem>();
        SkillDetailVO skillDetailVO = item.skillDetailVO;

        if (skillDetailVO.canLearned)
        {
            Game.ViewManager.ShowView<HeroLearnSkillView>(new object[] { _actorHeroId, skillDetailVO }, false, true);
        }
    }

    private void OnClickReturnButton(UnityEngine.GameObject go)
    {
        Close();
    }

    private void HeroSkillChangeCallback(ActorHero actorHero)
    {
        // Copies the new point total into the head VO so the label and later refreshes agree.
        _heroHeadVO.sp.value = actorHero.sp;
        _spText.text = Game.LOC_TEXT("HERO_DETAIL_001", _heroHeadVO.sp.value);
        for (int i = 0; i < _noLearnSkillDetailList.Count; i++)
        {
            var skillDetailVo = _noLearnSkillDetailList[i];
            skillDetailVo.CheckSkillLearned(actorHero);
        }
        // Walks backwards so removals do not shift entries still to visit; an entry goes when the
        // hero's skill map has its id with status 2 or above.
        for (int i = _noLearnSkillDetailList.Count-1; i >= 0; i--)
        {
            var skillDetailVo = _noLearnSkillDetailList[i];
            foreach (var kv in actorHero.skills)
            {
                if (skillDetailVo.id == kv.Key && kv.Value.status >= 2)
                {
                    _noLearnSkillDetailList.Remove(skillDetailVo);
                }
            }
            
        }
        
        // Re-sorted because CheckSkillLearned may have changed canLearned, the first sort key.
        SortSkills(_noLearnSkillDetailList);
        if (Utils.IsEmpty(_noLearnSkillDetailList))
        {
            _scrollView.gameObject.SetActive(false);
            _notHaveObj.SetActive(true);
        }
        else
        {
            _scrollView.gameObject.SetActive(true);
            _notHaveObj.SetActive(false);
            RefreshSkillDetailItemList();
        }
    }
}
