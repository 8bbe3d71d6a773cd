/*
 * Hosts a paged dialog for growing one hero, with level-up, skill, star-advance and merge pages
 * that are created on first use under one content object and switched with left and right buttons.
 * Init fixes the page order and the matching titles. OnEnter drops or restores the merge page
 * depending on whether that game function is active, builds the page dots and opens the page
 * passed in as data. Each switch refreshes the target page, records the outgoing page's
 * RectTransform and runs a DOTween slide, and _isPlaying blocks further clicks until the slide
 * ends. View-model events pass hero changes to the page that shows them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HeroGrowUpView : Dialog
{
    public const string UI_RES_NAME = "HeroGrowUpPanel";

    private UIButton _leftButton;
    private UIButton _rightButton;
    private UIText _titleText;

    private GameObject _pointLayout;
    private GameObject _point;

    private GameObject _content;

    /// <summary>
    /// Page that is shown or about to be shown; RefreshCurrentView and CheckHelpTips branch on it.
    /// </summary>
    private HeroViewType _currentViewType;

    private HeroLevelUpView _heroLevelUpView;
    private HeroAdvanceStarView _heroAdvanceStarView;
    private HeroMergeNewView _heroMergeNewView;
    private HeroSkillNewView _heroSkillNewView;

    /// <summary>
    /// _currentRT is the RectTransform of the page just refreshed and _lastRT is the one sliding
    /// out; both feed MoveAnimation.
    /// </summary>
    private RectTransform _currentRT;
    private RectTransform _lastRT;

    private long _actorHeroId;
    private MainHeroViewModel _viewModel;
    /// <summary>
    /// Page order and titles are parallel lists: the title at index i belongs to the page type at
    /// index i, and _viewIndex indexes both.
    /// </summary>
    private List<HeroViewType> _viewTypeArray;
    private List<string> _titleStrArr;
    private int _viewIndex;
    /// <summary>
    /// True while a slide is running; both arrow handlers return early so a second click cannot
    /// start overlapping tweens.
    /// </summary>
    private bool _isPlaying;
    /// <summary>
    /// Page-indicator dots; entry 0 is the template dot from the layout and the rest are clones
    /// made by CreateRefreshPoint.
    /// </summary>
    private List<GameObject> _pointList = new List<GameObject>();

    /// <summary>
    /// Handle of the delayed help-tip check, cleared in OnExit so it cannot fire after the dialog
    /// closes.
    /// </summary>
    private long _timeId;

    public override void Init()
    {
        base.Init();
        _leftButton = uiComponents.buttons[0] as UIButton;
        _rightButton = uiComponents.buttons[1] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;

        _pointLayout = this.uiComponents.objs[0];
        _point = this.uiComponents.objs[1];

        _content = this.uiComponents.objs[2];

        _viewModel = Game.ViewModelManager.mainHeroViewModel;

        // Default page order; OnEnter may drop merge from the end, and the arrows cycle through
        // whatever pages remain.
        _viewTypeArray = new List<HeroViewType>
        {
            HeroViewType.levelUp,
            HeroViewType.skill,
            HeroViewType.advance,
            HeroViewType.merge,
        };

        // Titles in the same order as _viewTypeArray, so adding or removing merge has to change
        // both lists together.
        _titleStrArr = new List<string> { };
        _titleStrArr.Add(Game.LOC_TEXT("BTN_23"));
        _titleStrArr.Add(Game.LOC_TEXT("BTN_71"));
        _titleStrArr.Add(Game.LOC_TEXT("BTN_24"));
        _titleStrArr.Add(Game.LOC_TEXT("BTN_25"));

        _pointList.Add(_point);
        
    }

    public override void OnEnter()
    {
        base.OnEnter();

        GameData.actor.Notify("HERO_GROW_UP_OPENED", true);

        var gameFunction = DataHelper.GetGameFunction("merge");
        if (gameFunction != null)
        {
            if (gameFunction.CheckActive())
            {
                // Merge is appended again only after an earlier entry removed it, which keeps the
                // list at no more than four pages.
                if (_viewTypeArray.Count < 4)
                {
                    _viewTypeArray.Add(HeroViewType.merge);
                    _titleStrArr.Add(Game.LOC_TEXT("BTN_25"));
                }
            }
            else
            {
                if (_viewTypeArray.Count >= 4)
                {
                    _viewTypeArray.Remove(HeroViewType.merge);
                    _titleStrArr.Remove(Game.LOC_TEXT("BTN_25"));
                }
            }
        }

        // Dots are created before the page is shown because RefreshCurrentView calls RefreshPoint,
        // which reads _pointList.
        CreateRefreshPoint();

        // Data is expected to be a Tuple of the page to open and the hero id; this first display
        // uses no animation.
        if (this.data != null)
        {
            var tempData = this.data as Tuple<HeroViewType, long>;
            this._currentViewType = tempData.First;
            this._actorHeroId = tempData.Second;
            RefreshCurrentView(false);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_rightButton).onClick = this.OnClickRightButton;
        UIEventTrigger.Get(_leftButton).onClick = this.OnClickLeftButton;

        // These += subscriptions are paired with -= in RemoveListener; without that pairing the
        // callbacks would keep running after the dialog is removed.
        _viewModel.ActorHeroSkillChanged += ActorHeroSkillChangeCallback;
        _viewModel.ActorHeroLevelUp += LevelUpCallback;
        _viewModel.ActorHeroAdvance += AdvanceCallback;
        _viewModel.ActorHeroMerge += MergeCallback;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_rightButton).onClick = null;
        UIEventTrigger.Get(_leftButton).onClick = null;

        _viewModel.ActorHeroSkillChanged -= ActorHeroSkillChangeCallback;
        _viewModel.ActorHeroLevelUp -= this.LevelUpCallback;
        _viewModel.ActorHeroAdvance -= this.AdvanceCallback;
        _viewModel.ActorHeroMerge -= this.MergeCallback;
    }

    public override void OnExit()
    {
        base.OnExit();

        GameData.actor.Notify("HERO_GROW_UP_OPENED", false);

        // Cancels the pending CheckHelpTips timeout so no help tip opens after the dialog has
        // exited.
        Utils.ClearTimeout(_timeId);
    }

    private void OnClickRightButton(GameObject go)
    {
        if (_isPlaying)
        {
            return;
        }

        // The outgoing index is saved before it changes so that GetLastRT can find the page that
        // slides out.
        var lastIndex = _viewIndex;

        // Wraps forward: with four pages, index 3 goes back to 0.
        if (_viewIndex < _viewTypeArray.Count - 1)
        {
            _viewIndex++;
        }
        else
        {
            _viewIndex = 0;
        }

        _currentViewType = _viewTypeArray[_viewIndex];

        // Order matters: RefreshCurrentView creates the target page if needed and sets _currentRT,
        // and only then are the outgoing page and both transforms passed to MoveAnimation;
        // direction 1 moves the old page off to the left.
        RefreshCurrentView(true);
        GetLastRT(lastIndex);
        MoveAnimation(1, _currentRT, _lastRT);
    }

    private void OnClickLeftButton(GameObject go)
    {
        if (_isPlaying)
        {
            return;
        }

        var lastIndex = _viewIndex;

        if (_viewIndex > 0)
        {
            _viewIndex--;
        }
        else
        {
            // Wraps backward: from index 0 with four pages, the next index is 3.
            _viewIndex = _viewTypeArray.Count - 1;
        }

        _currentViewType = _viewTypeArray[_viewIndex];

        RefreshCurrentView(true);
        GetLastRT(lastIndex);
        // Direction -1 mirrors the right-button slide, so the old page leaves to the right and the
        // new one enters from the left.
        MoveAnimation(-1, _currentRT, _lastRT);
    }

    private void CreateRefreshPoint()
    {
        // Starts at 1 because the template dot already fills slot 0; with four pages three clones
        // are added. Dots are never destroyed, only hidden by RefreshPoint.
        for (int i = 1; i < _viewTypeArray.Count; i++)
        {
            if (i >= _pointList.Count)
            {
                var point = GameObject.Instantiate(_point, _pointLayout.transform, false);
                _pointList.Add(point);
            }
        }
    }

    private void RefreshPoint()
    {
        // Dots past the current page count are hidden; on each visible dot the first child is the
        // highlight, and it is turned on only at _viewIndex.
        for (int i = 0; i < _pointList.Count; i++)
        {
            var point = _pointList[i];
            if (i < _viewTypeArray.Count)
            {
                point.SetActive(true);

                if (point.transform.childCount != 0)
                {
                    point.transform.GetChild(0).gameObject.SetActive(false);

                    if (i == _viewIndex)
                    {
                        point.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                point.SetActive(false);
            }
        }
    }

    private void ActorHeroSkillChangeCallback(ActorHero ah)
    {
        // The skill page exists only after it has been shown once, so skill events that arrive
        // before then are ignored.
        if (this._heroSkillNewView != null)
        {
            this._heroSkillNewView.RefreshView(ah.id);
        }
    }

    private void RefreshCurrentView(bool isPlayAnimation)
    {
        // The title is reset to its resting position in case an earlier slide moved it.
        _titleText.transform.localPosition = Vector2.zero;

        // When animating, the previous page is kept visible so it can slide out; otherwise it is
        // hidden before the new page is placed.
        if (_currentRT != null)
        {
            if (isPlayAnimation)
            {
                _currentRT.gameObject.SetActive(true);
            }
            else
            {
                _currentRT.gameObject.SetActive(false);
            }
        }

        switch (_currentViewType)
        {
            case HeroViewType.levelUp:
                // _viewIndex is set from the page type, so the arrows, title and dots stay in step
                // when OnEnter data chooses the page instead of an arrow.
                _viewIndex = 0;
                RefreshLevelUpView();
                _currentRT = _heroLevelUpView.GetComponent<RectTransform>();
                break;
            case HeroViewType.skill:
                _viewIndex = 1;
                RefreshSkillView();
                _currentRT = _heroSkillNewView.GetComponent<RectTransform>();
                break;
            case HeroViewType.advance:
                _viewIndex = 2;
                RefreshAdvanceStarView();
                _currentRT = _heroAdvanceStarView.GetComponent<RectTransform>();
                break;
            case HeroViewType.merge:
                _viewIndex = 3;
                RefreshMergeView();
                _currentRT = _heroMergeNewView.GetComponent<RectTransform>();
                break;
            case HeroViewType.evolution:
                break;
        }

        RefreshPoint();

        // Without animation the title is set at once and help tips are checked after 0.1 seconds;
        // with animation, MoveAnimation does both when the slide ends.
        if (!isPlayAnimation)
        {
            RefreshTitle();
            _timeId = Utils.SetTimeout(() =>
            {
                CheckHelpTips();
            }, 0.1f);
        }

        // An animated page is hidden here, and MoveAnimation later places it off-screen and shows
        // it; a direct open snaps it to the centre.
        if (_currentRT != null)
        {
            if (isPlayAnimation)
            {
                _currentRT.gameObject.SetActive(false);
            }
            else
            {
                _currentRT.localPosition = Vector2.zero;
                _currentRT.gameObject.SetActive(true);
            }
        }
    }

    private void RefreshLevelUpView()
    {
        // Each page is instantiated from its prefab the first time it is needed, parented under
        // _content without keeping its world position, and reused afterwards; the three methods
        // below follow the same pattern.
        if (_heroLevelUpView == null)
        {
            var go = PrefabUtils.GetGameObject("HeroLevelUpPanel");
            go.transform.SetParent(_content.transform, false);
            go.transform.localPosition = Vector3.zero;
            _heroLevelUpView = go.AddComponent<HeroLevelUpView>();
            _heroLevelUpView.Initialize();
        }
        _heroLevelUpView.RefreshView(_actorHeroId);
    }

    private void RefreshAdvanceStarView()
    {
        if (_heroAdvanceStarView == null)
        {
            var go = PrefabUtils.GetGameObject("HeroAdvanceStarPanel");
            go.transform.SetParent(_content.transform, false);
            go.transform.localPosition = Vector3.zero;
            _heroAdvanceStarView = go.AddComponent<HeroAdvanceStarView>();
            _heroAdvanceStarView.Initialize();
        }
        _heroAdvanceStarView.RefreshView(_actorHeroId);
    }

    private void RefreshMergeView()
    {
        if (_heroMergeNewView == null)
        {
            var go = PrefabUtils.GetGameObject("HeroMergePanel");
            go.transform.SetParent(_content.transform, false);
            go.transform.localPosition = Vector3.zero;
            _heroMergeNewView = go.AddComponent<HeroMergeNewView>();
            _heroMergeNewView.Initialize();
        }
        _heroMergeNewView.RefreshView(_actorHeroId);
    }

    private void RefreshSkillView()
    {
        if (_heroSkillNewView == null)
        {
            var go = PrefabUtils.GetGameObject("HeroSkillPanel");
            go.transform.SetParent(_content.transform, false);
            go.transform.localPosition = Vector3.zero;
            _heroSkillNewView = go.AddComponent<HeroSkillNewView>();
            _heroSkillNewView.Initialize();
        }
        _heroSkillNewView.RefreshView(_actorHeroId);
    }

    /// <summary>
    /// These callbacks refresh their page with the hero id carried by the event, and each expects
    /// its page to exist already.
    /// </summary>
    private void LevelUpCallback(ActorHero ah)
    {
        _heroLevelUpView.RefreshView(ah.id);
    }

    private void AdvanceCallback(ActorHero ah)
    {
        _heroAdvanceStarView.RefreshView(ah.id);
    }

    private void MergeCallback(ActorHero ah)
    {
        _heroMergeNewView.RefreshView(ah.id);
    }

    private void MoveAnimation(int direction, RectTransform currentRT, RectTransform lastRT)
    {
        // The distance moves a page fully off-screen plus a margin; at a screen width of 1080
        // pixels, pages move 1380 units.
        var moveDistance = Screen.width + 300;
        var moveTime = 0.3f;
        var delayTime = 0.1f;

        _isPlaying = true;

        // Timeline with 0.3 s moves and 0.1 s delays: the old page slides out from 0 to 0.3 s and
        // is then hidden. The title slides out from 0.1 to 0.4 s. At 0.4 s the new page and the
        // title are placed on the opposite side and the title text changes. Both slide back to 0
        // from 0.5 to 0.8 s, and at 0.8 s help tips are checked and clicks are accepted again.
        Sequence s = DOTween.Sequence();
        s.Insert(0f, lastRT.DOLocalMoveX(-moveDistance * direction, moveTime));
        s.InsertCallback(moveTime, () =>
        {
            lastRT.gameObject.SetActive(false);
        });
        s.Insert(delayTime, _titleText.transform.DOLocalMoveX(-moveDistance * direction, moveTime));
        s.InsertCallback(delayTime + moveTime, () =>
        {
            currentRT.localPosition = new Vector2(moveDistance * direction, 0);
            _titleText.transform.localPosition = new Vector2(moveDistance * direction, 0);
            currentRT.gameObject.SetActive(true);
            RefreshTitle();
        });
        s.Insert(delayTime + moveTime + delayTime, currentRT.DOLocalMoveX(0, moveTime));
        s.Insert(delayTime + moveTime + delayTime, _titleText.transform.DOLocalMoveX(0, moveTime));
        s.InsertCallback(delayTime + moveTime + delayTime + moveTime, () =>
        {
            CheckHelpTips();
            _isPlaying = false;
        });
    }

    /// <summary>
    /// Maps the outgoing page type to its view's RectTransform; that view already exists because it
    /// was on screen before the switch.
    /// </summary>
    private void GetLastRT(int lastIndex)
    {
        switch (_viewTypeArray[lastIndex])
        {
            case HeroViewType.levelUp:
                _lastRT = _heroLevelUpView.GetComponent<RectTransform>();
                break;
            case HeroViewType.skill:
                _lastRT = _heroSkillNewView.GetComponent<RectTransform>();
                break;
            case HeroViewType.advance:
                _lastRT = _heroAdvanceStarView.GetComponent<RectTransform>();
                break;
            case HeroViewType.merge:
                _lastRT = _heroMergeNewView.GetComponent<RectTransform>();
                break;
            case HeroViewType.evolution:
                break;
        }
    }

    private void RefreshTitle()
    {
        // Reads the title at _viewIndex, so the index has to stay within the bounds of
        // _titleStrArr.
        var title = _titleStrArr[_viewIndex];
        _titleText.text = title;
    }


    private void CheckHelpTips()
    {
        // Shows a page's help tip only when LocalHelpTips reports it as a first showing; the
        // skill, formation and evolution pages show none.
        switch (_currentViewType)
        {
            case HeroViewType.formation:
                break;
            case HeroViewType.levelUp:
                if (LocalHelpTips.CheckFirstHelpTips(GameConstant.HELP_LEVELUP))
                {
                    Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_LEVELUP, null), false, true);
                }
                break;
            case HeroViewType.advance:
                if (LocalHelpTips.CheckFirstHelpTips(GameConstant.HELP_RARITYUP))
                {
                    Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_RARITYUP, null), false, true);
                }
                break;
            case HeroViewType.merge:
                if (LocalHelpTips.CheckFirstHelpTips(GameConstant.HELP_MERGEUP))
                {
                    Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_MERGEUP, null), false, true);
                }
                break;
            case HeroViewType.evolution:

                break;
            case HeroViewType.skill:
                break;
        }
    }
}
