/*
 * Shows tasks grouped by type as pages that the player flips through with left and right buttons.
 * Each group has an indicator point, and a countdown runs for the group on screen. On entering,
 * the view model regroups the actor's tasks into taskVOGroup, and the current group is fed to a
 * TableView through the ITableViewDataSource methods, which reuse TaskItem rows cloned from a
 * hidden template. The same regroup-and-redraw sequence runs when the view model raises
 * RefreshTaskView and when the countdown reaches zero. Row heights measured while cells are built
 * are cached by row index and returned to the table afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TaskView : Dialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "TaskPanel";

    /*UI*/
    private UIButton _leftButton;
    private UIButton _rightButton;
    private UIButton _backButton;
    private UIButton _claimAllButton;
    private UIText _taskTypeText;
    private UIText _taskAmountText;
    private UIText _endTimeText;
    private ScrollRect _scrollView;
    private TableView _tableView;
    private Image _isClickBG;
    private GameObject _pointLayout;
    private GameObject _pointObj;
    private GameObject _bg;
    /// <summary>
    /// Indicator points by group index. Entry 0 is the point object from UIComponents, and later
    /// entries are clones kept across refreshes.
    /// </summary>
    private Dictionary<int, GameObject> _pointDic = new Dictionary<int, GameObject>();

    /*object*/
    private TaskItem _taskItem;

    /*value*/
    private TaskViewModel _viewModel;
    private List<List<TaskVO>> _allTaskDatas;
    private List<TaskVO> _currentTaskTypeDatas;
    /// <summary>
    /// Index of the shown group in _allTaskDatas. It wraps around at both ends and is reset to 0
    /// only when the countdown expires.
    /// </summary>
    private int _currentIndex;
    /// <summary>
    /// Set for 0.4 seconds after a flip, the length of the background sliding out and back in, so
    /// clicks during the slide are ignored.
    /// </summary>
    private bool _isScrolling;

    /// <summary>
    /// Measured row heights keyed by row index. Entries are overwritten when a cell is built and
    /// are never removed.
    /// </summary>
    private Dictionary<int, float> _rowHeightsDic = new Dictionary<int, float>();

    public override void Init()
    {
        base.Init();
        InitComponent();
        // _viewModel is needed later by AddListener, RemoveListener, OnEnter and the refresh
        // methods.
        _viewModel = Game.ViewModelManager.taskViewModel;
    }

    private void InitComponent()
    {
        _leftButton = uiComponents.buttons[0] as UIButton;
        _rightButton = uiComponents.buttons[1] as UIButton;
        _backButton = uiComponents.buttons[2] as UIButton;
        _backButton.buttonText.text = Game.LOC_TEXT("BTN_04");

        _claimAllButton = uiComponents.buttons[3] as UIButton;
        _claimAllButton.buttonText.text = Game.LOC_TEXT("BTN_56");
        _taskTypeText = uiComponents.texts[0] as UIText;
        _taskAmountText = uiComponents.texts[1] as UIText;
        _endTimeText = uiComponents.texts[2] as UIText;
        _scrollView = uiComponents.scrollRects[0];

        // The TableView is added to the scroll view's object here; its dataSource is assigned on
        // every RefreshTaskView.
        _tableView = _scrollView.gameObject.AddComponent<TableView>();

        _pointLayout = uiComponents.objs[0];
        _pointObj = uiComponents.objs[1];
        _bg = uiComponents.objs[2];

        // The row template is hidden and moved under the dialog, out of the scroll content. It
        // serves only as the Instantiate source and supplies the reuseIdentifier and default
        // height.
        _taskItem = uiComponents.objs[3].AddComponent<TaskItem>();
        _taskItem.gameObject.SetActive(false);
        _taskItem.transform.SetParent(transform, false);
    }

    /// <summary>
    /// Ensures there are taskTypeCount indicator points, then hides every point that has a child
    /// and shows the first taskTypeCount of them; zero groups hides only the template point.
    /// Example: a first call with 3 groups clones points 1 and 2, and a later call with 2 groups
    /// hides point 2 and shows 0 and 1.
    /// </summary>
    private void CreateTeamPoint(int taskTypeCount)
    {
        _pointDic[0] = _pointObj;

        if (taskTypeCount == 0)
        {
            _pointDic[0].gameObject.SetActive(false);
            return;
        }

        for (int i = 1; i < taskTypeCount; i++)
        {
            // A clone is made only when i reaches the dictionary's size, which keeps the keys
            // contiguous and reuses clones made by earlier calls.
            if (i >= _pointDic.Count)
            {
                GameObject go = Instantiate(_pointObj, _pointLayout.transform, false);
                _pointDic.Add(i, go);
            }
        }

        foreach (var item in _pointDic)
        {
            if (item.Value.transform.childCount == 0)
                continue;

            item.Value.gameObject.SetActive(false);
            item.Value.transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 0; i < taskTypeCount; i++)
        {
            GameObject go;

            if (_pointDic.TryGetValue(i, out go))
            {
                go.SetActive(true);
            }
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.DDNAManager.SendGameFlow("open_task");
        /*数据获取*/
        _viewModel.GroupedActorTask(GameData.actor.tasks);
        _allTaskDatas = _viewModel.taskVOGroup;
        _currentTaskTypeDatas = _allTaskDatas[_currentIndex];

        /*刷新界面*/
        CreateTeamPoint(_allTaskDatas.Count);
        RefreshTaskViewByCurrentTaskType(_currentTaskTypeDatas);
        RefreshPoint(_currentIndex);
        RefreshClaimAllButton();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Stops the per-second countdown that RefreshTime started, so it does not tick while the
        // view is closed.
        TickUtil.StopPerSecondTick(RefreshTimeItem);
        GameUtil.CleanHeroHeadWeaponSprites(gameObject);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_backButton).onClick = OnClickBackButton;
        Game.SoundManager.Binder.BindGameObjectClickSound(_backButton.gameObject, "audio_button_cancel");
        UIEventTrigger.Get(_claimAllButton).onClick = OnClickClaimAllButton;
        UIEventTrigger.Get(_leftButton).onClick = OnClickLeftButton;
        UIEventTrigger.Get(_rightButton).onClick = OnClickRightButton;
        // Paired with the removal in RemoveListener.
        _viewModel.RefreshTaskView += RefreshTaskDashboardCallBack;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backButton).onClick = null;
        UIEventTrigger.Get(_claimAllButton).onClick = null;
        UIEventTrigger.Get(_leftButton).onClick = null;
        UIEventTrigger.Get(_rightButton).onClick = null;
        _viewModel.RefreshTaskView -= RefreshTaskDashboardCallBack;
    }

    /// <summary>
    /// Steps to the previous group, wrapping from 0 to the last; with 3 groups, index 0 becomes 2.
    /// The indicator updates at once, but the table data is swapped inside the animation callback,
    /// while the page is off screen.
    /// </summary>
    private void OnClickLeftButton(GameObject go)
    {
        if (_isScrolling)
            return;

        _isScrolling = true;

        Utils.SetTimeout(
            () =>
            {
                _isScrolling = false;
            }, 0.4f);

        if (_currentIndex <= 0)
        {
            _currentIndex = _allTaskDatas.Count - 1;
        }
        else
        {
            _currentIndex--;
        }

        // Inertia is switched off for the flip and switched back on by RefreshTableView after the
        // table is rebuilt.
        _scrollView.inertia = false;
        RefreshPoint(_currentIndex);
        TaskAnimation(1, () =>
        {
            _currentTaskTypeDatas = _allTaskDatas[_currentIndex];
            RefreshTaskViewByCurrentTaskType(_currentTaskTypeDatas);
        });
    }

    /// <summary>
    /// Mirror of OnClickLeftButton: it wraps from the last group back to 0 and slides with
    /// direction -1.
    /// </summary>
    private void OnClickRightButton(GameObject go)
    {
        if (_isScrolling)
            return;

        _isScrolling = true;

        Utils.SetTimeout(
            () =>
            {
                _isScrolling = false;
            }, 0.4f);

        if (_currentIndex >= _allTaskDatas.Count - 1)
        {
            _currentIndex = 0;
        }
        else
        {
            _currentIndex++;
        }

        _scrollView.inertia = false;
        RefreshPoint(_currentIndex);
        TaskAnimation(-1, () =>
        {
            _currentTaskTypeDatas = _allTaskDatas[_currentIndex];
            RefreshTaskViewByCurrentTaskType(_currentTaskTypeDatas);
        });
    }

    /// <summary>
    /// 任务动画
    /// </summary>
    /// <param name="direction"> pos.x * direction > 0</param>
    private void TaskAnimation(int direction, Action callBack)
    {
        // Slides the background off screen by direction times (screen width + 350) and runs
        // callBack there. It then jumps the background to the opposite side and slides it back to
        // 0; the title follows 0.04 s later. Example: direction 1 on a screen 1080 wide goes out
        // to x=1430 and comes in from -1430, each half taking 0.2 s.
        RectTransform bgRect = _bg.GetComponent<RectTransform>();
        RectTransform titleRect = _taskTypeText.GetComponent<RectTransform>();
        float moveDistance = Screen.width + 350;
        var myseq = DOTween.Sequence();
        float duration = 0.2f;
        myseq.Insert(0, bgRect.DOAnchorPosX(direction * moveDistance, duration, false).OnComplete(delegate
        {
            callBack();
            bgRect.gameObject.SetActive(false);
            bgRect.anchoredPosition = new Vector2(-direction * moveDistance, bgRect.anchoredPosition.y);
            bgRect.gameObject.SetActive(true);
        }));
        // Inserted at 0.2 s, so it begins once the outbound tween has completed and the rect has
        // been moved to the far side.
        myseq.Insert(duration, bgRect.DOAnchorPosX(0, duration, false));

        myseq.Insert(0 + 0.04f, titleRect.DOAnchorPosX(direction * moveDistance, duration, false).OnComplete(delegate
        {
            titleRect.gameObject.SetActive(false);
            titleRect.anchoredPosition = new Vector2(-direction * moveDistance, titleRect.anchoredPosition.y);
            titleRect.gameObject.SetActive(true);
        }));
        myseq.Insert(duration + 0.04f, titleRect.DOAnchorPosX(0, 0.2f, false));
    }

    /// <summary>
    /// Highlights the point for index by turning on its first child and turns the others off;
    /// GetChild(0) needs every point to have a child.
    /// </summary>
    private void RefreshPoint(int index)
    {
        foreach (var item in _pointDic)
        {
            if (item.Key == index)
            {
                item.Value.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                item.Value.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 按任务类型分组刷新任务界面
    /// </summary>
    private void RefreshTaskViewByCurrentTaskType(List<TaskVO> tasks)
    {
        var completeCount = 0;
        for (int i = 0; i < tasks.Count; i++)
        {
            if (tasks[i].status == 3 || tasks[i].status == 2)
            {
                completeCount++;
            }
        }



        /*界面刷新*/
        Task task = DataHelper.GetTask(tasks[0].taskId);
        _taskTypeText.text = task.name;
        _taskAmountText.text = string.Format("{0}{1}/{2}", Game.LOC_TEXT("TASK_VIEW_09"), completeCount, tasks.Count);
        /*时间刷新*/
        RefreshTime();

        RefreshTaskView();
    }

    private void RefreshTaskView()
    {
        // The current group is handed to the table again on each refresh.
        _tableView.dataSource = this;
        StartCoroutine(RefreshTableView());
    }

    /// <summary>
    /// Waits two fixed-update steps, then scrolls to the top (normalized 1) and restores the
    /// inertia that a page flip turned off.
    /// </summary>
    private IEnumerator RefreshTableView()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        _scrollView.verticalNormalizedPosition = 1.0f;
        _scrollView.inertia = true;
    }

    /// <summary>
    /// 刷新领取全部奖励按钮
    /// </summary>
    private void RefreshClaimAllButton()
    {
        var isEnable = false;
        for (int i = 0; i < _viewModel.taskVOGroup.Count; i++)
        {
            var taskList = _viewModel.taskVOGroup[i];
            for (int j = 0; j < taskList.Count; j++)
            {
                if (taskList[j].status == 2)
                {
                    isEnable = true;
                    break;
                }
            }
        }

        if (isEnable)
        {
            if (_claimAllButton.GetComponent<UIEventTrigger>() != null)
            {
                _claimAllButton.GetComponent<UIEventTrigger>().enabled = true;
            }

            foreach (var item in _claimAllButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.UnGreyImage(item);
            }
        }
        else
        {
            if (_claimAllButton.GetComponent<UIEventTrigger>() != null)
            {
                _claimAllButton.GetComponent<UIEventTrigger>().enabled = false;
            }

            foreach (var item in _claimAllButton.GetComponentsInChildren<MaskableGraphic>(true))
            {
                UIUtils.DarkImage(item);
            }
        }
    }

    private void RefreshTaskDashboardCallBack()
    {
        // Same regroup and redraw as OnEnter, keeping the current group index.
        _viewModel.GroupedActorTask(GameData.actor.tasks);
        _allTaskDatas = _viewModel.taskVOGroup;
        _currentTaskTypeDatas = _allTaskDatas[_currentIndex];
        Log.Debug("刷新任务界面");

        CreateTeamPoint(_allTaskDatas.Count);
        RefreshPoint(_currentIndex);
        RefreshTaskViewByCurrentTaskType(_currentTaskTypeDatas);
        RefreshClaimAllButton();
    }

    private void OnClickBackButton(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Shows the pending awards first. The claim request is sent only when the dialog's blue button
    /// is pressed, and on success that dialog is replaced by the success view.
    /// </summary>
    private void OnClickClaimAllButton(GameObject go)
    {
        var awards = _viewModel.GetAllCompleteTaskAwards();
        Game.ViewManager.ShowView<ClaimAllRewardView>(awards).SetBlueBtnHandler(
            delegate
            {
                _viewModel.ClaimAllTaskAward(
                    delegate
                    {
                        Game.ViewManager.CloseView<ClaimAllRewardView>(false);
                        Game.ViewManager.ShowView<ClaimSuccessView>();
                    });
            });
    }

    /// <summary>
    /// Rows come from the current group only, so the table has to be refreshed whenever
    /// _currentTaskTypeDatas changes.
    /// </summary>
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _currentTaskTypeDatas.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return GetCellHeightByRow(row);
    }

    /// <summary>
    /// Takes a free cell from the table, or clones the hidden template into the scroll content and
    /// initializes it once. After binding, the row's measured height is cached and the table is
    /// notified, so GetHeightForRowInTableView returns the real height from then on.
    /// </summary>
    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        TaskItem taskItem = tableView.GetReusableCell(_taskItem.reuseIdentifier) as TaskItem;

        if (taskItem == null)
        {
            taskItem = Instantiate(_taskItem);
            taskItem.transform.SetParent(_scrollView.content, false);
            taskItem.transform.localScale = Vector3.one;
            taskItem.gameObject.SetActive(true);
            taskItem.InitComponent();
        }

        taskItem.name = "taskItem" + row;
        Log.Debug("taskCount is " + _currentTaskTypeDatas.Count + "current row is" + row);
        Log.Debug("task + " + row + ">>>>>>>>>" + JSON.Encode(_currentTaskTypeDatas[row]));
        taskItem.UpdateTaskItem(_currentTaskTypeDatas[row]);
        _rowHeightsDic[row] = taskItem.height;
        tableView.NotifyCellDimensionsChanged(row);
        return taskItem;
    }

    /// <summary>
    /// A row not yet built uses the template's height, 245 unless changed, as its estimate.
    /// </summary>
    private float GetCellHeightByRow(int row)
    {
        if (_rowHeightsDic.ContainsKey(row))
        {
            return _rowHeightsDic[row];
        }
        else
        {
            return _taskItem.height;
        }
    }

    private void RefreshTime()
    {
        // Stopping first keeps a single tick registered across repeated calls, and the direct call
        // fills the label without waiting a second.
        TickUtil.StopPerSecondTick(RefreshTimeItem);
        RefreshTimeItem();
        TickUtil.TickPerSecond(RefreshTimeItem);
    }

    private void RefreshTimeItem()
    {
        long remainMillisecond = 0;
        long endTime = 0;
        // Type 1 groups count down from the view model's RemainingTime. Other types end at the
        // first task's acceptTime plus endTime, in server milliseconds; accepted at 1,000,000 with
        // endTime 60,000 at server time 1,030,000 leaves 30,000 ms.
        if (_currentTaskTypeDatas[0].type == 1)
        {
            remainMillisecond = (long)_viewModel.RemainingTime().TotalMilliseconds;
        }
        else
        {
            endTime = _currentTaskTypeDatas[0].acceptTime + _currentTaskTypeDatas[0].endTime;
            remainMillisecond = endTime - TimeUtil.ServerMilliseconds;
        }
        // At zero the label shows 0 and the dashboard is reloaded; the callback jumps back to
        // group 0 and rebuilds the points and the table.
        if (remainMillisecond <= 0)
        {
            remainMillisecond = 0;
            _viewModel.RefreshTaskDashboard(
                delegate
                {
                    _allTaskDatas = _viewModel.taskVOGroup;
                    _currentIndex = 0;
                    _currentTaskTypeDatas = _allTaskDatas[_currentIndex];


                    CreateTeamPoint(_allTaskDatas.Count);
                    RefreshTaskViewByCurrentTaskType(_currentTaskTypeDatas);
                    RefreshPoint(_currentIndex);
                });
        }
        string time = TimeUtil.FormatCountdown(remainMillisecond);
        _endTimeText.text = Game.LOC_TEXT("TASK_VIEW_03", time);
    }
}
