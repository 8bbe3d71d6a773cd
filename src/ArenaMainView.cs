/*
 * Runs the arena main screen. Init fetches the prefab's texts, buttons, images and objects by
 * index and clones one win marker into seven. OnEnter reads the arena status from the shared view
 * model, fills the season panels and slides the content in behind a click mask. RefreshSeason
 * chooses between the season-ended panel and the live panel. The live panel fills bonus hero
 * animations, scores, win markers, tier and a per-second countdown that calls RefreshSeason again
 * when time runs out. The combat button checks the local team, remaining attempts and purchase
 * costs before asking the view model for opponents, and WinItem draws a tick or cross per marker
 * status.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using SRF;
using UnicCommon;

public class ArenaMainView : BaseView
{
	public const string UI_RES_NAME = "ArenaMainPanel";

	private UIButton _helpButton;
	private UIButton _combatButton;
	private UIText _seasonTierText;
    private UIText _seasonText;
	private UIText _scoreAtkScoreText;
	private UIText _seasonCountDownText;
	private UIText _titleText;
	private UIText _winCountText;
	private UIText _currentAtkScoreText;
    private UIText _consumeAmountText;

	private Image _seasonTierImage;
    private Image _clickMask;
    private GameObject _seasonEndObj;
	private GameObject _heroLayout;
	private GameObject _winLayout;
    private GameObject _seasonTierObj;
    private GameObject _contentBG;
    private GameObject _content;

    private UIComponents _endUIComponents;
    private UIText _endSeasonStepText;
    private UIText _endSeasonText;
    private UIText _endSeasonEndText;

    private RectTransform _contentRect;

	private ArenaViewModel _viewModel;
    private List<WinItem> _winItems = new List<WinItem>();
    private int[] _seasonHeros;
	/// <summary>
	/// Fixed number of win markers, also used as the denominator of the win count text, so 3 wins
	/// render as 3/7.
	/// </summary>
	private const int _winItemCount = 7;
    /// <summary>
    /// Arena status read from the view model on each OnEnter; RefreshSeason, RefreshSeasonTier and
    /// OnClickSeasonTier compare it with the GameConstant arena status values.
    /// </summary>
    private int _status;
    /// <summary>
    /// Season end in server milliseconds, compared with TimeUtil.ServerMilliseconds by
    /// RefreshSeason and by the countdown.
    /// </summary>
    private long _endTime;
    /// <summary>
    /// Cleared while an opponent request is pending, so further taps on the combat button are
    /// ignored until the request's callback runs.
    /// </summary>
    private bool _isCanClick = true;
	/// <summary>
	/// Handle of the enter animation coroutine, started on Game.Mono so OnExit can stop it there.
	/// </summary>
	private Coroutine _coroutine;

    public ArenaMainView()
    {
	}

	public override void	Init()
	{
		base.Init();

		dispose = true;

		_viewModel = Game.ViewModelManager.arenaViewModel;

		InitComponent();
    }

	private void InitComponent()
	{
		// Widgets are taken by position in the prefab's UIComponents lists, so reordering those
		// lists in the prefab changes which field receives which widget.
		_helpButton = uiComponents.buttons[0] as UIButton;
		_combatButton = uiComponents.buttons[1] as UIButton;
		_combatButton.buttonText.text = Game.LOC_TEXT("BTN_37");

		_seasonTierText = uiComponents.texts[0] as UIText;
        // Placeholder values shown until RefreshSeason writes real data during OnEnter.
        _seasonTierText.text = "0";
        _seasonText = uiComponents.texts[1] as UIText;
        _seasonText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_06");
		_scoreAtkScoreText = uiComponents.texts[2] as UIText;
		_scoreAtkScoreText.text = "0";
		_seasonCountDownText = uiComponents.texts[3] as UIText;
		_seasonCountDownText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_02", 100);
		_titleText = uiComponents.texts[4] as UIText;
		_titleText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_03");
		_winCountText = uiComponents.texts[5] as UIText;
		_winCountText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_04", string.Format("<color=#fff4b9ff>{0}/{1}</color>", 0, _winItemCount));
		_currentAtkScoreText = uiComponents.texts[6] as UIText;
		_currentAtkScoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_05", string.Format("<color=#fff4b9ff>{0}</color>", 0));
		
		_seasonTierImage = uiComponents.images[0];
        _clickMask = uiComponents.images[1];
		_seasonEndObj = uiComponents.objs[0];
		_heroLayout = uiComponents.objs[1];
		_winLayout = uiComponents.objs[2];
        _seasonTierObj = uiComponents.objs[3];
        _contentBG = uiComponents.objs[4];
        _content = uiComponents.objs[5];

        _contentRect = _content.GetComponent<RectTransform>();

        // The season-ended panel carries its own UIComponents, indexed separately from the main
        // view's lists.
        _endUIComponents = _seasonEndObj.GetComponent<UIComponents>();
        _endSeasonStepText = _endUIComponents.texts[0] as UIText;
        _endSeasonText = _endUIComponents.texts[1] as UIText;
        _endSeasonText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_06");
        _endSeasonEndText = _endUIComponents.texts[2] as UIText;
        _endSeasonEndText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_016");

		// Win markers are built last because they are parented under _winLayout, which is fetched
		// above.
		InitWinItems();
    }

	/// <summary>
	/// Turns the first child of _winLayout into a WinItem and clones it six more times under the
	/// same parent, giving _winItemCount markers in layout order. Each copy runs its own
	/// Initialize, and every marker starts UNOPEN.
	/// </summary>
	private void InitWinItems()
	{
		WinItem item = _winLayout.transform.GetChild(0).gameObject.AddComponent<WinItem>();
		item.Initialize();
        _winItems.Add(item);
		for (int i = 0; i < _winItemCount - 1; i++)
		{
			WinItem copyItem = UnityEngine.Object.Instantiate(item, _winLayout.transform, false);
			copyItem.Initialize();
			_winItems.Add(copyItem);
		}

		for (int i = 0; i < _winItemCount; i++)
		{
			_winItems[i].status = WinItem.UNOPEN;
		}
	}

	public override void	OnEnter()
	{
		base.OnEnter();
		Game.ViewManager.ShowView<CombatTeamsView>();
		Game.ViewManager.ShowView<ArenaTopView>();
		Game.ViewManager.ShowView<MainButtonView>();

		_status = _viewModel.GetArenaStatus();

		RefreshSeason();

        // The mask blocks input while the content starts 1600 units to the side;
        // PlayEnterAnimation hides the mask when the slide completes.
        _clickMask.gameObject.SetActive(true);
        _contentRect.anchoredPosition = new Vector2(1600f, 0f);
        _coroutine = Game.Mono.StartCoroutine(PlayEnterAnimation());
	}

    /// <summary>
    /// Waits 0.1 seconds, then tweens the content's x anchor to 0 over 0.3 seconds. On completion
    /// it unblocks input and opens the arena help tips when LocalHelpTips.CheckFirstHelpTips
    /// returns true for the arena help key.
    /// </summary>
    private IEnumerator PlayEnterAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        _contentRect.DOAnchorPosX(0, 0.3f).OnComplete(() =>
        {
            _clickMask.gameObject.SetActive(false);
            if (LocalHelpTips.CheckFirstHelpTips(GameConstant.HELP_ARENA))
            {
                Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_ARENA, null));
            }
        });
    }

	/// <summary>
	/// The season counts as ended when server time is past _endTime or the status is settled,
	/// settling or awarded, and then only the end panel with the current tier shows. Otherwise the
	/// live panel shows and every section refreshes, including the countdown. _status is not
	/// re-read here, so a call from the countdown uses the value read in OnEnter.
	/// </summary>
	private void RefreshSeason()
	{
        _endTime = _viewModel.GetEndTime();
        if (TimeUtil.ServerMilliseconds > _endTime || 
            _status == GameConstant.ACTOR_ARENA_STATUS_SETTLED || 
            _status == GameConstant.ACTOR_ARENA_STATUS_SETTLING ||
            _status == GameConstant.ACTOR_ARENA_STATUS_AWARDED)
        {
            _seasonEndObj.SetActive(true);
            _endSeasonStepText.text = _viewModel.GetCurrentSeasonTier().ToString();
            _seasonTierObj.SetActive(false);
            _contentBG.SetActive(false);
        }
        else
        {
            _seasonEndObj.SetActive(false);
            _seasonTierObj.SetActive(true);
            _contentBG.SetActive(true);

    		RefreshBonusHeros();
            RefreshTime();
    		RefreshSeasonAtkScore();
    		RefreshCurrentAtkScore();
    		RefreshWinCount();
    		RefreshSeasonTier();
        }
	}

	/// <summary>
	/// Writes the tier to both the live and the end panel. It greys the tier image and both texts
	/// when the status is NOT_IN and restores them otherwise; OnClickSeasonTier uses the same check
	/// to choose which view opens.
	/// </summary>
	private void RefreshSeasonTier()
	{
		_seasonTierText.text = _viewModel.GetCurrentSeasonTier().ToString();
        _endSeasonStepText.text = _viewModel.GetCurrentSeasonTier().ToString();
        MaskableGraphic[] graphics = new MaskableGraphic[] { _seasonTierImage.GetComponent<MaskableGraphic>(), _seasonTierText.GetComponent<MaskableGraphic>(), _seasonText.GetComponent<MaskableGraphic>() };
        if (_status == GameConstant.ACTOR_ARENA_STATUS_NOT_IN)
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                UIUtils.GreyImage(graphics[i]);
            }
        }
        else
        {
            for (int i = 0; i < graphics.Length; i++)
            {
                UIUtils.UnGreyImage(graphics[i]);
            }    
        }

	}

	private void RefreshSeasonAtkScore()
	{
		int attackScore = _viewModel.GetAttackScore();
		// N0 groups thousands and drops decimals, so 1234567 shows as 1,234,567 with the current
		// culture's separator.
		_scoreAtkScoreText.text = attackScore.ToString("N0");
	}

	private void RefreshCurrentAtkScore()
	{
		int attackScore = _viewModel.GetCurrentAttackScore();
		_currentAtkScoreText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_05", string.Format("<color=#fff4b9ff>{0}</color>", attackScore.ToString("N0")));
	}

	/// <summary>
	/// Reads the season hero ids and returns early on null or empty. Id i maps to the i-th child of
	/// _heroLayout, whose first child gets a new SkeletonGraphic loaded from that hero's animation
	/// resource, so the layout needs at least as many children as there are ids.
	/// </summary>
	private void RefreshBonusHeros()
	{
		_seasonHeros = _viewModel.GetSeasonHeros();
		if (_seasonHeros == null || _seasonHeros.Length <= 0)
			return;

		for (int i = 0; i < _seasonHeros.Length; i++)
		{
            Hero hero = DataHelper.GetHero(_seasonHeros[i]);
            var skeletonName = hero.resource.animation;

			var item = _heroLayout.transform.GetChild(i);
            var display = item.GetChild(0).gameObject;

            SkeletonGraphic skeleton = display.AddComponent<SkeletonGraphic>();
            UpdateSkeleton(skeletonName, skeleton, () =>
			{
			});
		}
	}

	private void RefreshWinCount()
	{
		int winCount = _viewModel.GetCurrentWinCount();
		_winCountText.text = Game.LOC_TEXT("ARENA_MAIN_VIEW_04", string.Format("<color=#fff4b9ff>{0}/{1}</color>", winCount, _winItemCount));
        for (int i = 0; i < _winItemCount; i++)
        {
            if (i < winCount)
                _winItems[i].status = WinItem.SUCCEED;
            else
                _winItems[i].status = WinItem.UNOPEN;
        }
	}

    /// <summary>
    /// The asset name is the skeleton name plus _SkeletonData, so a name X loads X_SkeletonData. If
    /// the graphic already holds that asset, only the 0.5 second fade-in from transparent replays.
    /// Otherwise the asset loads asynchronously, and the graphic is reset to loop the stand
    /// animation, re-initialized and faded in. In both branches the callback runs after the fade
    /// starts.
    /// </summary>
    private void UpdateSkeleton(string skeletonName, SkeletonGraphic skeleton, Action callback)
	{
        var assetName = skeletonName + "_SkeletonData";
        if (skeleton.skeletonDataAsset != null && skeleton.skeletonDataAsset.name == assetName)
        {
            Color color = new Color(1, 1, 1, 0);
            skeleton.color = color;
            skeleton.DOFade(1, 0.5f);
            Utils.SafeInvoke(callback);
            return;
        }

		Game.AssetManager.GetAsset<SkeletonDataAsset>(assetName, (asset) =>
        {
            skeleton.Clear();
            // The starting animation and loop flag are set before Initialize so it applies them to
            // the new data asset.
            skeleton.startingAnimation = "stand";
			skeleton.startingLoop = true;
            skeleton.skeletonDataAsset = asset;
            skeleton.Initialize(false);
            skeleton.SetMaterialDirty();
            skeleton.gameObject.SetActive(true);
            Color color = new Color(1, 1, 1, 0);
			skeleton.color = color;
            skeleton.DOFade(1, 0.5f);

   			Utils.SafeInvoke(callback);
		});
	}

    // 时间相关
    private void RefreshTime()
    {
        // Draws the countdown once immediately, then TickUtil calls RefreshTimeItem every second
        // until OnExit stops it.
        RefreshTimeItem();
        TickUtil.TickPerSecond(RefreshTimeItem);
    }
    /// <summary>
    /// Remaining time is end minus server time in milliseconds, clamped to zero. Reaching zero or
    /// below re-runs RefreshSeason so the panels can switch to the ended state; for example, an end
    /// 90,000 ms away is passed as 90,000 to TimeUtil.FormatCountdown.
    /// </summary>
    private void RefreshTimeItem()
    {
        long leftTime = 0L;
        leftTime = _endTime - TimeUtil.ServerMilliseconds;
        if (leftTime <= 0)
        {
            leftTime = 0;
            RefreshSeason();
        }
        string time = TimeUtil.FormatCountdown(leftTime);
        _seasonCountDownText.text = Game.LOC_TEXT("MAIN_SUMMON_VIEW_01", time);
    }

    /// <summary>
    /// Handlers are assigned with =, replacing any earlier onClick on the same trigger;
    /// RemoveListener sets these three back to null.
    /// </summary>
    public override void	AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_helpButton).onClick = OnClickHelpButton;
		UIEventTrigger.Get(_combatButton).onClick = OnClickCombatButton;
        UIEventTrigger.Get(_seasonTierImage).onClick = OnClickSeasonTier;
	}

	public override void	RemoveListener()
	{
		base.RemoveListener();
        UIEventTrigger.Get(_helpButton).onClick = null;
		UIEventTrigger.Get(_combatButton).onClick = null;
        UIEventTrigger.Get(_seasonTierImage).onClick = null;
	}

    private void OnClickHelpButton(GameObject go)
    {
        Game.ViewManager.ShowView<HelpTipsView>(new Tuple<string, Action>(GameConstant.HELP_ARENA, null));
    }

	/// <summary>
	/// The checks run in order. A pending opponent request makes the tap a no-op, and an empty
	/// local combat team shows an alert. With no attempts left, it offers the article exchange if
	/// enough of the configured article is held, else the money purchase if funds cover the
	/// configured cost, else an alert whose blue button opens the shop. Only with attempts left
	/// does it fetch opponents.
	/// </summary>
	private void OnClickCombatButton(GameObject go)
	{
        if (!_isCanClick)
        {
            return;
        }

        CombatForm combatForm = LocalTeams.GetLocalTeams().GetCombatActorHeroForm();
        if (combatForm == null || combatForm.form.Count <= 0)
        {
            AlertView alert = Game.ViewManager.ShowView<AlertView>();
            alert.SetTile(Game.LOC_TEXT_N("SITE_TEXT_05")).SetBlueLabel(Game.LOC_TEXT_N("BTN_01"));
            return;
        }

		int arenaCount = _viewModel.GetArenaCount();
        if (arenaCount <= 0)
        {
            ObjectValue<Article> articleCount = ConfigValue.GetExchangeArenaCost();
            ActorArticle actorArticle = GameData.actor.GetActorArticle(articleCount.obj.id);
            // A missing ActorArticle counts as not enough, so a cost of 1 with none held falls
            // through to the money check.
            if (actorArticle != null && actorArticle.amount >= articleCount.value)
            {
                Game.ViewManager.ShowView<ArenaConsumeArticleView>("article");
            }
            else
            {
                Money moneyCounts = ConfigValue.GetBuyArenaCost();
                long cost = GameData.actor.GetMoney(moneyCounts.currency.id);
                if (cost >= moneyCounts.amount)
                {
                    Game.ViewManager.ShowView<ArenaConsumeArticleView>("money");
                }
                else
                {
                    AlertView alert = Game.ViewManager.ShowView<AlertView>();
                    alert.SetContent(Game.LOC_TEXT_N("TIPS_STAMINA_VIEW_06", moneyCounts.currency.name)).SetRedLabel(Game.LOC_TEXT("BTN_02")).SetBlueLabel(Game.LOC_TEXT_N("BTN_55")).SetBlueBtnHandler(() =>
                    {
                        Game.ViewManager.OpenShopView();
                    });
                }
            }
            return;
        }

        // The flag is reset only inside this callback, so the button stays ignored until the view
        // model invokes it, and only then does the choose view open.
        _isCanClick = false;
        _viewModel.GetArenaOpponents(() =>
        {
            _isCanClick = true;
            Game.ViewManager.OpenArenaChooseView();
        });
	}

    /// <summary>
    /// With status NOT_IN it shows a tips dialog over this view; otherwise it removes all views
    /// before opening the tier view.
    /// </summary>
    private void OnClickSeasonTier(GameObject go)
    {
        if (_status == GameConstant.ACTOR_ARENA_STATUS_NOT_IN)
        {
            Game.ViewManager.ShowView<ArenaNoStepTipsView>();
        }
        else
        {
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<ArenaStepView>();
        }
    }

    /// <summary>
    /// Stops the enter coroutine and unregisters the per-second countdown that RefreshTime started.
    /// </summary>
    public override void	OnExit()
	{
		base.OnExit();
        Game.Mono.StopCoroutine(_coroutine);
        TickUtil.StopPerSecondTick(RefreshTimeItem);
    }

    /// <summary>
    /// Walks every child of _heroLayout. Where its first child carries a SkeletonGraphic, it clears
    /// the data asset and the graphic and then removes the component; children without one are
    /// skipped.
    /// </summary>
    private void UnloadSpineAnimations()
    {
        var count = _heroLayout.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            var item = _heroLayout.transform.GetChild(i);
            var display = item.GetChild(0).gameObject;
            SkeletonGraphic skeleton = display.GetComponent<SkeletonGraphic>();
            if (skeleton != null)
            {
                skeleton.skeletonDataAsset.Clear();
                skeleton.Clear();
                display.RemoveComponentIfExists<SkeletonGraphic>();
            }
        }
    }
}

/// <summary>
/// Win marker whose status setter stores the value and redraws the tick image; the property has no
/// getter.
/// </summary>
public class WinItem : CustomComponent
{
	public const int UNOPEN = 0;
	public const int SUCCEED = 1;
	public const int FAILED = 2;

	public Image tickImage;
	private int _status;

    public int status
    {
        set 
        {
            _status = value;
            SetStatus(_status);
        }
    }

	protected override void	InitComponent()
	{
		base.InitComponent();
		// Uses the first image of the item's own UIComponents as the marker image.
		tickImage = uiComponents.images[0];
	}

	/// <summary>
	/// The image is hidden first and shown again only in the SetSprite callback, so a marker that
	/// changes status does not show its previous sprite while the new one is set. Unknown values
	/// behave like UNOPEN.
	/// </summary>
	private void SetStatus(int status)
	{
        tickImage.gameObject.SetActive(false);
		switch(status)
		{
			case UNOPEN:
				tickImage.gameObject.SetActive(false);
                break;
            case SUCCEED:
                UIUtils.SetSprite(tickImage, "fb_25", false, ()=>
                {
                    tickImage.gameObject.SetActive(true);
                });
				break;
            case FAILED:
				UIUtils.SetSprite(tickImage, "icon_cross", false, ()=>
                {
                    tickImage.gameObject.SetActive(true);
                });
				break;
			default:
				tickImage.gameObject.SetActive(false);
                break;
		}
	}
}
