/*
 * Shows a queue of task-progress changes. Each entry animates the bar from lastProgress to
 * currentProgress. OnEnter takes the list and a close callback from tuple data. Each refresh takes
 * the first entry off the list and plays the open effect. Confirm is ignored while _isPlay is
 * true; once the text tween completes, it advances to the next entry. When the list is empty the
 * dialog closes, and OnExitComplete invokes the callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TaskProgressView : Dialog {
	public const string UI_RES_NAME = "TaskProgressPanel";
	private UIText _titleText;
	private UIText _taskNameText;
	private UIText _taskDescribeText;
	private UIText _sliderText;
	private UIText _awardText;
	private UIText _awardAmountText;
	private Slider _taskProgress;
	private Image _awardImage;
	private UIButton _confirmButton;
	private Action _closedCallback;
	private HeroHeadItem _heroHeadItem;
	private int _lastTaskProgress;
	private int _currentTaskProgress;
	private Tween _tween;
	private List<TaskChangeVO> _vos;
	/// <summary>
	/// True while the progress animation runs, which blocks OnClickConfirm.
	/// </summary>
	private bool _isPlay = true;

	public TaskProgressView() {
	}

	public override void Init() {
		base.Init();
		InitComponent();
	}

	private void InitComponent() {
		_confirmButton = (UIButton)uiComponents.buttons[0];
		_titleText = (UIText)uiComponents.texts[0];
		_taskNameText = uiComponents.texts[1] as UIText;
		_taskDescribeText = uiComponents.texts[2] as UIText;
		_sliderText = uiComponents.texts[3] as UIText;
		_awardText = (UIText)uiComponents.texts[4];
		_awardAmountText = (UIText)uiComponents.texts[5];
		_taskProgress = uiComponents.sliders[0];
		_awardImage = uiComponents.images[0];

		_titleText.text = Game.LOC_TEXT("TASK_VIEW_07");
		_awardText.text = Game.LOC_TEXT("TASK_VIEW_05");
		_confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");

		_heroHeadItem = uiComponents.objs[0].AddComponent<HeroHeadItem>();
		_heroHeadItem.Initialize();
	}

	public override void OnEnter() {
		base.OnEnter();
		Tuple<List<TaskChangeVO>, Action> tuple = (Tuple<List<TaskChangeVO>, Action>)data;
		_vos = tuple.First;
		_closedCallback = tuple.Second;

		RefreshTaskProgressView();
	}

	public override void AddListener() {
		base.AddListener();
		UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
	}

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_confirmButton).onClick = null;
	}

	private void RefreshTaskProgressView() {
		if (_vos.Count > 0) {
			PlayOpenEffect();
			TaskChangeVO vo = _vos[0];
			_vos.RemoveAt(0);

			int taskId = vo.taskId;
			Task task = DataHelper.GetTask(taskId);
			ActorTask actorTask = GameData.actor.GetActorTask(task.type, taskId);

			if (actorTask != null) {
				// int.Parse throws if either progress string is not an integer.
				_lastTaskProgress = int.Parse(vo.lastProgress);
				_currentTaskProgress = int.Parse(vo.currentProgress);
				_isPlay = true;
				_taskNameText.text = task.name + " - " + task.title;
				_taskDescribeText.text = task.description;

				// A requirement of 0 hides the bar. For a requirement of 10, last 3 and current 7,
				// the bar's max is 10 and it animates from 3 to 7, while the text counts from
				// "3/10" to "7/10".
				if (task.progressRequirement != 0) {
					_taskProgress.maxValue = task.progressRequirement;
					if (actorTask.progress != null) {
						int currentAmount = _lastTaskProgress;
						int addAmount = _currentTaskProgress - _lastTaskProgress;
						int totalAmount = task.progressRequirement;
						UpdateNextLabel(currentAmount, addAmount, totalAmount, () => _isPlay = false,
							0.5f);
					} else {
						// With no progress recorded, the bar sits at 0 and confirm is allowed at
						// once.
						_taskProgress.value = 0f;
						_sliderText.text = StringUtils.fmt(task.progressTemplate, 0);
						_isPlay = false;
					}
					_taskProgress.gameObject.SetActive(true);
				} else {
					_isPlay = false;
					_sliderText.text = StringUtils.fmt(task.progressTemplate, 0);
					_taskProgress.gameObject.SetActive(false);
				}
				RefreshAward(task);
			} else {
				// A missing ActorTask skips the entry by recursing. The open effect has already
				// played for it.
				Log.Warn(" !!! actorTask not found !");
				RefreshTaskProgressView();
			}
		} else {
			_vos = null;
			Close();
		}
	}

	private void RefreshAward(Task task) {
		Reward reward = task.rewards [0];
		AwardVO awardVO = AwardVO.Initialize(reward);

		_awardImage.gameObject.SetActive(false);
		_heroHeadItem.gameObject.SetActive(false);
		if (awardVO.awardType == 3) {
			_heroHeadItem.UpdateAwardHero(awardVO);
			_heroHeadItem.gameObject.SetActive(true);
		} else {
			UIUtils.SetSprite(_awardImage, awardVO.icon, false, () => _awardImage.gameObject.SetActive(true));
			_awardAmountText.text = awardVO.amount.ToString();
		}
	}

	private void OnClickConfirm(GameObject go) {
		if (_isPlay == false) {
			// Passing false kills the tween without running it to its end. When _isPlay is false
			// the text tween has already finished, so this only clears a finished tween.
			DOTween.Kill(_tween, false);
			RefreshTaskProgressView();
		}
	}

	public override void OnExit() {
		base.OnExit();
		UIUtils.SetLucidSprite(_awardImage);
		GameUtil.CleanHeroHeadWeaponSprites(this.gameObject);
	}

	public override void OnExitComplete() {
		base.OnExitComplete();
		_vos = null;
		if (_closedCallback != null) {
			_closedCallback.Invoke();
		}
		_closedCallback = null;
	}

	/// <summary>
	/// Starts two tweens with the same duration: DOValue moves the slider, and DOTween.To steps the
	/// captured int and rewrites the text. Only the text tween is kept in _tween, and its
	/// OnComplete runs the callback.
	/// </summary>
	private void UpdateNextLabel(int currentAmount, int addAmount, int totalAmount,
		Action callback, float animationTime) {

		_taskProgress.maxValue = totalAmount;
		_taskProgress.value = currentAmount;

		_taskProgress.DOValue(currentAmount + addAmount, animationTime);
		_tween = DOTween
			.To(() => currentAmount, x => {
				currentAmount = x;
				_sliderText.text = string.Format("{0}/{1}", currentAmount, totalAmount);
			}, currentAmount + addAmount, animationTime)
			.OnComplete(() => {
				if (callback != null)
					callback();
			});
	}
}
