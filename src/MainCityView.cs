/*
 * Drives the main city screen, the hub whose buttons lead to story, arena, mail, tasks and other
 * features. Init binds the buttons and lock images by position from uiComponents and takes the
 * shared main-city view model. OnEnter shows the top bar and button bar, refreshes red points and
 * lock icons, starts the music and runs the view model's entry check. AddListener attaches the
 * click handlers and subscribes to the view model's mail and task red-point events so those two
 * dots can update while the screen is open. Gated buttons look up a GameFunction by key and show
 * its closeMessage in an alert instead of opening when it exists but is not active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnicCommon;

public class MainCityView : BaseView
{
    public const string UI_RES_NAME = "MainCityPanel";

    /// <summary>
    /// Button fields are filled by InitComponent from fixed indexes in uiComponents.buttons, so
    /// reordering the panel's button list changes which handler each button gets.
    /// </summary>
    private UIButton _storyBtn;
    private UIButton _weeklyAttackBtn;
    private UIButton _arenaBtn;
    private UIButton _mailBtn;
    private UIButton _trainingTowerBtn;
    private UIButton _chainChallengeBtn;
    private UIButton _activityBtn;
    private UIButton _articleBtn;
    private UIButton _taskBtn;
    private UIButton _monthlyCardButton;
    private UIButton _serviceButton;

    /// <summary>
    /// Lock images come from uiComponents.images by index, and their order differs from the
    /// buttons: the chain lock is image 0 while the chain button is button 5.
    /// </summary>
    private Image _chainLockImage;
    private Image _trainTowerLockImage;
    private Image _arenaLockImage;
    private Image _specialStoryLockImage;
    private Image _taskLockImage;

    /// <summary>
    /// The shared instance from Game.ViewModelManager, not one owned by this view; it supplies the
    /// red-point results and raises the mail and task red-point events.
    /// </summary>
    private MainCityViewModel _viewModel;

    public MainCityView()
    {
    }

    public override void Init()
    {
        base.Init();

        InitComponent();

        _viewModel = Game.ViewModelManager.mainCityViewModel;

        // Set after the components are bound; marks this view as a full-screen modal window for
        // the view manager.
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    /// <summary>
    /// The back key never navigates back from this screen; it asks the player to confirm quitting.
    /// Only the blue button gets a handler, which calls the SDK exit; the red button has none
    /// attached here.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetContent(Game.LOC_TEXT("GAME_SET_TEXT_17")).SetBlueLabel(Game.LOC_TEXT("BTN_01")).SetRedLabel(Game.LOC_TEXT("BTN_02")).SetBlueBtnHandler(
            () =>
            {
                Game.sdk.Exit();
            });
    }

    private void InitComponent()
    {
        // Each lookup uses "as", so an element at that index that is not a UIButton becomes null
        // and the label assignment on the next line throws.
        _storyBtn = uiComponents.buttons[0] as UIButton;
        _storyBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_03");

        _weeklyAttackBtn = uiComponents.buttons[1] as UIButton;
        _weeklyAttackBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_04");

        _arenaBtn = uiComponents.buttons[2] as UIButton;
        _arenaBtn.buttonText.text = Game.LOC_TEXT("ARENA_TEXT_01");

        _mailBtn = uiComponents.buttons[3] as UIButton;
        _mailBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_05");

        _trainingTowerBtn = uiComponents.buttons[4] as UIButton;
        _trainingTowerBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_06");

        _chainChallengeBtn = uiComponents.buttons[5] as UIButton;
        _chainChallengeBtn.buttonText.text = Game.LOC_TEXT("BTN_72");

        _activityBtn = uiComponents.buttons[6] as UIButton;
        _activityBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_01");

        _articleBtn = uiComponents.buttons[7] as UIButton;
        _articleBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_07");

        _taskBtn = uiComponents.buttons[8] as UIButton;
        _taskBtn.buttonText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_08");

        // The monthly card button gets no label and no click handler in this class; only
        // CheckMonthlyCard changes its visibility.
        _monthlyCardButton = uiComponents.buttons[9] as UIButton;

        _chainLockImage = uiComponents.images[0];
        _specialStoryLockImage = uiComponents.images[1];
        _trainTowerLockImage = uiComponents.images[2];
        _arenaLockImage = uiComponents.images[3];
        _taskLockImage = uiComponents.images[4];

        // The service button is at index 10, after the images. It is hidden entirely on the
        // channel flagged isBraleza, but its click handler is still attached.
        _serviceButton = uiComponents.buttons[10] as UIButton;
        _serviceButton.gameObject.SetActive(!GameConfig.Channel.isBraleza);
    }

    /// <summary>
    /// Runs base entry first, then brings up the shared top and button bars before the red-point
    /// and lock state is refreshed.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();

        Game.ViewManager.ShowView<MainTopView>();
        Game.ViewManager.ShowView<MainButtonView>(MainButtonType.MAIN_CITY);

        CheckRedPoint();

        Game.SoundManager.PlayBGM("audio_bgm_main", true, 0);

        GameUtil.CheckGuideTip("storyButton");

        // The view model does the rest of the entry work; this view only calls it once per entry.
        _viewModel.EnterMainCityCheck();
    }

    /// <summary>
    /// Handlers are assigned with "=", so each button keeps a single click handler and a second
    /// AddListener call replaces rather than duplicates it.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_storyBtn).onClick = OnClickStory;
        UIEventTrigger.Get(_mailBtn).onClick = OnMailBtnClicked;
        UIEventTrigger.Get(_trainingTowerBtn).onClick = OnClickTrainingTower;
        UIEventTrigger.Get(_taskBtn).onClick = OnClickTask;
        UIEventTrigger.Get(_weeklyAttackBtn).onClick = OnClickWeeklyBtn;
        UIEventTrigger.Get(_arenaBtn).onClick = OnClickArena;
        UIEventTrigger.Get(_articleBtn).onClick = OnClickArticle;
        UIEventTrigger.Get(_activityBtn).onClick = OnClickActivity;
        UIEventTrigger.Get(_chainChallengeBtn).onClick = OnClickChainChallenge;
        UIEventTrigger.Get(_serviceButton).onClick = OnClickService;

        // These events call the same methods OnEnter uses, so mail and task dots refresh whenever
        // the view model raises them.
        _viewModel.MailRedPoint += CheckMailRedPoint;
        _viewModel.TaskRedPoint += CheckTaskRedPoint;
    }

    /// <summary>
    /// Setting onClick to null detaches a button's handler from its trigger.
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_storyBtn).onClick = null;
        UIEventTrigger.Get(_mailBtn).onClick = null;
        UIEventTrigger.Get(_trainingTowerBtn).onClick = null;
        UIEventTrigger.Get(_taskBtn).onClick = null;
        UIEventTrigger.Get(_weeklyAttackBtn).onClick = null;
        UIEventTrigger.Get(_arenaBtn).onClick = null;
        UIEventTrigger.Get(_activityBtn).onClick = null;
        UIEventTrigger.Get(_serviceButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();

        // Closes any guide tip view still open so it does not stay on screen after leaving the
        // main city.
        if (Game.ViewManager.GetView<GuideTipView>() != null)
        {
            Game.ViewManager.CloseView<GuideTipView>();
        }
    }

    private void OnClickService(GameObject go)
    {
        UIUtils.ShowHelpShift();
    }

    private void OnClickStory(GameObject go)
    {
        // Opens the world map with the NORMAL chapter type as an int and -1 as the second item.
        Game.ViewManager.OpenWorldMapView(new Tuple<int, int>((int)ChapterType.NORMAL, -1));
    }

    private void OnClickArena(GameObject go)
    {
        // Gate pattern shared by the feature buttons: a missing GameFunction means no gate and the
        // feature opens; an existing but inactive one shows its closeMessage with a single blue
        // button and returns.
        GameFunction gameFunction = DataHelper.GetGameFunction("arena");
        if (gameFunction != null && !gameFunction.CheckActive())
        {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }

        ArenaViewModel viewModel = Game.ViewModelManager.arenaViewModel;

        // The arena dashboard is fetched first; in the callback, existing match info opens the
        // choose view, otherwise the arena main view opens.
        viewModel.GetActorArenaDashboard(() =>
        {
            if (viewModel.arenaDashboard.record.matchInfo != null)
            {
                Game.ViewManager.OpenArenaChooseView();
            }
            else
            {
                Game.ViewManager.OpenArenaMainView();
            }
        });
    }

    private void OnMailBtnClicked(GameObject go = null)
    {
        Game.ViewModelManager.mainMailViewModel.OpenMainMail();
    }

    private void OnClickTrainingTower(GameObject go = null)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("trainTower");
        if (gameFunction != null && !gameFunction.CheckActive())
        {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }

        // Builds the training tower's entry data from the TrainingTower home item type and 1.
        var data = StoryVO.Initialize((int)HomeItemType.TrainingTower, 1);

        Game.ViewManager.OpenTrainingTowerView(data);
    }

    private void OnClickTask(GameObject go)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("task");
        if (gameFunction != null && !gameFunction.CheckActive())
        {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }

        // TaskView is shown only from the callback, after the task view model has finished its
        // opening step.
        Game.ViewModelManager.taskViewModel.OpenTask(() =>
        {
            Game.ViewManager.ShowView<TaskView>();
        });
    }

    private void OnClickWeeklyBtn(GameObject go)
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("specialStory");
        if (gameFunction != null && !gameFunction.CheckActive())
        {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }

        Game.ViewManager.OpenSpecialStoryView();
    }

    private void OnClickArticle(GameObject go)
    {
        Game.ViewManager.ShowView<ArticleView>();
    }

    private void OnClickActivity(GameObject go)
    {
        // Activity data is requested first; an empty result shows a no-activity alert and nothing
        // opens, otherwise ActivityView is shown.
        Game.ViewModelManager.activityViewModel.GetActivityData((actorEvents) =>
        {
            if (Utils.IsEmpty(actorEvents))
            {
                AlertView alertView = Game.ViewManager.ShowView<AlertView>();
                alertView.SetContent(Game.LOC_TEXT("MAIN_CITY_VIEW_02")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
                return;
            }
            Game.ViewManager.ShowView<ActivityView>();
        });
    }

    private void OnClickCheckIn(GameObject go)
    {
        Game.ViewManager.ShowView<CheckInView>();
    }

    private void OnClickChainChallenge(GameObject go)
    {
        var gameFunction = DataHelper.GetGameFunction("chain");
        if (gameFunction != null && !gameFunction.CheckActive())
        {
            var alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gameFunction.closeMessage).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }
        Game.ViewManager.OpenChainChallengeview();
    }

    /// <summary>
    /// CheckGameFunction runs last, so when the red-point callbacks have already fired, its
    /// clearing of the weekly and task red points for locked features is the final state.
    /// </summary>
    private void CheckRedPoint()
    {
        CheckStoryRedPoint();
        CheckMailRedPoint();
        CheckTaskRedPoint();
        CheckGameFunction();
    }

    private void CheckStoryRedPoint()
    {
        // Story and special story dots are set independently; each callback writes the boolean it
        // receives straight to its button.
        _viewModel.CheckStoryRedPoint(isShow => { _storyBtn.redPoint = isShow; });
        _viewModel.CheckSpecialStoryRedPoint(isShow => { _weeklyAttackBtn.redPoint = isShow; });
    }

    private void CheckMailRedPoint()
    {
        _viewModel.CheckMailRedPoint(isShow => { _mailBtn.redPoint = isShow; });
    }

    private void CheckTaskRedPoint()
    {
        _viewModel.CheckTaskRedPoint(isShow => { _taskBtn.redPoint = isShow; });
    }

    /// <summary>
    /// Hides the button only when a membership exists and its subscription expireTime is earlier
    /// than the server time; with no membership it stays visible. Example: expireTime 1000 and
    /// server time 2000 hides it, expireTime 3000 shows it.
    /// </summary>
    private void CheckMonthlyCard()
    {
        if (GameData.actor.membership != null)
        {
            if (GameData.actor.membership.subscription.expireTime < TimeUtil.ServerMilliseconds)
            {
                _monthlyCardButton.gameObject.SetActive(false);
            }
            else
            {
                _monthlyCardButton.gameObject.SetActive(true);
            }
        }
        else
        {
            _monthlyCardButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A lock icon appears only when a GameFunction record exists and is inactive; a missing record
    /// counts as unlocked. This is the same test the click handlers use, so a visible lock means
    /// the click will show an alert instead of opening the feature.
    /// </summary>
    private void CheckGameFunction()
    {
        GameFunction gameFunction = DataHelper.GetGameFunction("chain");
        if (gameFunction == null || gameFunction.CheckActive())
        {
            _chainLockImage.gameObject.SetActive(false);
        }
        else
        {
            _chainLockImage.gameObject.SetActive(true);
        }
        gameFunction = DataHelper.GetGameFunction("trainTower");
        if (gameFunction == null || gameFunction.CheckActive())
        {
            _trainTowerLockImage.gameObject.SetActive(false);
        }
        else
        {
            _trainTowerLockImage.gameObject.SetActive(true);
        }
        gameFunction = DataHelper.GetGameFunction("arena");
        if (gameFunction == null || gameFunction.CheckActive())
        {
            _arenaLockImage.gameObject.SetActive(false);
        }
        else
        {
            _arenaLockImage.gameObject.SetActive(true);
        }

        gameFunction = DataHelper.GetGameFunction("specialStory");
        if (gameFunction == null || gameFunction.CheckActive())
        {
            _specialStoryLockImage.gameObject.SetActive(false);
        }
        else
        {
            _specialStoryLockImage.gameObject.SetActive(true);
            // 没有解锁功能 没有红点
            _weeklyAttackBtn.redPoint = false;
        }

        gameFunction = DataHelper.GetGameFunction("task");

        if (gameFunction == null || gameFunction.CheckActive())
        {
            _taskLockImage.gameObject.SetActive(false);
        }
        else
        {
            _taskLockImage.gameObject.SetActive(true);
            // 没有解锁功能 没有红点
            _taskBtn.redPoint = false;
        }
    }
}
