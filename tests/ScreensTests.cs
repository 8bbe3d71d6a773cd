using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Every screen (a BaseView with a UI_RES_NAME, found in the game's assembly) opened in one loop
// through the game's own ViewManager, as its caller opens it and with the data its caller passes,
// on the shipped data and the logged-in actor, then closed again.
public class ScreensTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;
    static ViewModelManager Models => Game.ViewModelManager;
    static ActorHero Hero => GameData.actor.heroes.Values.First();

    internal static object Field(object o, string name) =>
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    // The screen as its caller opens it: the ViewManager's Open<Screen> where the caller uses one
    // (it loads the screen's bundles), else ShowView<Screen>(data).
    static void Open(Type type, object data)
    {
        var open = typeof(ViewManager).GetMethods().FirstOrDefault(m => m.Name.Equals("Open" + type.Name, StringComparison.OrdinalIgnoreCase));
        if (open != null && (data == null || open.GetParameters().Length > 0))
            open.Invoke(VM, open.GetParameters().Select((p, i) =>
                i == 0 && !typeof(Delegate).IsAssignableFrom(p.ParameterType) ? data : p.HasDefaultValue ? p.DefaultValue : null).ToArray());
        else typeof(ViewManager).GetMethod("ShowView").MakeGenericMethod(type).Invoke(VM, new[] { data, false, true });
        S.Until(() => typeof(ViewManager).GetMethod("GetView").MakeGenericMethod(type).Invoke(VM, null) != null);
    }

    // The first tutorial battle of Guide.cs, as CombatTests decodes it.
    static CombatStartResult Tutorial() => JSON.Decode<CombatStartResult>((string)typeof(Guide)
        .GetField("combatJSON01", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));

    static ChainChallengeCombatData Chain() => ChainChallengeCombatData.Initialize(
        ChainChapterVO.TransformChapter(DataHelper.GetChaptersByChainId(1).Values.First()), Tutorial());

    // The battle map of the tutorial battle (its screens open over it), with its roles made.
    static BattleMapView Map()
    {
        Open(typeof(BattleMapView), Tutorial().initData);
        S.Until(() => (bool)Field(VM.GetView<BattleMapView>(), "_roleCreateCompleted"));
        return VM.GetView<BattleMapView>();
    }

    static Tuple<FigureVO, HeroAttributeValueChangedVO, bool> LevelUp() => new Tuple<FigureVO, HeroAttributeValueChangedVO, bool>(
        FigureVO.TransformActorHero(Hero), new HeroAttributeValueChangedVO { hp = 6, dmg = 2, speed = 1, level = Hero.level + 1 }, false);

    // The hero screen, which the hero's dialogs open over (it fills the view model's hero list).
    static long OnHeroes() { Open(typeof(MainHeroView), null); return Hero.id; }

    // The advance is confirmed only when the actor owns its articles (HeroAdvanceStarView enables
    // its button then); a new actor owns none of them, so the client's actor is given them.
    static long Advanceable()
    {
        foreach (var cost in Hero.GetHeroAdvance().consumeArticles)
            GameData.actor.articles[cost.obj] = new ActorArticle { articleId = cost.obj, amount = cost.value };
        return OnHeroes();
    }

    // A merge takes a duplicate of the hero (HeroMergeNewView opens its chooser only when it has
    // one); a new actor has none, so the client's actor is given a copy of the hero.
    static long Mergeable()
    {
        var copy = (ActorHero)Hero.Clone();
        copy.id = GameData.actor.heroes.Keys.Max() + 1;
        if (Duplicate == Hero) GameData.actor.heroes[copy.id] = copy;
        return OnHeroes();
    }

    static ActorHero Duplicate => GameData.actor.heroes.Values.Last(h => h.heroId == Hero.heroId);

    // The shop, once its promotions have come.
    static ShopView Shop()
    {
        Open(typeof(ShopView), null);
        S.Until(() => (bool)Field(VM.GetView<ShopView>(), "_canClickChest"));
        return VM.GetView<ShopView>();
    }

    // A tip as MainTopView and ArticleView show one, over the top bar's stamina.
    static TipsManager.TipsData Tips(object data) => new TipsManager.TipsData
    {
        trigger = (GameObject)Field(VM.ShowView<MainTopView>(), "_staminaContainerObj"), direction = TipsDirection.VERTICAL, data = data,
    };

    static SummonViewModel Summon => Models.summonViewModel;
    static SummonFocusVO Focus() { S.Wait(Summon.OpenSummonView); return Summon.GetAllSummonFocusVos()[0]; }

    // A summon session, started as SummonConfirmView starts one.
    static int Session()
    {
        if (Summon.actorSummonRecord == null) S.Wait(done => Summon.StartSummon(Focus().focusId, done));
        return Summon.actorSummonRecord.summonFocusId;
    }

    // The actor's tasks as changes of the given status, as GameUtil.ShowTaskTips lists them.
    static Tuple<List<TaskChangeVO>, Action> Tasks(int status)
    {
        S.Wait(Models.taskViewModel.OpenTask);
        return Tuple.Create(GameData.actor.tasks.Values.SelectMany(t => t.Values)
            .Select(t => new TaskChangeVO(t) { currentStatus = status }).ToList(), (Action)(() => { }));
    }

    static ArenaViewModel Arena => Models.arenaViewModel;
    static List<SkillDetailVO> Skills => Models.heroDetailViewModel.GetAllHeroSkillDetailVO(Hero.id);

    // The data that each screen's caller passes, made as the caller makes it (other screens get null).
    static readonly Dictionary<Type, Func<object>> Data = new Dictionary<Type, Func<object>>
    {
        [typeof(ActivityView)] = () => { S.Wait<List<ActorEvent>>(Models.activityViewModel.GetActivityData); return null; },
        [typeof(AnnounceView)] = () => JSON.Decode<Announce>(S.Wait<ResponseResult>(done => GameService.CheckAnnounce(r => done(r))).dataAsText),
        [typeof(ArenaChallengeConfirmView)] = () => { S.Wait(Arena.GetArenaOpponents); return Arena.GetArenaOpponentDatas()[0]; },
        [typeof(ArenaChooseTopView)] = () => new ArenaChooseView.CallbackData(() => { }),
        [typeof(ArenaConsumeArticleView)] = () => "article",
        // Opened on BATTLE_END of an arena duel, which leaves the result and the new dashboard.
        [typeof(ArenaResultView)] = () =>
        {
            S.Wait(Arena.GetActorArenaDashboard);
            Arena.arenaCombatResult = new ArenaDuelCombatResult { status = 1, scoreChange = 10, dashboard = Arena.arenaDashboard,
                rewards = DataHelper.GetRewards("arena_atk_1").Select(w => new Acquisition { targetType = w.targetType, targetId = w.targetId, amount = w.amount }).ToList() };
            return null;
        },
        [typeof(AwardView)] = () => Tuple.Create(DataHelper.GetRewards("site_1001").Select(AwardVO.Initialize).ToList(), (Action)null),
        [typeof(BattleMapView)] = () => Tutorial().initData,
        [typeof(BattlegroundView)] = () =>
        {
            var map = Map();
            var roles = (Dictionary<string, SpriteComponent>)Field(map, "_roles");
            return new Tuple<string, SpriteComponent, SpriteComponent, Action, int>(((CombatMapVO)Field(map, "_mapvo")).battlegroundSource,
                roles["101_2"], roles["102_1"], () => { }, CombatConstant.COMBAT_TEAM_TYPE_ATTACK);
        },
        [typeof(BindAccountConfirmView)] = () => (Action<bool>)(ok => { }),
        [typeof(BuyStaminaConsumeView)] = () => "article",
        [typeof(ChainChallengeChangeTeamView)] = Chain,
        [typeof(ChainChallengeChapterTopView)] = () => (int)ChainChallengeType.CHALLENGE_NORMAL,
        [typeof(ChainChallengeChapterView)] = () => 1,
        [typeof(ChainChallengeDetailView)] = () => Chain().chainChapterVO,
        [typeof(ChainChallengeTipView)] = Chain,
        [typeof(ChangeTeamNameView)] = () => 1,
        [typeof(ClaimAllRewardView)] = () => { S.Wait(Models.mainMailViewModel.GetMailBox); return Models.mainMailViewModel.GetAllAttachmentAwards(); },
        [typeof(CombatReportView)] = () => 1,
        [typeof(CombatRoundView)] = () => new Tuple<int, int, Action>(1, CombatConstant.COMBAT_TEAM_TYPE_ATTACK, () => { }),
        [typeof(CombatSetView)] = () => Tuple.Create(Tutorial().initData.initMap.siteId, 1),
        [typeof(DialogueView)] = () => SiteDialoguesVO.Initialize(100001, 1, 1),
        [typeof(ExpUpView)] = () => Tuple.Create(new CombatActionSyncExpVo { actorId = "101_2", level = 2, exp = 10, nextExp = 100, isUpLevel = true, hp = 1, dmg = 1 },
            RoleVO.Initialize(Tutorial().initData.initTeamAttack.members[0], CombatConstant.COMBAT_TEAM_TYPE_ATTACK)),
        [typeof(GuideTipView)] = () => DataHelper.GetGameFunction("summon").code,
        [typeof(HUDView)] = () => Tuple.Create((string)null, false),
        [typeof(HelpTipsView)] = () => Tuple.Create(GameConstant.HELP_SUMMON, (Action)null),
        [typeof(HeroAdvanceConfirmNewView)] = () => Advanceable(),
        [typeof(HeroAdvanceConfirmView)] = () => Advanceable(),
        [typeof(HeroAdvanceInfoView)] = LevelUp,
        [typeof(HeroChangeSkillView)] = () => new object[] { HeroHeadVO.TransformActorHero(OnHeroes()), 1 },
        [typeof(HeroChooseLearnSkillView)] = () => new object[] { HeroHeadVO.TransformActorHero(OnHeroes()), Skills },
        [typeof(HeroChooseSortOrderView)] = () => "HERO_SORT_TYPE_STAR",
        [typeof(HeroDetailView)] = () => Tuple.Create(FigureVO.TransformActorHero(Hero), 2),
        [typeof(HeroEquipSkillView)] = () => new object[] { OnHeroes(), Skills.OrderBy(s => s.status).First() },
        [typeof(HeroGrowUpView)] = () => Tuple.Create(HeroViewType.levelUp, OnHeroes()),
        [typeof(HeroLearnSkillView)] = () => new object[] { OnHeroes(), Skills.OrderBy(s => s.status).First() },
        [typeof(HeroLevelUpConfirmView)] = () => new object[] { OnHeroes(), Hero.level + 1 },
        [typeof(HeroLevelUpedAttributeInfoView)] = LevelUp,
        [typeof(HeroMergeChooseView)] = () => new Tuple<long, long, Action<long>, List<HeroHeadVO>>(
            Mergeable(), 0, id => { }, Models.mainHeroViewModel.FilterMergeHeroDataById(Hero.id)),
        [typeof(HeroMergeConfirmView)] = () => Mergeable(),
        [typeof(HeroMergeInfoView)] = LevelUp,
        [typeof(HeroNewLevelUpedAttributeInfoView)] = LevelUp,
        [typeof(HeroSkillSortOrderView)] = () => "SKILL_FILTER_TYPE_ALL",
        [typeof(MailDetailView)] = () => { S.Wait(Models.mainMailViewModel.GetMailBox); return Models.mainMailViewModel.actorMails.First(); },
        [typeof(MainButtonView)] = () => MainButtonType.MAIN_CITY,
        [typeof(MainMailView)] = () => S.Wait(Models.mainMailViewModel.GetMailBox),
        [typeof(MainSettingView)] = () => false,
        [typeof(MainSummonView)] = () => S.Wait(Summon.OpenSummonView),
        [typeof(MergeConfirmView)] = () => { Mergeable(); return new object[] { Duplicate.id, Hero.id }; },
        [typeof(RebirthTipView)] = () => ArticleVO.TransformArticle(ArticleId.SageStone),
        [typeof(RedeemCodeAwardView)] = () => DataHelper.GetRewards("checkin_crystal").Select(AwardVO.Initialize).ToList(),
        [typeof(ShopAllPromotionView)] = () => Field(Shop(), "_promotionProducts"),
        [typeof(ShopPromotionView)] = () => Field(Shop(), "_promotionProducts"),
        [typeof(ShopPurchaseConfirmView)] = () => Shop().GetComponentsInChildren<ShopCurrencyItem>().First(i => i.product != null).product,
        [typeof(SiteDetailView)] = () => DataHelper.GetChapterSites(1001).Values.First().id,
        [typeof(SitePreludeView)] = () => SiteDetailVO.Initialize(Tutorial().initData.initMap.siteId),
        [typeof(SpeakAsideView)] = () => (Action)(() => { }),
        [typeof(SpecialSiteDetailView)] = () => DataHelper.GetChapterSites(8001).Values.First().id,
        [typeof(SpecialStoryHeroView)] = () => StoryVO.Initialize(8001),
        [typeof(StoryNewHeadView)] = () => 1,
        [typeof(StoryNewView)] = () => StoryVO.Initialize(1, (int)ChapterType.NORMAL, 1),
        [typeof(SummonConfirmView)] = Focus,
        [typeof(SummonDetailView)] = () => { var f = Focus(); return new object[] { S.Wait<List<SummonRate>>(done => Summon.GetSummonFocusRates(f.focusId, done)), f }; },
        [typeof(SummonEndView)] = () => Session(),
        [typeof(SummonHeroDialogView)] = () => S.Wait<ActorHero>(done => Summon.SummonHero(Session(), 1, done)).id,
        [typeof(SummonTipsView)] = () => Session(),
        [typeof(SummonView)] = () => { Session(); return true; },
        [typeof(TapToStartView)] = () => false,
        [typeof(TaskCompleteView)] = () => Tasks(2),
        [typeof(TaskProgressView)] = () => Tasks(1),
        [typeof(TaskView)] = () => S.Wait(Models.taskViewModel.OpenTask),
        [typeof(TipsClickView)] = () => Tips(Tuple.Create(DataHelper.GetArticle(ArticleId.SageStone).name, DataHelper.GetArticle(ArticleId.SageStone).description)),
        [typeof(TipsStaminaView)] = () => Tips(Tuple.Create("10/60", Game.LOC_TEXT("TIPS_STAMINA_VIEW_03"))),
        // A floor of the open tower, as its TrainingLayerCell makes it.
        [typeof(TrainingDetailView)] = () =>
        {
            Open(typeof(TrainingTowerView), StoryVO.Initialize((int)HomeItemType.TrainingTower, 1));
            TrainingLayerCell cell = null;
            S.Until(() => (cell = VM.GetView<TrainingTowerView>().GetComponentsInChildren<TrainingLayerCell>().FirstOrDefault(c => c.randomSite != null)) != null);
            return TrainingSiteDetailVo.Initialize(cell.randomSite.id, cell.combatEnemies);
        },
        [typeof(TrainingTowerView)] = () => StoryVO.Initialize((int)HomeItemType.TrainingTower, 1),
        [typeof(WorldMapView)] = () => Tuple.Create((int)ChapterType.NORMAL, -1),
    };

    [Fact]
    public void EveryScreenOpensWithItsCallersDataWithoutAnException()
    {
        S.Login();
        var failures = new List<string>();
        string screen = null;
        // Exceptions that the engine's loop catches (frames, callbacks, coroutines) come as logs.
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) failures.Add(screen + ": " + message); };
        Application.logMessageReceived += log;
        try
        {
            var screens = typeof(BaseView).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseView)) && !t.IsAbstract && t.GetField("UI_RES_NAME") != null).OrderBy(t => t.Name);
            foreach (var type in screens)
            {
                screen = type.Name;
                try
                {
                    Open(type, Data.TryGetValue(type, out var data) ? data() : null);
                    S.Player.Run("wait 0.5");
                    VM.CloseView(type);
                    VM.RemoveAllView();
                    S.Player.Run("wait 0.3");
                }
                catch (Exception e)
                {
                    while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                    failures.Add(screen + ": " + (e is Xunit.Sdk.TrueException ? "not open after 30 s" : e.GetType().Name + ": " + e.Message));
                    Console.WriteLine("[ScreensTests] " + screen + ": " + e);
                }
            }
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        Assert.True(failures.Count == 0, "Screens that throw:\n" + string.Join("\n", failures));
    }

    // The hero screen as a user goes through it: the formation pages through the five teams and back,
    // the equip dialog lists the hero's learnt skills of a type (the learnt one that is not equipped is
    // equipped, equipSkill, in the client's hero), and a hero's detail shows its stats.
    [Fact]
    public void TheHeroScreenPagesFiveTeamsEquipsALearntSkillAndShowsStats()
    {
        S.Login();
        var failures = new List<string>();
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) failures.Add(message); };
        Application.logMessageReceived += log;
        try
        {
            const string hero = "FrontUICanvas/MainHeroPanel(Clone)/", detail = "FrontUICanvas/HeroDetailPanel(Clone)/";
            OnHeroes();
            var teams = Enumerable.Range(0, 5).Select(_ => S.Player.Run("click " + hero + "HeroTeamPanel/Right") + S.Player.Run("wait 1") +
                GameObject.Find(hero + "HeroTeamPanel/TeamName").GetComponent<UnityEngine.UI.Text>().text).ToList();
            Assert.Equal(new[] { "Team 2", "Team 3", "Team 4", "Team 5", "Team 1" }, teams);

            Open(typeof(HeroChangeSkillView), new object[] { HeroHeadVO.TransformActorHero(Hero.id), 1 });
            var items = VM.GetView<HeroChangeSkillView>().GetComponentsInChildren<SkillDetailItem>().ToList();
            var index = items.FindIndex(i => i.status == 2);
            Assert.True(index >= 0, "the equip dialog lists no learnt skill to equip");
            var learnt = items[index].skillDetailVO.id;
            S.Player.Run("click FrontUICanvas/HeroChangeSkillPanel(Clone)/Skills/Content/SkillDetailItem(Clone)[" + index + "]");
            S.Player.Run("click FrontUICanvas/HeroChangeSkillPanel(Clone)/Confirm");
            S.Until(() => Hero.GetSkillStatus(learnt) == 3);

            S.Player.Run("click " + hero + "HeroInfoPanel/Look");
            S.Until(() => VM.GetView<HeroDetailView>() != null);
            var stats = GameObject.Find(detail + "DetailContainer/Detail/Attributes").GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "Value");
            Assert.All(stats.Take(5), t => Assert.NotEqual("0", t.text));
        }
        finally
        {
            Application.logMessageReceived -= log;
            VM.RemoveAllView();
        }
        Assert.Empty(failures);
    }

    // The battle scene plays a unit's two strikes in a row (no counter between) as one attack_2,
    // which must land twice before it completes, else the exchange waits for its second hurt.
    [Fact]
    public void TheDoubleStrikeAnimationLandsTwice()
    {
        S.Login();
        var hero = ((Dictionary<string, SpriteComponent>)Field(Map(), "_roles"))["101_2"];
        var codes = new List<int>();
        MelneMex.CEventHandler heard = e => codes.Add((int)e.data);
        hero.AddEvent(GameConstant.COMBAT_EVENT, heard);
        try
        {
            hero.SetAnimation(GameConstant.ANIMATION_ATTACK_2);
            S.Until(() => codes.Contains(GameConstant.COMBAT_EVENT_ATTACK_2_COMPLETED));
            Assert.Equal(new[] { GameConstant.COMBAT_EVENT_TYPE_ATTACKING, GameConstant.COMBAT_EVENT_TYPE_ATTACKING, GameConstant.COMBAT_EVENT_ATTACK_2_COMPLETED }, codes);
        }
        finally
        {
            hero.RemoveEvent(GameConstant.COMBAT_EVENT, heard);
            VM.RemoveAllView();
        }
    }

    // A site's dialogue before its battle, seen again when the site is played again (closed by its Close button in
    // between): its scene's layers show again, not the blanks that the last close left.
    [Fact]
    public void ASitesDialogueSeenAgainShowsItsScene()
    {
        S.Login();
        try
        {
            for (int i = 0; i < 2; i++)
            {
                Open(typeof(DialogueView), SiteDialoguesVO.Initialize(100001, 1));
                S.Player.Run("wait 0.5");
                var layers = VM.GetView<DialogueView>().transform.Find("Scenes").GetComponentsInChildren<UnityEngine.UI.Image>().Skip(1);
                Assert.All(layers, layer => Assert.NotEqual(Resources.Load<Sprite>("empty"), layer.sprite));
                S.Player.Run("click FrontUICanvas/DialoguePanel(Clone)/Close");
                S.Until(() => !VM.GetView<DialogueView>().gameObject.activeInHierarchy);
            }
        }
        finally
        {
            VM.RemoveAllView();
        }
    }
}
