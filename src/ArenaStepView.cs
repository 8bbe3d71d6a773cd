/*
 * Shows the arena reward tables as three horizontally swapped pages (attack score, defence score
 * and rank), each a scrolling table of reward tiers, with a row of page dots and a header showing
 * the player's rank and score. OnEnter places the first page on screen, parks the others off to
 * the right, fills the first table at once and the other two after a short delay. The left and
 * right buttons move a shared page index with wrap-around, and MoveAnimation slides the old page
 * out and the new one in. The title also slides, and clicks are ignored until the slide finishes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ArenaStepView : BaseView
{
    public const string UI_RES_NAME = "ArenaStepPanel";
    /// <summary>
    /// Evaluated once when the view object is created, so it uses the screen width at that moment;
    /// pages parked at this x, 350 units past the width, stay fully off screen.
    /// </summary>
    private float moveDistance = Screen.width + 350;  //移动距离，表示不让上下界面有部分显示在上或者下

    //components
    private UIText _scoreText;
    private UIText _scoreCountText;
    private UIText _rankText;
    private UIText _rankNumText;
    private UIText _awardTypeText;
    private UIButton _helpButton;
    private UIButton _leftButton;
    private UIButton _rightButton;
    private Image _scoreImage;
    private GameObject _pointLayout;
    private GameObject _pointObj;
    private GameObject _atkObj;
    private GameObject _defObj;
    private GameObject _rankObj;

    /// <summary>
    /// These keys are compared with each ArenaAwardTypeVO.arenaAwardType to choose the row layout,
    /// and with _viewType to choose the header title and score.
    /// </summary>
    public const string AWARD_TYPE_ATTACK_SCORE = "award_type_attack_score";     //攻击积分,防守积分,排名
    public const string AWARD_TYPE_DEFENCE_SCORE = "award_type_defence_score";
    public const string AWARD_TYPE_RANK = "award_type_rank_score";

    //data
    private ArenaViewModel _viewModel;
    /// <summary>
    /// Key is the page index; key 0 is always the template dot from the prefab, and higher keys are
    /// its clones.
    /// </summary>
    private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();  //进度点
    private List<List<ArenaAwardTypeVO>> _showDatas;                                    //界面各类型的数据
    private List<string> _viewType = new List<string>();                                //按顺序排列的展示类型
    /// <summary>
    /// The same index selects from _allStepList, _viewType and _showDatas, so all three must keep
    /// the attack, defence, rank order.
    /// </summary>
    private int _currentIndex;                                                          //当前类型的index
    private List<ArenaStepList> _allStepList = new List<ArenaStepList>();

    //step ui list
    private ArenaStepList _atkList;
    private ArenaStepList _defList;
    private ArenaStepList _rankList;

    /// <summary>
    /// Outgoing page during a slide; it is set from _currentRect just before the incoming page is
    /// chosen.
    /// </summary>
    private RectTransform _lastRect;
    private RectTransform _currentRect;
    /// <summary>
    /// Stays true from the start of MoveAnimation until the title's return tween completes, so
    /// button presses in that window are dropped.
    /// </summary>
    private bool _isScroll;   //正在滑动

    private long _timeId;

    /// <summary>
    /// InitComponent must run first because it creates the three lists that are then added; the add
    /// order of _allStepList matches the order of _viewType.
    /// </summary>
    public override void Init()
    {
        base.Init();
        dispose = true;
        _viewModel = Game.ViewModelManager.arenaViewModel;
        InitComponent();
        _allStepList.Add(_atkList);
        _allStepList.Add(_defList);
        _allStepList.Add(_rankList);
        _viewType.Add(AWARD_TYPE_ATTACK_SCORE);
        _viewType.Add(AWARD_TYPE_DEFENCE_SCORE);
        _viewType.Add(AWARD_TYPE_RANK);
    }

    private void InitComponent()
    {
        _helpButton = uiComponents.buttons[0] as UIButton;
        _leftButton = uiComponents.buttons[1] as UIButton;
        _rightButton = uiComponents.buttons[2] as UIButton;

        _rankText = uiComponents.texts[0] as UIText;
        _rankText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_017");
        _rankNumText = uiComponents.texts[1] as UIText;
        _scoreText = uiComponents.texts[2] as UIText;
        _scoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_018");
        _scoreCountText = uiComponents.texts[3] as UIText;
        _awardTypeText = uiComponents.texts[4] as UIText;

        _pointLayout = uiComponents.objs[0];
        _pointObj = uiComponents.objs[1];

        // Each page object gets its list component added at runtime and initialised immediately,
        // before any data is set.
        _atkObj = uiComponents.objs[3];
        _atkList = _atkObj.AddComponent<ArenaStepList>();
        _atkList.Initialize();
        _defObj = uiComponents.objs[4];
        _defList = _defObj.AddComponent<ArenaStepList>();
        _defList.Initialize();
        _rankObj = uiComponents.objs[5];
        _rankList = _rankObj.AddComponent<ArenaStepList>();
        _rankList.Initialize();

        _scoreImage = uiComponents.images[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.ViewManager.ShowView<CombatTeamsView>();
        Game.ViewManager.ShowView<MainButtonView>();
        Game.ViewManager.ShowView<ArenaStepTopView>();

        // Every entry restarts on the attack page: it sits at x = 0, the other two wait at x =
        // moveDistance, and all three share the attack page's y.
        _currentIndex = 0;
        _currentRect = _allStepList[_currentIndex].GetComponent<RectTransform>();
        _atkList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, _currentRect.anchoredPosition.y);
        _defList.GetComponent<RectTransform>().anchoredPosition = new Vector2(moveDistance, _currentRect.anchoredPosition.y);
        _rankList.GetComponent<RectTransform>().anchoredPosition = new Vector2(moveDistance, _currentRect.anchoredPosition.y);

        // Indexes 0, 1 and 2 are read below, so the returned data needs at least three groups; its
        // count also sets how many page dots exist.
        _showDatas = _viewModel.GetShowData();
        CreateTeamPoint(_showDatas.Count);

        // With index 0 and an empty attack list, this already fills the attack table; the call
        // just below fills it again with the same group.
        RefreshCurrentAwardType();
        RefreshSeasonRank();
        RefreshSeasonAtkScore();

        _atkList.RefreshList(_showDatas[0]);
        // Scroll the attack table to its top; in a ScrollRect a vertical normalised position of 1
        // is the top edge.
        _atkList.scrollView.verticalNormalizedPosition = 1;
        // The other two tables are filled 0.2 seconds later, so opening the view only builds the
        // visible table at once.
        _timeId = Utils.SetTimeout(() =>
        {
            _defList.RefreshList(_showDatas[1]);
            _rankList.RefreshList(_showDatas[2]);
        }, 0.2f);
    }

    /// <summary>
    /// Keeps one dot per page, reusing dots made on earlier entries. Example: the first call with
    /// count 3 clones dots 1 and 2; a later call with count 2 clones nothing, hides every dot and
    /// re-shows only 0 and 1.
    /// </summary>
    private void CreateTeamPoint(int count)
    {
        _pointDic[0] = _pointObj;

        // With no pages the template dot is hidden and no clones are made.
        if (count == 0)
        {
            _pointDic[0].gameObject.SetActive(false);
            return;
        }

        // Only indices past the current dictionary size are cloned, so repeated entries never
        // duplicate dots.
        for (int i = 1; i < count; i++)
        {
            if (i >= _pointDic.Count)
            {
                GameObject point = UnityEngine.Object.Instantiate(_pointObj, _pointLayout.transform, false);
                _pointDic.Add(i, point);
            }
        }

        // Dots that have a child are hidden, and that child, the highlight, is switched off; dots
        // without children are left as they were.
        foreach (var pair in _pointDic)
        {
            if (pair.Value.transform.childCount != 0)
            {
                pair.Value.gameObject.SetActive(false);
                pair.Value.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        // Re-show exactly the first count dots; extra dots from an earlier, larger count stay
        // hidden.
        for (int i = 0; i < count; i++)
        {
            GameObject point;
            if (_pointDic.TryGetValue(i, out point))
            {
                point.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns on the first child of the dot whose key equals index and turns it off on every other
    /// dot, so every dot must have at least one child.
    /// </summary>
    private void RefreshCurrenPoint(int index)
    {
        foreach (var pair in _pointDic)
        {
            if (pair.Key == index)
            {
                pair.Value.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                pair.Value.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    private void RefreshTitle()
    {
        // The title is a highlighted common prefix plus a type-specific suffix; the header score
        // and its icon are switched here too, and the rank page keeps the attack score and icon.
        string awardType = _viewType[_currentIndex];
        switch (awardType)
        {
            case AWARD_TYPE_ATTACK_SCORE:
                _awardTypeText.text = string.Format("<color=#FFF4B9FF>{0}</color>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_010"), Game.LOC_TEXT("ARENA_MAIN_VIEW_011"));
                RefreshSeasonAtkScore();
                break;
            case AWARD_TYPE_DEFENCE_SCORE:
                _awardTypeText.text = string.Format("<color=#FFF4B9FF>{0}</color>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_010"), Game.LOC_TEXT("ARENA_MAIN_VIEW_012"));
                RefreshSeasonDefScore();
                break;
            case AWARD_TYPE_RANK:
                _awardTypeText.text = string.Format("<color=#FFF4B9FF>{0}</color>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_010"), Game.LOC_TEXT("ARENA_MAIN_VIEW_013"));
                RefreshSeasonAtkScore();
                break;
        }
    }

    /// <summary>
    /// Runs when a page becomes current, on entry and as the slide callback. It marks the dot,
    /// fills the table only if it has never received data, resets it to the top and updates the
    /// title.
    /// </summary>
    private void RefreshCurrentAwardType()
    {
        RefreshCurrenPoint(_currentIndex);
        if (_allStepList[_currentIndex].listData == null)
        {
            _allStepList[_currentIndex].RefreshList(_showDatas[_currentIndex]);
        }
        _allStepList[_currentIndex].scrollView.verticalNormalizedPosition = 1;
        RefreshTitle();
    }

    private void RefreshSeasonRank()
    {
        var rank = _viewModel.GetCurrentRank();
        // N0 prints the number with group separators and no decimals, e.g. 12345 becomes "12,345"
        // under an English culture.
        _rankNumText.text = rank.ToString("N0");
    }

    private void RefreshSeasonAtkScore()
    {
        UIUtils.SetSprite(_scoreImage, "icon_arena_score");
        var score = _viewModel.GetAttackScore();
        _scoreCountText.text = score.ToString("N0");
    }

    private void RefreshSeasonDefScore()
    {
        UIUtils.SetSprite(_scoreImage, "icon_arena_score_def");
        var score = _viewModel.GetDefenceScore();
        _scoreCountText.text = score.ToString("N0");
    }

    public override void AddListener()
    {
        base.AddListener();
        // onClick is assigned rather than added to, so calling AddListener again replaces the
        // handler instead of stacking it.
        UIEventTrigger.Get(_leftButton).onClick = OnClickLeftBtn;
        UIEventTrigger.Get(_rightButton).onClick = OnClickRightBtn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_leftButton).onClick = null;
        UIEventTrigger.Get(_rightButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    /// <summary>
    /// direction is 1 for the left button and -1 for the right. Timeline: 0 to 0.2 s the old page
    /// slides to direction × moveDistance; then the callback runs and the new page is placed at the
    /// opposite side; 0.2 to 0.4 s it slides to x = 0. The title follows 0.04 s behind and clears
    /// _isScroll when it lands at 0.44 s.
    /// </summary>
    private void MoveAnimation(int direction, Action callBack)
    {
        RectTransform titleRect = _awardTypeText.GetComponent<RectTransform>();
        Sequence seq = DOTween.Sequence();
        const float duration = 0.2f;
        _isScroll = true;
        // The callback runs first so the new page's data, title and dot update while it is still
        // off screen.
        seq.Insert(0, _lastRect.DOAnchorPosX(direction * moveDistance, duration).OnComplete(() =>
        {
            callBack();
            _currentRect.anchoredPosition = new Vector2(-direction * moveDistance, _lastRect.anchoredPosition.y);
        })).Insert(duration, _currentRect.DOAnchorPosX(0, duration));

        // The title is hidden while it jumps to the opposite side, so it is never seen crossing
        // the screen.
        seq.Insert(0.04f, titleRect.DOAnchorPosX(direction * moveDistance, duration).OnComplete(() =>
        {
            titleRect.gameObject.SetActive(false);
            titleRect.anchoredPosition = new Vector2(-direction * moveDistance, titleRect.anchoredPosition.y);
            titleRect.gameObject.SetActive(true);
        })).Insert(duration + 0.04f, titleRect.DOAnchorPosX(0, 0.2f).OnComplete(() => { _isScroll = false; }));

    }

    /// <summary>
    /// Moving left from the first page wraps to the last: with three groups, index 0 becomes 2.
    /// </summary>
    private void OnClickLeftBtn(GameObject go)
    {
        if (_isScroll) { return; }
        if (_currentIndex == 0)
        {
            _currentIndex = _showDatas.Count - 1;
        }
        else
        {
            _currentIndex--;
        }
        // Both rects must be set before MoveAnimation, which tweens them.
        _lastRect = _currentRect;
        _currentRect = _allStepList[_currentIndex].GetComponent<RectTransform>();
        MoveAnimation(1, () => RefreshCurrentAwardType());
    }

    private void OnClickRightBtn(GameObject go)
    {
        if (_isScroll) { return; }
        // Moving right from the last page wraps to index 0.
        if (_currentIndex == _showDatas.Count - 1)
        {
            _currentIndex = 0;
        }
        else
        {
            _currentIndex++;
        }
        _lastRect = _currentRect;
        // The right button resets the incoming table to its top before the slide, so it already
        // shows its first rows while moving in; the left button leaves this to the callback.
        _allStepList[_currentIndex].scrollView.verticalNormalizedPosition = 1;
        _currentRect = _allStepList[_currentIndex].GetComponent<RectTransform>();
        MoveAnimation(-1, () => RefreshCurrentAwardType());
    }

    //this class init step tableView
    private class ArenaStepList : CustomComponent, ITableViewDataSource
    {
        public ScrollRect scrollView;
        private TableView _tableView;
        private ArenaStepItem _arenaStepItem;
        public List<ArenaAwardTypeVO> listData;

        protected override void InitComponent()
        {
            base.InitComponent();
            // The first ScrollRect and the first object come from the page's own UIComponents; the
            // object becomes the cell template and is hidden, so only its clones appear.
            scrollView = uiComponents.scrollRects[0];
            _tableView = scrollView.gameObject.AddComponent<TableView>();
            _arenaStepItem = uiComponents.objs[0].AddComponent<ArenaStepItem>();
            _arenaStepItem.InitComponent();
            _arenaStepItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// listData is stored before the data source is assigned, because the row count and the
        /// cells are read from it.
        /// </summary>
        public void RefreshList(List<ArenaAwardTypeVO> listData)
        {
            this.listData = listData;
            _tableView.dataSource = this;
        }

        public int GetNumberOfRowsForTableView(TableView tableView)
        {
            return listData.Count;
        }

        public float GetHeightForRowInTableView(TableView tableView, int row)
        {
            // Every row has a fixed height of 292 units, whatever its award type.
            return 292f;
        }

        public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
        {
            // A cell is reused when the table has one for this identifier; otherwise the template
            // is cloned, parented to the scroll content without keeping world position, shown and
            // initialised.
            var cell = tableView.GetReusableCell(_arenaStepItem.reuseIdentifier) as ArenaStepItem;
            if (cell == null)
            {
                cell = Instantiate(_arenaStepItem);
                cell.transform.SetParent(scrollView.content, false);
                cell.transform.localScale = Vector3.one;
                cell.gameObject.SetActive(true);
                cell.InitComponent();
            }
            // Rename on every use, so a reused cell carries its current row number.
            cell.name = "arenaStepItem" + row;
            cell.UpdateArenaStepItem(listData[row]);

            return cell;
        }
    }

    //class stepList item
    private class ArenaStepItem : TableViewCell
    {
        public ArenaAwardTypeVO arenaAwardTypeVO;

        private UIComponents uiComponents;
        private UIText _rankNumText;
        private UIText _stepText;
        private UIText _scoreNumText;
        private IconText _rankAwardText;
        private IconText _scoreAwardText;
        private Image _scoreIcon;
        private Image _bg;
        private Image _bg2;
        private Image _defScoreIcon;
        private GameObject _rankObj;
        private GameObject _scoreObj;

        public string awardType = string.Empty;

        public void InitComponent()
        {
            uiComponents = GetComponent<UIComponents>();
            _rankNumText = uiComponents.texts[0] as UIText;
            _stepText = uiComponents.texts[1] as UIText;
            _rankAwardText = uiComponents.texts[2] as IconText;
            _scoreNumText = uiComponents.texts[3] as UIText;
            _scoreAwardText = uiComponents.texts[4] as IconText;
            _scoreIcon = uiComponents.images[0];
            _bg = uiComponents.images[1];
            _bg2 = uiComponents.images[2];
            _defScoreIcon = uiComponents.images[3];
            _rankObj = uiComponents.objs[0];
            _scoreObj = uiComponents.objs[1];
        }

        public void UpdateArenaStepItem(ArenaAwardTypeVO arenaAwardTypeVO)
        {
            this.arenaAwardTypeVO = arenaAwardTypeVO;
            awardType = arenaAwardTypeVO.arenaAwardType;
            // Both sections are hidden first, so a reused cell shows nothing from its last row,
            // and an award type matching no case leaves the row empty.
            _rankObj.gameObject.SetActive(false);
            _scoreObj.gameObject.SetActive(false);

            switch (awardType)
            {
                case AWARD_TYPE_ATTACK_SCORE:
                    UpdateAttackScore();
                    break;
                case AWARD_TYPE_DEFENCE_SCORE:
                    UpdateDefenceScore();
                    break;
                case AWARD_TYPE_RANK:
                    UpdateRank();
                    break;
            }
        }

        private void UpdateAttackScore()
        {
            // The score range follows a highlighted label; the header-style label is shared with
            // the defence layout.
            _scoreNumText.text = string.Format("<size=32><color=#FFF4B9FF>{0}</color></size>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_07"), arenaAwardTypeVO.scoreRange);
            _scoreAwardText.StyleName = "1_60_C001_4_C002";
            var str = string.Empty;
            var awards = arenaAwardTypeVO.awards;
            // One icon-and-amount fragment per award, with a coloured plus sign between fragments
            // and none after the last; an empty award list gives empty text.
            for (int i = 0; i < awards.Count; i++)
            {
                str += StringUtils.fmt("<img src=$<1> scale=0.5 />$<2>", awards[i].icon, awards[i].amount);
                if (i != awards.Count - 1)
                {
                    str += " <color=#1F2648FF>+</color>";
                }
            }

            // The tier the player is currently in swaps to the second background; every other tier
            // uses the normal one.
            if (arenaAwardTypeVO.isCurrent)
            {
                _bg.enabled = false;
                _bg2.gameObject.SetActive(true);
            }
            else
            {
                _bg.enabled = true;
                _bg2.gameObject.SetActive(false);
            }
            // Attack rows show the attack score icon and hide the defence icon; UpdateDefenceScore
            // does the reverse.
            _defScoreIcon.gameObject.SetActive(false);
            _scoreIcon.gameObject.SetActive(true);
            _scoreAwardText.text = str;
            _scoreObj.SetActive(true);
        }

        private void UpdateDefenceScore()
        {
            _scoreNumText.text = string.Format("<size=32><color=#FFF4B9FF>{0}</color></size>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_07"), arenaAwardTypeVO.scoreRange);
            _scoreAwardText.StyleName = "1_60_C001_4_C002";
            var str = string.Empty;
            var awards = arenaAwardTypeVO.awards;
            for (int i = 0; i < awards.Count; i++)
            {
                str += StringUtils.fmt("<img src=$<1> scale=0.5 />$<2>", awards[i].icon, awards[i].amount);
                if (i != awards.Count - 1)
                {
                    str += " <color=#1F2648FF>+</color>";
                }
            }

            if (arenaAwardTypeVO.isCurrent)
            {
                _bg.enabled = false;
                _bg2.gameObject.SetActive(true);
            }
            else
            {
                _bg.enabled = true;
                _bg2.gameObject.SetActive(false);
            }

            _defScoreIcon.gameObject.SetActive(true);
            _scoreIcon.gameObject.SetActive(false);
            _scoreAwardText.text = str;
            _scoreObj.SetActive(true);
        }

        private void UpdateRank()
        {
            // Rank range and percentage are joined, e.g. rankRange "1-10" and percentRange "5%"
            // give "1-10 (5%)".
            var rankRange = string.Format("{0} ({1})", arenaAwardTypeVO.rankRange, arenaAwardTypeVO.percentRange);
            _rankNumText.text = string.Format("<size=32><color=#FFF4B9FF>{0}</color></size>{1}", Game.LOC_TEXT("ARENA_MAIN_VIEW_08"), rankRange);
            _rankAwardText.StyleName = "1_60_C001_4_C002";
            // The tier value is appended directly after the localised label, with no separator
            // added here.
            _stepText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_09") + arenaAwardTypeVO.tier;
            var str = string.Empty;
            var awards = arenaAwardTypeVO.awards;
            for (int i = 0; i < awards.Count; i++)
            {
                str += StringUtils.fmt("<img src=$<1> scale=0.5 />$<2>", awards[i].icon, awards[i].amount);
                if (i != awards.Count - 1)
                {
                    str += " <color=#1F2648FF>+</color>";
                }
            }

            if (arenaAwardTypeVO.isCurrent)
            {
                _bg.enabled = false;
                _bg2.gameObject.SetActive(true);
            }
            else
            {
                _bg.enabled = true;
                _bg2.gameObject.SetActive(false);
            }
            _rankAwardText.text = str;
            _rankObj.SetActive(true);
        }
    }
}
