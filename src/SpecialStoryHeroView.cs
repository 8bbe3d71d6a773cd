/*
 * Lists the sites of one special-story chapter in a table view. OnEnter opens three companion
 * views and reads the chapter id and combat awards from the StoryVO in data. It then shows those
 * awards, loads the chapter and its sites, and starts a coroutine that makes this view the table's
 * data source and moves the scroll to the top. The table asks this view for the row count, a fixed
 * row height and cells. A cell is reused by identifier, or else cloned from a hidden template
 * item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpecialStoryHeroView : BaseView, ITableViewDataSource
{
	public const string UI_RES_NAME = @"SpecialStoryHeroPanel";

	private UIText _titleText;
	private UIButton _backButton;
	private UIButton _helpButton;

	private GameObject _specialStoryItemObj;
	private ScrollRect _scrollRect;
	private TableView _tableView;

	/// <summary>
	/// Hidden template cell. Rows are cloned from it when the table has no reusable cell.
	/// </summary>
	private SpecialStoryItem _specialStoryItem;

	private SpecialStoryViewModel _viewModel;

	private int _chapterId;
	private Chapter _chapter;
	private List<SiteVO> _siteVOS;

	#region method
	public override void Init()
	{
		base.Init();
		dispose = true;
		InitComponent();
		_viewModel = Game.ViewModelManager.specialStoryViewModel;
	}

	private void InitComponent()
	{
		_titleText = uiComponents.texts[0] as UIText;

		_backButton = uiComponents.buttons[0] as UIButton;
		_helpButton = uiComponents.buttons[1] as UIButton;

		_scrollRect = uiComponents.scrollRects[0];
		_specialStoryItemObj = uiComponents.objs[0];
		// The template is initialized here. Each clone made in GetCellForRowInTableView runs
		// InitComponent again.
		_specialStoryItem = _specialStoryItemObj.gameObject.AddComponent<SpecialStoryItem>();
		_specialStoryItem.InitComponent();
		_specialStoryItem.transform.SetParent(_scrollRect.transform);
		_specialStoryItem.gameObject.SetActive(false);

		_tableView = _scrollRect.gameObject.AddComponent<TableView>();
	}

	public override void OnEnter()
	{
		base.OnEnter();
		Game.ViewManager.ShowView<CombatTeamsView>();
		Game.ViewManager.ShowView<SpecialStoryHeroTopView>();
		Game.ViewManager.ShowView<MainButtonView>();

        // The data must be a StoryVO; any other type makes this cast throw.
        StoryVO storyVO = (StoryVO)data;
		_chapterId = storyVO.chapterId;
        // The awards are shown before the chapter loads, and task tips appear through the callback
        // once the award display finishes.
        OnCombatEnd(storyVO.awardVos);
		_chapter = DataHelper.GetChapter(_chapterId);
		_siteVOS = _viewModel.GetSpecialSiteVos(_chapterId);

		// The coroutine is started on Game.Mono rather than on this view.
		Game.Mono.StartCoroutine(RefreshSites());
	}
	
	public override void OnExit()
	{
		base.OnExit();
	}

	private IEnumerator RefreshSites()
	{
		_titleText.text = _chapter.name;

		_tableView.dataSource = this;
		// Waits 0.02 seconds after the data source is set. It then tweens to 0.999 and sets 1 with
		// zero duration, which is the top of a vertical ScrollRect.
		yield return new WaitForSeconds(0.02f);
		_scrollRect.DOVerticalNormalizedPos(0.999f, 0.01f);
		_scrollRect.DOVerticalNormalizedPos(1f, 0f);
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_backButton).onClick = OnClickBackButton;
		UIEventTrigger.Get(_helpButton).onClick = OnClickHelpButton;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_backButton).onClick = null;
		UIEventTrigger.Get(_helpButton).onClick = null;
	}

	private void OnClickBackButton(GameObject go)
	{
	}

	private void OnClickHelpButton(GameObject go)
	{
	}

	private void OnCombatEnd(List<AwardVO> vos)
	{
        GameUtil.ShowCombatAwards(vos, () => {
			GameUtil.ShowTaskTips();
		});
	}

	#region TableView
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		// Null site data yields zero rows.
		if(_siteVOS != null)
		{
			return _siteVOS.Count;
		}

		return 0;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Every row is 320 high, whatever the site.
		return 320;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// Tries a reusable cell first. Only on null is a new clone made, parented under the scroll
		// content and initialized.
		SpecialStoryItem item = tableView.GetReusableCell(_specialStoryItem.reuseIdentifier) as SpecialStoryItem;
		if (item == null)
		{
			item = UnityEngine.Object.Instantiate(_specialStoryItem);
			// Passing false keeps the template's local layout values under the new parent.
			item.transform.SetParent(_scrollRect.content, false);
			item.transform.localScale = Vector3.one;
			item.gameObject.SetActive(true);
			item.InitComponent();
		}
		// Reused cells are renamed and refilled for each row, so no content from the earlier row
		// remains.
		item.name = "storyItem" + row;
		item.UpdateItem( _siteVOS[row]);
		return item;
	}
	#endregion
	#endregion
}
