/*
 * Shows a queue of completed tasks one at a time. OnEnter takes the list and a close callback from
 * tuple data. Each refresh takes the first entry off the list, fills in the name, description and
 * reward, and plays the open effect. Confirm plays the close effect and then shows the next entry.
 * Once the list is empty the dialog closes, and OnExitComplete invokes the callback once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskCompleteView : Dialog {
	public const string UI_RES_NAME = "TaskCompletePanel";
	private Image _completeImage;
	private UIText _titleText;
	private UIText _taskNameText;
	private UIText _taskDescribeText;
	private UIText _sliderText;
	private UIText _awardText;
	private UIText _awardAmountText;
	private UIText _describeText;
	private Slider _taskProgress;
	private Image _awardImage;
	private UIButton _confirmButton;
	private Action _closedCallback;
	private HeroHeadItem _heroHeadItem;
	/// <summary>
	/// Consumed from the front with RemoveAt(0), so the list passed in through data is emptied as
	/// entries are shown.
	/// </summary>
	private List<TaskChangeVO> _vos;

	public TaskCompleteView() {
	}

	public override void Init() {
		base.Init();
		InitComponent();
	}

	private void InitComponent() {
		_confirmButton = uiComponents.buttons[0] as UIButton;
		_titleText = uiComponents.texts[0] as UIText;
		_taskNameText = uiComponents.texts[1] as UIText;
		_taskDescribeText = uiComponents.texts[2] as UIText;
		_sliderText = uiComponents.texts[3] as UIText;
		_awardText = uiComponents.texts[4] as UIText;
		_awardAmountText = uiComponents.texts[5] as UIText;
		_describeText = uiComponents.texts[6] as UIText;

		_taskProgress = uiComponents.sliders[0];
		_awardImage = uiComponents.images[0];

		_heroHeadItem = uiComponents.objs[0].AddComponent<HeroHeadItem>();
		_heroHeadItem.Initialize();
		InitStaticalLables();
	}

	private void InitStaticalLables() {
		_titleText.text = Game.LOC_TEXT("TASK_VIEW_04");
		_awardText.text = Game.LOC_TEXT("TASK_VIEW_05");
		_describeText.text = Game.LOC_TEXT("TASK_VIEW_06");
		_confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");
	}

	public override void OnEnter() {
		base.OnEnter();
		// data must be a Tuple<List<TaskChangeVO>, Action>, or the cast throws.
		Tuple<List<TaskChangeVO>, Action> tuple = (Tuple<List<TaskChangeVO>, Action>)data;
		_vos = tuple.First;
		_closedCallback = tuple.Second;
		RefreshTaskCompleteView();
	}

	public override void AddListener() {
		base.AddListener();
		UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
	}

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_confirmButton).onClick = null;
	}

	private void RefreshTaskCompleteView() {
		// Entries with no matching ActorTask are skipped by recursing. If every remaining entry is
		// missing, the recursion reaches Close.
		if (_vos.Count > 0) {
			TaskChangeVO vo = _vos[0];
			_vos.RemoveAt(0);

			int taskId = vo.taskId;
			Task task = DataHelper.GetTask(taskId);
			ActorTask actorTask = GameData.actor.GetActorTask(task.type, taskId);

			if (actorTask != null) {
				if (actorTask.progress != null) {
					_taskNameText.text = task.name + " - " + task.title;
					_taskDescribeText.text = task.description;
					// The slider is filled and its text formatted, but it is hidden in both
					// branches.
					_taskProgress.maxValue = 1f;
					_taskProgress.value = 1f;
					_sliderText.text = StringUtils.fmt(task.progressTemplate, actorTask.progress);
					_taskProgress.gameObject.SetActive(false);
				} else {

					_taskNameText.text = task.name + " - " + task.title;
					_taskDescribeText.text = task.description;
					_taskProgress.gameObject.SetActive(false);
				}
				PlayOpenEffect();
				RefreshAward(task);
			} else {
				Log.Warn(" !!! actorTask not found !");
				RefreshTaskCompleteView();
			}
		} else {
			Close();
		}
	}

	private void RefreshAward(Task task) {
		// Only the first reward is shown, so rewards must have at least one element.
		Reward reward = task.rewards [0];
		AwardVO awardVO = AwardVO.Initialize(reward);

		_awardImage.gameObject.SetActive(false);
		_heroHeadItem.gameObject.SetActive(false);
		// Award type 3 is drawn with the hero head item. Any other type loads its icon
		// asynchronously and shows the image only once the sprite is set.
		if (awardVO.awardType == 3) {
			_heroHeadItem.UpdateAwardHero(awardVO);
			_heroHeadItem.gameObject.SetActive(true);
		} else {
			UIUtils.SetSprite(_awardImage, awardVO.icon, false, () => _awardImage.gameObject.SetActive(true));
			_awardAmountText.text = awardVO.amount.ToString();
		}
	}

	private void OnClickConfirm(GameObject go) {
		// The close effect finishes before the next entry is shown or the dialog closes.
		PlayCloseEffect(() => RefreshTaskCompleteView());
	}

	public override void OnExit() {
		base.OnExit();
		GameUtil.CleanHeroHeadWeaponSprites(this.gameObject);
	}

	public override void OnExitComplete() {
		base.OnExitComplete();
		_vos = null;
		if (_closedCallback != null) {
			_closedCallback.Invoke();
		}
		// Cleared after use so a later exit cannot invoke it again.
		_closedCallback = null;
	}
}
