/*
 * Runs the hero screen, which combines a team-formation panel, a hero info panel, a sortable hero
 * list in a recycled table, and buttons that open the grow-up screens. OnEnter loads the achieved
 * heroes, shows the formation view and fills the info panel with the first hero. The list path is
 * RefreshHeroListView (filter, choose flags, labels), then RefreshHeroList (sort, restore the
 * highlight), then the ITableViewDataSource methods, which slice the list into rows of five.
 * Selection state is shared between the tapped hero (currentClickHeroHeadVO/Item) and the team
 * view's currentSlot, and tap and undo handlers branch on which of the two is set. View-model
 * events raised after level-up, advance, merge, skill and sort changes refresh the info panel, the
 * team view and the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainHeroView : BaseView, ITableViewDataSource
{
    public const string UI_RES_NAME = "MainHeroPanel";

    private HeroTeamView _heroTeamView;

    /// <summary>
    /// The team view is the only HeroBaseView this class assigns here, so after OnEnter this always
    /// refers to _heroTeamView.
    /// </summary>
    private HeroBaseView _currentSelectView;
    /// <summary>
    /// Drives list filtering, row layout and the undo flag; formation mode reserves one position in
    /// the first row, so row maths differs between modes.
    /// </summary>
    private HeroViewType _currentViewType;

    private UIComponents _heroTeamPanel;
    private UIComponents _heroInfoPanel;
    private UIComponents _heroListUIComponent;
    private UIComponents _heroBottomButton;

    private GameObject _topBG;
    private GameObject _clickMask;

    private HeroInfoComponent _heroInfoComponent;

    private ScrollRect _scrollView;

    private UIButton _sortButton;
    private UIButton _undoButton;
    private UIText _heroCountText;
    private UIText _heroListDescribeText;
    /// <summary>
    /// Passed to every cell built by the table; only formation mode sets it true in
    /// RefreshHeroListView.
    /// </summary>
    private bool _isShowUndoButton;

    /// <summary>
    /// Tracks the highlighted hero across refreshes; RefreshHeroList rebinds the VO by instanceId
    /// and clears the item, because the table may recycle the item that showed it.
    /// </summary>
    public HeroHeadItem currentClickHeroHeadItem;
    public HeroHeadVO currentClickHeroHeadVO;
    /// <summary>
    /// Holds a sort key that is also used as a localization key for the sort button label.
    /// </summary>
    public string heroSortType = "HERO_SORT_TYPE_STAR";

    /// <summary>
    /// Every achieved hero, loaded once per OnEnter; callbacks refilter this list and never refetch
    /// it.
    /// </summary>
    private List<HeroHeadVO> _herosData;
    /// <summary>
    /// The filtered, sorted list the table reads; every row index and cell lookup is computed
    /// against this list.
    /// </summary>
    private List<HeroHeadVO> _currentHeroListData;

    private MainHeroViewModel _viewModel;

    // ---------------------------------------- 滑动列表 (ScrollView)
    private int _rowCount;
    /// <summary>
    /// Every row gets this fixed height in GetHeightForRowInTableView.
    /// </summary>
    private const int heroHeadItemCellHeight = 200;
    private TableView _tableView;
    /// <summary>
    /// A template cell that is never shown; GetCellForRowInTableView clones it when the table has
    /// no reusable cell.
    /// </summary>
    private HeroHeadItemCell _heroHeadItemCell;

    /// <summary>
    /// Kept so OnExit can stop a list animation that is still running.
    /// </summary>
    private IEnumerator _coroutine;

    public override void Init()
    {
        base.Init();
        // Sort order is reset to star each time the view is initialised, so a previous choice does
        // not carry over to a freshly built view.
        dispose = true;
        InitComponent();
        _viewModel = Game.ViewModelManager.mainHeroViewModel;
        heroSortType = "HERO_SORT_TYPE_STAR";
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnBackKeyHandler()
    {
        Game.ViewManager.OpenMainCityView();
    }

    #region 开关方法

    /// <summary>
    /// Reads child panels and buttons by fixed positions in the prefab's objs and buttons arrays;
    /// reordering the prefab would bind the wrong objects.
    /// </summary>
    private void InitComponent()
    {
        _heroTeamPanel = uiComponents.objs[0].GetComponent<UIComponents>();
        _heroInfoPanel = uiComponents.objs[1].GetComponent<UIComponents>();

        // The info component is added at runtime and must be initialised before OnEnter calls
        // RefreshHeroInfoPanel.
        _heroInfoComponent = _heroInfoPanel.gameObject.AddComponent<HeroInfoComponent>();
        _heroInfoComponent.Initialize();
       
        _heroListUIComponent = uiComponents.objs[2].GetComponent<UIComponents>();
        _heroBottomButton = uiComponents.objs[3].GetComponent<UIComponents>();
        _levelUpBtn = _heroBottomButton.buttons[0] as UIButton;
        _levelUpBtn.buttonText.text = Game.LOC_TEXT("BTN_23");
        _skillBtn = _heroBottomButton.buttons[1] as UIButton;
        _skillBtn.buttonText.text = Game.LOC_TEXT("BTN_71");
        _advanceBtn = _heroBottomButton.buttons[2] as UIButton;
        _advanceBtn.buttonText.text = Game.LOC_TEXT("BTN_24");
        _mergeBtn = _heroBottomButton.buttons[3] as UIButton;
        _mergeBtn.buttonText.text = Game.LOC_TEXT("BTN_25");
        
        _heroTeamView = new HeroTeamView(_heroTeamPanel);

        // Must run after _heroListUIComponent is assigned, because it reads the scroll rect, texts
        // and sort button from it.
        InitHeroListPanel();

        _heroHeadItemCell = PrefabUtils.Instantial<HeroHeadItemCell>("HeroHeadItemCell");
        _heroHeadItemCell.InitComponent();

        _topBG = uiComponents.objs[4];
        _clickMask = uiComponents.objs[5];
    }

    private void InitHeroListPanel()
    {
        _scrollView = _heroListUIComponent.scrollRects[0];
        _heroCountText = _heroListUIComponent.texts[0] as UIText;
        _heroListDescribeText = _heroListUIComponent.texts[1] as UIText;
        _heroListDescribeText.gameObject.SetActive(false);
        _sortButton = _heroListUIComponent.buttons[0] as UIButton;

        _tableView = _scrollView.GetComponent<TableView>();
    }

    /// <summary>
    /// Every entry resets the screen to formation mode and refreshes the info panel and merge
    /// button.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        Game.ViewManager.ShowView<MainButtonView>(MainButtonType.MAIN_HERO);

        // Puts the click mask on top, then the top background above it, so the background stays
        // visible while the mask blocks taps underneath.
        _clickMask.transform.SetAsLastSibling();
        _topBG.transform.SetAsLastSibling();

        _herosData = _viewModel.GetAchievedHeroes();

        _sortButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_09") + Game.LOC_TEXT(heroSortType);
        _currentViewType = HeroViewType.formation;
        Game.DDNAManager.SendGameFlow("open_hero_team", string.Empty, string.Empty, string.Empty, string.Empty);
        _isShowUndoButton = true;

        // Whatever view was selected before, the team view ends up shown and selected.
        if (_currentSelectView != null)
        {
            if (_currentSelectView != _heroTeamView)
            {
                _currentSelectView.Hide();
                _heroTeamView.Show();
                _currentSelectView = _heroTeamView;
            }
            else
            {
                _heroTeamView.Show();
                _currentSelectView = _heroTeamView;
            }
        }
        else
        {
            _currentSelectView = _heroTeamView;
            _currentSelectView.Show();
        }

        if (_herosData.Count != 0)
        {
            RefreshHeroInfoPanel(_herosData[0].instanceId);
        }
        else
        {
            // A bare null resolves to the FigureVO overload, because long cannot be null, so the
            // info panel is cleared instead of looking up a hero.
            RefreshHeroInfoPanel(null);
        }

        RefreshButton();
    }

    public override void OnExit()
    {
        base.OnExit();

        // KillAll stops every DOTween tween in the game, not only the tweens this view started.
        DOTween.KillAll();
        // Pushes the edited team through the view model before the screen is left.
        _viewModel.UpdateHeroTeam();

        _heroInfoComponent.Clean();
        GameUtil.CleanHeroHeadWeaponSprites(this.gameObject);
        
        if (_coroutine != null)
        {
            Game.Mono.StopCoroutine(_coroutine);
        }
    }

    #endregion

    #region 界面元素和事件关联

    UIButton _levelUpBtn;
    UIButton _skillBtn;
    UIButton _advanceBtn;
    UIButton _mergeBtn;

    /// <summary>
    /// Each handler assigned here has a matching removal in RemoveListener; handlers added to one
    /// but not the other would fire after the view closes or pile up across openings.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_levelUpBtn).onClick = OnClickLevelUp;
        UIEventTrigger.Get(_advanceBtn).onClick = OnClickAdvance;
        UIEventTrigger.Get(_mergeBtn).onClick = OnClickMerge;
        UIEventTrigger.Get(_skillBtn).onClick = OnClickSkill;
        UIEventTrigger.Get(_sortButton).onClick = OnClickSortButton;

        _viewModel.TeamNameChanged += _heroTeamView.ChangeTeamName;
        _viewModel.ActorHeroSkillChanged += ActorHeroSkillChangedCallBack;
        _viewModel.ActorHeroLevelUp += ActorHeroLevelUpCallBack;
        _viewModel.SortHeroChanged += SortChangeCallBack;
        _viewModel.ActorHeroAdvance += AdvanceHeroCallBack;
        _viewModel.ActorHeroMerge += MergeHeroCallBack;
        _viewModel.OpenHeroGrowUp += HeroGrowUpOpened;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_levelUpBtn).onClick = null;
        UIEventTrigger.Get(_advanceBtn).onClick = null;
        UIEventTrigger.Get(_mergeBtn).onClick = null;
        UIEventTrigger.Get(_sortButton).onClick = null;
        UIEventTrigger.Get(_skillBtn).onClick = null;

        _viewModel.TeamNameChanged -= _heroTeamView.ChangeTeamName;
        _viewModel.ActorHeroSkillChanged -= ActorHeroSkillChangedCallBack;
        _viewModel.ActorHeroLevelUp -= ActorHeroLevelUpCallBack;
        _viewModel.ActorHeroMerge -= MergeHeroCallBack;
        _viewModel.SortHeroChanged -= SortChangeCallBack;
        _viewModel.ActorHeroAdvance -= AdvanceHeroCallBack;
        _viewModel.OpenHeroGrowUp -= HeroGrowUpOpened;
    }

    /// <summary>
    /// Ignores a repeat of the current sort. Formation mode rebuilds the whole list with team flags
    /// and re-sorts the slot heads, while other modes only re-sort the current filtered list.
    /// </summary>
    private void SortChangeCallBack(string sortType)
    {
        if (heroSortType != sortType)
        {
            heroSortType = sortType;
            _sortButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_09") + Game.LOC_TEXT(sortType);
            if (_currentViewType == HeroViewType.formation)
            {
                RefreshHeroListByCurrentTeam(_heroTeamView.currentTeamVO.members);
                _heroTeamView.RefreshHeadInSlotBySortType();
            }
            else
            {
                RefreshHeroList(_currentHeroListData);
            }
            
        }
    }

    private void ActorHeroSkillChangedCallBack(ActorHero ah)
    {
        RefreshHeroInfoPanel(ah.id);
        RefreshHeroListView(_herosData, _heroTeamView.currentTeamVO.members);
    }

    /// <summary>
    /// On a switch from another view, the old panel's RectTransform is read before it is hidden so
    /// it can slide out while the team panel slides in from the right (direction 1).
    /// </summary>
    private void OnClickFormationView(GameObject go)
    {
        if (_currentSelectView != _heroTeamView)
        {
            Game.DDNAManager.SendGameFlow("open_hero_team", string.Empty, string.Empty, string.Empty, string.Empty);

            RectTransform oldRectTransform = _currentSelectView.uiComponents.GetComponent<RectTransform>();
            _currentSelectView.Hide();

            _currentSelectView = _heroTeamView;
            _currentViewType = HeroViewType.formation;
            _heroTeamView.Show();

            RectTransform newRectTransform = _currentSelectView.uiComponents.GetComponent<RectTransform>();

            // Re-reads the shown hero from actor data, because a grow-up action in the other view
            // may have changed its stats.
            if (_heroInfoComponent.figureDetailVo != null)
            {
                ActorHero ah = GameData.actor.GetActorHero(_heroInfoComponent.figureDetailVo.instanceId);
                FigureVO fvo = FigureVO.TransformActorHero(ah);
                _heroInfoComponent.RefreshHeroInfo(fvo);
            }

            PlayTopAnimation(oldRectTransform, newRectTransform,1);
            PlayHeroListAnimation(1);
        }
    }

    /// <summary>
    /// Precondition: the info panel must show a hero. figureDetailVo is dereferenced without a
    /// check, and the id opens HeroGrowUpView on the level-up tab.
    /// </summary>
    private void OnClickLevelUp(GameObject go)
    {
        long selectHeroInstanceId = _heroInfoComponent.figureDetailVo.instanceId;
        Tuple<HeroViewType, long> param = new Tuple<HeroViewType, long>(HeroViewType.levelUp, selectHeroInstanceId);
        Game.ViewManager.ShowView<HeroGrowUpView>(param);
    }

    private void OnClickAdvance(GameObject go)
    {
        long selectHeroInstanceId = _heroInfoComponent.figureDetailVo.instanceId;
        Tuple<HeroViewType, long> param = new Tuple<HeroViewType, long>(HeroViewType.advance, selectHeroInstanceId);
        Game.ViewManager.ShowView<HeroGrowUpView>(param);

    }

    /// <summary>
    /// Blocks merging with an alert while the merge function is inactive. If no function record
    /// exists, the grow-up view opens without the check.
    /// </summary>
    private void OnClickMerge(GameObject go)
    {          
        GameFunction ge = DataHelper.GetGameFunction("merge");
        if (ge != null && !ge.CheckActive())
        {       
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();          
            alertView.SetContent(ge.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }
        long selectHeroInstanceId = _heroInfoComponent.figureDetailVo.instanceId;
        Tuple<HeroViewType, long> param = new Tuple<HeroViewType, long>(HeroViewType.merge, selectHeroInstanceId);
        Game.ViewManager.ShowView<HeroGrowUpView>(param);
        // Closes any guide tip view, since the merge tap moves on from the screen that tip belongs
        // to.
        if (Game.ViewManager.GetView<GuideTipView>() != null)
        {
            Game.ViewManager.CloseView<GuideTipView>(false , null);
        }
    }

    private void OnClickSkill(GameObject go)
    {
        long selectHeroInstanceId = _heroInfoComponent.figureDetailVo.instanceId;
        Tuple<HeroViewType, long> param = new Tuple<HeroViewType, long>(HeroViewType.skill, selectHeroInstanceId);
        Game.ViewManager.ShowView<HeroGrowUpView>(param);
    }

    private void OnClickSortButton(GameObject go)
    {
        Game.ViewManager.ShowView<HeroChooseSortOrderView>(heroSortType);
    }

    /// <summary>
    /// The team view's arrow animation plays only while the grow-up view is closed.
    /// </summary>
    private void HeroGrowUpOpened(bool isOpened)
    {
        _heroTeamView.PlayArrowAnimation(!isOpened);
    }

    #endregion

    #region UI刷新方法


    /// <summary>
    /// Filters by the current mode first. In formation mode with a team, isChoose marks heroes
    /// whose instanceId is any member value; otherwise isChoose is cleared on the full unfiltered
    /// list. The describe text shows only for an empty list, scrolls to the top (1) and hands off
    /// to RefreshHeroList for sorting.
    /// </summary>
    public void RefreshHeroListView(List<HeroHeadVO> datas, Dictionary<int, long> currentTeam = null)
    {
        List<HeroHeadVO> newDatas = _viewModel.FilterHeroDateByHeroViewType(datas, _currentViewType);
        _currentHeroListData = newDatas;

        if (_currentViewType == HeroViewType.formation && currentTeam != null)
        {
            foreach (var heroHeadVo in _currentHeroListData)
            {
                if (currentTeam.ContainsValue(heroHeadVo.instanceId))
                {
                    heroHeadVo.isChoose = true;
                }
                else
                {
                    heroHeadVo.isChoose = false;
                }
            }
        }
        else
        {
            datas.ForEach(item => { item.isChoose = false; });
        }
        _heroListDescribeText.gameObject.SetActive(false);
        if (_currentHeroListData.Count == 0)
        {
            _heroListDescribeText.gameObject.SetActive(true);
        }

        _isShowUndoButton = false;
        switch (_currentViewType)
        {
            case HeroViewType.formation:
                _isShowUndoButton = true;
                break;
            case HeroViewType.levelUp:
                _heroListDescribeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_18");
                break;
            case HeroViewType.advance:
                _heroListDescribeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_19");
                break;
            case HeroViewType.merge:
                _heroListDescribeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_20");
                break;
            case HeroViewType.evolution:
                _heroListDescribeText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_21");
                break;
            default:
                _heroListDescribeText.gameObject.SetActive(false);
                break;
        }

        // The count label shows the filtered count against barrackSize, for example 12 of 50, so
        // mode changes alter the first number.
        _heroCountText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_08", _currentHeroListData.Count, GameData.actor.barrackSize);
        _scrollView.verticalNormalizedPosition = 1;
        RefreshHeroList(_currentHeroListData);
    }

    /// <summary>
    /// Sorts datas in place, so _currentHeroListData is reordered too when passed here. The
    /// highlight is then rebound by instanceId so it survives new VO instances, and the table is
    /// pointed at this view to read rows.
    /// </summary>
    public void RefreshHeroList(List<HeroHeadVO> datas)
    {
        _viewModel.SortHeroList(datas, heroSortType);
        currentClickHeroHeadItem = null;

        if (currentClickHeroHeadVO != null)
        {
            datas.ForEach(vo =>
            {
                if (vo.instanceId == currentClickHeroHeadVO.instanceId)
                {
                    currentClickHeroHeadVO = vo;
                    currentClickHeroHeadVO.isClick = true;
                }
                else
                {
                    vo.isClick = false;
                }
            });
        }
        else
        {
            datas.ForEach(vo => { vo.isClick = false; });
        }

        _tableView.dataSource = this;
    }

    /// <summary>
    /// Worked case for direction 1: the target is placed at x 1350, and both rects tween left by
    /// 1350 over 0.3 s, so the target ends at 0 and the current panel at −1350. The callback fires
    /// when the target's tween completes.
    /// </summary>
    public void PlayTopAnimation(RectTransform currentRect, RectTransform targetRect, int direction, Action callBack = null)
    {
        float offsetX = direction * 1350;
        targetRect.anchoredPosition = new Vector2(0, targetRect.anchoredPosition.y);
        currentRect.gameObject.SetActive(true);
        // Deactivating and then reactivating the target after moving it makes it appear only at
        // the offset start position.
        targetRect.gameObject.SetActive(false);

        targetRect.anchoredPosition = new Vector2(offsetX, targetRect.anchoredPosition.y);
        targetRect.gameObject.SetActive(true);

        currentRect.DOAnchorPosX(currentRect.anchoredPosition.x - offsetX, 0.3f);
        targetRect.DOAnchorPosX(targetRect.anchoredPosition.x - offsetX, 0.3f).OnComplete(() => { Utils.SafeInvoke(callBack); });
    }

    public void PlayHeroListAnimation(int direction)
    {
        _coroutine = PlayChangeHeroListAnimation(direction, 0);
        Game.Mono.StartCoroutine(_coroutine);
    }

    /// <summary>
    /// The click mask blocks input for the whole animation. The scroll rect is pushed 1600 ×
    /// direction aside and waits a frame-sized delay so the cells exist, then each cell gets its
    /// start offset and the rect moves back. Cells then play one every 0.05 s, left to right for
    /// direction 1 and in reverse otherwise.
    /// </summary>
    IEnumerator PlayChangeHeroListAnimation(int direction, float timeSpan)
    {
        _clickMask.gameObject.SetActive(true);
        RectTransform rect = _scrollView.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + 1600 * direction, rect.anchoredPosition.y);
        yield return new WaitForSeconds(0.01f);
        HeroHeadItemCell[] cells = _scrollView.content.GetComponentsInChildren<HeroHeadItemCell>();
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].SetAnimationStartPos(direction);
        }
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x - 1600 * direction, rect.anchoredPosition.y);
        for (int i = 0; i < cells.Length; i++)
        {
            if (direction == 1)
            {
                cells[i].PlayHeroHeadItemCellAnimation(direction);
            }
            else
            {
                cells[cells.Length - i - 1].PlayHeroHeadItemCellAnimation(direction);
            }
            yield return new WaitForSeconds(0.05f);
        }
        // Leaves time for the last cell's animation before taps are allowed again.
        yield return new WaitForSeconds(0.2f);
        _clickMask.gameObject.SetActive(false);
    }

    public void RefreshHeroListByCurrentTeam(Dictionary<int, long> currentTeam)
    {
        RefreshHeroListView(_herosData, currentTeam);
    }

    /// <summary>
    /// Sets the flag on the visible item when its row is on screen. Otherwise it changes the data
    /// entry, which the table shows when that row is next built.
    /// </summary>
    public void RefreshHeroListChooseState(long actorHeroId, bool isChoose)
    {           
        HeroHeadItem targetHeadCell = GetHeroHeadItemByActorHeroId(actorHeroId);
        if (targetHeadCell == null)
        {
            for (int i = 0; i < _currentHeroListData.Count; i++)
            {
                if (_currentHeroListData[i].instanceId == actorHeroId)
                {
                    _currentHeroListData[i].isChoose = isChoose;
                }
            }
        }
        else
        {
            if (targetHeadCell.heroHeadVO.instanceId == actorHeroId)
            {
                targetHeadCell.isChoose = isChoose;
            }
        }
    }

    /// <summary>
    /// Rebinds the visible item to the new VO and sort display, or replaces the list entry when the
    /// row is off screen. The highlight is dropped if the passed VO is no longer clicked.
    /// </summary>
    public void RefreshHeroListHeroHeadItem(HeroHeadVO heroHeadVO)
    {
        long heroInstanceId = heroHeadVO.instanceId;
        HeroHeadItem targetHeadCell = GetHeroHeadItemByActorHeroId(heroInstanceId);
        if (targetHeadCell != null)
        {
            if (targetHeadCell.heroHeadVO.instanceId == heroInstanceId)
            {
                targetHeadCell.UpdateHeroHead(heroHeadVO, 1);
                targetHeadCell.SetShowTypeBySortType(heroSortType);
            }
        }
        else
        {
            for (int i = 0; i < _currentHeroListData.Count; i++)
            {
                if (_currentHeroListData[i].instanceId == heroInstanceId)
                {
                    _currentHeroListData[i] = heroHeadVO;
                }
            }
        }

        if (currentClickHeroHeadVO != null && currentClickHeroHeadVO.instanceId == heroHeadVO.instanceId && !heroHeadVO.isClick)
        {
            currentClickHeroHeadVO = null;
            currentClickHeroHeadItem = null;
        }
    }

    /// <summary>
    /// Finds the on-screen item for a hero by computing its table row. index is the 1-based
    /// position of the last match. In formation mode one extra position is added for the shortened
    /// first row, so list index 5 gives index 6, then ceil(7/5) = 2, which is table row 1. In other
    /// modes it gives ceil(6/5) = 2, also row 1. Returns null when that row has no cell or holds no
    /// matching item.
    /// </summary>
    private HeroHeadItem GetHeroHeadItemByActorHeroId(long actorHeroId)
    {
        HeroHeadItem item = null;
        int index = 0;
        for (int i = 0; i < _currentHeroListData.Count; i++)
        {
            if (_currentHeroListData[i].instanceId == actorHeroId)
            {
                index = i + 1;
            }
        }

        int rowNum;
        if (_currentViewType == HeroViewType.formation)
        {
            rowNum = (int) Math.Ceiling((index + 1) / 5d);
        }
        else
        {
            rowNum = (int)Math.Ceiling((index) / 5d);
        }

        // GetCellAtRow takes a 0-based row, while rowNum is 1-based.
        HeroHeadItemCell targetCell = _tableView.GetCellAtRow(rowNum - 1) as HeroHeadItemCell;
        if (targetCell != null)
        {
            foreach (var cellItem in targetCell.cellItems)
            {
                if (cellItem.heroHeadVO != null)
                {
                    if (cellItem.heroHeadVO.instanceId == actorHeroId)
                    {
                        item = cellItem;
                    }
                }
            }
        }
        return item;
    }

    /// <summary>
    /// Level-up, advance and merge callbacks all refresh the same three things in the same order:
    /// info panel, team view, then list.
    /// </summary>
    private void ActorHeroLevelUpCallBack(ActorHero ah)
    {
        RefreshHeroInfoPanel(ah.id);
        _heroTeamView.HeroChangeCallback();
        RefreshHeroListView(_herosData, _heroTeamView.currentTeamVO.members);
    }

    private void OnClickAdvanceConfirmButton(GameObject go)
    {
    }

    private void AdvanceHeroCallBack(ActorHero ah)
    {
        RefreshHeroInfoPanel(ah.id);
        _heroTeamView.HeroChangeCallback();
        RefreshHeroListView(_herosData, _heroTeamView.currentTeamVO.members);
    }

    private void MergeHeroCallBack(ActorHero ah)
    {
        RefreshHeroInfoPanel(ah.id);
        _heroTeamView.HeroChangeCallback();
        RefreshHeroListView(_herosData, _heroTeamView.currentTeamVO.members);
    }

#endregion

    #region 按钮事件

    /// <summary>
    /// Taps on list items are handled only in formation mode. The info panel refresh is skipped
    /// when the tapped VO is the same object already highlighted.
    /// </summary>
    private void OnClickHeroHeadItem(GameObject go)
    {
        HeroHeadItem heroHeadItem = go.GetComponent<HeroHeadItem>();

        if (_currentViewType == HeroViewType.formation)
        {
            if (currentClickHeroHeadVO != heroHeadItem.heroHeadVO)
            {
                long heroInstanceId = heroHeadItem.heroHeadVO.instanceId;
                RefreshHeroInfoPanel(heroInstanceId);
            }

            ClickHeroHeadItemInFormationViewCallBack(heroHeadItem);
        }
    }

    private void OnLongClickHeroHeadItem(GameObject go)
    {
        HeroHeadItem heroHeadItem = go.GetComponent<HeroHeadItem>();
        ActorHero ah = GameData.actor.GetActorHero(heroHeadItem.heroHeadVO.instanceId);
        FigureVO fvo = FigureVO.TransformActorHero(ah);
        Tuple<FigureVO, int> param = new Tuple<FigureVO, int>(fvo, 2);
        Game.ViewManager.OpenHeroDetailView(param);
    }

    /// <summary>
    /// With a slot selected, the hero goes into that slot: an empty slot takes a hero already in
    /// the team via ChangeTeamMember, and a new hero via AddTeamMember with the slot number. An
    /// occupied slot always uses ChangeTeamMember. The slot selection is then cleared.
    /// </summary>
    private void ClickHeroHeadItemInFormationViewCallBack(HeroHeadItem heroHeadItem)
    {
        long heroInstanceId = heroHeadItem.heroHeadVO.instanceId;

        if (_heroTeamView.currentSlot != null)
        {
            var slot = _heroTeamView.currentSlot;
            if (slot.isEmpty)
            {
                if (heroHeadItem.isChoose)
                {
                    _heroTeamView.ChangeTeamMember(slot, heroHeadItem.heroHeadVO);
                }
                else
                {
                    _heroTeamView.AddTeamMember(heroInstanceId, slot.slotSn);
                }
            }
            else
            {
                _heroTeamView.ChangeTeamMember(slot, heroHeadItem.heroHeadVO);
            }

            _heroTeamView.currentSlot = null;
        }
        else
        {
            // With no slot selected, the tap toggles the highlight first. Then, only if the team
            // has a free slot and the hero is not already in it, the hero is added without a slot
            // number and the highlight is cleared.
            SetClickHeroHeadBG(heroHeadItem);

            if (_heroTeamView.currentTeamVO.members.Count < _heroTeamView.currentSlotCell.slots.Count)
            {
                if (!heroHeadItem.isChoose)
                {
                    _heroTeamView.AddTeamMember(heroInstanceId);
                    // The tapped item is unmarked itself: currentClickHeroHeadItem is null when this
                    // tap deselected the same hero.
                    heroHeadItem.isClick = false;
                    currentClickHeroHeadItem = null;
                    currentClickHeroHeadVO = null;
                    RefreshHeroListChooseState(heroInstanceId, true);
                }
            }
        }
    }

    /// <summary>
    /// Three cases, chosen by what is selected. Nothing selected: remove the member in the highest
    /// slot key from 4 down to 1. A list hero only: remove it from the team if chosen, then
    /// unhighlight it. A slot only: empty it if occupied, then deselect it. If both are set,
    /// nothing happens.
    /// </summary>
    private void OnClickUndoButton(GameObject go)
    {
        HeroHeadSlot slot = _heroTeamView.currentSlot;
        if (currentClickHeroHeadVO == null && slot == null)
        {
            if (_heroTeamView.currentTeamVO.members.Count > 0)
            {
                // Returns after the first removal, so one tap removes one member.
                for (int i = 4; i > 0; i--)
                {
                    if (_heroTeamView.currentTeamVO.members.ContainsKey(i))
                    {
                        long heroInstanceId = _heroTeamView.currentTeamVO.members[i];
                        _heroTeamView.RemoveTeamMember(heroInstanceId);
                        return;
                    }
                }

            }
        } 
        else if (currentClickHeroHeadVO != null && slot == null)
        {
            if (!currentClickHeroHeadVO.isChoose)
            {
                currentClickHeroHeadVO.isClick = false;
                RefreshHeroListHeroHeadItem(currentClickHeroHeadVO);
                currentClickHeroHeadVO = null;
            }
            else
            {
                long heroInstanceId = currentClickHeroHeadVO.instanceId;
                _heroTeamView.RemoveTeamMember(heroInstanceId);
                currentClickHeroHeadVO.isClick = false;
                RefreshHeroListHeroHeadItem(currentClickHeroHeadVO);
                currentClickHeroHeadVO = null;
            }
        }
        else if (currentClickHeroHeadVO == null && slot != null)
        {
            if (!slot.isEmpty)
            {
                long heroInstanceId = slot.heroHeadItem.heroHeadVO.instanceId;
                _heroTeamView.RemoveTeamMember(heroInstanceId);
                slot.isClick = false;
                _heroTeamView.currentSlot = null;
            }
            else
            {
                slot.isClick = false;
                _heroTeamView.currentSlot = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// Toggles the highlight. A different hero moves the highlight from the old hero to the new
    /// one, and the same hero clears it. The previous item is looked up again by id because the
    /// stored item may have been recycled to show another hero.
    /// </summary>
    private void SetClickHeroHeadBG(HeroHeadItem heroHeadItem)
    {
        if (currentClickHeroHeadVO != null)
        {
            currentClickHeroHeadItem = GetHeroHeadItemByActorHeroId(currentClickHeroHeadVO.instanceId);
            if (currentClickHeroHeadVO.instanceId != heroHeadItem.heroHeadVO.instanceId)
            {
                heroHeadItem.isClick = true;
                // The id check confirms the found item still shows the previously highlighted hero
                // before it is unmarked.
                if (currentClickHeroHeadItem != null && currentClickHeroHeadItem.heroHeadVO.instanceId == currentClickHeroHeadVO.instanceId)
                {
                    currentClickHeroHeadItem.isClick = false;
                }
                currentClickHeroHeadVO.isClick = false;
                currentClickHeroHeadItem = heroHeadItem;
                currentClickHeroHeadVO = heroHeadItem.heroHeadVO;
            }
            else
            {
                if (currentClickHeroHeadItem != null)
                {
                    currentClickHeroHeadItem.isClick = false;
                }
                currentClickHeroHeadVO.isClick = false;
                currentClickHeroHeadVO = null;
                currentClickHeroHeadItem = null;
            }
        }
        else
        {
            heroHeadItem.isClick = true;
            currentClickHeroHeadItem = heroHeadItem;
            currentClickHeroHeadVO = heroHeadItem.heroHeadVO;
        }
    }

    /// <summary>
    /// Looks up the hero in actor data, so the panel shows current stats rather than a cached VO.
    /// </summary>
    public void RefreshHeroInfoPanel(long actorHeroId)
    {
        ActorHero ah = GameData.actor.GetActorHero(actorHeroId);
        FigureVO fvo = FigureVO.TransformActorHero(ah);
        _heroInfoComponent.RefreshHeroInfo(fvo);
    }

    public void RefreshHeroInfoPanel(FigureVO figureVO)
    {
        _heroInfoComponent.RefreshHeroInfo(figureVO);
    }

    #region ScrollView

    /// <summary>
    /// Formation mode counts one extra position for the shortened first row: 9 heroes gives
    /// ceil(10/5) = 2 rows, and 0 heroes still gives one row. Other modes give ceil(9/5) = 2 rows,
    /// and 0 heroes gives none.
    /// </summary>
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        if (_currentViewType == HeroViewType.formation)
        {
            _rowCount = (int) Math.Ceiling((_currentHeroListData.Count + 1) / 5d);
        }
        else
        {
            _rowCount = (int)Math.Ceiling(_currentHeroListData.Count / 5d);
        }

        return _rowCount;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return heroHeadItemCellHeight;
    }

    /// <summary>
    /// Reuses a cell when the table has one. Otherwise it clones the template under the scroll
    /// content, and the undo handler is bound only at creation because the button persists with the
    /// cell. Item handlers and sort display are reapplied on every call, since a reused cell may
    /// now show different heroes.
    /// </summary>
    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        HeroHeadItemCell cell = tableView.GetReusableCell(_heroHeadItemCell.reuseIdentifier) as HeroHeadItemCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate(_heroHeadItemCell);
            cell.transform.SetParent(_scrollView.content, false);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            UIEventTrigger.Get(cell.undoButton).onClick = OnClickUndoButton;
        }
        cell.name = "heroHeadItemCell" + row;
        // GetCellDatasByRowNum takes a 1-based row, hence row + 1.
        List<HeroHeadVO> cellDatas = GetCellDatasByRowNum(row + 1);
        cell.UpdateHeroHeadItemCell(cellDatas, row, _isShowUndoButton);
        
        foreach (var item in cell.cellItems)
        {
            UIEventTriggerInScrollRect.Get(item).onClick = OnClickHeroHeadItem;
            UIEventTriggerInScrollRect.Get(item).onLongClick = OnLongClickHeroHeadItem;
        }
        cell.SetShowTypeBySortType(heroSortType);
        return cell;
    }

    /// <summary>
    /// Row 1 in formation mode gets list indices 0 to 3. Later rows start one position early to
    /// make up for that: row 2 starts at 10 − 5 − 1 = 4 and covers 4 to 8. Other modes take five
    /// per row from (row − 1) × 5. Indices past the end are skipped, so the last row may be short
    /// or empty.
    /// </summary>
    private List<HeroHeadVO> GetCellDatasByRowNum(int row)
    {
        List<HeroHeadVO> datas = new List<HeroHeadVO>();

        if (_currentViewType == HeroViewType.formation)
        {
            if (row == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (i < _currentHeroListData.Count)
                    {
                        datas.Add(_currentHeroListData[i]);
                    }
                }
            }
            else
            {
                int startIndex = row * 5 - 5 - 1;
                for (int i = startIndex; i < startIndex + 5; i++)
                {
                    if (i < _currentHeroListData.Count)
                    {
                        datas.Add(_currentHeroListData[i]);
                    }
                }
            }
        }
        else
        {
            int startIndex = row * 5 - 5;
            for (int i = startIndex; i < startIndex + 5; i++)
            {
                if (i < _currentHeroListData.Count)
                {
                    datas.Add(_currentHeroListData[i]);
                }
            }
        }
        
        return datas;
    }

    #endregion

    /// <summary>
    /// Greys every graphic under the merge button, inactive children included, while the merge
    /// function is inactive, and restores them once it is active. Nothing changes if no function
    /// record exists.
    /// </summary>
    private void RefreshButton()
    {
        GameFunction ge = DataHelper.GetGameFunction("merge");
        if (ge != null)
        {
            var imgs = _mergeBtn.GetComponentsInChildren<MaskableGraphic>(true);
            if (ge.CheckActive())
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].UnGreyImage();
                }             
            }
            else
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    imgs[i].DarkImage();
                }
            }
        }

    }

}
