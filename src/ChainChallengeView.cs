/*
 * Lists the chain challenges for one mode and one world. OnEnter takes an optional mode from data
 * (NORMAL otherwise), resets the world to FIRST, opens the team, top-bar and main-button views,
 * and loads the matching chains from the shared ChainChallengeViewModel. The mode button cycles
 * through the challenge types and the two world buttons switch worlds. Each change updates the
 * button art and reloads the list through RefreshChains, which refetches _chainChallengeVos and
 * reassigns this view as the TableView's data source. Rows are clones of one hidden
 * ChainChallengeItem template.
 */
using System;
using System.Collections.Generic;
using DragonU3DSDK.Asset;
using UnityEngine;
using UnityEngine.UI;

public class ChainChallengeView : BaseView , ITableViewDataSource
{
    public const string UI_RES_NAME = "ChainChallengePanel";

    private Image _bg;

    private UIText _titleText;

    private UIButton _modelBtn;

    private UIButton _firstButton;

    private UIButton _secondButton;
    
    private ScrollRect _scrollRect;

    private TableView _tableView;

    private GameObject _chainChallengeItemObj;

    private ChainChallengeItem _chainChallengeItem;

    private ChainChallengeViewModel _viewModel;

    /// <summary>
    /// Current ChainChallengeType as an int. Together with _worldId, it selects which chains
    /// GetChainChallengeVos returns.
    /// </summary>
    private int _model = (int)ChainChallengeType.CHALLENGE_NORMAL;

    private List<ChainChallengeVO> _chainChallengeVos;

    private int _worldId = (int)ChainChallengeWorldType.FIRST;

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
        _modelBtn = uiComponents.buttons[0] as UIButton;
        _firstButton = uiComponents.buttons[1] as UIButton;
        _firstButton.buttonText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_09");
        _secondButton = uiComponents.buttons[2] as UIButton;
        _secondButton.buttonText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_010");
        _scrollRect = uiComponents.scrollRects[0];

        _chainChallengeItemObj = uiComponents.objs[0];
        // The template row is initialized, parented to the scroll rect and hidden. Cells are
        // cloned from it, and it supplies the reuse identifier.
        _chainChallengeItem = _chainChallengeItemObj.gameObject.AddComponent<ChainChallengeItem>();
        _chainChallengeItem.InitComponent();
        _chainChallengeItem.transform.SetParent(_scrollRect.transform);
        _chainChallengeItem.gameObject.SetActive(false);
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (data != null)
        {
            _model = (int) data;
        }
        else
        {
            _model = (int) ChainChallengeType.CHALLENGE_NORMAL;
        }

        // The world tab is reset on every entry, unlike the mode, which may come from data.
        _worldId = (int) ChainChallengeWorldType.FIRST;

        RefreshWorldButton();

        UIUtils.SetOnceSprite(_bg, "bg_13");
        Game.ViewManager.ShowView<CombatTeamsView>();
        Game.ViewManager.ShowView<ChainChallengeTopView>();
        Game.ViewManager.ShowView<MainButtonView>();
        this.Fade(1f, 0.5f, () => { });

        RefreshChains(_model);

        UpdateModelBtn(_model);


    }

    private void RefreshChains(int model)
    {
        // The list is fetched before the data source is set, so the table reads the new mode and
        // world.
        _chainChallengeVos = _viewModel.GetChainChallengeVos(model, _worldId);
        _tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_modelBtn).onClick = OnClickModel;
        UIEventTrigger.Get(_firstButton).onClick = OnClickFirstButton;
        UIEventTrigger.Get(_secondButton).onClick = OnClickSecondButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_modelBtn).onClick = null;
    }

    
    
    /// <summary>
    /// Cycles the mode: values below CHALLENGE_HERO step up by one, and CHALLENGE_HERO wraps back
    /// to CHALLENGE_NORMAL. If NORMAL, HARD and HERO are numbered consecutively, taps go NORMAL,
    /// HARD, HERO, NORMAL.
    /// </summary>
    private void OnClickModel(GameObject go)
    {
        if (_model < (int) ChainChallengeType.CHALLENGE_HERO)
        {
            _model++;
        }
        else
        {
            _model = (int) ChainChallengeType.CHALLENGE_NORMAL;
        }

        UpdateModelBtn(_model);
        RefreshChains(_model);
    }

    private void OnClickFirstButton(GameObject go)
    {
        // Tapping the already selected world returns early, so the list isn't refetched.
        if (_worldId == (int)ChainChallengeWorldType.FIRST)
        {
            return;
        }

        _worldId = (int) ChainChallengeWorldType.FIRST;
        RefreshWorldButton();
        RefreshChains(_model);
    }

    private void OnClickSecondButton(GameObject go)
    {
        if (_worldId == (int)ChainChallengeWorldType.SECOND)
        {
            return;
        }

        _worldId = (int) ChainChallengeWorldType.SECOND;
        RefreshWorldButton();
        RefreshChains(_model);
    }

    private void UpdateModelBtn(int model)
    {
        var btn_bg = _modelBtn.transform.GetComponent<Image>();
        var btn_text = _modelBtn.transform.GetChild(0).GetComponent<UIText>();

        // A mode value outside the three listed types leaves the button's sprite and text
        // unchanged.
        switch (model)
        {
            case (int)ChainChallengeType.CHALLENGE_NORMAL:
                UIUtils.SetSprite(btn_bg, "button_011");
                btn_text.text = Game.LOC_TEXT("STORY_TEXT_01");
                break;
            case (int)ChainChallengeType.CHALLENGE_HARD:
                UIUtils.SetSprite(btn_bg, "button_05");
                btn_text.text = Game.LOC_TEXT("STORY_TEXT_02");
                break;
            case (int)ChainChallengeType.CHALLENGE_HERO:
                UIUtils.SetSprite(btn_bg, "button_04");
                btn_text.text = Game.LOC_TEXT("STORY_TEXT_03");
                break;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        UIUtils.SetLucidSprite(_bg);
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _chainChallengeVos.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 330f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        ChainChallengeItem cell = tableView.GetReusableCell(_chainChallengeItem.reuseIdentifier) as ChainChallengeItem;
        if (cell == null)
        {
            // No recycled cell is available, so the template is cloned under the scroll content
            // without keeping its world position. Its scale is reset, its own components and click
            // handler are bound, and it is shown.
            cell = UnityEngine.Object.Instantiate<ChainChallengeItem>(_chainChallengeItem);
            cell.transform.SetParent(_scrollRect.content, false);
            cell.transform.localScale = Vector3.one;
            cell.InitComponent();
            cell.gameObject.SetActive(true);
        }
        cell.name = "chainChallengeItem" + row;
        cell.UpdateItem(_chainChallengeVos[row]);
        return cell;
    }

    private void RefreshWorldButton()
    {
        var firstImage = _firstButton.GetComponent<Image>();
        var secondImage = _secondButton.GetComponent<Image>();
        // The selected world's button gets button_12_1 and the other gets button_12_2.
        if (_worldId == (int)ChainChallengeWorldType.FIRST)
        {
            UIUtils.SetSprite(firstImage, "button_12_1");
            UIUtils.SetSprite(secondImage, "button_12_2");
        }
        else if (_worldId == (int)ChainChallengeWorldType.SECOND)
        {
            UIUtils.SetSprite(firstImage, "button_12_2");
            UIUtils.SetSprite(secondImage, "button_12_1");
        }
    }
}
