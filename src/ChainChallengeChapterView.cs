/*
 * Shows the chapters of one chain challenge as a scrolling list. OnEnter takes the chain id passed
 * as view data and builds the chain's VO and its chapter VOs from the shared
 * ChainChallengeViewModel. It opens the team, top-bar and main-button views alongside this one and
 * hands the chain's type to the top view. The TableView reads its rows from this view, and each
 * row is a clone of one hidden ChainChapterItem template.
 */
using System;
using System.Collections.Generic;
using DragonU3DSDK.Asset;
using DragonU3DSDK.Network.API.Protocol;
using UnityEngine;
using UnityEngine.UI;

public class ChainChallengeChapterView : BaseView , ITableViewDataSource
{
    public const string UI_RES_NAME = "ChainChallengeChapterPanel";

    private Image _bg;

    private UIText _titleText;

    private ScrollRect _scrollRect;

    private TableView _tableView;

    private GameObject _chainChapterItemObj;

    private ChainChapterItem _chainChapterItem;

    private ChainChallengeViewModel _viewModel;

    private int _chainId;

    private ChainChallengeVO _chainChallengeVO;

    private List<ChainChapterVO> _chainChapterVos;

    /// <summary>
    /// Holds the chain's ChainChallengeType as an int. OnEnter replaces this default with the chain
    /// VO's type before passing it to ChainChallengeChapterTopView.
    /// </summary>
    private int _model = (int)ChainChallengeType.CHALLENGE_NORMAL;

    public override void Init()
    {
        base.Init();

        InitComponent();

        _viewModel = Game.ViewModelManager.chainChallengeViewModel;
    }

    private void InitComponent()
    {
        _bg = uiComponents.images[0];
        _titleText = uiComponents.texts[0] as UIText;
        _titleText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_01");
        _scrollRect = uiComponents.scrollRects[0];

        _chainChapterItemObj = uiComponents.objs[0];
        // The template item is initialized, parented to the scroll rect and hidden. It serves only
        // as the source for Instantiate and as the reuse identifier for recycled cells.
        _chainChapterItem = _chainChapterItemObj.gameObject.AddComponent<ChainChapterItem>();
        _chainChapterItem.InitComponent();
        _chainChapterItem.transform.SetParent(_scrollRect.transform);
        _chainChapterItem.gameObject.SetActive(false);
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // With no data, the previous chain's VO, chapter list and mode are kept.
        if (data != null)
        {
            _chainId = (int)data;
            _chainChallengeVO = ChainChallengeVO.TransformChainChallenge(_chainId);
            _model = _chainChallengeVO.type;
            _chainChapterVos = _viewModel.GetChainChapterVos(_chainId);
            _titleText.text = _chainChallengeVO.name;
        }

        UIUtils.SetOnceSprite(_bg, "bg_13");
        Game.ViewManager.ShowView<CombatTeamsView>();
        Game.ViewManager.ShowView<ChainChallengeChapterTopView>(_model);
        Game.ViewManager.ShowView<MainButtonView>();
        this.Fade(1f, 0.5f, () => { });
        RefreshChainChallengeVos();
    }

    public override void AddListener()
    {
        base.AddListener();
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    public override void OnExit()
    {
        base.OnExit();
        UIUtils.SetLucidSprite(_bg);
    }

    private void OnClickModel(GameObject go)
    {
        if (_model < (int)ChainChallengeType.CHALLENGE_HERO)
        {
            _model++;
        }
        else
        {
            _model = (int)ChainChallengeType.CHALLENGE_NORMAL;
        }
    }

    private void RefreshChainChallengeVos()
    {
        // Assigns this view as the TableView's data source, so the row count, row height and cell
        // methods below are read from _chainChapterVos.
        _tableView.dataSource = this;
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _chainChapterVos.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 314f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        ChainChapterItem cell = tableView.GetReusableCell(_chainChapterItem.reuseIdentifier) as ChainChapterItem;
        if (cell == null)
        {
            // No recycled cell is available, so the template is cloned under the scroll content
            // without keeping its world position. Its scale is reset, its own components are
            // bound, and it is made visible.
            cell = UnityEngine.Object.Instantiate<ChainChapterItem>(_chainChapterItem);
            cell.transform.SetParent(_scrollRect.content, false);
            cell.transform.localScale = Vector3.one;
            cell.InitComponent();
            cell.gameObject.SetActive(true);
        }
        cell.name = "chainChapterItem" + row;
        cell.UpdateItem(_chainChapterVos[row]);
        return cell;
    }
}
