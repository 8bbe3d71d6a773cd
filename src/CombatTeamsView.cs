/*
 * Shows saved combat teams one at a time as a carousel with page dots. The optional bool view data
 * decides whether arrows and dots are visible, and UpdateTeamCellContiner fills one container
 * child per team, shows only the default team and lights its dot. It reruns whenever the view
 * model raises CombatTeamChanged. Arrow clicks slide the current cell out and the neighbour in
 * over 0.3 s, wrapping at either end, then save the new default index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CombatTeamsView : BaseView {
    public const string UI_RES_NAME = "CombatTeamsPanel";

    private CombatTeamsViewModel _viewModel;
    private GameObject _teamCellContiner;

    private Button _leftBtn;
    private Button _rightBtn;
    /// <summary>
    /// Zero-based, while LocalTeams.defaultIndex and the index passed to Save are one-based.
    /// </summary>
    private int _index;
    /// <summary>
    /// Set on an arrow click and cleared by a 0.4 s timer, which outlasts the 0.3 s slide, so a
    /// second click cannot start a slide mid-animation.
    /// </summary>
    private bool _isScrolling;
    private LocalTeams _localTeams;
    private GameObject _pointLayout;
    private bool _isChooseTeam = true;

    public CombatTeamsView() {
    }

    public override void Init() {
        base.Init();
        _viewModel = Game.ViewModelManager.combatTeamsViewModel;
        _teamCellContiner = uiComponents.objs[1];
        _pointLayout = uiComponents.objs[2];

        _leftBtn = uiComponents.buttons[0];
        _rightBtn = uiComponents.buttons[1];
    }

    public override void AddListener() {
        base.AddListener();
        UIEventTrigger.Get(_leftBtn).onClick = OnClickLeftButton;
        UIEventTrigger.Get(_rightBtn).onClick = OnClickRightButton;
        _viewModel.CombatTeamChanged += UpdateTeamCellContiner;
    }

    public override void RemoveListener() {
        base.RemoveListener();
        UIEventTrigger.Get(_leftBtn).onClick = null;
        UIEventTrigger.Get(_rightBtn).onClick = null;
        _viewModel.CombatTeamChanged -= UpdateTeamCellContiner;
    }

    public override void OnEnter() {
        base.OnEnter();
        if (data != null) {
            // When present, the data must be a boxed bool; any other type throws on unboxing.
            _isChooseTeam = (bool) data;
        }
        else {
            _isChooseTeam = true;
        }
        UpdateTeamCellContiner();
        _leftBtn.gameObject.SetActive(_isChooseTeam);
        _rightBtn.gameObject.SetActive(_isChooseTeam);
        _pointLayout.gameObject.SetActive(_isChooseTeam);
    }

    private void UpdateTeamCellContiner() {
        _localTeams = _viewModel.GetLocalTeams();
        // Example: defaultIndex 2 gives _index 1, so only the second cell is shown and the second
        // dot lit.
        _index = _localTeams.defaultIndex - 1;
        Log.Debug("_localTeams.defaultIndex ===========>", _localTeams.defaultIndex);
        Log.Debug("_index ===========> ", _index);
        var i = 0;
        // Each team needs a matching child in both the cell and dot containers, since GetChild
        // throws past the child count; extra children are left as they are.
        foreach (var pair in _localTeams.teams) {
            var cell = _teamCellContiner.transform.GetChild(i).gameObject;
            var combatTeamCell = cell.GetComponent<Team>();
            // The Team component is added and initialized on first use and reused on later
            // refreshes.
            if (combatTeamCell == null) {
                combatTeamCell = cell.AddComponent<Team>();
                combatTeamCell.Initialize();
            }

            combatTeamCell.UpdateMembers(pair.Value);
            cell.SetActive(i == _index);
            if (i == _index) {
                // Slides leave hidden cells offset by 850 units, so the shown cell is moved back
                // to the centre.
                cell.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            }

            var point = _pointLayout.transform.GetChild(i).gameObject;
            point.SetActive(true);
            // The first child of each dot is its highlight.
            point.transform.GetChild(0).gameObject.SetActive(_index == i);
            i++;
        }
    }

    private void OnClickLeftButton(GameObject go) {
        if (_isScrolling) {
            return;
        }

        _isScrolling = true;

        Utils.SetTimeout(() => {
            _isScrolling = false;
        }, 0.4f);

        ChangeTeamNumAnimation(-1);
    }

    private void OnClickRightButton(GameObject go) {
        if (_isScrolling) {
            return;
        }

        _isScrolling = true;

        Utils.SetTimeout(() => {
            _isScrolling = false;
        }, .4f);

        ChangeTeamNumAnimation(1);
    }

    private void ChangeTeamNumAnimation(int dirction) {
        // Example with three teams: at _index 2 a right click targets 0, and at _index 0 a left
        // click targets 2.
        RectTransform currentCellRect = _teamCellContiner.transform.GetChild(_index).GetComponent<RectTransform>();
        var currentPoint = _pointLayout.transform.GetChild(_index).gameObject;
        // The wrap bound is the team count, not the container's child count.
        var index = dirction > 0
            ? (_index >= _localTeams.teams.Count - 1 ? 0 : _index + 1)
            : _index = (_index <= 0 ? _localTeams.teams.Count - 1 : _index - 1);

        RectTransform destCellRect = _teamCellContiner.transform.GetChild(index).GetComponent<RectTransform>();
        var destPoint = _pointLayout.transform.GetChild(index).gameObject;
        var targetSeq = DOTween.Sequence().SetAutoKill(true);
        // The incoming cell starts 850 units on the side of the move: a right move (dirction 1)
        // places it at +850 and pushes the current cell to -850.
        destCellRect.anchoredPosition = Vector3.right * 850 * dirction;
        destCellRect.gameObject.SetActive(true);
        targetSeq.Insert(0, currentCellRect.DOAnchorPosX(-dirction * 850, 0.3f));
        targetSeq.Insert(0, destCellRect.DOAnchorPosX(0, 0.3f));
        // After the slide the old cell is hidden and the new one-based default is saved; _index is
        // set at the end of the slide.
        targetSeq.InsertCallback(0.3f, () => {
            currentCellRect.gameObject.SetActive(false);
            
            _localTeams.Save(index + 1, _localTeams.teams);
            _index = index;
        });

        // The dots switch at once, without waiting for the slide.
        currentPoint.transform.GetChild(0).gameObject.SetActive(false);
        destPoint.transform.GetChild(0).gameObject.SetActive(true);
    }

    public override void OnExit() {
        base.OnExit();
        // KillAll stops every running DOTween tween, not only this view's.
        DOTween.KillAll();
        GameUtil.CleanHeroHeadWeaponSprites(_teamCellContiner);
    }
}
