/*
 * Shows the arena battle result panel. On entry it reads the combat result from the shared arena
 * view model, decides between win and loss and whether the score reaches the attack score, and
 * fills texts, icons and a row of seven win markers to match. The callback given to Fade opens the
 * surrounding views and runs the reward popups once. A per-second tick keeps the season countdown
 * current until OnExit stops it. Confirming slides the content off-screen, runs any reward popups
 * not yet shown, then opens the arena main view.
 */
using DG.Tweening;

/// <summary>
/// * @Description: 竞技场结果
/// </summary>
public class ArenaResultView : BaseView
{
    public const string UI_RES_NAME = "ArenaResultPanel";

    //最佳段位
    private UIText _seasonStepText;
    //赛季
    private UIText _seasonText;
    //最高获得分数
    private UIText _scoreCountText;
    //赛季结束倒计时
    private UIText _seasonEndText;
    //标题
    private UIText _titleText;
    //描述
    private UIText _descriableText;
    //累计获得分数
    private UIText _allScoreText;
    //累计获得分数数值
    private UIText _allScoreCountText;
    //获得分数
    private UIText _getScoreText;
    //胜利次数
    private UIText _winCountText;
    //当前最佳段位分数
    private UIText _currentScoreText;

    //背景图
    private UnityEngine.UI.Image _background;
    //确认按钮
    private UIButton _confirmBtn;

    //胜利图标
    private UnityEngine.UI.Image _winImage;
    //失败图标
    private UnityEngine.UI.Image _loseImage;
    //突破图标
    private UnityEngine.UI.Image _highImage;
    //遮罩
    private UnityEngine.UI.Image _clickMask;

    //生成界面
    private UnityEngine.GameObject _layout;
    //累计分数
    private UnityEngine.GameObject _allScoreObj;
    //获得分数
    private UnityEngine.GameObject _addScoreObj;
    //content
    private UnityEngine.GameObject _content;
    /// <summary>
    /// Reset to the origin on every entry and slid horizontally by MoveAnimation.
    /// </summary>
    private UnityEngine.RectTransform _contentRect;

