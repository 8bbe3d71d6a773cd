using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The combat module (src/Resources/js/combat*.js) driven through the game's CombatBridge and
// CombatManager, as the battle map calls them, on the first tutorial battle of Guide.cs and on a
// story site of the shipped database.
public class CombatTests
{
    // Runs a bridge call and frames until its callback comes back on the main thread.
    internal static T Wait<T>(Action<Action<T>> call)
    {
        T result = default(T);
        bool done = false;
        call(value => { result = value; done = true; });
        for (int i = 0; i < 3000 && !done; i++)
        {
            EngineLoop.Frame(1 / 30f);
            Thread.Sleep(1);
        }
        Assert.True(done, "the combat call did not answer");
        return result;
    }

    static void Wait(Action<Action> call) => Wait<bool>(done => call(() => done(true)));

    static CombatStepVO Step(string json)
    {
        Assert.False(string.IsNullOrEmpty(json));
        return JSON.Decode<CombatStepVO>(json);
    }

    static CombatInitData Tutorial()
    {
        var field = typeof(Guide).GetField("combatJSON01", BindingFlags.NonPublic | BindingFlags.Static);
        return JSON.Decode<CombatStartResult>((string)field.GetValue(null)).initData;
    }

    // A new battle of the tutorial's init data, as CombatManager.Start begins one.
    internal static CombatStepVO Begin(CombatInitData data)
    {
        var bridge = CombatBridge.Instance();
        Wait(done => bridge.NewCombatManager(done));
        return Step(Wait<string>(done => bridge.InitCombat(JSON.Encode(data.initTeamAttack), JSON.Encode(data.initTeamDefense),
            JSON.Encode(data.initMap), JSON.Encode(data.randomNumberList), data.roundLimit, data.model, done)));
    }

    static string ReportJson() => Wait<string>(done => CombatBridge.Instance().GetCombatReport(done));

    internal static CombatReport Report() => JSON.Decode<CombatReport>(ReportJson());

    static List<int> Types(CombatStepVO step) => step.actions.Select(a => a.type).ToList();

    static CombatActionNextExecutorVO Executor(CombatStepVO step) =>
        (CombatActionNextExecutorVO)step.GetAction(CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR);

