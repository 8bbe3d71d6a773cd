/*
 * Shows one story chapter's sites for a world, difficulty model and chapter number taken from the
 * StoryVO passed in as view data. OnEnter resolves the ChapterVO, opens the companion views and
 * fills the title, model button and site cells. It then runs a popup chain of awards, task tips
 * and tips, followed by newly opened sites, chapters and difficulty alerts. The model button and
 * alert handlers rewrite _worldId, _model, _sn, _storyVo and _chapterVO before refreshing. Site
 * cells are pooled in _storyItemList, which starts with the template cell.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoryNewView : BaseView
{
    public const string UI_RES_NAME = "StoryNewPanel";

    private ScrollRect _scrollRect;
    private UIButton _modelBtn;
    private Image _background;

    private UIText _chapterTitleText;
    private StoryItem _storyItem;
    private GameObject _storyItemObj;

    /// <summary>
    /// _model takes the values listed in _mapTypes: 1, 2, 3 for world 1 and 21, 22, 23 for world 2.
    /// </summary>
    private int _model = 1;
    private int _sn = 1;
    private int _worldId;
    private bool _refreshEnable = false;

    private StoryViewModel _viewModel;
    private ChapterVO _chapterVO;
    private StoryVO _storyVo;
    /// <summary>
    /// Only worlds 1 and 2 have entries. OnClickModelBtn indexes this dictionary directly by
    /// _worldId.
    /// </summary>
    private readonly Dictionary<int, List<int>> _mapTypes;
    private int _maxOpenedSn;

    private List<StoryItem> _storyItemList;

    public StoryNewView()
    {
        _mapTypes = new Dictionary<int, List<int>>()
        {
            {1,new List<int>(){1,2,3}},
            {2,new List<int>(){21,22,23}},
        };
        _storyItemList = new List<StoryItem>();
    }

    public override void Init()
    {
        base.Init();
        dispose = true;
        InitComponent();
        _viewModel = Game.ViewModelManager.storyViewModel;
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    private void InitComponent()
    {
        _background = uiComponents.images[0];
        _modelBtn = uiComponents.buttons[0] as UIButton;
        _chapterTitleText = uiComponents.texts[0] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _storyItemObj = uiComponents.objs[0];
        _storyItem = _storyItemObj.AddComponent<StoryItem>();
        _storyItem.InitComponent();
        // The template cell itself is the first pooled item, so RefreshSites fills it for index 0.
        _storyItemList.Add(_storyItem);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        var storyVo = (StoryVO) data;
        _storyVo = storyVo;
        _worldId = storyVo.worldId;
        _model = storyVo.model;
        _sn = storyVo.sn;
        _chapterVO = _viewModel.GetChapterVo(_worldId, _model, _sn);
        // This value is captured here so ShowNewOpenedChapter can compare it with openedChapterSn
        // after UpdateOpenedChapterSn.
        _maxOpenedSn = _storyVo.openedChapterSn;
        
        Game.ViewManager.ShowView<CombatTeamsView>();
        Game.ViewManager.ShowView<StoryNewHeadView>(_worldId);
        Game.ViewManager.ShowView<MainButtonView>();
        
        SetBackground();
        RefreshStoryView();
        // Starts the award and tip popups. The new-site, new-chapter and difficulty steps run only
        // after the last popup calls back.
        OnCombatEnd();
        ShowSiteDetail(storyVo.showDetail,storyVo.siteId);
        if (_storyVo.showGuideScore)
        {
            Game.ViewManager.ShowView<GuideScoreView>(); 
        }
        Game.DDNAManager.SendGameFlow("open_story",string.Empty,_chapterVO.chapterId.ToString(),string.Empty,string.Empty);
    }
    
    private void SetBackground()
    {
        UIUtils.SetOnceSprite(_background, "world_map_" + _worldId);
    }

    private void RefreshStoryView()
    {
        _chapterTitleText.text = _chapterVO.chapterName;
        UpdateModelBtn();
        RefreshSites();
    }

    private void RefreshSites()
    {
        // Every pooled cell is hidden first, so cells beyond this chapter's site count stay
        // hidden.
        foreach (var storyItem in _storyItemList)
        {
            storyItem.gameObject.SetActive(false);
        }

        List<SiteVO> siteVOList = _chapterVO.siteVos;
        for (int i = 0; i < siteVOList.Count; i++)
        {
            //从瘦身考虑，生成固定数量的site item 然后在item中update数据
            StoryItem storyItem;
            // A cell is cloned only when index i has no pooled cell yet. For example, 8 sites with
            // 5 pooled cells clone 3 more, and the clones stay in the pool.
            if (i > _storyItemList.Count-1)
            {
                storyItem = Instantiate(_storyItem);
                storyItem.transform.SetParent(_scrollRect.content, false);
                storyItem.transform.localScale = Vector3.one;
                storyItem.gameObject.SetActive(false);
                storyItem.InitComponent();
                _storyItemList.Add(storyItem);
            }
            else
            {
                storyItem = _storyItemList[i];
            }

            var siteVO = siteVOList[i];
            storyItem.UpdateStoryItem(siteVO);
            // This runs after UpdateStoryItem and overrides any hiding it did: a site shows only
            // when its sn is at most openedSiteSn.
            storyItem.gameObject.SetActive(siteVO.sn <= _storyVo.openedSiteSn);
        }
        _scrollRect.DOVerticalNormalizedPos(1, 0);
    }

    private void ShowNewOpenedSite()
    {
        List<SiteVO> siteVOList = _chapterVO.siteVos;
        for (int i = 0; i < siteVOList.Count; i++)
        {
            // This depends on RefreshSites having grown the pool to at least siteVos.Count. Unlike
            // RefreshSites, it shows every site of the chapter whatever openedSiteSn is.
            StoryItem storyItem = _storyItemList[i];
            storyItem.gameObject.SetActive(true);
        }
        _scrollRect.DOVerticalNormalizedPos(1, 0);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_modelBtn).onClick = OnClickModelBtn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_modelBtn).onClick = null;
    }

    private void OnCombatEnd()
    {
        GameUtil.ShowCombatAwards(_storyVo.awardVos, () =>
        {
            GameUtil.ShowTaskTips(() =>
            {
                GameUtil.ShowTips(_storyVo.tipList, () =>
                {
                    OnTasksShowEnd();
                });
            });
        });
    }

    private void OnTasksShowEnd()
    {
        GameUtil.CheckGuideTip("storyItem");
        // With an unlock message, the remaining steps wait for the red button of the unlock alert.
        // The blue button only goes to the unlocked function and does not run them.
        if (_storyVo.gameFunction != null && !string.IsNullOrEmpty(_storyVo.gameFunction.unlockMessage))
        {
            ShowNewGameFunctionOpened(() =>
            {
                //显示已开启的关卡
                ShowNewOpenedSite();
                //显示新开启的章节
                ShowNewOpenedChapter();
                //显示普通关卡提示
                AlertNewTypeChapterOpenedTip();

            });
        }
        else
        {
            //显示已开启的关卡
            ShowNewOpenedSite();
            //显示新开启的章节
            ShowNewOpenedChapter();
            //显示普通关卡提示
            AlertNewTypeChapterOpenedTip();
        }
    }

    private void ShowNewOpenedChapter()
    {
        // Only models 1 and 21 can reveal a new chapter here.
        if (_model != 1 && _model != 21)
        {
            return;
        }
        Log.Debug("_maxOpenedSn === >", _maxOpenedSn);
        _storyVo.UpdateOpenedChapterSn();
        Log.Debug("_maxOpenedSn === >", _storyVo.openedChapterSn);
        // Nothing new opened if the refreshed openedChapterSn is not above the value captured in
        // OnEnter. Otherwise the world map opens on the new chapter; for example, 4 before and 5
        // after opens chapter 5.
        if (_maxOpenedSn >= _storyVo.openedChapterSn)
        {
            return;
        }
        Game.ViewManager.OpenWorldMapView(new Tuple<int, int>(_worldId,_storyVo.openedChapterSn));
    }
    
    private void AlertNewTypeChapterOpenedTip()
    {
        if (!_storyVo.newDiffOpen)
        {
            return;
        }

        // In world 1, chapter 13 offers the next model: model 1 leads to model 2, and model 2 to
        // model 3. Each choice jumps to chapter 2 and rebuilds the view through RefreshStoryView.
        if (_worldId == 1 && _model == 1 && _sn == 13)
        {
            AlertView view = Game.ViewManager.ShowView<AlertView>();
            view.SetContent(Game.LOC_TEXT("SITE_TEXT_10"))
                .SetBlueLabel(Game.LOC_TEXT("BTN_01"))
                .SetRedLabel(Game.LOC_TEXT("BTN_02"))
                .SetBlueBtnHandler(() =>
                {
                    _worldId = 1;
                    _model = 2;
                    _sn = 2;
                    _storyVo = StoryVO.Initialize(1, 2, _sn);
                    _chapterVO = _viewModel.GetChapterVo(_worldId, _model, _sn);
                    _maxOpenedSn = _storyVo.openedChapterSn;
                    RefreshStoryView();
                });
        }
        if (_worldId == 1 && _model == 2 && _sn == 13)
        {
            AlertView view = Game.ViewManager.ShowView<AlertView>();
            view.SetContent(Game.LOC_TEXT("SITE_TEXT_11"))
                .SetBlueLabel(Game.LOC_TEXT("BTN_01"))
                .SetRedLabel(Game.LOC_TEXT("BTN_02"))
                .SetBlueBtnHandler(() =>
                {
                    _worldId = 1;
                    _model = 3;
                    _sn = 2;
                    _storyVo = StoryVO.Initialize(1, 3, _sn);
                    _chapterVO = _viewModel.GetChapterVo(_worldId, _model, _sn);
                    _maxOpenedSn = _storyVo.openedChapterSn;
                    RefreshStoryView();
                });
        }
    }

    private void ShowNewGameFunctionOpened(Action callback)
    {
        GameFunction gf = _storyVo.gameFunction;
        if (gf != null)
        {
            AlertView alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(gf.unlockMessage)
                .SetBlueLabel(Game.LOC_TEXT("BTN_81"))
                .SetBlueBtnHandler(() =>
                {
                    GameUtil.GotoGuideGameFunction(gf);
                })
                .SetRedLabel(Game.LOC_TEXT("BTN_02"))
                .SetRedBtnHandler(() =>
                {
                    Utils.SafeInvoke(callback);
                });
        }
    }

    private void OnClickModelBtn(GameObject go)
    {
        
        // The button moves to the next model in the world's list and wraps to the first. For world
        // 2 and model 23, index 2 wraps to 0, giving 21. If _model is not in the list, FindIndex
        // returns -1 and the result is also the first entry.
        var modelArray = _mapTypes[_worldId];
        var modelIndex = modelArray.FindIndex(x => x == _model);
        modelIndex = modelIndex + 1 >= modelArray.Count ? 0 : modelIndex + 1;
        _model = modelArray[modelIndex];
        
        // _storyVo is rebuilt for the new model first, because RefreshSites reads openedSiteSn
        // from it.
        _storyVo = StoryVO.Initialize(_storyVo.worldId,_model,_sn);
        
        UpdateModelBtn();
        _chapterVO = _viewModel.GetChapterVo(_worldId, _model, _sn);
        RefreshSites();
    }

    private void UpdateModelBtn()
    {
        var modelButtonImage = _modelBtn.transform.GetComponentInChildren<Image>();
        var modelButtontextImage = _modelBtn.transform.GetComponentInChildren<UIText>();
        _modelBtn.gameObject.SetActive(CheckModelButton());
        switch (_model)
        {
            case 1:
            case 21:
                UIUtils.SetSprite(modelButtonImage, "button_011");
                modelButtontextImage.text = Game.LOC_TEXT("STORY_TEXT_01");
                break;
            case 2:
            case 22:
                UIUtils.SetSprite(modelButtonImage, "button_05");
                modelButtontextImage.text = Game.LOC_TEXT("STORY_TEXT_02");
                break;
            case 3:
            case 23:
                UIUtils.SetSprite(modelButtonImage, "button_04");
                modelButtontextImage.text = Game.LOC_TEXT("STORY_TEXT_03");
                break;
            default:
                Log.Debug("");
                break;
        }
    }

    private bool CheckModelButton()
    {
        // Models 1 and 21 look for a chapter with the current sn under model 2 or 22. Models 2, 3,
        // 22 and 23 always show the button, and any other model queries with subModel 0.
        int subModel = 0;
        switch (_model)
        {
            case 1:
                subModel = 2;
                break;
            case 21:
                subModel = 22;
                break;
            case 2:
            case 3:
            case 22:
            case 23:
                return true;
        }

        bool hasData = false;
        Dictionary<int, Chapter> chapters = DataHelper.GetChapters(_worldId, subModel);
        if (chapters.ContainsKey(_chapterVO.sn))
        {
            hasData = true;
        }
        return hasData;
    }

    private void ShowSiteDetail(bool isShow, int siteId)
    {
        if (!isShow)
        {
            return;
        }
        Game.ViewManager.ShowView<SiteDetailView>(siteId);
    }

    public override void OnExit()
    {
        base.OnExit();
        // Any guide tip still open is closed together with this view.
        if (Game.ViewManager.GetView<GuideTipView>() != null)
        {
            Game.ViewManager.CloseView<GuideTipView>();
        }
    }
}
