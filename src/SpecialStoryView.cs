/*
 * Lists the actor's special chapters in a vertical TableView. InitComponent turns the template
 * object into a hidden SpecialStoryHeroItem prototype and adds the TableView. Refresh fetches the
 * chapter list and caches its count. A coroutine then sets this view as the table's data source,
 * and the table queries row count, row height and cells through the callbacks below. Those
 * callbacks read _chapterVOs and _count, so both are set before the coroutine starts.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpecialStoryView :BaseView,ITableViewDataSource
{
    public const string UI_RES_NAME = "SpecialStoryPanel";
    
    private UIText _titleText;
    private UIButton _backButton;
    private UIButton _helpButton;
    private GameObject _specialStoryHeroItemObj;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private SpecialStoryHeroItem _specialStoryHeroItem;
	
    private SpecialStoryViewModel _viewModel;
    private List<SpecialChapterVO> _chapterVOs;

    private int _count;
	
    
    public SpecialStoryView()
    {
    }
	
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
        _titleText.text = Game.LOC_TEXT("SPECIAL_STORY_TEXT_01");
        _backButton = uiComponents.buttons[0] as UIButton;
        _helpButton = uiComponents.buttons[1] as UIButton;
        _scrollRect = uiComponents.scrollRects[0];
        _specialStoryHeroItemObj = uiComponents.objs[0];
        // The prototype stays inactive and acts as the template that GetCellForRowInTableView
        // clones for real rows.
        _specialStoryHeroItem = _specialStoryHeroItemObj.gameObject.AddComponent<SpecialStoryHeroItem>();
        _specialStoryHeroItem.InitComponent();
        _specialStoryHeroItem.transform.SetParent(_scrollRect.transform);
        _specialStoryHeroItem.gameObject.SetActive(false);
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.ViewManager.ShowView<CombatTeamsView>();
        Game.ViewManager.ShowView<SpecialStoryTopView>();
        Game.ViewManager.ShowView<MainButtonView>();
        Refresh();
    }

    /// <summary>
    /// Fetches the chapter list; a null list counts as zero rows, so the table shows empty
    /// instead of throwing.
    /// </summary>
    private void Refresh()
    {
        _chapterVOs = _viewModel.GetSpecialStoryActorChapters();
        if (_chapterVOs != null)
        {
            _count = _chapterVOs.Count;
        }
        else
        {
            _count = 0;
        }
        Game.Mono.StartCoroutine(RefreshChapters());
    }
    private IEnumerator RefreshChapters()
    {
        _tableView.dataSource = this;
        // The coroutine waits 0.02 s after setting the data source. A vertical normalized position
        // of 1 is the top of a ScrollRect, so the two tweens leave the list scrolled to its first
        // row.
        yield return new WaitForSeconds(0.02f);
        _scrollRect.DOVerticalNormalizedPos(0.999f, 0.01f);
        _scrollRect.DOVerticalNormalizedPos(1f, 0f);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_backButton).onClick = OnClickBackButton;
        UIEventTrigger.Get(_helpButton).onClick = OnClickHelpButton;
        // A change to the special chapters re-runs Refresh, which fetches the list again.
        _viewModel.SpecialChapterChanged += Refresh;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backButton).onClick = null;
        UIEventTrigger.Get(_helpButton).onClick = null;
        _viewModel.SpecialChapterChanged -= Refresh;
    }

    private void OnClickBackButton(GameObject go)
    {

    }

    private void OnClickHelpButton(GameObject go)
    {

    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same fixed height of 292, whatever its index.
        return 292;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A cell the table hands back for reuse is refilled as it is. Only when none is free is
        // the prototype cloned, parented under the scroll content without keeping its world
        // position, scaled to one and initialized. So InitComponent runs once per clone.
        var cell = tableView.GetReusableCell(_specialStoryHeroItem.reuseIdentifier) as SpecialStoryHeroItem;
        if(cell == null)
        {
            cell = Instantiate(_specialStoryHeroItem);
            cell.transform.SetParent(_scrollRect.content, false);
            cell.transform.localScale = Vector3.one;
            cell.InitComponent();
            cell.gameObject.SetActive(true);
        }

        cell.name = "storyItem" + row;
        // row indexes _chapterVOs directly, so it has to stay below _count, which Refresh sets to
        // the list's Count.
        cell.UpdateItem(_chapterVOs[row]);

        return cell;
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