    [Fact]
    public void TheFirstTutorialBattleIsFoughtToAWin()
    {
        var start = Begin(Tutorial());
        Assert.Equal(new List<int> { 0, 2, 5, 4 }, Types(start));
        var executor = Executor(start);
        Assert.Equal(101, executor.teamId);
        var range = executor.roleReachable.Single(r => r.id == "101_2");
        Assert.Contains(range.reachable, p => p.x == 2 && p.y == 4);
        Assert.DoesNotContain(range.reachable, p => p.x == 3 && p.y == 4);
        Assert.NotEmpty(range.attackArea);

        var path = Wait<List<Vector5>>(done => CombatManager.GetInstance().GetMovingPath("101_2", new Vector5(2, 4), done));
        Assert.Equal(new[] { (1, 4), (2, 4) }, path.Select(p => (p.x, p.y)));

        // Round 1: the tutorial's move from (0,4) to (2,4); the enemy's phase follows.
        var bridge = CombatBridge.Instance();
        var moved = Step(Wait<string>(done => bridge.GetMoveOperationJson("101_2", new Vector5(2, 4), done)));
        Assert.Equal(CombatConstant.COMBAT_ACTION_MOVE, moved.actions[0].type);
        Assert.Contains(CombatConstant.COMBAT_ACTION_NEW_DEFENSE_ROUND, Types(moved));
        Assert.Equal(102, Executor(moved).teamId);

        // The enemy comes to (4,3), where the tutorial's second round expects it.
        var enemy = Step(Wait<string>(done => bridge.NextStep(true, done)));
        var enemyMove = (CombatActionMoveVO)enemy.actions[0];
        Assert.Equal("102_1", enemyMove.actorId);
        Assert.Equal((4, 3), (enemyMove.path.Last().x, enemyMove.path.Last().y));
        Assert.Equal(101, Executor(enemy).teamId);
        Assert.Equal(2, ((CombatActionNewRoundVO)enemy.GetAction(CombatConstant.COMBAT_ACTION_NEW_ROUND)).round);

        // Round 2: the forecast of the attack from (3,3), then the attack: 13 damage, the counter of 4,
        // and the follow-up of the faster hero kills the enemy.
        var forecast = Wait<AttackResultVO>(done => CombatManager.GetInstance().TestAttackJson("101_2", new Vector5(3, 3), new Vector5(4, 3), true, done));
        Assert.True(forecast.isAttack);
        Assert.Equal((3, 3), (forecast.endTile.x, forecast.endTile.y));
        Assert.Equal(14, forecast.executor.hp);
        Assert.Equal(0, forecast.target.hp);
        Assert.Equal("13x2", forecast.executor.showDmg);

        var attack = Step(Wait<string>(done => bridge.GetAttackOperationJson("101_2", new Vector5(3, 3), new Vector5(4, 3), done)));
        var skills = attack.actions.OfType<CombatActionSkillVO>().ToList();
        Assert.Equal(new[] { "101_2", "102_1", "101_2" }, skills.Select(s => s.actorId));
        Assert.True(skills[1].beatback);
        Assert.True(skills[2].followAttack);
        Assert.Equal(-13, (int)skills[0].effects[0].data[0].value);
        Assert.Contains(skills[2].effects[0].data, d => d.type == CombatConstant.COMBAT_ACTION_EFFECT_DIE);
        var over = (CombatActionCombatOverVO)attack.actions.Last();
        Assert.Equal(CombatConstant.COMBAT_ACTION_COMBAT_OVER, over.type);
        Assert.Equal(1, over.status);
        Assert.True(string.IsNullOrEmpty(Wait<string>(done => bridge.NextStep(true, done))));

        var report = Report();
        Assert.True(report.combatStatus.over);
        Assert.Equal(1, report.combatStatus.status);
        Assert.Equal(2, report.combatStatus.roundUsed);
        Assert.Equal(14, report.combatStatus.attackTeam.Single().hp);
        Assert.Equal(0, report.combatStatus.defenseTeam.Single().hp);
        Assert.Equal("101_2", report.combatStatus.defenseTeam.Single().killBy);
        Assert.Equal(26, report.damageReport["101_2"]);
        Assert.Equal(2, report.GetOperationses().Count);
        Assert.Equal(900101, report.initData.initMap.siteId);

        // The stored report replays to the same end (CombatManager.BridgeRestart, as on a resume).
        var reinit = Step(Wait<string>(done => CombatManager.GetInstance().BridgeRestart(report.combatInitData, JSON.Encode(report.GetOperationses()), done)));
        Assert.Equal(CombatConstant.COMBAT_ACTION_COMBAT_START, reinit.actions[0].type);
        Assert.Equal(1, ((CombatActionCombatOverVO)reinit.actions.Last()).status);
        var replayed = Report();
        Assert.Equal(14, replayed.combatStatus.attackTeam.Single().hp);
        Assert.Equal(report.userOperations, replayed.userOperations);
    }

    // The first story site of the shipped database, started by the server stand-in from the player's
    // team as SiteViewModel does (the heroes that keep is true of).
    static CombatStartResult StartStorySite(Func<CombatFormUnit, bool> keep)
    {
        var start = StartStorySite(100001, keep);
        Assert.Equal(2, start.initData.initTeamDefense.members.Count);
        return start;
    }

    // A story site of the shipped database, started so.
    internal static CombatStartResult StartStorySite(int siteId, Func<CombatFormUnit, bool> keep)
    {
        var session = GameSession.Current;
        session.Login();
        var site = SiteDetailVO.Initialize(siteId);
        var form = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(site.siteId);
        form.form.RemoveAll(unit => !keep(unit));
        var started = session.Call(h => GameService.StartSiteCombat(site.chapterId, site.sn, form, null, h));
        Assert.True(GameUtil.CheckResponse(started));
        var start = ((Result<CombatStartResult>)started.message).result;
        Assert.Equal(form.form.Count, start.initData.initTeamAttack.members.Count);
        return start;
    }

