/*
 * Builds the training-tower screen. Init fetches the view model and filters its enemies. OnEnter
 * opens the companion views, creates one floor cell per chapter, scrolls to the floor given by
 * StoryVO.sn, shows combat awards, and can open that floor's detail. Chapter changes from the view
 * model rebuild the cells while the listener is attached, and the refresh button reloads each
 * floor's enemy data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingTowerView : BaseView
{
	public const string UI_RES_NAME = "TrainingTowerPanel";

	private Image _background;

	private UIButton _refreshButton;

	private UIText _titleText;

	private ScrollRect _scrollRect;

	private TrainingLayerCell _testLayer;

	private GameObject _titleObj;

	private TrainingTowerViewModel _viewModel;

	private List<ChapterVO> _chapterData;

	public float offset;

	public int layerCount = 10;

	public List<TrainingLayerCell> layerCells = new List<TrainingLayerCell>();

	public override void Init()
	{
		base.Init();
		dispose = true;
		InitComponent();
		_viewModel = Game.ViewModelManager.trainingTowerViewModel;
		_viewModel.FilterAllEnemy();
	}

	private void InitComponent()
	{
		_background = uiComponents.images[0];
		_refreshButton = (uiComponents.buttons[0] as UIButton);
		_scrollRect = uiComponents.scrollRects[0];
		// A hidden template cell, added onto objs[0]; CreateTrainingLevelCell clones it for each
		// floor.
		_testLayer = uiComponents.objs[0].AddComponent<TrainingLayerCell>();
		_testLayer.transform.SetParent(base.transform, worldPositionStays: false);
		_testLayer.gameObject.SetActive(value: false);
		_titleObj = uiComponents.objs[1];
		_titleText = (uiComponents.texts[0] as UIText);
		_titleText.text = Game.LOC_TEXT("MAIN_CITY_VIEW_06");
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Game.ViewManager.ShowView<CombatTeamsView>(null, closeOthers: false);
		Game.ViewManager.ShowView<MainButtonView>(null, closeOthers: false);
		Game.ViewManager.ShowView<TrainingTowerHeadView>(null, closeOthers: false);
		SetBackground();
		StoryVO storyVO = (StoryVO)data;
		RefreshTrainingTower();
		// Moved to the last sibling so the title is drawn after the other children of its parent.
		_titleObj.transform.SetAsLastSibling();
		// Sets the scroll to the top before the position chosen for the floor, so the floor position
		// is what remains.
		_scrollRect.verticalNormalizedPosition = 1f;
		RefreshTrainingTowerLayerPos(storyVO.sn);
		// Shows the combat awards, then the task tips once the award display calls back.
		OnCombatEnd(storyVO.awardVos);
		ShowTowerDetailView(storyVO.showDetail, storyVO.sn);
	}

	public override void OnExit()
	{
		base.OnExit();
	}

	private void SetBackground()
	{
		UIUtils.SetOnceSprite(_background, "bg_13");
	}

	private void RefreshTrainingTower()
	{
		_chapterData = _viewModel.GetTrainingTowerChapterDatas();
		if (_chapterData != null)
		{
			layerCount = _chapterData.Count;
		}
		else
		{
			layerCount = 0;
		}
		CreateTrainingLevelCell(layerCount);
	}

	private void RefreshTrainingTowerLayerPos(int layer)
	{
		// Scroll position by 1-based floor: the top two floors (for example floors 9 and 10 of 10)
		// scroll to the top, and floors below 4 scroll to the bottom. Any other floor sets content
		// y to (count - floor) * 360; floor 6 of 10 gives 1440.
		if (layer > layerCount - 2)
		{
			_scrollRect.verticalNormalizedPosition = 1f;
		}
		else if (layer < 4)
		{
			_scrollRect.verticalNormalizedPosition = 0f;
		}
		else
		{
			float y = (layerCount - layer) * 360;
			_scrollRect.content.localPosition = new Vector3(0f, y, 0f);
		}
	}

	private void CreateTrainingLevelCell(int count)
	{
		// Every pooled cell is hidden first, then the first count cells are reused and turned back
		// on. The pool grows as needed and never shrinks.
		for (int i = 0; i < layerCells.Count; i++)
		{
			layerCells[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < count; j++)
		{
			if (layerCells.Count < count)
			{
				TrainingLayerCell trainingLayerCell = Object.Instantiate(_testLayer, _scrollRect.content, worldPositionStays: false);
				trainingLayerCell.gameObject.SetActive(value: false);
				layerCells.Add(trainingLayerCell);
			}
			// Each cell in turn is moved to sibling index 0, so the order is reversed: the last
			// chapter ends up first in the hierarchy and chapter 0 last.
			layerCells[j].transform.SetSiblingIndex(0);
			layerCells[j].gameObject.SetActive(value: true);
			layerCells[j].Initialize();
			layerCells[j].RefreshTrainingLevelCell(_chapterData[j]);
		}
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_refreshButton).onClick = OnClickRefreshButton;
		// Subscribed here and removed in RemoveListener, so chapter changes rebuild the cells only
		// while the listener is attached.
		_viewModel.TrainingTowerChapterChanged += RefreshTrainingTower;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		_viewModel.TrainingTowerChapterChanged -= RefreshTrainingTower;
	}

	private void OnCombatEnd(List<AwardVO> vos)
	{
		GameUtil.ShowCombatAwards(vos, delegate
		{
			GameUtil.ShowTaskTips();
		});
	}

	private void OnClickRefreshButton(GameObject go)
	{
		RefreshTrainingLayer();
	}

	private void RefreshTrainingLayer()
	{
		// Goes by layerCount, which the last rebuild set, so cells hidden from an earlier, larger
		// pool are skipped.
		for (int i = 0; i < layerCount; i++)
		{
			layerCells[i].RefreshTrainingLevelEnemyData();
		}
	}

	private void ShowTowerDetailView(bool isShow, int layer)
	{
		if (!isShow)
		{
			return;
		}
		// The layer is 1-based, so floor 1 maps to layerCells[0].
		TrainingLayerCell trainingLayerCell = layerCells[layer - 1];
		trainingLayerCell.OpenTrainingTowerDetailView();
	}
}
