/*
 * Shows the detail panel for a training-tower site. On enter, the data is taken as a
 * TrainingSiteDetailVo and the header, pass labels, cost and reward text are refreshed in turn.
 * Attacking closes the panel and starts combat against an enemy form built from the site's
 * enemyUnits. The reward line depends on whether the player has passed a training site today.
 */
using System;
using Dict;
using UnityEngine.UI;

public class TrainingDetailView : SiteDetailView
{
	public const string UI_RES_NAME = "SiteDetailPanel";

	private int _chapterId;

	public override void OnEnter()
	{
		base.OnEnter();
		UpdateView();
	}

	public override void UpdateView()
	{
		_siteDetailVo = (data as TrainingSiteDetailVo);
		_chapterId = _siteDetailVo.chapterId;
		UpdateHeandInfo();
		UpdatePassLables();
		UpdateCostLabel();
		UpdateRwardContentText();
	}

	protected override void UpdateHeandInfo()
	{
		_siteNameText.text = _siteDetailVo.name;
	}

	protected override void OnAttackBtnClick(UnityEngine.GameObject go)
	{
		// The panel is closed before combat is started.
		Close();
		CombatEnemyForm trainingTowerEnemyForm = _viewModel.GetTrainingTowerEnemyForm(((TrainingSiteDetailVo)_siteDetailVo).enemyUnits);
		_viewModel.StartCombat(_siteDetailVo, trainingTowerEnemyForm);
	}

	protected override void OnBackBtnClick(UnityEngine.GameObject go)
	{
		Close();
	}

	protected override void UpdateRwardContentText()
	{
		Chapter chapter = DataHelper.GetChapter(_chapterId);
		ActorDailyValue dailyValue = GameData.actor.dailyValue;
		// DayOfWeek converts to 0 for Sunday through 6 for Saturday. The +1 below gives 1 to 7;
		// Wednesday, for example, is 3 and becomes 4. That value and maxEnemyLevel together select
		// the tower row.
		int dayOfWeek = Convert.ToInt32(TimeUtil.ServerDate.DayOfWeek);
		TrainingTower trainingTower = DataHelper.GetTrainingTower(_siteDetailVo.maxEnemyLevel, dayOfWeek + 1);
		_awardContent.StyleName = "1_60_C001_6_C002";
		// After a pass today, only the tower resource icon is shown. Otherwise that icon is shown
		// plus the icon of the first reward in bonusRewardCode.
		if (dailyValue.trainingPassCount > 0)
		{
			_awardLabel.text = Game.LOC_TEXT("SITE_TEXT_07");
			string text = trainingTower.resource.icon1;
			_awardContent.text = $"<img src={text} scale=0.6 />";
			return;
		}
		_awardLabel.text = Game.LOC_TEXT("SITE_TEXT_08");
		string text2 = trainingTower.resource.icon1;
		string code = trainingTower.bonusRewardCode;
		System.Collections.Generic.List<Reward> rewards = DataHelper.GetRewards(code);
		AwardVO awardVO = AwardVO.Initialize(rewards[0]);
		_awardContent.text = $"<img src={text2} scale=0.6 /> + <img src={awardVO.icon} scale=0.6 />";
	}
}