    // A started battle fought by both teams in auto mode to its end: its steps (the first, of its
    // start, included) and its report's JSON.
    internal static (List<CombatStepVO> steps, string report) FightInAutoMode(CombatInitData data)
    {
        var steps = new List<CombatStepVO> { Begin(data) };
        for (int i = 0; i < 500; i++)
        {
            var json = Wait<string>(done => CombatBridge.Instance().NextStep(true, done));
            if (string.IsNullOrEmpty(json)) break;
            steps.Add(Step(json));
        }
        return (steps, ReportJson());
    }

    // The whole team in auto mode wins the site; the report goes back to the server.
    [Fact]
    public void AStorySiteOnTheShippedDataIsFoughtToItsEndAndReported()
    {
        var start = StartStorySite(unit => true);
        var (steps, reportJson) = FightInAutoMode(start.initData);

        // The HP each unit starts with (its passive skills' HP included), less the damage the steps show.
        var sync = (CombatActionSyncVO)steps[0].GetAction(CombatConstant.COMBAT_ACTION_SYNC);
        var hp = sync.roleStatus.ToDictionary(r => r.id, r => r.hp);
        foreach (var effect in steps.Skip(1).SelectMany(s => s.actions.OfType<CombatActionSkillVO>()).SelectMany(s => s.effects))
            foreach (var d in effect.data.Where(d => d.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_DAMAGE || d.type == CombatConstant.COMBAT_ACTION_EFFECT_HP_HEAL))
                hp[effect.takerId] = Math.Max(0, hp[effect.takerId] + Convert.ToInt32(d.value));

        var report = JSON.Decode<CombatReport>(reportJson);
        Assert.True(report.combatStatus.over);
        Assert.Equal(1, report.combatStatus.status);
        Assert.All(report.combatStatus.defenseTeam, r => Assert.Equal(0, r.hp));
        Assert.Contains(report.combatStatus.attackTeam, r => r.hp > 0);
        Assert.All(report.combatStatus.attackTeam.Concat(report.combatStatus.defenseTeam), r => Assert.Equal(hp[r.id], r.hp));
        Assert.Equal(100001, report.initData.initMap.siteId);

        var finished = GameSession.Current.Call(h => GameService.FinishSiteCombat(start.combatId, reportJson, 0, 0, h));
        Assert.True(GameUtil.CheckResponse(finished));
    }

    // A mage alone who only ends her turns: the bandits come, strike her (out of her reach) until she
    // dies, and the site is lost.
    [Fact]
    public void AHeroWhoOnlyEndsHerTurnsIsKilledAndTheSiteLost()
    {
        var start = StartStorySite(unit => GameData.actor.GetActorHero(unit.actorHeroId).heroId == 1401);
        var bridge = CombatBridge.Instance();
        var step = Begin(start.initData);
        for (int i = 0; i < 100 && step != null; i++)
        {
            var json = Executor(step)?.teamId == start.initData.initTeamAttack.id
                ? Wait<string>(done => bridge.EndRoundJson(done))
                : Wait<string>(done => bridge.NextStep(false, done));
            step = string.IsNullOrEmpty(json) ? null : Step(json);
        }

        var report = Report();
        Assert.Equal(2, report.combatStatus.status);
        var hero = report.combatStatus.attackTeam.Single();
        Assert.Equal(0, hero.hp);
        Assert.Contains(report.combatStatus.defenseTeam, r => r.id == hero.killBy);
        Assert.All(report.combatStatus.defenseTeam, r => Assert.True(r.hp > 0));
        Assert.True(report.combatStatus.roundUsed > 1);
    }

