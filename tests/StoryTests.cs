using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The actor's battles beside the story: a floor of the training tower, the first fight of a chain challenge, a battle
// left after a move and resumed when the game starts again, and an arena duel. Each is started from its screen by the
// player's clicks and fought on the battle map (its animations off, as the game's settings allow) through to the
// game's report to the server.
public class StoryTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;
    const string Controls = "FrontUICanvas/BattleMapPanel(Clone)/ControlGroup/";

    // The view of that type if it is on the screen (a closed one stays in the ViewManager, inactive).
    static T Shown<T>() where T : BaseView
    {
        var view = VM.GetView<T>();
        return view != null && view.gameObject.activeInHierarchy ? view : null;
    }

    // Runs test with the battle animations off; then, once the game's callbacks are in, leaves no battle behind and
    // puts the setting and the screens back.
    static void AsAPlayer(Action test)
    {
        S.Login();
        var animation = PlayerPrefs.GetInt(GameConstant.PREFS_KEY_COMBAT_ANIMATION, 1);
        try
        {
            VM.RemoveAllView();
            PlayerPrefs.SetInt(GameConstant.PREFS_KEY_COMBAT_ANIMATION, 0);
            test();
        }
        finally
        {
            S.Player.Run("wait 1");
            CombatManager.GetInstance().Logout();
            CombatManager.GetInstance().CleanCombatReport();
            VM.RemoveAllView();
            PlayerPrefs.SetInt(GameConstant.PREFS_KEY_COMBAT_ANIMATION, animation);
        }
    }

    // What comes between the turns and after a battle, each tapped away while it is open (not on its way out): a
    // dialogue, the site's tips, an award, a task's progress.
    static readonly (Func<BaseView> view, string tap)[] Between =
    {
        (Shown<DialogueView>, "FrontUICanvas/DialoguePanel(Clone)"),
        (Shown<HelpTipsView>, "FrontUICanvas/HelpTipsPanel(Clone)/Window/Ok"),
        (Shown<AwardView>, "FrontUICanvas/AwardPanel(Clone)/Window/Ok"),
        (Shown<TaskProgressView>, "FrontUICanvas/TaskProgressPanel(Clone)/Window/Ok"),
        (Shown<TaskCompleteView>, "FrontUICanvas/TaskCompletePanel(Clone)/Window/Ok"),
    };

    static void TapAway()
    {
        var exiting = typeof(Container).GetField("_exiting", BindingFlags.Instance | BindingFlags.NonPublic);
        foreach (var (view, tap) in Between)
            if (view() != null && !(bool)exiting.GetValue(view())) S.Player.Run("click " + tap);
    }

    // The battle map waits for the player's move.
    static bool Operable() => Shown<BattleMapView>() != null && (bool)ScreensTests.Field(Shown<BattleMapView>(), "_operable");

    // A hero of the team has fallen: the map has taken it off.
    static bool Fallen(BattleMapView map) =>
        map._roleVos.Values.Any(r => r.IsAttacker && !((Dictionary<string, SpriteComponent>)ScreensTests.Field(map, "_roles")).ContainsKey(r.id));

    // Fights the battle on the map to its end as a player can: on each turn of the team the Auto button, cancelled at
    // once so that the next turn comes back to the player; with revive (which the chain and the arena do not offer),
    // the fallen are first revived from the battle's settings (Revive, a sage stone). Then taps the result away.
    static void Fight(bool revive = false)
    {
        for (int i = 0; i < 20000 && Shown<CombatReportView>() == null; i++)
        {
            S.Player.RunFrame();
            TapAway();
            if (!Operable()) continue;
            if (revive && Fallen(Shown<BattleMapView>()))
            {
                S.Click(Controls + "Set", "FrontUICanvas/CombatSetPanel(Clone)/Window/Rebirth", "FrontUICanvas/RebirthPanel(Clone)/Window/Ok");
                S.Until(() => !Fallen(Shown<BattleMapView>()));
            }
            else S.Click(Controls + "BtnBar/Auto", Controls + "Cancel");
        }
        Assert.NotNull(Shown<CombatReportView>());
        S.Click("FrontUICanvas/CombatReportPanel(Clone)");
    }

    // The game's record of the unfinished battle (in the PlayerPrefs), null when there is none.
    static CombatLog Record()
    {
        var record = CombatManager.GetInstance().LoadLocalCombatReport();
        return string.IsNullOrEmpty(record) ? null : JSON.Decode<CombatLog>(record);
    }

    // Floor 1 of the training tower, with the enemies its cell draws, won (the fallen revived): the day's pass count
    // goes up and the floor's fixed reward (training_tower, as its detail shows it) comes into the bag.
    [Fact]
    public void AWonTowerFloorCountsTheDaysPassAndGivesItsReward()
    {
        AsAPlayer(() =>
        {
            VM.OpenTrainingTowerView(StoryVO.Initialize((int)HomeItemType.TrainingTower, 1));
            S.Until(() => Shown<TrainingTowerView>()?.layerCells.Count > 0);
            var floor = Shown<TrainingTowerView>().layerCells.First(c => c.chapterVO.sn == 1);
            S.Click(GameSession.PathOf(floor.transform));
            S.Until(() => Shown<TrainingDetailView>() != null);
            var vo = (TrainingSiteDetailVo)Shown<TrainingDetailView>().data;
            var tower = DataHelper.GetTrainingTower(vo.maxEnemyLevel, Convert.ToInt32(TimeUtil.ServerDate.DayOfWeek) + 1);
            var reward = DataHelper.GetRewards(tower.fixRewardCode[0])[0];
            int passes = GameData.actor.dailyValue.trainingPassCount, articles = GameData.actor.GetArticleAmount(reward.targetId);

            S.Click("FrontUICanvas/SiteDetailPanel(Clone)/Attack");
            Fight(revive: true);

            S.Until(() => GameData.actor.dailyValue.trainingPassCount != passes);
            Assert.Equal(passes + 1, GameData.actor.dailyValue.trainingPassCount);
            Assert.Equal(articles + reward.amount, GameData.actor.GetArticleAmount(reward.targetId));
        });
    }

    // The first fight of a chain challenge's first stage, won: the game reports it (finishChainCombat), shows its
    // award and goes on to the stage's next site, whose fight it starts and keeps as the chain's place (the record of
    // the unfinished battle: that site, the chain's second).
    [Fact]
    public void AChainStagesFirstFightWonGoesOnToItsNextSite()
    {
        AsAPlayer(() =>
        {
            VM.OpenChainChallengeview();
            S.Until(() => Shown<ChainChallengeView>() != null);
            S.Click("FrontUICanvas/ChainChallengePanel(Clone)/Scroll/Content/chainChallengeItem0");
            S.Until(() => Shown<ChainChallengeChapterView>() != null);
            var item = Shown<ChainChallengeChapterView>().GetComponentsInChildren<ChainChapterItem>().First(c => c.chainChapterVO.sn == 1);
            var stage = item.chainChapterVO;
            try
            {
                S.Click(GameSession.PathOf(item.transform));
                S.Until(() => Shown<ChainChallengeDetailView>() != null);
                S.Click("FrontUICanvas/SiteDetailPanel(Clone)/Attack");
                Fight();

                S.Until(() => { TapAway(); return Record()?.siteId == stage.siteDetailVOList[1].siteId && Operable(); });
                Assert.Equal(2, Record().chainSn);
            }
            finally
            {
                // The chain given up, as the Quit of its team screen gives it up.
                S.Call(h => GameService.GiveUpChainBattle(stage.chapterId, h));
            }
        });
    }

    // The first story site's battle, left after the player's first move when the game quits (its own restart here),
    // is offered when the game starts again; resumed from that move and won, the game reports it (finishSiteCombat:
    // the site's wins of the day go up) and forgets it. A summon or an arena run left open (by another test) would be
    // offered first at the start: those are ended before, as their screens end them.
    [Fact]
    public void ABattleLeftAfterAMoveIsOfferedAtTheNextStartAndResumedToItsReport()
    {
        const string tiles = "FrontUICanvas/BattleMapPanel(Clone)/Map/TileMap/Tile(Clone)";
        const string start = "FrontUICanvas/TapToStartPanel(Clone)/TapToStart/Start";
        AsAPlayer(() =>
        {
            var summon = LocalSummon.GetLocalSummon();
            if (summon != null && !summon.isEndSummon)
                S.Wait(done => Game.ViewModelManager.summonViewModel.EndSummon(summon.localActorSummonRecord.summonFocusId, done));
            if (LocalArena.GetLocalArena()?.isMatched == true) S.Wait(Game.ViewModelManager.arenaViewModel.AbortDuelMatch);
            VM.OpenStoryView(StoryVO.Initialize(1, (int)ChapterType.NORMAL, 1));
            S.Until(() => Shown<StoryNewView>() != null);
            S.Click(GameSession.PathOf(Shown<StoryNewView>().GetComponentsInChildren<StoryItem>().First(i => i.gameObject.activeInHierarchy && i.siteVO.siteId == 100001).transform));
            S.Until(() => Shown<SiteDetailView>() != null);
            S.Click("FrontUICanvas/SiteDetailPanel(Clone)/Attack");
            S.Until(() => { TapAway(); return Operable(); });
            // The hero at (2, 7) of the 6-wide map one tile forward; at the next hero's turn the record holds the move.
            var moved = S.Player.Run("drag " + tiles + "[44] " + tiles + "[38]");
            Assert.True(moved == "", moved);
            S.Until(() => Operable() && Record()?.combatReport.userOperations.Length == 1);
            int wins = GameData.actor.GetActorSite(100001).dailyCount;

            Game.Restart();
            S.Until(() => GameObject.Find(start) != null);
            S.Click(start);
            S.Until(() => Shown<AlertView>() != null);
            Assert.Equal(Game.LOC_TEXT("BATTLE_TEXT_16"), GameObject.Find("FrontUICanvas/AlertPanel(Clone)/Window/Content/Message").GetComponent<UnityEngine.UI.Text>().text);
            S.Click("FrontUICanvas/AlertPanel(Clone)/Window/Buttons/Blue");
            Fight();

            S.Until(() => { TapAway(); return Shown<StoryNewView>() != null; });
            Assert.Equal(wins + 1, GameData.actor.GetActorSite(100001).dailyCount);
            Assert.Null(Record());
        });
    }

    // A won duel's result as the game takes it from the duel's report (BATTLE_END): its rewards show once, as the
    // result fades in; its Confirm then opens the arena lobby, with no second showing of them.
    [Fact]
    public void AWonDuelsRewardsShowOnceBeforeTheArenaLobby()
    {
        AsAPlayer(() =>
        {
            var arena = Game.ViewModelManager.arenaViewModel;
            S.Wait(arena.GetActorArenaDashboard);
            GameData.actor.Notify("BATTLE_END", new ArenaDuelCombatResult { status = 1, scoreChange = 10, dashboard = arena.arenaDashboard,
                rewards = DataHelper.GetRewards("arena_atk_1").Select(w => new Acquisition { targetType = w.targetType, targetId = w.targetId, amount = w.amount }).ToList() });
            S.Until(() => Shown<AwardView>() != null);
            for (int i = 0; i < 90; i++) { S.Player.RunFrame(); TapAway(); }
            S.Click("FrontUICanvas/ArenaResultPanel(Clone)/Content/Confirm");
            S.Until(() => Shown<ArenaMainView>() != null || Shown<AwardView>() != null);
            Assert.Null(Shown<AwardView>());
        });
    }

    // The colours of a text's rich-text tags, each as a text reads it: #RRGGBB or #RRGGBBAA (any other is shown as written).
    static void AssertColoursRead(Transform label) =>
        Assert.All(Regex.Matches(label.GetComponent<UnityEngine.UI.Text>().text, "<color=([^>]*)>").Select(m => m.Groups[1].Value),
            colour => Assert.Matches("^#([0-9a-fA-F]{6}|[0-9a-fA-F]{8})$", colour));

    // The arena lobby, as the main city's Arena button opens it: the run's wins and attack score in their colour.
    [Fact]
    public void TheArenaLobbyShowsTheWinsAndAttackScoreInTheirColour()
    {
        AsAPlayer(() =>
        {
            S.Wait(Game.ViewModelManager.arenaViewModel.GetActorArenaDashboard);
            VM.OpenArenaMainView();
            S.Until(() => Shown<ArenaMainView>() != null);
            AssertColoursRead(Shown<ArenaMainView>().transform.Find("Content/SeasonContent/WinCount"));
            AssertColoursRead(Shown<ArenaMainView>().transform.Find("Content/SeasonContent/CurrentAttackScore"));
        });
    }

    // A won duel's result as the game takes it from the duel's report (BATTLE_END): the run's wins in their colour.
    [Fact]
    public void AWonDuelsResultShowsTheWinsInTheirColour()
    {
        AsAPlayer(() =>
        {
            var arena = Game.ViewModelManager.arenaViewModel;
            S.Wait(arena.GetActorArenaDashboard);
            GameData.actor.Notify("BATTLE_END", new ArenaDuelCombatResult { status = 1, scoreChange = 10, dashboard = arena.arenaDashboard, rewards = new List<Acquisition>() });
            S.Until(() => Shown<ArenaResultView>() != null);
            AssertColoursRead(((UIText)ScreensTests.Field(Shown<ArenaResultView>(), "_winCountText")).transform);
        });
    }

    // Whether the team beats that opponent's on each arena map (StartArenaCombat draws one), played out first in auto
    // in the combat module (as CombatTests does): on the battle map, Auto on each turn, the duel goes the same way.
    static bool BeatenOnEachMap(ArenaActor opponent) =>
        DataHelper.GetChapterSites(DataHelper.GetChapters(0, 5)[1].id).Values.All(site =>
        {
            CombatTests.Begin(CombatInitData.InitArenaCombatData(site.id, opponent.team));
            while (!string.IsNullOrEmpty(CombatTests.Wait<string>(done => CombatBridge.Instance().NextStep(true, done)))) { }
            return CombatTests.Report().combatStatus.status == 1;
        });

    // An arena duel, won: the attack score rises within the range that the opponent's card shows (ArenaOpponentVO).
    // The server draws the opponents, so the player takes the first card of the choice whose team the player's beats
    // (else asks for another choice, as the arena's battle button does). The run is given up at the end, as its Quit
    // button does; a dueling chance is bought first if none is left.
    [Fact]
    public void AWonDuelRaisesTheScoreWithinTheOpponentsRange()
    {
        AsAPlayer(() =>
        {
            var arena = Game.ViewModelManager.arenaViewModel;
            try
            {
                S.Wait(arena.GetActorArenaDashboard);
                if (arena.GetArenaCount() == 0 && arena.arenaDashboard.record.matchInfo == null) S.Wait(done => arena.BuyArenaChance("article", done));
                int choice = -1;
                for (int i = 0; i < 5 && choice < 0; i++)
                {
                    S.Wait(arena.GetArenaOpponents);
                    choice = arena.GetArenaOpponentDatas().FindIndex(o => BeatenOnEachMap(arena.GetArenaActorById(o.actorId)));
                }
                Assert.True(choice >= 0, "no choice offered an opponent that the team beats");
                VM.OpenArenaChooseView();
                S.Until(() => Shown<ArenaChooseView>() != null && (bool)ScreensTests.Field(Shown<ArenaChooseView>(), "_isCanClick"));
                S.Click("FrontUICanvas/ArenaChoosePanel(Clone)/Opponents/" + (choice == 0 ? "Opponent" : "Opponent(Clone)[" + (choice - 1) + "]"));
                S.Until(() => Shown<ArenaChallengeConfirmView>() != null);
                var opponent = (ArenaOpponentVO)Shown<ArenaChallengeConfirmView>().data;
                int score = arena.GetAttackScore();
                var before = arena.arenaCombatResult;
                S.Click("FrontUICanvas/ArenaChallengeConfirmPanel(Clone)/Attack");
                Fight();

                S.Until(() => arena.arenaCombatResult != before);
                Assert.Equal(1, arena.arenaCombatResult.status);
                var range = opponent.scoreRange.Trim().TrimStart('+').Split('~').Select(int.Parse).ToList();
                Assert.InRange(arena.GetAttackScore() - score, range.First(), range.Last());
            }
            finally
            {
                S.Wait(arena.AbortDuelMatch);
            }
        });
    }

    // The battle's settings in an arena duel, as its map opens them (the site and the round): no revive, as the arena
    // offers none.
    [Fact]
    public void AnArenaDuelsBattleSettingsOfferNoRevive()
    {
        AsAPlayer(() =>
        {
            var site = DataHelper.GetChapterSites(DataHelper.GetChapters(0, 5)[1].id).Values.First();
            VM.ShowView<CombatSetView>(Tuple.Create(site.id, 1));
            S.Until(() => Shown<CombatSetView>() != null);
            Assert.False(Shown<CombatSetView>().transform.Find("Window/Rebirth").gameObject.activeSelf);
        });
    }
}
