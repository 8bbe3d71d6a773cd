/*
 * Fills one reusable row of the task list from a TaskVO. InitComponent binds the widgets once from
 * the UIComponents lists, and UpdateTaskItem runs each time the row is bound to data.
 * UpdateTaskItem looks up the Task definition, measures the row height from the description, draws
 * the first reward and finally assigns status. The status setter repaints the background, progress
 * line and claimed marks, and it reads taskVO and task, so it may only be assigned after
 * UpdateTaskItem has stored both. A click on the row asks the shared task view model to claim the
 * award, and the challenge button jumps to the task's path.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TaskItem : TableViewCell
{
    public UIText taskIntroduceText;

    public UIText taskNameText;

    public UIText taskScheduleText;

    public UIText awardAmountText;

    public UIText claimedText;

    public Image completedImage;

    public Image awardImage;

    public Image itemBG;
    public GameObject awardBG;
    public HeroHeadItem heroHeadItem;
    public UIButton challengeBtn;

    public TaskVO taskVO;
    public Task task;

    private int _status;
    /// <summary>
    /// Fixed part of the row height. GetTaskItemHeight adds the description's preferred height to
    /// it, so a row with no description is exactly 245.
    /// </summary>
    private float heightFix = 245;
    /// <summary>
    /// Last measured height. It starts at the fixed 245, and TaskView uses the template row's value
    /// as the estimate for rows not yet built.
    /// </summary>
    private float _height = 245;

    public float height
    {
        get
        {
            return _height;
        }
        set
        {
            _height = value;
        }
    }

    public int status
    {
        get
        {
            return _status;
        }
        set
        {
            // SetTaskItemStatus runs before _status is stored, so during that call _status still
            // holds the old value; the method works only from its argument.
            SetTaskItemStatus(value);
            _status = value;
        }
    }

    /// <summary>
    /// Widgets are taken by index from the UIComponents lists, so the casts depend on that order.
    /// This must run once before UpdateTaskItem, because the other methods dereference these
    /// fields.
    /// </summary>
    public void InitComponent()
    {
        var uiComponents = GetComponent<UIComponents>();
        taskNameText = uiComponents.texts[0] as UIText;
        taskScheduleText = uiComponents.texts[1] as UIText;
        taskIntroduceText = uiComponents.texts[2] as UIText;
        claimedText = uiComponents.texts[3] as UIText;
        claimedText.text = Game.LOC_TEXT("TASK_VIEW_11");
        awardAmountText = uiComponents.texts[4] as UIText;

        challengeBtn = uiComponents.buttons[0] as UIButton;
        challengeBtn.buttonText.text = Game.LOC_TEXT("BTN_57");
        completedImage = uiComponents.images[0];
        awardImage = uiComponents.images[1];
        itemBG = uiComponents.images[2];
        awardBG = uiComponents.objs[0];

        // The hero head component is added here and initialized before any award can be drawn into
        // it.
        heroHeadItem = uiComponents.objs[1].AddComponent<HeroHeadItem>();
        heroHeadItem.Initialize();

        UIEventTriggerInScrollRect.Get(challengeBtn).onClick = OnClickChallenge;
        UIEventTriggerInScrollRect.Get(this).onClick = OnClickTaskItem;
    }


    /// <summary>
    /// TaskView reads height right after this call to cache the row size, so the height must be
    /// measured here before returning.
    /// </summary>
    public void UpdateTaskItem(TaskVO taskVO)
    {
        this.taskVO = taskVO;
        Task task = DataHelper.GetTask(taskVO.taskId);
        this.task = task;
        height = GetTaskItemHeight(task.description);
        taskNameText.text = task.title;
        taskIntroduceText.text = task.description;
        UpdateAward();
        // Assigned last because the status setter reads taskVO, task and the award widgets
        // prepared above.
        status = taskVO.status;
    }

    /// <summary>
    /// Only the first reward of the task is shown. Both award displays are hidden first so a reused
    /// row never keeps the previous task's widget; awardType 3 shows the hero head, any other type
    /// shows icon and amount.
    /// </summary>
    private void UpdateAward()
    {
        Reward reward = task.rewards[0];
        AwardVO awardVO = AwardVO.Initialize(reward);

        awardBG.gameObject.SetActive(false);
        heroHeadItem.gameObject.SetActive(false);
        if (awardVO.awardType == 3)
        {
            heroHeadItem.UpdateAwardHero(awardVO);
            heroHeadItem.gameObject.SetActive(true);
        }
        else
        {
            awardAmountText.text = awardVO.amount.ToString();
            UIUtils.SetSprite(awardImage, awardVO.icon);
            awardBG.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// An empty or null description hides the text and yields exactly 245. Otherwise the text is
    /// assigned before preferredHeight is read, because preferredHeight is computed from the
    /// current text.
    /// </summary>
    private float GetTaskItemHeight(string describe)
    {
        if (string.IsNullOrEmpty(describe))
        {
            taskIntroduceText.gameObject.SetActive(false);
            return heightFix;
        }
        else
        {
            taskIntroduceText.gameObject.SetActive(true);
            taskIntroduceText.text = describe;
            return taskIntroduceText.preferredHeight + heightFix;
        }
    }

    /// <summary>
    /// Resets the three status-dependent widgets, then turns on only those the given status needs.
    /// Any status other than 1, 2 or 3 leaves them hidden and changes neither the background nor
    /// the schedule text.
    /// </summary>
    private void SetTaskItemStatus(int status)
    {
        completedImage.gameObject.SetActive(false);
        challengeBtn.gameObject.SetActive(false);
        claimedText.gameObject.SetActive(false);


        var progress = string.Empty;
        // When Utils.IsEmpty reports no progress, 0 is formatted into the task's progress template
        // instead.
        if (!Utils.IsEmpty(taskVO.progress))
        {
            progress = StringUtils.fmt(task.progressTemplate, taskVO.progress);
        }
        else
        {
            progress = StringUtils.fmt(task.progressTemplate, 0);
        }
        switch (status)
        {
            case 1:
                // The challenge button appears only for status 1, and only when the task has a
                // path to go to.
                if (!string.IsNullOrEmpty(task.path))
                {
                    challengeBtn.gameObject.SetActive(true);
                }
                UIUtils.SetSprite(itemBG, "task_item_bg_01", false, () =>
                {
                    // Alpha is set with zero duration inside the sprite callback. Statuses 1 and 2
                    // restore full alpha, because a reused row may still carry the 0.6 dimming of
                    // status 3.
                    itemBG.CrossFadeAlpha(1, 0, true);
                });
                taskScheduleText.text = Game.LOC_TEXT("TASK_VIEW_02", progress);
                break;

            case 2:
                UIUtils.SetSprite(itemBG, "task_item_bg_02", false, () =>
                {
                    itemBG.CrossFadeAlpha(1, 0, true);
                });
                taskScheduleText.text = Game.LOC_TEXT("TASK_VIEW_01");
                break;
            case 3:
                UIUtils.SetSprite(itemBG, "task_item_bg_02", false, () =>
                {
                    itemBG.CrossFadeAlpha(0.6f, 0, true);
                });
                taskScheduleText.text = Game.LOC_TEXT("TASK_VIEW_01");
                completedImage.gameObject.SetActive(true);
                // Status 3 hides both award displays that UpdateAward may have shown and shows the
                // claimed label instead.
                awardBG.gameObject.SetActive(false);
                heroHeadItem.gameObject.SetActive(false);
                claimedText.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OnClickChallenge(GameObject go)
    {
        GameUtil.GotoPath(task.path);
    }

    private void OnClickTaskItem(GameObject go)
    {
        // Only status 2 lets a row click claim the award, which is requested by task id through
        // the shared view model.
        if (status != 2)
            return;

        Game.ViewModelManager.taskViewModel.ClaimTaskAward(taskVO.taskId);
    }
    public void Clean()
    {
        // Forwards cleanup to the hero head item; no other widget is reset.
        heroHeadItem.Clean();
    }
}