    [Fact]
    public void AMoveBeyondTheArmsRangeAndAnAttackOutOfRangeAreRefused()
    {
        Begin(Tutorial());
        var bridge = CombatBridge.Instance();

        // (3,4) is three tiles from (0,4); the hero's arm moves two.
        Assert.Null(Wait<List<Vector5>>(done => CombatManager.GetInstance().GetMovingPath("101_2", new Vector5(3, 4), done)));
        var refused = Step(Wait<string>(done => bridge.GetMoveOperationJson("101_2", new Vector5(3, 4), done)));
        Assert.Equal(new List<int> { CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR }, Types(refused));

        // The enemy at (5,2) is out of the sword's reach, from where the hero stands or from a tile
        // two moves away.
        var forecast = JSON.Decode<AttackResultVO>(Wait<string>(done => bridge.TestAttackJson("101_2", new Vector5(-1, -1), new Vector5(5, 2), true, done)));
        Assert.False(forecast.isAttack);
        refused = Step(Wait<string>(done => bridge.GetAttackOperationJson("101_2", new Vector5(-1, -1), new Vector5(5, 2), done)));
        Assert.Equal(new List<int> { CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR }, Types(refused));
        refused = Step(Wait<string>(done => bridge.GetAttackOperationJson("101_2", new Vector5(2, 4), new Vector5(5, 2), done)));
        Assert.DoesNotContain(CombatConstant.COMBAT_ACTION_SKILL, Types(refused));

        var report = Report();
        Assert.False(report.combatStatus.over);
        Assert.Empty(report.userOperations);
        Assert.Equal(18, report.combatStatus.attackTeam.Single().hp);
        Assert.Equal(17, report.combatStatus.defenseTeam.Single().hp);

        // The hero has not acted: the move within range is still taken.
        var moved = Step(Wait<string>(done => bridge.GetMoveOperationJson("101_2", new Vector5(2, 4), done)));
        Assert.Equal(CombatConstant.COMBAT_ACTION_MOVE, moved.actions[0].type);
    }

    [Fact]
    public void ASurrenderEndsTheBattleLost()
    {
        Begin(Tutorial());
        var bridge = CombatBridge.Instance();
        // Before any move the formation may change: not onto the enemy, onto a free tile.
        var places = new List<RolePositionVO> { RolePositionVO.Initialize("101_2", 5, 2) };
        var kept = (CombatActionSyncVO)Step(Wait<string>(done => bridge.DoSwapSpacesJson(places, done))).actions[0];
        Assert.Equal(0, kept.roleStatus.Single(r => r.id == "101_2").x);
        places = new List<RolePositionVO> { RolePositionVO.Initialize("101_2", 1, 4) };
        var swapped = (CombatActionSyncVO)Step(Wait<string>(done => bridge.DoSwapSpacesJson(places, done))).actions[0];
        Assert.Equal(1, swapped.roleStatus.Single(r => r.id == "101_2").x);

        var ended = Step(Wait<string>(done => bridge.EndRoundJson(done)));
        Assert.Equal(102, Executor(ended).teamId);
        Step(Wait<string>(done => bridge.NextStep(true, done)));
        var over = Step(Wait<string>(done => bridge.CreateSurrenderOperationJson(done)));
        Assert.Equal(2, ((CombatActionCombatOverVO)over.actions.Last()).status);
        var report = Report();
        Assert.Equal(2, report.combatStatus.status);
        Assert.Equal(3, report.userOperations.Length);
    }

    // The tables that CombatBridge.InitJsCsvData sends at login (here made in the test, as the data
    // tables are not shipped yet), for the battle that run fights.
    static void WithTables(Action run)
    {
        var engine = JsEngine.GetInstance();
        try
        {
            engine.CallGlobalFunction("combatSetCsv", new List<object> {
                "{\"2\":{\"level\":2,\"expRequire\":50,\"gainSp\":3},\"3\":{\"level\":3,\"expRequire\":100,\"gainSp\":1}}",
                "{\"1-6-4\":[2]}", "{\"1\":{\"id\":1,\"gainExp\":60,\"gainSp\":2}}", "{}" });
            run();
        }
        finally
        {
            engine.CallGlobalFunction("combatSetCsv", new List<object> { "{}", "{}", "{}", "{}" });
        }
    }

