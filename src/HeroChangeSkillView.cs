/*
 * Dialog for choosing which skills of one type a hero equips. OnEnter takes the hero and skill
 * type from data and loads all of the hero's skill VOs from the detail view model. RefreshView
 * lists those of that type with status 2 or more in pooled items. Status 3 entries form both the
 * original and the working equip list. Clicks edit the working list, and the confirm button is
 * enabled only while its ids differ from the original. Confirm sends the working list to the view
 * model and closes in its callback; return asks first if anything changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroChangeSkillView : Dialog
{
    public const string UI_RES_NAME = "HeroChangeSkillPanel";
    private UIText _notHaveText;
    private UIButton _confirmButton;
    private UIButton _returnButton;
    private ScrollRect _scrollView;
    private GameObject _notHaveObj;
    /// <summary>
    /// Pooled list items; it grows as needed and is never shrunk, and unused items are hidden.
    /// </summary>
    private List<SkillDetailItem> _skillDetailItemList;

    private List<SkillDetailVO> _allSkillDetailList;
    private List<SkillDetailVO> _typeSkillDetailList = new List<SkillDetailVO>();
    private int _skillType;
    private HeroHeadVO _heroHeadVO;
    private long _actorHeroId;

    /// <summary>
    /// _originalEquipSkillList is the baseline the working list is compared against to detect
    /// changes.
    /// </summary>
    private List<SkillDetailVO> _originalEquipSkillList = new List<SkillDetailVO>();
    private List<SkillDetailVO> _newEquipSkillList = new List<SkillDetailVO>();
    private bool _isEquipSkillChanged;

    private HeroDetailViewModel _heroDetailViewModel;

    public HeroChangeSkillView() : base()
    {
        
    }

    public override void Init()
    {
        base.Init();
        InitComponent();
        _skillDetailItemList = new List<SkillDetailItem>();
        _heroDetailViewModel = Game.ViewModelManager.heroDetailViewModel;
    }

    private void InitComponent()
    {
        _notHaveText = uiComponents.texts[1] as UIText;
        _confirmButton = uiComponents.buttons[0] as UIButton;
        _returnButton = uiComponents.buttons[1] as UIButton;
        _scrollView = uiComponents.scrollRects[0];
        _notHaveObj = uiComponents.objs[0];

        _notHaveText.text = Game.LOC_TEXT("HERO_LEARN_SKILL_03");
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_31");
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
    }

    /// <summary>
    /// data is expected to be an object array of [HeroHeadVO, int skill type]. When data is null,
    /// the previous hero and skill list are reused.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        if (data != null)
        {
            object[] args = data as object[];
            _heroHeadVO = args[0] as HeroHeadVO;
            _actorHeroId = _heroHeadVO.instanceId;
            _skillType = (int)args[1]; 
            _allSkillDetailList = _heroDetailViewModel.GetAllHeroSkillDetailVO(_actorHeroId);
        }

        _isEquipSkillChanged = false;
        _scrollView.verticalNormalizedPosition = 1;
        RefreshView();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnButton).onClick = null;
        UIEventTrigger.Get(_confirmButton).onClick = null;
    }

    /// <summary>
    /// The lists are cleared so that a later OnEnter starts from fresh selection state.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        _originalEquipSkillList.Clear();
        _newEquipSkillList.Clear();
        _typeSkillDetailList.Clear();
    }

    /// <summary>
    /// Keeps skills of the requested type with status 2 or 3; lower statuses are left out of the
    /// list.
    /// </summary>
    private void FilterTypeSkillDetails(List<SkillDetailVO> skillDetailList)
    {
        _typeSkillDetailList.Clear();
        for (int i = 0; i < skillDetailList.Count; i++)
        {
            if (skillDetailList[i].type == _skillType && skillDetailList[i].status >= 2)
            {
                _typeSkillDetailList.Add(skillDetailList[i]);
            }
        }
    }

    /// <summary>
    /// When no skill of this type qualifies, the empty-state object is shown and the item list and
    /// equip data are not refreshed.
    /// </summary>
    private void RefreshView()
    {
        FilterTypeSkillDetails(_allSkillDetailList);
        if (Utils.IsEmpty<SkillDetailVO>(_typeSkillDetailList))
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
        RefreshConfirmButton();
    }

    /// <summary>
    /// Pooling: all items are hidden, then created only while the pool is smaller than the filtered
    /// list. For example, with 3 pooled and 5 needed, indices 3 and 4 instantiate new items and 0
    /// to 2 are reused.
    /// </summary>
    private void RefreshSkillDetailItemList()
    {
        for (int i = 0; i < _skillDetailItemList.Count; i++)
        {
            _skillDetailItemList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < _typeSkillDetailList.Count; i++)
        {
            if (_skillDetailItemList.Count < _typeSkillDetailList.Count)
            {
                SkillDetailItem skillDetailItem = PrefabUtils.Instantial<SkillDetailItem>("SkillDetailItem");
                skillDetailItem.transform.SetParent(_scrollView.content, false);
                skillDetailItem.Initialize();
                UIEventTriggerInScrollRect.Get(skillDetailItem).onClick = OnClickSkillDetailItem;
                _skillDetailItemList.Add(skillDetailItem);
            }
            _skillDetailItemList[i].gameObject.SetActive(true);
            _skillDetailItemList[i].UpdateSkillDetailItem(_typeSkillDetailList[i], _heroHeadVO.instanceId, true);
        }

        RefreshEquipSkillData(_allSkillDetailList);
    }

    /// <summary>
    /// Both lists start from the same status 3 entries, so right after a refresh no change is
    /// detected and the confirm button is greyed.
    /// </summary>
    private void RefreshEquipSkillData(List<SkillDetailVO> skillDetailList)
    {
        _originalEquipSkillList.Clear();
        _newEquipSkillList.Clear();
        for (int i = 0; i < skillDetailList.Count; i++)
        {
            if (skillDetailList[i].status == 3)
            {
                _originalEquipSkillList.Add(skillDetailList[i]);
                _newEquipSkillList.Add(skillDetailList[i]);
            }
        }
        _isEquipSkillChanged = JudgeEuqipSkillDataChanged();
        RefreshConfirmButton();
    }

    /// <summary>
    /// Enforces one equipped skill per type among the listed items. For example, if type 1 has A
    /// equipped and B is clicked, B becomes 3 and is added, while A becomes 2 and is removed from
    /// the working list.
    /// </summary>
    private void AddOrChangeHeroEquipSkillData(int type, int skillId)
    {
        for (int i = 0; i < _skillDetailItemList.Count; i++)
        {
            SkillDetailVO vo = _skillDetailItemList[i].skillDetailVO;
            if (vo.status == 3 || vo.status == 2)
            {
                if (vo.type == type)
                {
                    if (vo.id == skillId)
                    {
                        _skillDetailItemList[i].status = 3;
                        _newEquipSkillList.Add(vo);
                    }
                    else
                    {
                        _skillDetailItemList[i].status = 2;
                        _newEquipSkillList.Remove(vo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A change is reported when the counts differ, or when any working id is missing from the
    /// original. For example, original {5,7} against working {5,9} is true because 9 is not found.
    /// </summary>
    private bool JudgeEuqipSkillDataChanged()
    {
        bool result = false;
        if (_originalEquipSkillList.Count != _newEquipSkillList.Count)
        {
            result = true;
        }
        else
        {
            for (int i = 0; i < _newEquipSkillList.Count; i++)
            {
                SkillDetailVO vo = _originalEquipSkillList.Find((SkillDetailVO skillDetailVO) =>
                {
                    return skillDetailVO.id == _newEquipSkillList[i].id;
                });
                if (vo == null)
                {
                    result = true;
                };
            }
        }
        return result;
    }

    /// <summary>
    /// A status 3 click unequips the skill; a status 2 click equips it and swaps out the same-type
    /// skill. Other statuses change nothing, but the button state is still refreshed.
    /// </summary>
    private void OnClickSkillDetailItem(GameObject go)
    {
        SkillDetailItem skillDetailItem = go.GetComponent<SkillDetailItem>();
        SkillDetailVO vo = skillDetailItem.skillDetailVO;
        if (skillDetailItem.status == 3)
        {
            skillDetailItem.status = 2;
            _newEquipSkillList.Remove(vo);
        }
        else if (skillDetailItem.status == 2)
        {
            skillDetailItem.status = 3;
            AddOrChangeHeroEquipSkillData(vo.type, vo.id);
        }
        _isEquipSkillChanged = JudgeEuqipSkillDataChanged();
        RefreshConfirmButton();
    }

    /// <summary>
    /// With unsaved changes, an alert is shown whose blue button closes this dialog through the
    /// ViewManager. Otherwise the dialog closes directly.
    /// </summary>
    private void OnClickReturnButton(GameObject go)
    {
        if (_isEquipSkillChanged)
        {
            AlertView alert = Game.ViewManager.ShowView<AlertView>(null, false, true);
            alert.SetTile(Game.LOC_TEXT("HERO_DETAIL_005")).SetContent(Game.LOC_TEXT("HERO_DETAIL_006")).SetBlueLabel(Game.LOC_TEXT("BTN_32")).SetRedLabel(Game.LOC_TEXT("BTN_04")).SetBlueBtnHandler(() => {
                Game.ViewManager.CloseView(this, false, null); 
            });
        }
        else
        {
            Close(null);
        }
    }

    private void OnClickConfirmButton(GameObject go)
    {
        // The dialog closes only from the view model's completion callback.
        _heroDetailViewModel.EquipSkillChanged(_actorHeroId, _newEquipSkillList, ()=> { Close(null); });
    }

    /// <summary>
    /// Same grey-and-disable pattern as the hero advance button. Clicks are blocked through the
    /// UIEventTrigger while the button stays visible.
    /// </summary>
    private void RefreshConfirmButton()
    {
        if (_isEquipSkillChanged)
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = true;
            }
            foreach (var item in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(item);
            }
        }
        else
        {
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = false;
            }
            foreach (var item in _confirmButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(item);
            }
        }
    }
}
