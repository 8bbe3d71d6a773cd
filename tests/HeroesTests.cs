using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

// The hero screen's jobs, through the view models as its dialogs call them, answered by the server
// stand-in: learning a skill, an advance, a merge, a team's name and members.
public class HeroesTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;
    static ViewModelManager Models => Game.ViewModelManager;

    // A new actor has no badges or feathers, too few jewels for the level an advance asks, and no copy of a
    // hero: only awards give them. So the server stand-in takes redeem codes of those awards (its setting
    // GAME_SERVER_REDEEM_CODES, set here before any test, as the shared session reads it once when it starts
    // the server): for two advances from ★3 (30 badges of site_hard, 60 feathers of arena_def_3, the common
    // jewels of arena_atk_4 for level 30, and red jewels of tower_bonus_1 to give back those the level-up
    // takes first) and a few heroes of the tests' own (site_special_hero, a red hero).
    static readonly (string award, int codes)[] Awards =
        { ("site_hard", 60), ("arena_def_3", 4), ("arena_atk_4", 24), ("tower_bonus_1", 6), ("site_special_hero", 8) };

    [ModuleInitializer]
    internal static void RedeemCodes() => Environment.SetEnvironmentVariable("GAME_SERVER_REDEEM_CODES",
        string.Join(";", Awards.SelectMany(a => Enumerable.Range(1, a.codes).Select(n => a.award + n + "=" + a.award))));

    static readonly Dictionary<string, int> Claimed = new Dictionary<string, int>();

    // Claims the next code of an award, as the settings' redeem code dialog sends it; returns its changes.
    static ActorChanges Redeem(string award)
    {
        var code = award + (Claimed[award] = Claimed.GetValueOrDefault(award) + 1);
        var response = S.Call(h => GameService.ClaimCheckCode(code, h));
        Assert.True(GameUtil.CheckResponse(response));
        return ((Result<ActorChanges>)response.message).changes;
    }

    // Claims codes of the award that gives an article until they have given that many.
    static void Redeem(int article, int amount)
    {
        var award = Awards.Select(a => a.award).First(a => DataHelper.GetRewards(a).Any(r => r.targetType == 1 && r.targetId == article));
        for (int got = 0; got < amount; got += DataHelper.GetRewards(award).Where(r => r.targetType == 1 && r.targetId == article).Sum(r => r.amount)) Redeem(award);
    }

    // A hero of the test's own, new from an award.
    static ActorHero NewHero() => GameData.actor.GetActorHero(Redeem("site_special_hero").heroes.modified.Keys.Single());

    // The hero screen, which the hero's dialogs open over (it fills the view model's hero list).
    static void OnHeroes() => S.Wait(done => VM.OpenMainHeroView(done));

    // A new hero levelled up to the level its advance asks, with the common jewels that takes (the jewels of
    // its colour that the level-up takes first are given back), and the actor given the badges and feathers
    // the advance takes: the actor's articles are left as they were.
    static ActorHero Advanceable()
    {
        var hero = NewHero();
        var advance = hero.GetHeroAdvance();
        var colour = DataHelper.GetHeroLevelUp(hero.GetHero().color).consumeArticle;
        int jewels = GameData.actor.GetArticleAmount(colour);
        Redeem(GameConstant.ARTICLE_COMMON_JEWEL, DataHelper.GetHeroExpRequire(advance.minLevel).cumulativeExpRequired);
        Assert.True(GameUtil.CheckResponse(S.Call(h => GameService.LevelupHero(hero.id, advance.minLevel, h))));
        Redeem(colour, jewels - GameData.actor.GetArticleAmount(colour));
        foreach (var article in advance.consumeArticles) Redeem(article.obj, article.value);
        return GameData.actor.GetActorHero(hero.id);
    }

    // HeroAdvanceConfirmNewView's Confirm; returns the advanced hero.
    static ActorHero Advance(ActorHero hero)
    {
        try
        {
            OnHeroes();
            S.Wait(done => Models.mainHeroViewModel.AdvanceHero(hero.id, done));
        }
        finally
        {
            VM.RemoveAllView();
        }
        return GameData.actor.GetActorHero(hero.id);
    }

    // A skill that the hero's star has unlocked and its sp pays, as the learn list offers it with its Learn button.
    static SkillDetailVO Unlocked(ActorHero hero) => Models.heroDetailViewModel.GetAllHeroSkillDetailVO(hero.id)
        .Where(s => s.status == GameConstant.ACTOR_HERO_SKILL_STATUS_UNLOCKED).FirstOrDefault(s => { s.CheckSkillLearned(hero); return s.canLearned; });

    // Learning a skill (the learn list's Learn, then the equip dialog's Learn Only, HeroEquipSkillView): a skill
    // that an advance has unlocked is learnt, for the hero's sp.
    [Fact]
    public void LearningAnUnlockedSkillMakesItLearntForTheHerosSp()
    {
        S.Login();
        var hero = GameData.actor.heroes.Values.FirstOrDefault(h => Unlocked(h) != null) ?? Advance(Advanceable());
        var skill = Unlocked(hero);
        int sp = hero.sp;
        try
        {
            OnHeroes();
            S.Wait(done => Models.heroDetailViewModel.LearnSkill(hero.id, skill.id, false, done));
        }
        finally
        {
            VM.RemoveAllView();
        }
        // Learnt, or equipped in place of its category's lower level that was equipped.
        Assert.InRange(GameData.actor.GetActorHero(hero.id).GetSkillStatus(skill.id), GameConstant.ACTOR_HERO_SKILL_STATUS_LEARNED, GameConstant.ACTOR_HERO_SKILL_STATUS_EQUIPED);
        Assert.Equal(sp - skill.skillPoint, GameData.actor.GetActorHero(hero.id).sp);
    }

    // An advance (the advance page's Confirm, HeroAdvanceConfirmNewView): a hero at the level it asks goes a star up, and its badges and
    // feathers are taken.
    [Fact]
    public void AnAdvanceRaisesTheStarAndTakesTheBadgesAndFeathers()
    {
        S.Login();
        var hero = Advanceable();
        int star = hero.star;
        var costs = hero.GetHeroAdvance().consumeArticles;
        var left = costs.Select(c => GameData.actor.GetArticleAmount(c.obj) - c.value).ToList();

        Assert.Equal(star + 1, Advance(hero).star);
        Assert.Equal(left, costs.Select(c => GameData.actor.GetArticleAmount(c.obj)));
    }

    // A merge (the merge page's Confirm, MergeConfirmView): a hero merged with its copy is a grade higher, and
    // the copy is gone.
    [Fact]
    public void AMergeRaisesTheGradeAndTakesTheCopy()
    {
        S.Login();
        var hero = NewHero();
        var copy = NewHero();
        int grade = hero.grade;
        try
        {
            OnHeroes();
            S.Wait<ActorHero>(done => Models.mainHeroViewModel.MergeHero(hero.id, copy.id, done));
        }
        finally
        {
            VM.RemoveAllView();
        }
        Assert.Equal(grade + 1, GameData.actor.GetActorHero(hero.id).grade);
        Assert.False(GameData.actor.heroes.ContainsKey(copy.id));
    }

    // The merge page's chooser opened again on the copy its right slot holds (HeroMergeNewView): its Confirm,
    // with that row shown chosen, gives the copy back.
    [Fact]
    public void TheMergeChooserConfirmsTheCopyItOpensOn()
    {
        S.Login();
        var hero = NewHero();
        var copy = NewHero();
        long chosen = -1;
        try
        {
            OnHeroes();
            var view = VM.ShowView<HeroMergeChooseView>(new Tuple<long, long, Action<long>, List<HeroHeadVO>>(
                hero.id, copy.id, id => chosen = id, Models.mainHeroViewModel.FilterMergeHeroDataById(hero.id)));
            S.Click(GameSession.PathOf(((UIButton)ScreensTests.Field(view, "_confirmBtn")).transform));
        }
        finally
        {
            VM.RemoveAllView();
        }
        Assert.Equal(copy.id, chosen);
    }

    // The hero screen's list item of a hero, as it shows now.
    static HeroHeadItem ListItem(long hero) => VM.GetView<MainHeroView>().GetComponentsInChildren<HeroHeadItem>()
        .First(i => i.gameObject.activeInHierarchy && i.GetComponentInParent<HeroHeadItemCell>() != null && i.heroHeadVO?.instanceId == hero);

    // A hero tapped in the list while the team is full stays selected; merged with its copy from the team (the
    // merge page's Confirm), it leaves a slot free; tapped again, it goes into that slot and the list marks it so.
    [Fact]
    public void TheSelectedHeroTappedAgainWithASlotFreeJoinsTheTeam()
    {
        S.Login();
        var hero = NewHero();
        var copy = NewHero();
        int sn = LocalTeams.GetLocalTeams().defaultIndex;
        var members = Members(sn);
        try
        {
            SetMembers(sn, GameData.actor.heroes.Keys.Where(id => id != hero.id && id != copy.id).Take(3).Append(copy.id).ToArray());
            OnHeroes();
            S.Click(GameSession.PathOf(ListItem(hero.id).transform));
            S.Wait<ActorHero>(done => Models.mainHeroViewModel.MergeHero(hero.id, copy.id, done));
            S.Click(GameSession.PathOf(ListItem(hero.id).transform));
            Assert.True(ListItem(hero.id).isChoose);
            Assert.Contains(hero.id, LocalTeams.GetLocalTeams().teams[sn].members.Values);
        }
        finally
        {
            VM.RemoveAllView();
            SetMembers(sn, members);
        }
    }

    static long[] Members(int sn) => GameData.actor.heroTeams[sn].members.OrderBy(m => m.Key).Select(m => m.Value.actorHeroId).ToArray();

    // A team's members as the hero screen's team view saves them (LocalTeams), sent as the hero screen
    // closes (UpdateHeroTeam), whose reply sets the actor's teams.
    static void SetMembers(int sn, long[] heroes)
    {
        var local = LocalTeams.GetLocalTeams();
        var teams = local.teams;
        teams[sn].members = heroes.Select((id, i) => (id, i)).ToDictionary(m => m.i + 1, m => m.id);
        local.Save(local.defaultIndex, teams);
        Models.mainHeroViewModel.UpdateHeroTeam();
        S.Until(() => Members(sn).SequenceEqual(heroes));
    }

    // A team's name (the Rename Team dialog's Confirm, ChangeTeamNameView) and members (the hero screen's team): both are in the
    // client's actor after the replies, and again after a new login (the settings' change of account, then
    // the start screen's tap). The team is given its name and members back.
    [Fact]
    public void ATeamsNameAndMembersStayAfterANewLogin()
    {
        S.Login();
        const int sn = 2;
        var name = GameData.actor.heroTeams[sn].teamName;
        var members = Members(sn);
        var heroes = members.Append(NewHero().id).ToArray();
        try
        {
            SetMembers(sn, heroes);
            S.Wait(done => Models.mainHeroViewModel.ChangeTeamName(sn, "Vanguard", done));
            Assert.Equal("Vanguard", GameData.actor.heroTeams[sn].teamName);

            S.Wait(done => LoginAsync.Logout(done));
            S.Login();

            Assert.Equal("Vanguard", GameData.actor.heroTeams[sn].teamName);
            Assert.Equal(heroes, Members(sn));
        }
        finally
        {
            SetMembers(sn, members);
            S.Wait(done => Models.mainHeroViewModel.ChangeTeamName(sn, name, done));
            VM.RemoveAllView();
        }
    }
}
