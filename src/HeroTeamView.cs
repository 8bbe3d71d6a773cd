/*
 * Runs a team formation panel with five teams of four hero slots, showing one team at a time. The
 * constructor builds every slot cell and team marker once. Show reloads the saved teams from
 * LocalTeams, fills the slots and shows only the current team's cell. The arrow buttons slide
 * cells sideways and change _currentTeamNum. Slot clicks combine with the hero picked in
 * heroView's list to add, replace, move or swap members, and each edit updates both the slot
 * widgets and the matching HeroTeamVO before saving through _localTeams, which Show must have
 * loaded first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroTeamView : HeroBaseView
{
    /// <summary>
    /// Direction of a team switch: right slides the incoming cell in from +850 on x, left from
    /// -850.
    /// </summary>
    public enum SlotMoveDirction
    {
        left,
        right
    }

    private UIComponents _uiComponents;

    private UIText _teamNameText;   //队伍名称
    private UIButton _leftButton;  //左
    private UIButton _rightButton; //右
    private UIButton _editorButton;     //编辑
    private UIButton _defTeamButton;

    private GameObject _heroSlotLayoutObj;
    private GameObject _heroHeadSlotObj;    //英雄槽位
    private GameObject _headSlotCellContiner;
    private GameObject _teamPointObj;      //队伍标记物
    private GameObject _teamPointLayout;
    
    public HeroHeadSlot currentSlot;
    public HeadSlotCell currentSlotCell;
    public HeroTeamVO currentTeamVO;

    private LocalTeams _localTeams;

    private HeroHeadVO _heroListClickVO;

    /// <summary>
    /// Set by an arrow click and cleared 0.4 seconds later, which is longer than the 0.3 second
    /// slide, so clicks during a slide are ignored.
    /// </summary>
    private bool _isScrolling;//是否正在滑动

    /// <summary>
    /// Team number (1 to _teamAmount) to marker object; each marker's first child is the highlight
    /// that RefreshTeamPoint turns on for the current team.
    /// </summary>
    private Dictionary<int, GameObject> _teamPointDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Team number to slot cell; each cell's slots list is in slotSn order, so slotSn n sits at
    /// index n-1.
    /// </summary>
    private Dictionary<int, HeadSlotCell> _allCellsDic = new Dictionary<int, HeadSlotCell>();//储存5个队伍所有英雄槽位的数据
    /// <summary>
    /// Team number to team data, rebuilt from LocalTeams on every load; each members dictionary
    /// maps a 1-based slot number to a hero instance id.
    /// </summary>
    public Dictionary<int, HeroTeamVO> allTeamsDataDic = new Dictionary<int, HeroTeamVO>();

    private int _teamAmount = 5; //队伍数量
    private int _slotAmount = 4; //英雄数量
    /// <summary>
    /// 1-based team number; CreateSelectHeroHeadByLocalTeam overwrites it with the saved
    /// defaultIndex.
    /// </summary>
    private int _currentTeamNum = 1; //当前队伍数
    
    private Animator _arrowAnimator;


    public HeroTeamView(UIComponents uiComponents) : base(uiComponents)
    {
        _uiComponents = uiComponents;
        heroViewType = HeroViewType.formation;
        InitComponent();
    }

    /// <summary>
    /// The fixed indices into uiComponents' texts, buttons and objs arrays must match the order in
    /// which the prefab lists its parts.
    /// </summary>
    private void InitComponent()
    {
        _teamNameText = uiComponents.texts[0] as UIText;
        _editorButton = uiComponents.buttons[0] as UIButton;
        _leftButton = uiComponents.buttons[1] as UIButton;
        _rightButton = uiComponents.buttons[2] as UIButton;
        _defTeamButton = uiComponents.buttons[3] as UIButton;

        _heroSlotLayoutObj = uiComponents.objs[0];
        _heroHeadSlotObj = uiComponents.objs[1];
        _headSlotCellContiner = uiComponents.objs[2];
        _teamPointObj = uiComponents.objs[3];
        _teamPointLayout = uiComponents.objs[4];
        
        
        // Slots are created before the markers and the button handlers, and every slot gets its
        // click handlers inside CreateHeroHeadSlot.
        CreateHeroHeadSlot(_slotAmount);
        CreateTeamPoint(_teamAmount);

        UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
        UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
        UIEventTrigger.Get(_editorButton).onClick = OnClickEditorNameButton;
        
        // objs[5] is only read here, for the Animator that PlayArrowAnimation toggles.
        _arrowAnimator = uiComponents.objs[5].GetComponent<Animator>();
    }

    public override void Show()
    {
        // Any slot selected from an earlier visit is released, and the bound button's text style
        // is reset, before the data is reloaded.
        base.Show();

        if (currentSlot != null)
        {
            currentSlot.isClick = false;
            (bindButton.buttonText as UIText).StyleName = "1_32_C001_4_C007";
            currentSlot = null;
        }

        
        // The saved teams are reread on each Show, so edits made elsewhere appear; this call also
        // resets _currentTeamNum to the saved default team.
        _localTeams = LocalTeams.GetLocalTeams();
        CreateSelectHeroHeadByLocalTeam(_localTeams);
        // Only the current team's cell stays active. It is moved back to x = 0 because an earlier
        // slide may have left it at -850 or +850.
        foreach (var team in _allCellsDic)
        {
            if (team.Key == _currentTeamNum)
            {
                currentSlotCell = team.Value;
                currentSlotCell.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                currentSlotCell.gameObject.SetActive(true);
            }
            else
            {
                team.Value.gameObject.SetActive(false);
            }
        }

        // This is the default label; RefreshCurrentTeamData below replaces it with the saved team
        // name when one exists.
        _teamNameText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_06") + _currentTeamNum;
        
        RefreshTeamPoint(_currentTeamNum);
        // RefreshCurrentTeamData also writes the current team back as defaultIndex and saves it.
        RefreshCurrentTeamData(_currentTeamNum);
        
        // Resets the panel's own horizontal offset and keeps its vertical position.
        var rect = uiComponents.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0,rect.anchoredPosition.y);
    }

    /// <summary>
    /// Turns _heroSlotLayoutObj into team 1's cell and clones it into _headSlotCellContiner for
    /// teams 2 to _teamAmount. Each cloned cell makes its first child a HeroHeadSlot and copies it
    /// until the cell holds slotCount slots numbered 1 to slotCount. With 5 teams and 4 slots, this
    /// builds 20 slots.
    /// </summary>
    private void CreateHeroHeadSlot(int slotCount)  //生成槽位
    {
        var heroHeadSlotCell = _heroSlotLayoutObj.AddComponent<HeadSlotCell>();
        // Cloning happens before team 1's extra slots are instantiated under _heroSlotLayoutObj,
        // so each clone copies the layout without them.
        for (int i = 1; i < _teamAmount; i++)
        {
            var dupHeroHeadSlotCell = UnityEngine.Object.Instantiate(heroHeadSlotCell, _headSlotCellContiner.transform, false);
            dupHeroHeadSlotCell.teamNum = i + 1;
            dupHeroHeadSlotCell.name = "team" + dupHeroHeadSlotCell.teamNum;
            _allCellsDic.Add(dupHeroHeadSlotCell.teamNum, dupHeroHeadSlotCell);
            var list = new List<HeroHeadSlot>(slotCount);
            var headSlot = dupHeroHeadSlotCell.transform.GetChild(0).gameObject.AddComponent<HeroHeadSlot>();
            headSlot.Initialize();
            headSlot.slotSn = 1;
            list.Add(headSlot);
            for (var j = 1; j < slotCount; j++)
            {
                // Copies are created after headSlot is set up and are then initialised and
                // numbered again, so each copy gets its own slotSn.
                var headSlotNext = UnityEngine.Object.Instantiate(headSlot, dupHeroHeadSlotCell.transform, false);
                headSlotNext.Initialize();
                headSlotNext.slotSn = j + 1;
                list.Add(headSlotNext);
            }
            dupHeroHeadSlotCell.slots = list;
            // Cloned teams start hidden; Show and the slide animation decide which cell is
            // visible.
            dupHeroHeadSlotCell.gameObject.SetActive(false);
        }

        // Team 1's slots come from _heroHeadSlotObj, and the copies are placed under
        // _heroSlotLayoutObj, the same object that holds team 1's HeadSlotCell.
        var reallyTeam1 = _heroHeadSlotObj.AddComponent<HeroHeadSlot>();
        reallyTeam1.Initialize();
        var slotlist = new List<HeroHeadSlot>(slotCount);
        reallyTeam1.slotSn = 1;
        slotlist.Add(reallyTeam1);
        for (var k = 1; k < slotCount; k++)
        {
            var dupHeadSlotNext = UnityEngine.Object.Instantiate(reallyTeam1, _heroSlotLayoutObj.transform, false);
            dupHeadSlotNext.Initialize();
            dupHeadSlotNext.slotSn = k + 1;
            slotlist.Add(dupHeadSlotNext);
        }
        heroHeadSlotCell.name = "team" + 1;
        heroHeadSlotCell.slots = slotlist;
        heroHeadSlotCell.teamNum = 1;
        // Team 1 is added to the dictionary last, after teams 2 to 5.
        _allCellsDic.Add(heroHeadSlotCell.teamNum, heroHeadSlotCell);
        
        // Every slot of every team gets the same click and long click handlers, and each handler
        // finds its slot again from the clicked GameObject.
        foreach (var list in _allCellsDic)
        {
            foreach (var headSlot in list.Value.slots)
            {
                UIEventTrigger.Get(headSlot).onClick = OnClickHeroHeadSlot;
                UIEventTrigger.Get(headSlot).onLongClick = OnLongClickHeroHeadSlot;

            }
        }
    }

    /// <summary>
    /// The marker from the prefab becomes team 1's marker, and copies are added under
    /// _teamPointLayout for teams 2 to teamCount. All highlights start off, and markers with no
    /// children are skipped.
    /// </summary>
    private void CreateTeamPoint(int teamCount)   //生成队伍标记物
    {
        _teamPointDic.Add(1, _teamPointObj);
        for (var i = 1; i < teamCount; i++)
        {
            var dupTeamPointObj = UnityEngine.Object.Instantiate(_teamPointObj, _teamPointLayout.transform, false);
            _teamPointDic.Add(i+1, dupTeamPointObj);
        }
        foreach (var pointGo in _teamPointDic)
        {
            if (pointGo.Value.transform.childCount != 0)
            {
                pointGo.Value.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For each saved team, all slots are cleared and then each member is placed at index key-1.
    /// For example, members {1: A, 3: B} fill slots 1 and 3 and leave 2 and 4 empty. Team keys must
    /// be among the cells built in CreateHeroHeadSlot, or the dictionary lookup throws.
    /// </summary>
    private void CreateSelectHeroHeadByLocalTeam(LocalTeams localTeams)
    {
        _currentTeamNum = localTeams.defaultIndex;
        foreach (var team in localTeams.teams)
        {
            var slotList = _allCellsDic[team.Key].slots;
            for (int i = 0; i < slotList.Count; i++)
            {
                slotList[i].RefreshHeroHeadItem(null, 1, 0);
            }

            // A new HeroTeamVO replaces any earlier entry, so references to the old object, such
            // as currentTeamVO, must be reassigned after a reload.
            var teamVO = new HeroTeamVO(team.Key, team.Value.members,team.Value.isDefensive,team.Value.teamName);
            allTeamsDataDic[team.Key] = teamVO;
            foreach (var member in teamVO.members)
            {
                var actorHero = GameData.actor.GetActorHero(member.Value);
                if (actorHero != null)
                {
                    var headVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
                    slotList[member.Key-1].RefreshHeroHeadItem(headVO, 1, 0);
                    slotList[member.Key-1].SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                }
                else
                {
                    // A member whose hero is no longer owned is only logged, and its slot stays
                    // empty.
                    Log.Error($"{member.Value} is not exit");
                }
            }
        }
    }

    /// <summary>
    /// Drops the slot selection, switches currentSlotCell when the team exists, then refreshes the
    /// team data and the markers for teamNum.
    /// </summary>
    private void RefreshCurrentHeroHeadSlotCell(int teamNum)
    {
        if (currentSlot != null)
        {
            currentSlot.isClick = false;
            currentSlot = null;
        }
        if (_allCellsDic.ContainsKey(teamNum))
        {
            _currentTeamNum = teamNum;
            currentSlotCell = _allCellsDic[_currentTeamNum];
        }
        RefreshCurrentTeamData(teamNum);
        RefreshTeamPoint(teamNum);
    }
    
    private void RefreshCurrentTeamData(int teamNum)
    {
        // Throws when teamNum was not loaded from LocalTeams. The hero list is then told the
        // team's members and its own click selection is cleared.
        currentTeamVO = allTeamsDataDic[teamNum];
        heroView.RefreshHeroListByCurrentTeam(currentTeamVO.members);
        if (heroView.currentClickHeroHeadVO != null)
        {
            heroView.currentClickHeroHeadVO.isClick = false;
            heroView.currentClickHeroHeadVO = null;
        }

        // An empty or missing saved name falls back to the localised default label followed by the
        // team number.
        if (string.IsNullOrEmpty(currentTeamVO.teamName))
        {
            _teamNameText.text =  Game.LOC_TEXT("MAIN_HERO_VIEW_06") + teamNum;

        }
        else
        {
            _teamNameText.text = currentTeamVO.teamName;
        }

        RefreshDefenceButton(currentTeamVO);
        
        // Saving the current team as default means the next Show opens on the team shown now.
        _localTeams.defaultIndex = _currentTeamNum;
        LocalTeams.Save(_localTeams);
    }

    /// <summary>
    /// A defensive team shows the icon child, hides the frame and gets no click handler. Any other
    /// team shows the frame and can be made defensive by clicking.
    /// </summary>
    private void RefreshDefenceButton(HeroTeamVO heroTeamVO)
    {
        var img = _defTeamButton.transform.GetChild(0).gameObject;
        var frame = _defTeamButton.GetComponent<Image>();
        img.gameObject.SetActive(heroTeamVO.isDefensive);
        frame.enabled = !heroTeamVO.isDefensive;
        if (heroTeamVO.isDefensive)
        {
            UIEventTrigger.Get(_defTeamButton).onClick = null;
        }
        else
        {
            UIEventTrigger.Get(_defTeamButton).onClick = OnClickDefenceButton;
        }
    }

    /// <summary>
    /// Sets isDefensive on the loaded team whose teamSn equals the current one and clears it on
    /// every other loaded team, so at most that team is flagged. The change is then saved.
    /// </summary>
    private void OnClickDefenceButton(GameObject go)
    {
        foreach (var team in allTeamsDataDic)
        {
            if (team.Value.teamSn == currentTeamVO.teamSn)
            {
                team.Value.isDefensive = true;
            }
            else
            {
                team.Value.isDefensive = false;
            }
        }
        RefreshDefenceButton(currentTeamVO);
        _localTeams.Save(_currentTeamNum, allTeamsDataDic);
    }

    private void RefreshTeamPoint(int teamNum)  //刷新队伍标记物
    {
        // An unknown team number leaves all markers as they are. Otherwise only the matching
        // marker's highlight is turned on, and the activeSelf checks avoid setting a state that is
        // already in place.
        if (_teamPointDic.ContainsKey(teamNum))
        {
            foreach (var go in _teamPointDic)
            {
                if (go.Key == teamNum)
                {
                    if (!go.Value.transform.GetChild(0).gameObject.activeSelf)
                    {
                        go.Value.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (go.Value.transform.GetChild(0).gameObject.activeSelf)
                    {
                        go.Value.transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// With no hero picked in the list, a click toggles slot selection: the same slot deselects and
    /// another slot takes over. With a hero picked, a hero already chosen goes to ChangeTeamMember,
    /// and an unchosen hero is added to an empty slot or replaces the occupant.
    /// </summary>
    private void OnClickHeroHeadSlot(GameObject go)
    {
        var slot = go.GetComponent<HeroHeadSlot>();
        _heroListClickVO = heroView.currentClickHeroHeadVO; 
        if (_heroListClickVO == null)
        {
            if (currentSlot != null)
            {
                if (currentSlot != slot)
                {
                    currentSlot.isClick = false;
                    currentSlot = slot;
                    slot.isClick = true;
                }
                else
                {
                    currentSlot.isClick = false;
                    currentSlot = null;
                }
            }
            else
            {
                currentSlot = slot;
                currentSlot.isClick = true;
            }

            // The info panel follows the selected slot only when it holds a hero.
            if (currentSlot != null && !currentSlot.isEmpty)
            {
                heroView.RefreshHeroInfoPanel(currentSlot.heroHeadItem.heroHeadVO.instanceId);
            }
        }
        else 
        {
            if (_heroListClickVO.isChoose)
            {
                ChangeTeamMember(slot, _heroListClickVO);
            }
            else
            {
                if (slot.isEmpty)
                {
                    // For example, an unchosen list hero clicked onto empty slot 3 becomes
                    // members[3].
                    AddTeamMember(_heroListClickVO.instanceId, slot.slotSn);
                }
                else
                {
                    ChangeTeamMember(slot, _heroListClickVO);
                }
            }
        }
    }

    /// <summary>
    /// A long press on an occupied slot opens that hero's detail view; empty slots ignore it.
    /// </summary>
    private void OnLongClickHeroHeadSlot(GameObject go)
    {
        var slot = go.GetComponent<HeroHeadSlot>();
        if (slot.isEmpty)
        {
            return;
        }
        var actorhero = GameData.actor.GetActorHero(slot.heroHeadItem.heroHeadVO.instanceId);
        var figVO = FigureVO.TransformActorHero(actorhero);
        var tuple = new Tuple<FigureVO, int>(figVO, 2);
        Game.ViewManager.OpenHeroDetailView(tuple);
    }

    private void OnClickLeftButton(GameObject go)
    {
        if (_isScrolling) return;
        _isScrolling = true;
        // The timer clears the flag even if the animation below fails to start.
        Utils.SetTimeout(()=>_isScrolling = false, 0.4f);
        
        // Wraps from team 1 to _teamAmount. The animation is started before _currentTeamNum
        // changes because ChangeTeamNumAnimation reads _currentTeamNum as the outgoing team.
        if (_currentTeamNum > 1)
        {
            ChangeTeamNumAnimation(_currentTeamNum-1, SlotMoveDirction.left);
            _currentTeamNum--;
        }
        else
        {
            ChangeTeamNumAnimation(_teamAmount, SlotMoveDirction.left);
            _currentTeamNum = _teamAmount;
        }

        RefreshCurrentHeroHeadSlotCell(_currentTeamNum);
    }

    private void OnClickRightButton(GameObject go)
    {
        if (_isScrolling) return;
        _isScrolling = true;
        Utils.SetTimeout(()=>_isScrolling = false, 0.4f);
        
        // Wraps from team 5 back to team 1, with the same ordering rule as the left button:
        // animate first, then update _currentTeamNum.
        if (_currentTeamNum < 5)
        { 
            ChangeTeamNumAnimation(_currentTeamNum+1, SlotMoveDirction.right);
            _currentTeamNum++;
        }
        else
        {
            ChangeTeamNumAnimation(1, SlotMoveDirction.right);
            _currentTeamNum = 1;
        }
        RefreshCurrentHeroHeadSlotCell(_currentTeamNum);
    }

    private void OnClickEditorNameButton(GameObject go)
    {
        Game.ViewManager.ShowView<ChangeTeamNameView>(_currentTeamNum, false, true);
    }

    /// <summary>
    /// The incoming cell is placed 850 units off to one side and activated, then both cells slide
    /// for 0.3 s at the same time. The outgoing cell is hidden when the slide ends. Both cells are
    /// looked up by team number, so both numbers must be keys of _allCellsDic.
    /// </summary>
    private void ChangeTeamNumAnimation(int teamNum,SlotMoveDirction dirction)
    {
        var lastCellRect = _allCellsDic[_currentTeamNum].GetComponent<RectTransform>();
        var newCellRect = _allCellsDic[teamNum].GetComponent<RectTransform>();
        var sequence = DOTween.Sequence();
        if (dirction == SlotMoveDirction.right)
        {
            Log.Debug("向右切换");
            newCellRect.anchoredPosition = new Vector3(850, 0, 0);
            newCellRect.gameObject.SetActive(true);
            sequence.Insert(0, newCellRect.DOAnchorPosX(0, 0.3f));
            sequence.Insert(0, lastCellRect.DOAnchorPosX(-850, 0.3f));
            sequence.InsertCallback(0.3f, () =>
            {
                lastCellRect.gameObject.SetActive(false);
            });
        }
        else if (dirction == SlotMoveDirction.left)
        {
            Log.Debug("向左切换");
            newCellRect.anchoredPosition = new Vector3(-850, 0, 0);
            newCellRect.gameObject.SetActive(true);
            sequence.Insert(0, newCellRect.DOAnchorPosX(0, 0.3f));
            sequence.Insert(0, lastCellRect.DOAnchorPosX(850, 0.3f));
            sequence.InsertCallback(0.3f, () =>
            {
                lastCellRect.gameObject.SetActive(false);
            });
        }
        
    }
    
    /// <summary>
    /// 增加队员
    /// </summary>
    /// <param name="actorheroId"></param>
    public void AddTeamMember(long actorheroId)
    {
        var slots = currentSlotCell.slots;
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].isEmpty)
            {
                var actorHero = GameData.actor.GetActorHero(actorheroId);
                var heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
                slots[i].RefreshHeroHeadItem(heroHeadVO, 1, 0);
                slots[i].SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                slots[i].heroHeadItem.teamIndex = i + 1;
                slots[i].isEmpty = false;
                
                if (!currentTeamVO.members.ContainsValue(heroHeadVO.instanceId))
                {
                    currentTeamVO.members.Add(i + 1, heroHeadVO.instanceId);
                }
                _localTeams.Save(_currentTeamNum, allTeamsDataDic);
                break;
            }
        }
    }

    /// <summary>
    /// slotIndex is the 1-based slot number. An occupied slot is left unchanged. On success, the
    /// slot selection is dropped, the current team is saved as default and the hero is marked
    /// chosen in the list.
    /// </summary>
    public void AddTeamMember(long actorheroId, int slotIndex)
    {
        var slots = currentSlotCell.slots;
        if (slots[slotIndex-1].isEmpty)
        {
            var actorHero = GameData.actor.GetActorHero(actorheroId);
            var heroHeadVO = HeroHeadVO.TransformActorHeroToHeroHeadVO(actorHero);
            slots[slotIndex-1].RefreshHeroHeadItem(heroHeadVO, 1, 0);
            slots[slotIndex-1].SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
            slots[slotIndex-1].heroHeadItem.teamIndex = slotIndex ;
            slots[slotIndex-1].isEmpty = false;
            currentSlot = null;
            
            if (!currentTeamVO.members.ContainsValue(heroHeadVO.instanceId))
            {
                currentTeamVO.members.Add(slotIndex, heroHeadVO.instanceId);
            }

            _localTeams.defaultIndex = _currentTeamNum;
            _localTeams.Save(_currentTeamNum, allTeamsDataDic);
            heroView.RefreshHeroListChooseState(heroHeadVO.instanceId, true);
        }
    }
    /// <summary>
    /// 减少队员
    /// </summary>
    /// <param name="actorHeroId"></param>
    public void RemoveTeamMember(long actorHeroId)
    {
        int removeSlotSn = 0;
        var slots = currentSlotCell.slots;
        if (currentTeamVO.members.ContainsValue(actorHeroId))
        {
            foreach (var member in currentTeamVO.members)
            {
                if (member.Value == actorHeroId)
                {
                    removeSlotSn = member.Key;
                }
            }

            if (removeSlotSn == 0)
            {
                return;
            }
            slots[removeSlotSn-1].heroHeadItem.gameObject.SetActive(false);
            slots[removeSlotSn-1].isEmpty = true;
            currentTeamVO.members.Remove(removeSlotSn);
            heroView.RefreshHeroListChooseState(actorHeroId, false);
        }
        else
        {
            Log.Error($"There is not {actorHeroId} heroId");
        }
        _localTeams.Save(_currentTeamNum,allTeamsDataDic);
    }
    /// <summary>
    /// 交换队员
    /// </summary>
    /// <param name="slot">要交换的Slot</param>
    /// <param name="heroHeadVO">要交换的Slot中的HeroHead数据</param>
    public void ChangeTeamMember(HeroHeadSlot slot, HeroHeadVO heroHeadVO)
    {
        if (!slot.isEmpty)
        {
            //如果heroHeadVO是在这只队伍中,并且Slot和heroHeadVO不是同一个HeroVO,则可以交换位置,如果相同则取消点击.
            if (heroHeadVO.isChoose)
            {
                if (slot.heroHeadItem.heroHeadVO.instanceId != heroHeadVO.instanceId)
                {
                    // Example: members {1: A, 3: B}, B picked in the list and slot 1 clicked,
                    // gives inflexSlotSn 3 and leaves members as {1: B, 3: A}.
                    int inflexSlotSn = 0; //被动交换位置的Slot
                    foreach (var member in currentTeamVO.members)
                    {
                        if (member.Value == heroHeadVO.instanceId)
                        {
                            inflexSlotSn = member.Key;
                        }
                    }
                    //交换位置
                    if (inflexSlotSn != 0)
                    {   
                        
                        // The old hero data is kept before the clicked slot is overwritten,
                        // because it is needed for the list refresh and the members entry.
                        var oldHeroVO = slot.heroHeadItem.heroHeadVO;
                        
                        currentSlotCell.slots[inflexSlotSn-1].heroHeadItem = slot.heroHeadItem;
                        currentSlotCell.slots[inflexSlotSn-1].heroHeadItem.isClick = false;
                        currentSlotCell.slots[inflexSlotSn-1].heroHeadItem.isChoose = false;
                        currentSlotCell.slots[inflexSlotSn-1].SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                    
                        // The flags are cleared while the clicked slot is refreshed with the
                        // picked hero, and isChoose is set back before the list entry is redrawn.
                        heroHeadVO.isChoose = false;
                        heroHeadVO.isClick = false;
                        slot.RefreshHeroHeadItem(heroHeadVO, 1,0);
                        heroHeadVO.isChoose = true;
                        heroView.RefreshHeroListHeroHeadItem(heroHeadVO);

                        oldHeroVO.isChoose = true;
                        heroView.RefreshHeroListHeroHeadItem(oldHeroVO);
                        slot.SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                        
                        currentTeamVO.members[slot.slotSn] = slot.heroHeadItem.heroHeadVO.instanceId;
                        currentTeamVO.members[inflexSlotSn] = oldHeroVO.instanceId;
                    }
                }
                else
                {
                    slot.isClick = false;
                    slot.SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                    heroHeadVO.isClick = false;
                    heroView.RefreshHeroListHeroHeadItem(heroHeadVO);
                }
            }
            else
            {
                // Replacing an occupant: the old hero is marked not chosen in the list, and the
                // members entry for this slot is overwritten instead of added.
                var oldHeroVO = slot.heroHeadItem.heroHeadVO;
                heroHeadVO.isChoose = false;
                heroHeadVO.isClick = false;
                slot.RefreshHeroHeadItem(heroHeadVO, 1,0);
                slot.SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                heroView.RefreshHeroListChooseState(oldHeroVO.instanceId, false);
                
                currentTeamVO.members[slot.slotSn] = slot.heroHeadItem.heroHeadVO.instanceId;
                
                heroHeadVO.isChoose = true;
                heroHeadVO.isClick = false;
                heroView.RefreshHeroListHeroHeadItem(heroHeadVO);
            }
        }
        else
        {
            if (heroHeadVO.isChoose)
            {
                // Moving an in-team hero into an empty slot: its old slot loses the item reference
                // and its members entry, then the clicked slot gets the hero. For example, {2: A}
                // becomes {4: A} when A is placed on slot 4.
                int inflexSlotSn = 0; //被动交换位置的Slot
                foreach (var member in currentTeamVO.members)
                {
                    if (member.Value == heroHeadVO.instanceId)
                    {
                        inflexSlotSn = member.Key;
                    }
                }

                if (inflexSlotSn != 0)
                {
                    currentSlotCell.slots[inflexSlotSn-1].heroHeadItem = null;
                    if (currentTeamVO.members.ContainsKey(inflexSlotSn))
                    {
                        currentTeamVO.members.Remove(inflexSlotSn);
                    }
                }

                heroHeadVO.isClick = false;
                heroHeadVO.isChoose = false;
                slot.RefreshHeroHeadItem(heroHeadVO, 1, 0);
                slot.SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                currentTeamVO.members.Add(slot.slotSn, heroHeadVO.instanceId);
                
                heroHeadVO.isClick = false;
                heroHeadVO.isChoose = true;
                heroView.RefreshHeroListHeroHeadItem(heroHeadVO);
            }
        }
        _localTeams.Save(_currentTeamNum, allTeamsDataDic);
    }

    /// <summary>
    /// param[0] must be the team number as an int and param[1] the new name as a string, or the
    /// casts throw. The name is stored on that team's data, shown on the label and saved.
    /// </summary>
    public void ChangeTeamName(object[] param)
    {
        var teamNum = (int)param[0];
        var teamName = (string) param[1];
        allTeamsDataDic[teamNum].teamName = teamName;
        _teamNameText.text = teamName;
        _localTeams.Save(_currentTeamNum,allTeamsDataDic);
    }

    /// <summary>
    /// Reapplies the list's current sort display to every occupied slot of all teams, not only the
    /// visible one.
    /// </summary>
    public void RefreshHeadInSlotBySortType()
    {
        foreach (var teamCell in _allCellsDic)
        {
            foreach (var slot in teamCell.Value.slots)
            {
                if (!slot.isEmpty)
                {
                    slot.SetHeroHeadItemBySortTypeInSlot(heroView.heroSortType);
                }
            }
        }
    }

    /// <summary>
    /// Reloads and refills all teams from storage. That also resets _currentTeamNum to the saved
    /// default, so currentTeamVO is rebound to the newly built entry. The previously selected slot
    /// is marked clicked again.
    /// </summary>
    public void HeroChangeCallback()
    {
        _localTeams = LocalTeams.GetLocalTeams();
        CreateSelectHeroHeadByLocalTeam(_localTeams);
        currentTeamVO = allTeamsDataDic[_currentTeamNum];
        if (currentSlot != null)
        {
            currentSlot.isClick = true;
        }
    }

    public void PlayArrowAnimation(bool isPlay)
    {
        // Turns the arrow Animator on or off.
        _arrowAnimator.enabled = isPlay;
    }

    public void Clean()
    {
        // Asks each team's cell to clean itself.
        foreach (var team in _allCellsDic.Values)
        {
            team.Clean();
        }
    }
}