    //胜利图标模型1
    private WinItem _winItem;
    //胜利图标list
    private System.Collections.Generic.List<WinItem> _winItems = new System.Collections.Generic.List<WinItem>();
    //生成图标个数
    private const int _winItemCount = 7;
    //要显示胜利次数
    private int _winCount;
    //竞技场部分Viewmodel
    private ArenaViewModel _viewModel;
    //是否胜利
    private bool _isWin;
    //是否突破
    private bool _isHigh;
    //获得的分数
    private int _addScore;
    //当前最佳段位分数
    private int _currentScore;
    //最后结束分数
    private int _attackScore;
    //战斗结果状态
    private int _status;
    //战斗回报
    private System.Collections.Generic.List<Acquisition> _awards;
    //结束时间
    private long _endTime;
    //回调action
    private static System.Action awr;
    //奖励是否已展示
    private bool _awardsShown;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        InitComponent();
        // Every refresh reads this view model, so OnEnter depends on Init having run first.
        _viewModel = Game.ViewModelManager.arenaViewModel;
    }

    private void InitComponent()
    {
        // These indices must match the component order on the panel; image 4 is the background,
        // while images 0 to 3 are the three result icons and the click mask.
        _background = this.uiComponents.images[4];
        _seasonStepText = this.uiComponents.texts[0] as UIText;
        _seasonText = this.uiComponents.texts[1] as UIText;
        _scoreCountText = this.uiComponents.texts[2] as UIText;
        _seasonEndText = this.uiComponents.texts[3] as UIText;
        _titleText = this.uiComponents.texts[4] as UIText;
        _descriableText = this.uiComponents.texts[5] as UIText;
        _allScoreText = this.uiComponents.texts[6] as UIText;
        _allScoreCountText = this.uiComponents.texts[7] as UIText;
        _getScoreText = this.uiComponents.texts[8] as UIText;
        _winCountText = this.uiComponents.texts[9] as UIText;
        _currentScoreText = this.uiComponents.texts[10] as UIText;

        _confirmBtn = this.uiComponents.buttons[0] as UIButton;

        _winImage = this.uiComponents.images[0];
        _loseImage = this.uiComponents.images[1];
        _highImage = this.uiComponents.images[2];
        _clickMask = this.uiComponents.images[3];

        _layout = this.uiComponents.objs[0];

        // Must run after _layout is assigned, because the cloned markers are parented to it.
        InitWinItems();

        _confirmBtn = this.uiComponents.buttons[0] as UIButton;
        _confirmBtn.buttonText.text = Game.LOC_TEXT("BTN_01");

        _seasonText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_06");

        _titleText.text = Game.LOC_TEXT("ARENA_RESULT_VIEW_01");
        _allScoreText.text = Game.LOC_TEXT("ARENA_RESULT_VIEW_04");

        _allScoreObj = this.uiComponents.objs[2];
        _addScoreObj = this.uiComponents.objs[3];

        _content = this.uiComponents.objs[4];
        _contentRect = _content.GetComponent<UnityEngine.RectTransform>();
    }

    /// <summary>
    /// 生成胜利图标模型
    /// </summary>
    private void InitWinItems()
    {
        // The first marker is the object in objs[1] itself, and the loop adds six clones, giving
        // _winItemCount markers in list order 0 to 6.
        WinItem winItem = this.uiComponents.objs[1].AddComponent<WinItem>();
        winItem.Initialize();
        _winItems.Add(winItem);
        for (int i = 0; i < _winItemCount - 1; i++)
        {
            // With worldPositionStays false, each clone takes its position in the layout's local
            // space.
            WinItem tempWinItem = UnityEngine.Object.Instantiate(winItem, _layout.transform, false);
            tempWinItem.Initialize();
            _winItems.Add(tempWinItem);
        }
        for (int j = 0; j < _winItemCount; j++)
        {
            // Every marker starts at status 0, the same value RefreshWinItems gives to slots past
            // the count.
            _winItems[j].status = 0;
        }
    }

    /// <summary>
    /// 进入
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        SetBackground();
        // 战斗结果状态
        _status = _viewModel.arenaCombatResult.status;
        // 战斗奖励
        _awards = _viewModel.arenaCombatResult.rewards;
        // Cleared so this result's rewards show exactly once, from either the fade callback or the
        // confirm click, whichever runs first.
        _awardsShown = false;
        Fade(1, 0.5f, () =>
        {
            Game.ViewManager.ShowView<CombatTeamsView>();
            Game.ViewManager.ShowView<MainButtonView>();
            Game.ViewManager.ShowView<ArenaChooseTopView>();
            ShowAwards();
        });
        // A previous confirm left the content at x = -1600, so it is moved back before the panel
        // is shown again.
        _contentRect.anchoredPosition = UnityEngine.Vector2.zero;
        _clickMask.gameObject.SetActive(false);
        // Must come after _status and _awards are read above.
        RefreshResult();
    }

    private void SetBackground()
    {
        UIUtils.SetOnceSprite(_background, "bg_13");
    }

    /// <summary>
    /// 刷新结果
    /// </summary>
    private void RefreshResult()
    {
        // Only status 1 counts as a win; any other value is treated as a loss.
        if (_status == 1)
        {
            _isWin = true;
        }
        else
        {
            _isWin = false;
        }
        // RefreshScore branches on _isWin and sets _isHigh, so it must run after the line above
        // and before the icon choice below.
        RefreshScore();
        _seasonStepText.text = _viewModel.GetCurrentSeasonTier().ToString();
        _highImage.gameObject.SetActive(false);
        _winImage.gameObject.SetActive(false);
        _loseImage.gameObject.SetActive(false);
        _allScoreObj.SetActive(false);
        _addScoreObj.SetActive(false);
        if (_isWin)
        {
            // On a win, _isHigh picks the breakthrough icon over the plain win icon.
            if(_isHigh)
            {
                _highImage.gameObject.SetActive(true);
            }
            else
            {
                _winImage.gameObject.SetActive(true);
            }
            _descriableText.StyleName = "1_36_C014_4_C005";
            _descriableText.text = Game.LOC_TEXT("ARENA_RESULT_VIEW_02");
            _addScoreObj.SetActive(true);
            RefreshAddScore();
        }
        else
        {
            _loseImage.gameObject.SetActive(true);
            _descriableText.StyleName = "1_36_C020_4_C005";
            _descriableText.text = Game.LOC_TEXT("ARENA_RESULT_VIEW_03");
            _allScoreObj.SetActive(true);
        }
        // RefreshWinItems also branches on _isWin, so it runs after it is set.
        RefreshWinItems();
        RefreshTime();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Stops the countdown tick registered in RefreshTime.
        TickUtil.StopPerSecondTick(RefreshTimeItem);
    }

    /// <summary>
    /// 刷新分数
    /// </summary>
    private void RefreshScore()
    {
        // Reset on every refresh so that a loss never inherits a breakthrough flag from an earlier
        // result.
        _isHigh = false;
        int preScore = _viewModel.preSumScore;
        _currentScore = _viewModel.GetCurrentAttackScore();
        _attackScore = _viewModel.GetAttackScore();
        _scoreCountText.text = _attackScore.ToString();
        if(_isWin)
        {
            // When the current attack score is 0, the total is derived as the previous sum plus
            // this battle's change. For example, preSumScore 120 and scoreChange 30 give 150, and
            // an attack score of 150 or less sets _isHigh. Otherwise the current score is shown as
            // is.
            if(_currentScore == 0)
            {
                _addScore = _viewModel.arenaCombatResult.scoreChange;
                int score = preScore + _addScore;
                _allScoreCountText.text = score.ToString();
                _currentScoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_05", score);
                if (score >= _attackScore)
                {
                    _isHigh = true;
                }
            }
            else
            {
                _allScoreCountText.text = _currentScore.ToString();
                _currentScoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_05", _currentScore);
                if (_currentScore >= _attackScore)
                {
                    _isHigh = true;
                }
            }
        }
        else
        {
            // On a loss the previous sum is shown unchanged and _isHigh stays false.
            _allScoreCountText.text = preScore.ToString();
            _currentScoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_05", preScore);
        }
    }

    /// <summary>
    /// 刷新获得分数
    /// </summary>
    private void RefreshAddScore()
    {
        _addScore = _viewModel.arenaCombatResult.scoreChange;
        // Prefixed with a plus sign, so a change of 30 shows as "+30".
        _getScoreText.text = "+" + _addScore;
    }

    /// <summary>
    /// 刷新胜利图标
    /// </summary>
    private void RefreshWinItems()
    {
        int winCount = _viewModel.GetCurrentWinCount();
        int preWin = _viewModel.preWinCount;
        if (_isWin)
        {
            // A win whose current count is 0 is shown as a full row. For example, a count of 3
            // marks slots 0 to 2 as status 1 and slots 3 to 6 as status 0, and shows "3/7", while
            // a count of 0 shows all seven and "7/7".
            if (winCount == 0)
            {
                winCount = _winItemCount;
            }
            for (int i = 0; i < _winItemCount; ++i)
            {
                if (i < winCount)
                {
                    _winItems[i].status = 1;
                }
                else
                {
                    _winItems[i].status = 0;
                }
            }
            _winCountText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_04", string.Format("<color=#fff4b9ff>{0}/{1}</color>", winCount, _winItemCount));
        }
        else
        {
            // On a loss, the previous wins get status 1, the slot right after them gets status 2,
            // and the rest get 0. For example, preWin 2 gives 1,1,2,0,0,0,0 and "2/7". If preWin
            // is 7 or more, no slot gets status 2.
            for (int i = 0; i < _winItemCount; ++i)
            {
                if (i < preWin)
                {
                    _winItems[i].status = 1;
                }
                else if (i == preWin)
                {
                    _winItems[i].status = 2;
                }
                else
                {
                    _winItems[i].status = 0;
                }
            }
            _winCountText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_04", string.Format("<color=#fff4b9ff>{0}/{1}</color>", preWin, _winItemCount));
        }
    }

    /// <summary>
    /// 刷新结束时间
    /// </summary>
    private void RefreshTime()
    {
        // The end time is read once here, and each tick recomputes the remaining time against the
        // server clock.
        _endTime = _viewModel.GetEndTime();
        RefreshTimeItem();
        // Registers the refresh to run every second so the countdown keeps moving while the panel
        // is open; OnExit stops it.
        TickUtil.TickPerSecond(RefreshTimeItem);
    }
    /// <summary>
    /// 刷新倒计时
    /// </summary>
    private void RefreshTimeItem()
    {
        long time = 0;
        time = _endTime - TimeUtil.ServerMilliseconds;
        // Once the end time has passed, the ended text replaces the countdown. The tick keeps
        // calling this until OnExit.
        if (time <= 0)
        {
            time = 0;
            _seasonEndText.text = Game.LOC_TEXT("ARENA_RESULT_VIEW_05");
            return;
        }
        // The remaining time in milliseconds is formatted and inserted into the localized
        // template.
        string str = TimeUtil.FormatCountdown(time);
        _seasonEndText.text = Game.LOC_TEXT("MAIN_SUMMON_VIEW_01", str);
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        // Assigning onClick replaces any earlier handler instead of adding to it, and
        // RemoveListener clears it.
        UIEventTrigger.Get(_confirmBtn).onClick = OnClickConfirm;
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_confirmBtn).onClick = null;
    }

    /// <summary>
    /// 展示奖励
    /// </summary>
    private void ShowAwards(System.Action callback = null)
    {
        // This guard runs the popups at most once per entry. Later calls only invoke the callback,
        // so confirming still reaches the main view after the fade has already shown the rewards.
        if (_awardsShown)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        _awardsShown = true;
        System.Collections.Generic.List<AwardVO> awardVOs = GameUtil.InitializeCombatAcquisition(_awards);
        // The combat award popups come first, then the task tips, and the caller's callback runs
        // only after the tips finish.
        GameUtil.ShowCombatAwards(awardVOs, delegate ()
        {
            GameUtil.ShowTaskTips(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        });
    }

    /// <summary>
    /// 点击确认
    /// </summary>
    private void OnClickConfirm(UnityEngine.GameObject go)
    {
        // The mask is shown while the slide plays, and MoveAnimation's completion hides it again.
        _clickMask.gameObject.SetActive(true);
        // Order: slide out, then reward popups and task tips if not yet shown, then the arena lobby opens.
        MoveAnimation(-1, () =>
        {
            ShowAwards(() =>
            {
                Game.ViewManager.OpenArenaMainView();
            });
        });
    }

    /// <summary>
    /// 向指定方向移动
    /// </summary>
    /// <param name="direction">1往右  -1 往左</param>
    private void MoveAnimation(int direction, System.Action callBack)
    {
        // Tweens the anchored X to direction × 1600 over 0.4 seconds, so -1 ends at x = -1600.
        // callBack is invoked without a null check, so callers must supply one.
        _contentRect.DOAnchorPosX(direction * 1600, 0.4f).OnComplete(() =>
        {
            _clickMask.gameObject.SetActive(false);
            callBack();
        });
    }
}
