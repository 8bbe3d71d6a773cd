/*
 * Lets the player set up the next team of a chain challenge before its combat: a four-slot team
 * row sits above a scrolling, sortable list of owned heroes, and clicks on either side add, swap,
 * replace or remove members. On entry the team number comes from the combat data, and the team
 * saved for that number is loaded from LocalChainTeams. Members already recorded as used are
 * dropped, and the hero list is filtered against both. Selection state is shared across handlers:
 * _currentSlot holds a picked slot, _currentClickHeroHeadVO and _currentClickHeroHeadItem a picked
 * list hero, and each handler branches on which of them is set. Team changes edit
 * _currentTeamVO.members (slot number to hero id), save it under _currentTeamSn and recheck
 * whether attack may be pressed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GameDataEditor;

public class ChainChallengeChangeTeamView : BaseView, ITableViewDataSource
{
    public const string UI_RES_NAME = "ChainChallengeChangeTeamPanel";
    /// <summary>
    /// Sub-panels taken by position from the view's uiComponents.objs: index 0 holds the hero list
    /// widgets and index 1 the team row.
    /// </summary>
    private UIComponents _heroListComponent;
    private UIComponents _heroTeamComponent;

    private UIButton _quitButton;
    private UIButton _attackButton;
    private UIButton _mapButton;

    private UIText _teamNameText;

    private GameObject _heroSlotLayoutObj;
    private GameObject _heroHeadSlotObj;
    private GameObject _headSlotCellContiner;

    /// <summary>
    /// Added at runtime to the team panel; shows details of the hero last picked in the list or in
    /// a filled slot.
    /// </summary>
    private HeroInfoComponent _heroInfoComponent;

    private UIButton _sortButton;
    private UIText _heroCountText;
    private UIText _heroListDescriableText;

    private ScrollRect _scrollView;
    private TableView _tableView;

    private int _rowCount;

    /// <summary>
    /// Template cell built once from a prefab; new table rows are clones of it when the table has
    /// no reusable cell.
    /// </summary>
    private HeroHeadItemCell _heroHeadItemCell;
    /// <summary>
    /// Slot the player has picked and not yet filled or cleared, or null. Handlers choose their
    /// branch by whether this, _currentClickHeroHeadVO, or neither is set.
    /// </summary>
    private HeroHeadSlot _currentSlot;
    private HeadSlotCell _currentSlotCell;

    /// <summary>
    /// Localization key of the current sort order; also passed to slots and cells through their
    /// sort-type methods so their heads match the list order.
    /// </summary>
    private string _heroSortType = "HERO_SORT_TYPE_STAR";
    /// <summary>
    /// Number of team slots built in CreateHeroSlotCell; slot numbers run 1 to 4 and are the keys
    /// of members.
    /// </summary>
    private int _slotCount = 4;
    /// <summary>
    /// 1-based team number, and the key under which LocalChainTeams loads and saves the team.
    /// </summary>
    private int _currentTeamSn = 1;
    private bool _isScrolling = false;

    /// <summary>
    /// Hero picked in the list. The VO is kept beside the item because a reused table cell can bind
    /// the item to another hero, so SetClickHeroHeadBG checks which of the two still matches.
    /// </summary>
    private HeroHeadItem _currentClickHeroHeadItem;
    private HeroHeadVO _currentClickHeroHeadVO;

    /// <summary>
    /// Owned heroes after filtering, in display order; GetCellDatasByRowNum indexes straight into
    /// it.
    /// </summary>
    private List<HeroHeadVO> _heroListData;

    private MainHeroViewModel _mainHeroviewModel;

    private ChainChallengeCombatData _chainCombatData;
    private HeroTeamVO _currentTeamVO;

    /// <summary>
    /// Hero ids the chain has already used, taken from the combat data; such heroes are removed
    /// from the loaded team and passed to the list filter.
    /// </summary>
    private List<long> _usedActorHeroIDs;
    public ChainChallengeChangeTeamView()
    {

    }
    /// <summary>
    /// Builds the UI references and the four slots once, then marks the view as a full modal
    /// window.
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponent();

        _mainHeroviewModel = Game.ViewModelManager.mainHeroViewModel;
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    /// <summary>
    /// The back key goes through the same give-up confirmation as the quit button, with no sender
    /// object.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        OnClickQuitButton(null);
    }

    #region 初始化界面
    private void InitComponent()
    {
        // Lookups are positional: the order of objs, buttons, texts and scrollRects in the
        // prefab's UIComponents must match these indexes.
        _heroListComponent = uiComponents.objs[0].GetComponent<UIComponents>();
        _heroTeamComponent = uiComponents.objs[1].GetComponent<UIComponents>();
        _quitButton = uiComponents.buttons[0] as UIButton;
        _attackButton = uiComponents.buttons[1] as UIButton;
        _mapButton = uiComponents.buttons[2] as UIButton;
        _mapButton.gameObject.SetActive(false);

        // Order matters: CreateHeroSlotCell clones the first child of _heroSlotLayoutObj, which
        // InitHeroTeamComponent assigns.
        InitHeroTeamComponent();
        InitHeroListComponent();
        CreateHeroSlotCell();

        _quitButton.buttonText.text = Game.LOC_TEXT("BTN_38");
        _attackButton.buttonText.text = Game.LOC_TEXT("BTN_06");
    }

    private void InitHeroTeamComponent()
    {
        _teamNameText = _heroTeamComponent.texts[0] as UIText;
        _heroSlotLayoutObj = _heroTeamComponent.objs[0];
        _heroHeadSlotObj = _heroTeamComponent.objs[1];
        _headSlotCellContiner = _heroTeamComponent.objs[2];
        _heroInfoComponent = _heroTeamComponent.objs[3].AddComponent<HeroInfoComponent>();
        _heroInfoComponent.Initialize();
    }

    private void InitHeroListComponent()
    {
        _sortButton = _heroListComponent.buttons[0] as UIButton;
        _heroCountText = _heroListComponent.texts[0] as UIText;
        _heroListDescriableText = _heroListComponent.texts[1] as UIText;
        _scrollView = _heroListComponent.scrollRects[0];
        // TableView is added at runtime onto the list's ScrollRect; this view becomes its data
        // source in RefreshHeroList.
        _tableView = _scrollView.gameObject.AddComponent<TableView>();

        // Kept as a template; GetCellForRowInTableView clones it for new rows and reads its
        // reuseIdentifier.
        _heroHeadItemCell = PrefabUtils.Instantial<HeroHeadItemCell>("HeroHeadItemCell");
        _heroHeadItemCell.InitComponent();

        _sortButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_09") + Game.LOC_TEXT(_heroSortType);

    }

    private void CreateHeroSlotCell()
    {
        // The first child of the layout object is the designed slot, and the other three are
        // clones under the same parent. The slots therefore keep their layout order, and each
        // slotSn (1 to 4) equals its list index plus one, which every members lookup relies on.
        _currentSlotCell = _heroSlotLayoutObj.AddComponent<HeadSlotCell>();
        List<HeroHeadSlot> slots = new List<HeroHeadSlot>(_slotCount);

        HeroHeadSlot slot = _currentSlotCell.transform.GetChild(0).gameObject.AddComponent<HeroHeadSlot>();
        slot.Initialize();
        slot.slotSn = 1;
        slots.Add(slot);

        for (int i = 1; i < _slotCount; i++)
        {
            HeroHeadSlot cloneSlot = GameObject.Instantiate(slot, _currentSlotCell.transform, false);
            cloneSlot.Initialize();
            cloneSlot.slotSn = (i + 1);
            slots.Add(cloneSlot);
        }
        _currentSlotCell.slots = slots;

        foreach (HeroHeadSlot sl in _currentSlotCell.slots)
        {
            // All slots share one handler, which reads the HeroHeadSlot from the clicked object.
            UIEventTrigger.Get(sl).onClick = OnClickHeroHeadSlot;
        }
    }
    #endregion

    public override void OnEnter()
    {
        base.OnEnter();
        // With combat data present, the team number, used ids and title come from it, and the team
        // and list are loaded here first.
        if (data != null)
        {
            _chainCombatData = data as ChainChallengeCombatData;
            _usedActorHeroIDs = _chainCombatData.usedActorHeroIDs;
            // Attack increments chainTeamSn, so the next entry edits the following team; for
            // example, chainTeamSn 0 gives team 1, and after one attack it gives team 2.
            _currentTeamSn = _chainCombatData.chainTeamSn + 1;
            _heroListData = _mainHeroviewModel.GetAchievedHeroes();
            RefreshOriginalChainTeam();
            // Filtering needs the loaded team's members, so RefreshOriginalChainTeam must run
            // before it.
            _heroListData = _mainHeroviewModel.FilterChainChallengeHeroData(_heroListData, _usedActorHeroIDs, _currentTeamVO.members);
            RefreshHeroList();
            RefreshTitle();
        }
        // Runs whether or not data was given, repeating the load, filter and list refresh with the
        // fields as they now stand, then shows the first listed hero in the info panel.
        _heroListData = _mainHeroviewModel.GetAchievedHeroes();
        RefreshOriginalChainTeam();
        _heroListData = _mainHeroviewModel.FilterChainChallengeHeroData(_heroListData, _usedActorHeroIDs, _currentTeamVO.members);
        RefreshHeroList();
        // An empty list leaves the info panel unchanged.
        if (_heroListData.Count > 0)
        {
            long chooseHeroId = _heroListData[0].instanceId;
            RefreshHeroInfoPanel(chooseHeroId);
        }
    }
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_quitButton).onClick = OnClickQuitButton;
        UIEventTrigger.Get(_attackButton).onClick = OnClickAttackButton;
        UIEventTrigger.Get(_sortButton).onClick = OnClickSortButton;
        // This += pairs with the -= in RemoveListener; if they run unequally, SortChangeCallBack
        // fires more than once per sort change or after the view has left.
        _mainHeroviewModel.SortHeroChanged += SortChangeCallBack;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_quitButton).onClick = null;
        UIEventTrigger.Get(_attackButton).onClick = null;
        UIEventTrigger.Get(_sortButton).onClick = null;
        _mainHeroviewModel.SortHeroChanged -= SortChangeCallBack;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnClickLeftButton(GameObject go)
    {

    }

    private void OnClickRightButton(GameObject go)
    {

    }

    private void RefreshTitle()
    {
        // Arguments are the team number twice and the chapter's chainLimit; this needs
        // _chainCombatData, so it is only called from OnEnter's data branch.
        _teamNameText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_04", _currentTeamSn, _currentTeamSn, _chainCombatData.chainChapterVO.chainLimit);
    }
    #region HeroHeadSlot事件

    /// <summary> 
    /// 刷新原有的关卡队伍
    /// </summary>
    private void RefreshOriginalChainTeam()
    {
        // Resets every slot to empty and unclicked, then refills the slots from the team saved
        // under _currentTeamSn. A member found in _usedActorHeroIDs is not drawn, and its key is
        // gathered for removal after the loop, because a Dictionary cannot be changed while it is
        // enumerated. A hero id with no ActorHero is logged and not drawn, and a key above the
        // slot count stays in members without being shown.
        ActorHeroTeam actorTeam = LocalChainTeams.GetChainTeamByTeamSn(_currentTeamSn);
        List<HeroHeadSlot> slots = _currentSlotCell.slots;
        foreach (HeroHeadSlot sl in slots)
        {
            sl.isEmpty = true;
            sl.isClick = false;
        }
        _currentTeamVO = HeroTeamVO.TransformActorHeroTeam(actorTeam);
        Log.Debug("chain team sn is : " + _currentTeamVO.teamSn);
        Log.Debug("chain team member is : " + JSON.Encode(_currentTeamVO.members));

        if (actorTeam != null)
        {
            List<int> noUseTeamIndex = new List<int>();

            foreach (KeyValuePair<int, long> kvp in _currentTeamVO.members)
            {
                bool isUsed = false;
                if (!_usedActorHeroIDs.IsEmpty<long>())
                {
                    for (int i = 0; i < _usedActorHeroIDs.Count; i++)
                    {
                        if (_usedActorHeroIDs[i] == kvp.Value)
                        {
                            isUsed = true;
                            break;
                        }
                    }
                }
                if (!isUsed)
                {
                    ActorHero actorHero = GameData.actor.GetActorHero(kvp.Value);

                    HeroHeadVO heroHeadVO;
                    if (actorHero != null)
                    {
                        heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
                        // Keys are 1-based slot numbers; for example, key 3 fills slots[2].
                        if (kvp.Key <= slots.Count)
                        {
                            slots[kvp.Key - 1].RefreshHeroHeadItem(heroHeadVO, 1, 0);
                            slots[kvp.Key - 1].SetHeroHeadItemBySortTypeInSlot(_heroSortType);
                        }
                    }
                    else
                    {
                        Log.Error(string.Format("{0} is not exit", kvp.Value));
                        heroHeadVO = null;
                    }
                }
                else
                {
                    noUseTeamIndex.Add(kvp.Key);
                }

            }

            foreach (int sn in noUseTeamIndex)
            {
                if (_currentTeamVO.members.ContainsKey(sn))
                {
                    _currentTeamVO.members.Remove(sn);
                }
            }
        }
        // If every member was dropped, members is empty and the attack button is darkened.
        RefreshAttackButton();
    }
    #endregion

    #region HeroHeaditemCell事件
    private void RefreshHeroList()
    {
        // Clears every list hero's click flag and the picked hero, so a pick made before a re-sort
        // or re-entry does not carry over.
        for (int i = 0; i < _heroListData.Count; i++)
        {
            _heroListData[i].isClick = false;
        }
        _currentClickHeroHeadItem = null;
        _currentClickHeroHeadVO = null;


        // Hero count is shown against the actor's barrackSize.
        _heroCountText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_08", _heroListData.Count, GameData.actor.barrackSize);
        _mainHeroviewModel.SortHeroList(_heroListData, _heroSortType);
        // Set after sorting so the table reads its rows from the sorted list through the
        // data-source methods below.
        _tableView.dataSource = this;
    }
    #endregion

    #region 排序

    public void RefreshHeroInfoPanel(long actorHeroId)
    {
        // Looks the hero up by instance id and converts it to a FigureVO for the info panel.
        ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);
        FigureVO heroVO = FigureVO.TransformActorHero(actorHero);
        _heroInfoComponent.RefreshHeroInfo(heroVO);
    }

    private void OnClickSortButton(GameObject go)
    {
        // The current sort type is passed in; the chosen order comes back through the view model's
        // SortHeroChanged event to SortChangeCallBack.
        Game.ViewManager.ShowView<HeroChooseSortOrderView>(_heroSortType);
    }

    private void SortChangeCallBack(string sortType)
    {
        // Picking the same order again does nothing; a new order relabels the button, re-sorts and
        // rebuilds the list, and redraws the occupied slots.
        if (_heroSortType != sortType)
        {
            _heroSortType = sortType;
            _sortButton.buttonText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_09") + Game.LOC_TEXT(sortType);
            RefreshHeroList();
            RefreshHeadInSlotBySortType();
        }
    }

    private void RefreshHeadInSlotBySortType()
    {
        foreach (HeroHeadSlot sl in _currentSlotCell.slots)
        {
            if (!sl.isEmpty)
            {
                sl.SetHeroHeadItemBySortTypeInSlot(_heroSortType);
            }
        }
    }
    #endregion

    #region ITableViewDataSource 统一数据源

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Row 1 holds four heroes and later rows five, so one is added before dividing by five.
        // For example, 4 heroes give ceil(5/5)=1 row, 9 give 2 and 10 give 3; an empty list still
        // gives one row.
        _rowCount = (int)Math.Ceiling((double)(_heroListData.Count + 1) / 5);
        return _rowCount;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same fixed height.
        return 200;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a cell when the table offers one, otherwise clones the template under the scroll
        // content. The undo handler is bound only when a cell is created, since a reused cell
        // already has it.
        HeroHeadItemCell cell = tableView.GetReusableCell(_heroHeadItemCell.reuseIdentifier) as HeroHeadItemCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate<HeroHeadItemCell>(_heroHeadItemCell);
            cell.transform.SetParent(_scrollView.content, false);
            cell.transform.localScale = Vector3.one;
            cell.gameObject.SetActive(true);
            UIEventTrigger.Get(cell.undoButton).onClick = OnClickUndoButton;
        }
        cell.name = "heroHeadItemCell" + row;
        // row is 0-based here and 1-based in GetCellDatasByRowNum.
        List<HeroHeadVO> datas = GetCellDatasByRowNum(row + 1);

        cell.UpdateHeroHeadItemCell(datas, row, true);
        foreach (HeroHeadItem hh in cell.cellItems)
        {
            // Item click handlers are bound on every fill, for new and reused cells alike.
            UIEventTriggerInScrollRect.Get(hh).onClick = OnClickHeroHeadItem;
        }
        cell.SetShowTypeBySortType(_heroSortType);
        return cell;
    }

    private List<HeroHeadVO> GetCellDatasByRowNum(int row)
    {
        // Row 1 takes list indexes 0 to 3, and row r above 1 starts at r*5-6 and takes five; for
        // example, row 2 is 4 to 8 and row 3 is 9 to 13. Indexes past the list end are skipped, so
        // the last row may be short.
        List<HeroHeadVO> cellDatas = new List<HeroHeadVO>();

        if (row == 1)
        {
            for (int i = 0; i < 4; i++)
            {
                if (i < _heroListData.Count)
                {
                    cellDatas.Add(_heroListData[i]);
                }
            }
        }
        else
        {
            int startIndex = row * 5 - 5 - 1;
            for (int i = startIndex; i < (startIndex + 5); i++)
            {
                if (i < _heroListData.Count)
                {
                    cellDatas.Add(_heroListData[i]);
                }
            }
        }

        return cellDatas;
    }
    #endregion

    #region 点击事件
    /// <summary> 
    /// 点击左侧头像
    /// </summary>
    private void OnClickHeroHeadItem(GameObject go)
    {
        // The info panel shows the hero unless it is already the picked one, and a crossed item
        // (isCross) stops there with no team change. With a slot picked, the hero goes into it: an
        // empty slot takes a chosen hero by a move and a new hero by an add, an occupied slot goes
        // through ChangeTeamMember, and the slot pick is then cleared. With no slot picked, the
        // click toggles the list highlight, and if the team has room and the hero is not chosen,
        // it is added to the first empty slot and the highlight is dropped again.
        HeroHeadItem heroHeadItem = go.GetComponent<HeroHeadItem>();
        long chooseHeroId = heroHeadItem.heroHeadVO.instanceId;
        if (_currentClickHeroHeadVO != heroHeadItem.heroHeadVO)
        {
            RefreshHeroInfoPanel(chooseHeroId);
        }
        if (heroHeadItem.isCross)
        {
            return;
        }
        if (_currentSlot != null)
        {
            if (_currentSlot.isEmpty)
            {
                if (heroHeadItem.isChoose)
                {
                    ChangeTeamMember(_currentSlot, heroHeadItem.heroHeadVO);
                }
                else
                {
                    AddTeamMember(chooseHeroId, _currentSlot.slotSn);
                }
            }
            else
            {
                ChangeTeamMember(_currentSlot, heroHeadItem.heroHeadVO);
            }
            _currentSlot = null;
        }
        else
        {
            SetClickHeroHeadBG(heroHeadItem);
            if (_currentTeamVO.members.Count < _currentSlotCell.slots.Count && !heroHeadItem.isChoose)
            {
                AddTeamMember(chooseHeroId);
                _currentClickHeroHeadItem.isClick = false;
                _currentClickHeroHeadItem = null;
                _currentClickHeroHeadVO = null;
                RefreshHeroListChooseState(chooseHeroId, true);
            }
        }

    }

    private void RefreshHeroListChooseState(long actorHeroId, bool isChoose)
    {

        // Sets isChoose on the visible item when its row has a cell, otherwise on the VO in
        // _heroListData, so the flag appears when that row is next filled.
        HeroHeadItem heroHeadItem = GetHeroHeadItemByActorHeroId(actorHeroId);
        if (heroHeadItem != null)
        {
            if (heroHeadItem.heroHeadVO.instanceId == actorHeroId)
            {
                heroHeadItem.isChoose = isChoose;
            }
        }
        else
        {
            for (int j = 0; j < _heroListData.Count; j++)
            {
                if (_heroListData[j].instanceId == actorHeroId)
                {
                    _heroListData[j].isChoose = isChoose;
                }
            }
        }
    }

    private HeroHeadItem GetHeroHeadItemByActorHeroId(long actorHeroId)
    {
        HeroHeadItem heroHeadItem = null;
        // searchLocation is the hero's 1-based list position (the last match if repeated), and the
        // row formula mirrors the table layout: index 3 gives position 4 and ceil(5/5)=1, so row
        // 0; index 4 gives 5 and ceil(6/5)=2, so row 1. An id not in the list leaves 0, which maps
        // to row 0 where no item matches. The result is also null when the row yields no
        // HeroHeadItemCell.
        int searchLocation = 0;
        int i;
        for (i = 0; i < _heroListData.Count; i++)
        {
            if (_heroListData[i].instanceId == actorHeroId)
            {
                searchLocation = i + 1;
            }
        }
        int row = (int)Math.Ceiling((double)(searchLocation + 1) / 5);

        HeroHeadItemCell cell = _tableView.GetCellAtRow(row - 1) as HeroHeadItemCell;
        if (cell != null)
        {
            foreach (HeroHeadItem hhi in cell.cellItems)
            {
                if (hhi.heroHeadVO != null && hhi.heroHeadVO.instanceId == actorHeroId)
                {
                    heroHeadItem = hhi;
                }
            }
        }
        return heroHeadItem;
    }

    //控制HeroHeadItem点击的状态，实现选择框效果
    private void SetClickHeroHeadBG(HeroHeadItem heroHeadItem)
    {
        // Handles three cases. With nothing picked, this item is highlighted and remembered. With
        // another hero picked, this item is highlighted and the old one unhighlighted, through its
        // item if that item still shows the old hero, or through the VO if the item now shows
        // another. With the same hero picked again, the highlight and the pick are cleared.
        if (_currentClickHeroHeadVO != null)
        {
            if (_currentClickHeroHeadVO.instanceId != heroHeadItem.heroHeadVO.instanceId)
            {
                heroHeadItem.isClick = true;
                if (_currentClickHeroHeadItem.heroHeadVO.instanceId == _currentClickHeroHeadVO.instanceId)
                {
                    _currentClickHeroHeadItem.isClick = false;
                }
                else
                {
                    _currentClickHeroHeadVO.isClick = false;
                }
                _currentClickHeroHeadItem = heroHeadItem;
                _currentClickHeroHeadVO = heroHeadItem.heroHeadVO;
            }
            else
            {
                _currentClickHeroHeadItem.isClick = false;
                _currentClickHeroHeadVO = null;
                _currentClickHeroHeadItem = null;
            }
        }
        else
        {
            heroHeadItem.isClick = true;
            _currentClickHeroHeadItem = heroHeadItem;
            _currentClickHeroHeadVO = heroHeadItem.heroHeadVO;
        }
    }

    private void OnClickUndoButton(GameObject go)
    {
        // With nothing picked, removes the member in the highest-numbered filled slot, scanning
        // slot numbers 4 down to 1; an empty team does nothing. With only a hero picked, drops the
        // pick, first removing the hero from the team if it is a member. With only a slot picked,
        // removes its occupant if any and drops the slot pick. With both picked, no branch matches
        // and nothing changes.
        if (_currentClickHeroHeadVO == null && _currentSlot == null)
        {
            if (_currentTeamVO.members.Count > 0)
            {
                for (int i = 4; i > 0; i--)
                {
                    if (_currentTeamVO.members.ContainsKey(i))
                    {
                        long actorHeroId = _currentTeamVO.members[i];
                        RemoveTeamMember(actorHeroId);
                        break;
                    }
                }
            }
            else
            {
                return;
            }
        }
        else
        {
            if (_currentClickHeroHeadVO != null && _currentSlot == null)
            {
                if (!_currentClickHeroHeadVO.isChoose)
                {
                    _currentClickHeroHeadVO.isClick = false;
                    RefreshHeroListHeroHeadItem(_currentClickHeroHeadVO);
                    _currentClickHeroHeadVO = null;
                }
                else
                {
                    long actorHeroId = _currentClickHeroHeadVO.instanceId;
                    RemoveTeamMember(actorHeroId);
                    _currentClickHeroHeadVO.isClick = false;
                    RefreshHeroListHeroHeadItem(_currentClickHeroHeadVO);
                    _currentClickHeroHeadVO = null;
                }

            }
            else if (_currentClickHeroHeadVO == null && _currentSlot != null)
            {
                if (!_currentSlot.isEmpty)
                {
                    long actorHeroId = _currentSlot.heroHeadItem.heroHeadVO.instanceId;
                    RemoveTeamMember(actorHeroId);
                    _currentSlot.isClick = false;
                    _currentSlot = null;
                }
                else
                {
                    _currentSlot.isClick = false;
                    _currentSlot = null;
                }
            }
        }
    }

    public void RefreshHeroListHeroHeadItem(HeroHeadVO heroHeadVO)
    {
        // Redraws the hero's visible item, or replaces its entry in _heroListData when the row has
        // no cell. Afterwards, a list pick of this hero is cleared once its VO is no longer
        // clicked.
        long actorHeroId = heroHeadVO.instanceId;
        HeroHeadItem heroHeadItem = GetHeroHeadItemByActorHeroId(actorHeroId);
        if (heroHeadItem != null)
        {
            if (heroHeadItem.heroHeadVO.instanceId == actorHeroId)
            {
                heroHeadItem.UpdateHeroHead(heroHeadVO, 1, 0);
                heroHeadItem.SetShowTypeBySortType(_heroSortType);
            }
        }
        else
        {
            for (int j = 0; j < _heroListData.Count; j++)
            {
                if (_heroListData[j].instanceId == actorHeroId)
                {
                    _heroListData[j] = heroHeadVO;
                }
            }
        }

        if (_currentClickHeroHeadVO != null && _currentClickHeroHeadVO.instanceId == heroHeadVO.instanceId && !heroHeadVO.isClick)
        {
            _currentClickHeroHeadVO = null;
            _currentClickHeroHeadItem = null;
        }
    }


    private void OnClickHeroHeadSlot(GameObject go)
    {
        // With no list hero picked, the click toggles the slot pick: a new slot replaces the old
        // one, the same slot again deselects, and a filled picked slot shows its hero in the info
        // panel. With a hero picked, a chosen hero is moved or swapped into the slot; a new hero
        // is added to an empty slot or replaces the occupant.
        HeroHeadSlot slot = go.GetComponent<HeroHeadSlot>();
        if (_currentClickHeroHeadVO == null)
        {
            if (_currentSlot != null)
            {
                if (_currentSlot != slot)
                {
                    _currentSlot.isClick = false;
                    _currentSlot = slot;
                    slot.isClick = true;
                }
                else
                {
                    _currentSlot.isClick = false;
                    _currentSlot = null;
                }
            }
            else
            {
                _currentSlot = slot;
                _currentSlot.isClick = true;
            }

            if (_currentSlot != null && !_currentSlot.isEmpty)
            {
                RefreshHeroInfoPanel(_currentSlot.heroHeadItem.heroHeadVO.instanceId);
            }
        }
        else
        {
            if (_currentClickHeroHeadVO.isChoose)
            {
                ChangeTeamMember(slot, _currentClickHeroHeadVO);
            }
            else
            {
                if (slot.isEmpty)
                {
                    AddTeamMember(_currentClickHeroHeadVO.instanceId, slot.slotSn);
                }
                else
                {
                    ChangeTeamMember(slot, _currentClickHeroHeadVO);
                }
            }
        }

    }

    private void OnClickQuitButton(GameObject go)
    {
        // Asks for confirmation first; only the blue button gives up the chain, and the HUD stays
        // up until the server answers.
        AlertView view = Game.ViewManager.ShowView<AlertView>();
        view.SetContent(Game.LOC_TEXT("CHAIN_CHALLENGE_08"));
        view.SetBlueLabel(Game.LOC_TEXT("BTN_38")).SetRedLabel(Game.LOC_TEXT("BTN_73")).SetBlueBtnHandler(
            () =>
            {
                HUDView.Show();
                GameService.GiveUpChainBattle(_chainCombatData.chainChapterVO.chapterId, response =>
                {
                    HUDView.Remove();

                    // On success, the returned chapter replaces the actor's chainBattleChapter, a
                    // quit_chain_combat flow event is sent, the stored combat report is cleared
                    // and the chain's chapter view opens. A failed check leaves this view open.
                    if (GameUtil.CheckResponse(response, showErrorMessage: true) && response.ok)
                    {
                        Result<ActorChainBattleChapter> result = response.message as Result<ActorChainBattleChapter>;
                        GameData.actor.chainBattleChapter = result.result;
                        Game.DDNAManager.SendGameFlow("quit_chain_combat", string.Empty, _chainCombatData.chainChapterVO.chapterId.ToString(), string.Empty, string.Empty);
                        CombatManager.GetInstance().CleanCombatReport();
                        Game.ViewManager.OpenChainChallengeChapterView(_chainCombatData.chainChapterVO.chainId);
                    }


                    return;
                }
                );

                return;
            });
    }

    private void OnClickAttackButton(GameObject go)
    {
        if (_chainCombatData != null)
        {
            AlertView alert = Game.ViewManager.ShowView<AlertView>();
            alert.SetTile(Game.LOC_TEXT_N("CHAIN_CHALLENGE_05")).SetBlueLabel(Game.LOC_TEXT_N("BTN_06")).SetRedLabel(Game.LOC_TEXT_N("BTN_04"))
                .SetBlueBtnHandler(() =>
                {
                    // The counter rises before combat starts, so the next time this view opens for
                    // the chain it edits the following team.
                    _chainCombatData.chainTeamSn++;
                    CombatManager.GetInstance().StartLastChainSiteCombat();
                });
        }
    }

    #endregion

    #region 队伍服务器关系
    private void AddTeamMember(long actorHeroId)
    {
        // Fills the first empty slot in slot order, with slot number equal to index plus one. The
        // ContainsValue check keeps a hero from being listed twice, and the team is saved after
        // the add. The caller marks the list item chosen; with no empty slot, only the attack
        // button state is rechecked.
        List<HeroHeadSlot> slots = _currentSlotCell.slots;
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].isEmpty)
            {
                ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);

                HeroHeadVO heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
                slots[i].RefreshHeroHeadItem(heroHeadVO, 1, 0);
                slots[i].SetHeroHeadItemBySortTypeInSlot(_heroSortType);
                slots[i].heroHeadItem.teamIndex = i + 1;
                slots[i].isEmpty = false;
                if (!_currentTeamVO.members.ContainsValue(heroHeadVO.instanceId))
                {
                    _currentTeamVO.members.Add(i + 1, heroHeadVO.instanceId);
                }
                LocalChainTeams.Save(_currentTeamSn, _currentTeamVO);

                break;
            }
        }
        RefreshAttackButton();
    }

    private void AddTeamMember(long actorHeroId, int slotSn)
    {
        // Fills the given slot only if it is empty; slotSn is 1-based, so slot 2 is slots[1].
        // Unlike the overload above, this one clears the slot pick and marks the list item chosen
        // itself.
        List<HeroHeadSlot> slots = _currentSlotCell.slots;
        if (slots[slotSn - 1].isEmpty)
        {
            ActorHero actorHero = GameData.actor.GetActorHero(actorHeroId);

            HeroHeadVO heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
            slots[slotSn - 1].RefreshHeroHeadItem(heroHeadVO, 1, 0);
            slots[slotSn - 1].SetHeroHeadItemBySortTypeInSlot(_heroSortType);
            slots[slotSn - 1].heroHeadItem.teamIndex = slotSn;
            slots[slotSn - 1].isEmpty = false;
            _currentSlot = null;
            if (!_currentTeamVO.members.ContainsValue(heroHeadVO.instanceId))
            {
                _currentTeamVO.members.Add(slotSn, heroHeadVO.instanceId);
            }
            LocalChainTeams.Save(_currentTeamSn, _currentTeamVO);
            RefreshHeroListChooseState(heroHeadVO.instanceId, true);
        }
        RefreshAttackButton();
    }

    private void ChangeTeamMember(HeroHeadSlot slot, HeroHeadVO heroHeadVO)
    {
        // Branches first on whether the slot is occupied, then on whether heroHeadVO is already a
        // member.
        if (!slot.isEmpty)
        {
            if (heroHeadVO.isChoose)
            {
                if (slot.heroHeadItem.heroHeadVO.instanceId != heroHeadVO.instanceId)
                {
                    // Swap: finds the slot number the hero holds now; 0 means none, which skips
                    // the swap. The slot's current hero goes to that slot and the picked hero into
                    // this one, both list items are redrawn as chosen, and members trades the two
                    // ids between the two keys.
                    int slotIndex = 0;

                    foreach (KeyValuePair<int, long> kvp in _currentTeamVO.members)
                    {
                        if (kvp.Value == heroHeadVO.instanceId)
                        {
                            slotIndex = kvp.Key;
                        }
                    }
                    if (slotIndex != 0)
                    {
                        HeroHeadVO temp = slot.heroHeadItem.heroHeadVO;
                        _currentSlotCell.slots[slotIndex - 1].heroHeadItem = slot.heroHeadItem;
                        _currentSlotCell.slots[slotIndex - 1].heroHeadItem.isClick = false;
                        _currentSlotCell.slots[slotIndex - 1].heroHeadItem.isChoose = false;
                        _currentSlotCell.slots[slotIndex - 1].SetHeroHeadItemBySortTypeInSlot(_heroSortType);

                        // Flags are cleared before the hero is drawn into the slot and isChoose is
                        // set back afterwards, so the slot is drawn with both flags off while the
                        // list item is redrawn as chosen.
                        heroHeadVO.isChoose = false;
                        heroHeadVO.isClick = false;
                        slot.RefreshHeroHeadItem(heroHeadVO, 1, 0);
                        heroHeadVO.isChoose = true;
                        RefreshHeroListHeroHeadItem(heroHeadVO);

                        temp.isChoose = true;
                        RefreshHeroListHeroHeadItem(temp);

                        slot.SetHeroHeadItemBySortTypeInSlot(_heroSortType);

                        _currentTeamVO.members[slot.slotSn] = slot.heroHeadItem.heroHeadVO.instanceId;
                        _currentTeamVO.members[slotIndex] = temp.instanceId;
                    }
                }
                else
                {
                    // A hero dropped on its own slot only has its click flags cleared.
                    slot.isClick = false;
                    slot.SetHeroHeadItemBySortTypeInSlot(_heroSortType);
                    heroHeadVO.isClick = false;
                    RefreshHeroListHeroHeadItem(heroHeadVO);
                }
            }
            else
            {
                // Replace: the new hero takes the slot and its members key, and the previous
                // occupant is marked not chosen in the list.
                HeroHeadVO temp = slot.heroHeadItem.heroHeadVO;
                heroHeadVO.isChoose = false;
                heroHeadVO.isClick = false;
                slot.RefreshHeroHeadItem(heroHeadVO, 1, 0);
                slot.SetHeroHeadItemBySortTypeInSlot(_heroSortType);
                RefreshHeroListChooseState(temp.instanceId, false);

                _currentTeamVO.members[slot.slotSn] = slot.heroHeadItem.heroHeadVO.instanceId;
                heroHeadVO.isChoose = true;
                heroHeadVO.isClick = false;
                RefreshHeroListHeroHeadItem(heroHeadVO);
            }
        }
        else
        {
            if (heroHeadVO.isChoose)
            {
                // Empty slot: a hero already in the team is first taken out of its old slot and
                // key, so it moves rather than appearing twice.
                int searchLocation = 0;
                foreach (KeyValuePair<int, long> kvp in _currentTeamVO.members)
                {
                    if (kvp.Value == heroHeadVO.instanceId)
                    {
                        searchLocation = kvp.Key;
                    }
                }
                if (searchLocation != 0)
                {
                    _currentSlotCell.slots[searchLocation - 1].heroHeadItem = null;
                    if (_currentTeamVO.members.ContainsKey(searchLocation))
                    {
                        _currentTeamVO.members.Remove(searchLocation);
                    }
                }
            }
            heroHeadVO.isClick = false;
            heroHeadVO.isChoose = false;
            slot.RefreshHeroHeadItem(heroHeadVO, 1, 0);
            slot.SetHeroHeadItemBySortTypeInSlot(_heroSortType);
            // Dictionary.Add throws if slot.slotSn is already a key, so an empty slot must have no
            // entry in members.
            _currentTeamVO.members.Add(slot.slotSn, heroHeadVO.instanceId);

            heroHeadVO.isClick = false;
            heroHeadVO.isChoose = true;
            RefreshHeroListHeroHeadItem(heroHeadVO);
        }
        LocalChainTeams.Save(_currentTeamSn, _currentTeamVO);
        RefreshAttackButton();
    }

    private void RemoveTeamMember(long actorHeroId)
    {
        // Finds the slot number holding the hero, hides that slot's item, marks the slot empty,
        // drops the key and unmarks the list hero. An id not in the team is logged; either way,
        // the team is saved and the attack button rechecked.
        int searchLocation = 0;
        List<HeroHeadSlot> slots = _currentSlotCell.slots;
        if (_currentTeamVO.members.ContainsValue(actorHeroId))
        {
            foreach (KeyValuePair<int, long> kvp in _currentTeamVO.members)
            {
                if (kvp.Value == actorHeroId)
                {
                    searchLocation = kvp.Key;
                }
            }
            // ContainsValue above means some key matched; this guard keeps a 0 from indexing
            // slots[-1].
            if (searchLocation == 0)
            {
                return;
            }
            slots[searchLocation - 1].heroHeadItem.gameObject.SetActive(false);
            slots[searchLocation - 1].isEmpty = true;
            _currentTeamVO.members.Remove(searchLocation);

            RefreshHeroListChooseState(actorHeroId, false);
        }
        else
        {
            Log.Error(string.Format("There is not {0} heroId", actorHeroId));
        }
        LocalChainTeams.Save(_currentTeamSn, _currentTeamVO);
        RefreshAttackButton();
    }
    #endregion
    #region 根据条件切换是否可点击
    private void RefreshAttackButton()
    {
        // Attack is usable only with at least one member. Then the button's UIEventTrigger is
        // enabled and its graphics, inactive ones included, are un-greyed; with no members, the
        // trigger is disabled and the graphics darkened. A button without a UIEventTrigger only
        // changes its look.
        Dictionary<int, long> members = _currentTeamVO.members;
        if (members.Count > 0)
        {
            if (_attackButton.GetComponent<UIEventTrigger>() != null)
                _attackButton.GetComponent<UIEventTrigger>().enabled = true;

            foreach (MaskableGraphic image in _attackButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(image);
            }
        }
        else
        {
            if (_attackButton.GetComponent<UIEventTrigger>() != null)
                _attackButton.GetComponent<UIEventTrigger>().enabled = false;
            foreach (MaskableGraphic image in _attackButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(image);
            }
        }
    }
    #endregion
}