    // A kill gives experience and sp, a level brings stat points.
    [Fact]
    public void AWinGivesTheHeroesExperienceByTheTables()
    {
        Begin(Tutorial());
        WithTables(() =>
        {
            var engine = JsEngine.GetInstance();
            var bridge = CombatBridge.Instance();
            Step(Wait<string>(done => bridge.GetMoveOperationJson("101_2", new Vector5(2, 4), done)));
            Step(Wait<string>(done => bridge.NextStep(true, done)));
            var won = Step(Wait<string>(done => bridge.GetAttackOperationJson("101_2", new Vector5(-1, -1), new Vector5(4, 3), done)));
            var exp = (CombatActionSyncExpVo)won.GetAction(CombatConstant.COMBAT_ACTION_SYNC_EXP);
            Assert.Equal(("101_2", 2, 10, 100, true), (exp.actorId, exp.level, exp.exp, exp.nextExp, exp.isUpLevel));
            Assert.Equal((1, 1, 2, 3), (exp.hp, exp.dmg, exp.sp, exp.upSp));
            // The sync before it keeps the exp the hero came with: ExpUpView animates from there.
            var sync = (CombatActionSyncVO)won.GetAction(CombatConstant.COMBAT_ACTION_SYNC);
            Assert.Equal(0, sync.roleStatus.Single(r => r.id == "101_2").exp);
            Assert.Equal(CombatConstant.COMBAT_ACTION_COMBAT_OVER, won.actions.Last().type);
            var hero = Report().combatStatus.attackTeam.Single();
            Assert.Equal((60, 2), (hero.exp, hero.sp));

            var figure = "{\"character\":1,\"star\":4,\"level\":2,\"hp\":18,\"dmg\":7,\"hpGrow\":6,\"atkGrow\":5,\"skills\":[{\"skillType\":4,\"hp\":2}]}";
            var grown = JSON.Decode((string)engine.CallGlobalFunction("combatGetRoleAttributeGrow", new List<object> { figure })[1]).AsDictionary;
            Assert.Equal((21L, 7L), (grown["hp"].AsInt64, grown["atk"].AsInt64));
        });
    }

    // The hero of 1 HP kills one bandit and is killed by the other, which the second hero then kills:
    // the win's experience steps are the living hero's only (the battle map has taken the dead one off),
    // and the battle ends in its report, where the dead hero keeps the exp and sp it came with.
    [Fact]
    public void AWonBattleWithADeadHeroEndsInItsReport()
    {
        var data = Tutorial();
        CombatInitRole hero = data.initTeamAttack.members[0], bandit = data.initTeamDefense.members[0];
        var second = JSON.Decode<CombatInitRole>(JSON.Encode(hero));
        var other = JSON.Decode<CombatInitRole>(JSON.Encode(bandit));
        (hero.x, hero.y, hero.hp, bandit.x, bandit.y, bandit.hp) = (3, 3, 1, 4, 3, 1);
        (second.id, second.instanceId, second.x, second.y) = ("101_3", 3, 2, 2);
        (other.id, other.instanceId, other.x, other.y, other.hp) = ("102_2", 2, 3, 2, 1);
        data.initTeamAttack.members.Add(second);
        data.initTeamDefense.members.Add(other);
        Begin(data);
        WithTables(() =>
        {
            var bridge = CombatBridge.Instance();
            Step(Wait<string>(done => bridge.GetAttackOperationJson("101_2", new Vector5(-1, -1), new Vector5(4, 3), done)));
            Step(Wait<string>(done => bridge.EndRoundJson(done)));
            Step(Wait<string>(done => bridge.NextStep(true, done)));
            var won = Step(Wait<string>(done => bridge.GetAttackOperationJson("101_3", new Vector5(-1, -1), new Vector5(3, 2), done)));
            Assert.Equal(new[] { "101_3" }, won.actions.OfType<CombatActionSyncExpVo>().Select(e => e.actorId));
            Assert.Equal(1, ((CombatActionCombatOverVO)won.actions.Last()).status);
            var report = Report();
            Assert.Equal(1, report.combatStatus.status);
            var dead = report.combatStatus.attackTeam.Single(r => r.id == "101_2");
            Assert.Equal((0, hero.exp, hero.sp), (dead.hp, dead.exp, dead.sp));
        });
    }

    // A module that is shipped neither downloaded nor in Resources: its require is an Error that the
    // script can catch, and the combat engine goes on.
    [Fact]
    public void ARequireOfAModuleThatIsNotShippedIsAScriptError()
    {
        CombatBridge.Instance();
        var engine = JsEngine.GetInstance();
        engine.ExecuteString("global.requireMissing = function () { try { require('combat_missing'); return 'loaded'; } catch (e) { return e instanceof Error ? 'error' : 'thrown'; } };");
        Assert.Equal(new object[] { true, "error" }, engine.CallGlobalFunction("requireMissing", null));
        Assert.NotEmpty(Begin(Tutorial()).actions);
    }
}
