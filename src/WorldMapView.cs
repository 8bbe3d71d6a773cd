/*
 * A full-screen world map that scrolls horizontally between map pages, with one ChapterMap per
 * content child and left and right buttons to step between them. OnEnter reads the page number and
 * the highest chapter number from a Tuple passed as view data. It jumps to that page without
 * animation and sets the arrows. Each step changes _sn, and MoveContentRect then tweens the
 * scroll. When the tween completes, the current page and its neighbours are refreshed. _scrolling
 * blocks further steps until half a second after the tween ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnicPopSysMessage;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class WorldMapView : BaseView
{
    public const string UI_RES_NAME = "WorldmapPanel";

    private ScrollRect _scrollRect;

    private Button _leftBtn;
    private Button _rightBtn;
    private Text _titleText;
    private CanvasGroup _controlsGroup;

    private int _sn;

    private readonly Dictionary<int, int> _maps;
    private WorldMapViewModel _viewModel;
    private int _chapterMaxSn;
    private bool _scrolling;

    public WorldMapView()
    {
        // Maps each page number to the id passed with it to GetChapters: page 1 uses 1 and page 2
        // uses 21. CheckMapStatus returns false for any page without an entry.
        _maps = new Dictionary<int, int> {{1, 1}, {2, 21}};
    }

    public override void Init()
    {
        base.Init();
        dispose = true;
        _viewModel = Game.ViewModelManager.worldMapViewModel;
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponent();
    }

    public override void OnBackKeyHandler()
    {
        Game.ViewManager.OpenMainCityView(null);
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0];
        _titleText.text = Game.LOC_TEXT("STORY_TEXT_06");
        _scrollRect = uiComponents.scrollRects[0];
        _leftBtn = uiComponents.buttons[0];
        _rightBtn = uiComponents.buttons[1];
        _controlsGroup = uiComponents.objs[1].GetComponent<CanvasGroup>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.ViewManager.ShowView<WorldMapHeadView>(null, false, true);
        Game.ViewManager.ShowView<MainButtonView>(null, false, true);


        // The data must be a Tuple of (page number, highest chapter number). The second value is
        // handed to RefreshChapters to choose which chapter animates.
        var chapterSn = (Tuple<int, int>) data;
        _sn = chapterSn.First;
        _chapterMaxSn = chapterSn.Second;
        MoveContentRect(false);
        CheckChapter();
        GameUtil.CheckGuideTip("worldMap");
    }

    public override void OnExit()
    {
        base.OnExit();
        // Controls are hidden on exit and fade back in when the next scroll completes.
        _controlsGroup.alpha = 0;

        if (Game.ViewManager.GetView<GuideTipView>())
        {
            Game.ViewManager.CloseView<GuideTipView>();
        }
    }

    private void MoveContentRect(bool animate = true)
    {
        _scrolling = true;
        var chapterSn = _sn;
        if (animate)
        {
            _controlsGroup.DOKill();
            _controlsGroup.DOFade(0, 0.1f);
        }

        // The normalized position for page sn among N pages is (sn-1)/(N-1). With 3 pages, page 2
        // sits at 0.5.
        var posX = (float) (_sn - 1) / (_scrollRect.content.childCount - 1);
        _scrollRect.DOHorizontalNormalizedPos(posX, !animate ? 0 : 0.5f)
            .OnComplete(() =>
            {
                // If the page changed while the tween ran, the move restarts toward the new page
                // instead of refreshing the old one.
                if (chapterSn != _sn)
                {
                    MoveContentRect();
                    return;
                }

                // _scrolling is cleared half a second later, so arrow clicks are ignored during
                // the move and a short settle time.
                Utils.SetTimeout(() => { _scrolling = false; }, 0.5f);
                _controlsGroup.DOKill();
                _controlsGroup.DOFade(1, 0.3f);
                InitializeCurrentChapter(_sn);
            });
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_leftBtn).onClick = ToPreChapter;
        UIEventTrigger.Get(_rightBtn).onClick = ToNextChapter;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_leftBtn).onClick = null;
        UIEventTrigger.Get(_rightBtn).onClick = null;
    }

    private void ToPreChapter(GameObject go)
    {
        if (_scrolling) return;
        if (_sn - 1 <= 0)
            return;
        _sn -= 1;
        // The title uses the target page's stored mapTitleName, set by that page's last
        // RefreshChapters. It is set again once the scroll completes.
        RefreshMapTitle(_sn);
        MoveContentRect();
        CheckChapter();
    }

    private void ToNextChapter(GameObject go)
    {
        if (_scrolling) return;
        if (_sn + 1 > _scrollRect.content.childCount)
            return;
        _sn += 1;
        RefreshMapTitle(_sn);
        MoveContentRect();
        CheckChapter();
    }

    private void CheckChapter()
    {
        _leftBtn.gameObject.SetActive(_sn - 1 > 0);
        _rightBtn.gameObject.SetActive(_scrollRect.content.childCount - _sn > 0);
        _rightBtn.gameObject.SetActive(CheckMapStatus(_sn + 1));
    }

    private bool CheckMapStatus(int sn)
    {
        var status = false;
        if (_maps.ContainsKey(sn))
        {
            var chapters = _viewModel.GetChapters(sn, _maps[sn]);
            // A page counts as open when its chapter 1 exists and that chapter's status is not -1.
            if (chapters.ContainsKey(1) && chapters[1].status != -1)
            {
                status = true;
            }
        }

        return status;
    }

    /// <summary>
    /// Refreshes the page and its in-range neighbours, so page 1 of 2 refreshes 1 and 2. Only the
    /// current page's callback loads its chapters and sets the title.
    /// </summary>
    private void InitializeCurrentChapter(int sn, Action completeHandler = null)
    {
        var sns = new List<int> {sn};
        if (sn - 1 >= 1)
        {
            sns.Add(sn - 1);
        }

        if (sn + 1 <= _scrollRect.content.childCount)
        {
            sns.Add(sn + 1);
        }

        foreach (var index in sns)
        {
            var chapterMap = GetChapterMap(index - 1);
            var sn1 = index;
            chapterMap.Refresh(index, () =>
            {
                if (sn1 == _sn)
                {
                    RefreshCurrentMapChaptersStatus(sn1);
                    RefreshMapTitle(_sn);
                }
            });
        }
    }

    private void RefreshCurrentMapChaptersStatus(int sn)
    {
        var chapterMap = GetChapterMap(sn - 1);
        // The map id is looked up with sn while the page number passed is _sn. The two are equal
        // here, because the callback only runs for the current page.
        var currentWorldChapters = _viewModel.GetChapters(_sn, _maps[sn]);
        chapterMap.RefreshChapters(currentWorldChapters, _chapterMaxSn);
    }

    private void RefreshMapTitle(int sn)
    {
        var chapterMap = GetChapterMap(sn - 1);
        var mapTitle = chapterMap.mapTitleName;
        _titleText.text = mapTitle;
    }

    private ChapterMap GetChapterMap(int index)
    {
        var child = _scrollRect.content.GetChild(index).gameObject;
        var chapterMap = child.GetComponent<ChapterMap>();
        // A ChapterMap is added and initialized on first access. Initialize's result is cast back
        // to ChapterMap.
        if (chapterMap == null) chapterMap = (ChapterMap) child.AddComponent<ChapterMap>().Initialize();
        return chapterMap;
    }
}
