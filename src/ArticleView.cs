/*
 * Dialog listing the player's items in groups: each group gets its own layout container inside the
 * scroll view, and item cells from one flat pool are placed into those containers. Containers and
 * cells are cloned from templates only when the pool is too small and are hidden and reused
 * otherwise. Clicking a cell toggles a single selection and opens a tip with the item's name and
 * description; any mouse-down event clears the selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArticleView : Dialog
{
    public const string UI_RES_NAME = "ArticlePanel";

    private UIText _titleText;
    private UIText _descriableText;
    private UIButton _returnButton;
    private ScrollRect _scrollView;
    private GameObject _layoutObj;

    private ArticleViewModel _viewModel;
    private List<ArticleVO> _allArticle;
    private List<List<ArticleVO>> _articleGroups;
    private ArticleItem _articleItem;
    private ArticleItem _currentClickItem;

    private List<GameObject> _layoutObjList = new List<GameObject>();
    private List<ArticleItem> _articleItems = new List<ArticleItem>();

    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = Game.ViewModelManager.articleViewModel;
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("ARTICLE_VIEW_01");
        _descriableText = uiComponents.texts[1] as UIText;
        _descriableText.text = Game.LOC_TEXT("ARTICLE_VIEW_02");
        _scrollView = uiComponents.scrollRects[0];
        _layoutObj = uiComponents.objs[0];
        // The template container is pooled as entry 0, so the first group reuses it instead of a
        // clone.
        _layoutObjList.Add(_layoutObj);
        _returnButton = uiComponents.buttons[0] as UIButton;
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _articleItem = uiComponents.objs[1].AddComponent<ArticleItem>();
        _articleItem.Initialize();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.DDNAManager.SendGameFlow("open_article", string.Empty, string.Empty, string.Empty, string.Empty);
        // This call fills the view model's groups and the flat list read on the next two lines, so
        // it must come first.
        _viewModel.GetAllArticleVO();
        _articleGroups = _viewModel.articleGroups;
        _allArticle = _viewModel.allArticleVO;
        RefreshArticleListView();
        // A selection left from the last opening is cleared, so no cell starts highlighted.
        if (_currentClickItem != null)
        {
            _currentClickItem.isClick = false;
        }
        _currentClickItem = null;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturn;
        // Subscribes to a global mouse-down event on the game's main object; each such event
        // clears the current selection.
        superFunction.SuperFunction.Instance.AddEventListener(Game.Mono.gameObject, "EVENT_MOUSE_DOWN", new superFunction.SuperFunction.SuperFunctionCallBack0(RemoveCurrentItem));
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnButton).onClick = null;
    }

    private void RefreshArticleListView()
    {
        RefreshArticleLayout();
        RefreshArticleItem();
    }

    /// <summary>
    /// Hides all containers, then shows one per group, cloning the template into the scroll content
    /// when groups outnumber containers; containers beyond the group count stay hidden.
    /// </summary>
    private void RefreshArticleLayout()
    {
        for (int i = 0; i < _layoutObjList.Count; i++)
        {
            _layoutObjList[i].SetActive(false);
        }
        for (int i = 0; i < _articleGroups.Count; i++)
        {
            if (i >= _layoutObjList.Count)
            {
                GameObject temObj = UnityEngine.Object.Instantiate<GameObject>(_layoutObj, _scrollView.content, false);
                _layoutObjList.Add(temObj);
            }
            _layoutObjList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Cells are drawn from one pool with a running index across groups. Example: groups of 2 and 3
    /// items use cells 0-1 in container 0 and cells 2-4 in container 1, so a cell can move between
    /// containers on each refresh.
    /// </summary>
    private void RefreshArticleItem()
    {
        for (int i = 0; i < _articleItems.Count; i++)
        {
            _articleItems[i].gameObject.SetActive(false);
        }
        int index = 0;
        for (int i = 0; i < _articleGroups.Count; i++)
        {
            for (int j = 0; j < _articleGroups[i].Count; j++)
            {
                if (index >= _articleItems.Count)
                {
                    ArticleItem item = UnityEngine.Object.Instantiate<ArticleItem>(_articleItem, _scrollView.content, false);
                    item.Initialize();
                    // Click handler and press scale are attached only when a cell is created, so
                    // reused cells keep them.
                    UIEventTriggerInScrollRect.Get(item.gameObject).onClick = OnClickArticleItem;
                    item.GetComponent<UIButton>().touchedScale = 1.03f;
                    _articleItems.Add(item);
                }
                _articleItems[index].RefreshArticleItem(_articleGroups[i][j]);
                _articleItems[index].gameObject.transform.SetParent(_layoutObjList[i].transform, false);
                _articleItems[index].gameObject.SetActive(true);
                index++;
            }
        }
    }

    private void OnClickReturn(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Clicking the selected cell deselects it; clicking another moves the selection. The tip is
    /// shown on every click, including the one that deselects.
    /// </summary>
    private void OnClickArticleItem(GameObject go)
    {
        ArticleItem articleItem = go.GetComponent<ArticleItem>();
        if (_currentClickItem != null)
        {
            if (_currentClickItem == articleItem)
            {
                _currentClickItem.isClick = false;
                _currentClickItem = null;
            }
            else
            {
                _currentClickItem.isClick = false;
                _currentClickItem = articleItem;
                _currentClickItem.isClick = true;
            }
        }
        else
        {
            _currentClickItem = articleItem;
            _currentClickItem.isClick = true;
        }
        if (articleItem != null)
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = go;
            tipsData.direction = TipsDirection.VERTICAL;
            string description = articleItem.description;
            // Items with no description show a generic localised text instead.
            if (string.IsNullOrEmpty(description))
            {
                description = Game.LOC_TEXT("TIPS_CLICK_VIEW_07");
            }
            Tuple<string, string> articleData = new Tuple<string, string>(articleItem.articleName, description);
            tipsData.data = articleData;
            Game.TipsManager.ShowTips<TipsClickView>(tipsData);
        }
    }

    private void RemoveCurrentItem(int index)
    {
        if (_currentClickItem != null)
        {
            _currentClickItem.isClick = false;
            _currentClickItem = null;
        }
    }
}
