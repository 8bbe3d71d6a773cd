/*
 * Keeps at most one ViewModel per type at a time and caches it by type. On the first request,
 * GetViewModel builds the model with its parameterless constructor, subscribes its
 * HandleNotification to every name from InterestedNotifications, and stores it. DestroyViewModel
 * reverses both steps, after which the next request builds a fresh instance. The typed properties
 * are shortcuts that each create their model on first read.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ViewModel 的对象创建和缓存管理
/// 创建 ViewModel 时自动注册通知
/// </summary>
public class ViewModelManager
{
    // 保存创建的ViewModel示例
    private readonly Dictionary<Type, ViewModel> _viewModels = new Dictionary<Type, ViewModel>();

    public ViewModelManager()
    {
    }

    protected T GetViewModel<T>() where T : ViewModel
    {
        ViewModel viewModel;

        Type type = typeof(T);
        // Keyed by typeof(T), so the manager returns the same object for T until that object is
        // destroyed.
        if (!_viewModels.TryGetValue(type, out viewModel))
        {
            // Activator.CreateInstance needs a public parameterless constructor; without one it
            // throws MissingMethodException before anything is subscribed or cached.
            viewModel = (T) Activator.CreateInstance(type);
            Array.ForEach(viewModel.InterestedNotifications(), nt =>
            {
                // Subscriptions happen before the model is cached, and a name listed twice
                // subscribes the handler twice.
                NotificationCenter.GetInstance().AddObserver(nt, viewModel.HandleNotification);
            });
            _viewModels.Add(type, viewModel);
        }

        return viewModel as T;
    }

    public void DestroyViewModel(ViewModel viewModel)
    {
        // InterestedNotifications is called again here, so it must return the same names as at
        // creation; a name with no entry makes RemoveObserver throw KeyNotFoundException.
        Array.ForEach(viewModel.InterestedNotifications(), nt =>
        {
            NotificationCenter.GetInstance().RemoveObserver(nt, viewModel.HandleNotification);
        });
        // Models created here have a runtime type equal to their cache key, so removing by GetType
        // clears their entry.
        _viewModels.Remove(viewModel.GetType());
    }

    /// <summary>
    /// Each property below creates its model on first read and returns the cached one afterwards.
    /// </summary>
    public MainCityViewModel mainCityViewModel
    {
        get { return GetViewModel<MainCityViewModel>(); }
    }

    public MainHeroViewModel mainHeroViewModel
    {
        get { return GetViewModel<MainHeroViewModel>(); }
    }

    public StoryViewModel storyViewModel
    {
        get { return GetViewModel<StoryViewModel>(); }
    }

    public SiteViewModel siteViewModel
    {
        get { return GetViewModel<SiteViewModel>(); }
    }

    public SiteDetailViewModel siteDetailViewModel
    {
        get { return GetViewModel<SiteDetailViewModel>(); }
    }

    public CombatTeamsViewModel combatTeamsViewModel
    {
        get { return GetViewModel<CombatTeamsViewModel>(); }
    }

    public TrainingTowerViewModel trainingTowerViewModel
    {
        get { return GetViewModel<TrainingTowerViewModel>(); }
    }

    public HeroDetailViewModel heroDetailViewModel
    {
        get { return GetViewModel<HeroDetailViewModel>(); }
    }

    public TaskViewModel taskViewModel
    {
        get { return GetViewModel<TaskViewModel>(); }
    }

    public MainTopViewModel mainTopViewModel
    {
        get { return GetViewModel<MainTopViewModel>(); }
    }

    public SummonViewModel summonViewModel
    {
        get { return GetViewModel<SummonViewModel>(); }
    }

    public CombatSetViewModel combatSetViewModel
    {
        get { return GetViewModel<CombatSetViewModel>(); }
    }

    public BattleMapViewModel battleMapViewModel
    {
        get { return GetViewModel<BattleMapViewModel>(); }
    }

    public MainMailViewModel mainMailViewModel
    {
        get { return GetViewModel<MainMailViewModel>(); }
    }

    public GameSettingViewModel gameSettingViewModel
    {
        get { return GetViewModel<GameSettingViewModel>(); }
    }

    public WorldMapViewModel worldMapViewModel
    {
        get { return GetViewModel<WorldMapViewModel>(); }
    }

    public ArenaViewModel arenaViewModel
    {
        get { return GetViewModel<ArenaViewModel>(); }
    }

    public ShopViewModel shopViewModel
    {
        get { return GetViewModel<ShopViewModel>(); }
    }

    public ArticleViewModel articleViewModel
    {
        get { return GetViewModel<ArticleViewModel>(); }
    }

    public SpecialStoryViewModel specialStoryViewModel
    {
        get { return GetViewModel<SpecialStoryViewModel>(); }
    }

    public ActivityViewModel activityViewModel
    {
        get { return GetViewModel<ActivityViewModel>(); }
    }

    public CheckInViewModel checkInViewModel
    {
        get { return GetViewModel<CheckInViewModel>(); }
    }

    public ChainChallengeViewModel chainChallengeViewModel
    {
        get { return GetViewModel<ChainChallengeViewModel>(); }
    }
}
