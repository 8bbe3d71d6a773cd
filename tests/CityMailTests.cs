using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The main city's mail, tasks and daily check-in, as the main city opens them and a user clicks
// through them, answered by the server stand-in; what they give is checked in the client's actor.
public class CityMailTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;
    static ViewModelManager Models => Game.ViewModelManager;
    const string Mailbox = "FrontUICanvas/MainMailPanel(Clone)", Mail = "FrontUICanvas/MailDetailPanel(Clone)";
    const string Tasks = "FrontUICanvas/TaskPanel(Clone)", CheckIn = "FrontUICanvas/CheckInPanel(Clone)", Award = "FrontUICanvas/AwardPanel(Clone)";
    const string ClaimAll = "FrontUICanvas/TaskClaimAllRewardPanel(Clone)", Claimed = "FrontUICanvas/TaskClaimSuccessPanel(Clone)";
    const int DailyBattles = 1001, ClearChapter1 = 2001;

    // Runs frames until the panel at path is on the screen.
    static void Until(string path) => S.Until(() => GameObject.Find(path) != null);

    // Claim All on a screen (the mailbox, the tasks), then Claim in the list of the rewards it opens.
    static void ClaimAllOn(string screen)
    {
        S.Click(screen + "/Window/ClaimAll");
        Until(ClaimAll);
        S.Click(ClaimAll + "/Small/Claim");
        Until(Claimed);
    }

    // What the actor owns of an award's target: an article's or a currency's amount, a hero's copies, the stamina.
    static long Owned(int type, int id) =>
        type == ActorConstant.ACTOR_AWARD_TYPE_ARTICLE ? GameData.actor.GetArticleAmount(id)
        : type == ActorConstant.ACTOR_AWARD_TYPE_HERO ? GameData.actor.heroes.Values.Count(h => h.heroId == id)
        : type == ActorConstant.ACTOR_AWARD_TYPE_ATTRIBUTE ? GameData.actor.stamina.value
        : GameData.actor.GetMoney(id);

    // Runs claim and checks that the awards came into the actor: what it owns of each target grows by
    // their amounts (the stamina by at least them: it also recovers with time).
    static void ClaimedInto(IEnumerable<Acquisition> awards, Action claim)
    {
        var sums = awards.GroupBy(a => (a.targetType, a.targetId)).ToDictionary(g => g.Key, g => g.Sum(a => a.amount));
        var before = sums.Keys.ToDictionary(k => k, k => Owned(k.targetType, k.targetId));
        claim();
        foreach (var (target, sum) in sums)
            Assert.InRange(Owned(target.targetType, target.targetId) - before[target], sum,
                target.targetType == ActorConstant.ACTOR_AWARD_TYPE_ATTRIBUTE ? long.MaxValue : sum);
    }

    static IEnumerable<Acquisition> Rewards(string code) =>
        DataHelper.GetRewards(code).Select(r => new Acquisition { targetType = r.targetType, targetId = r.targetId, amount = r.amount });

    static ActorTask TaskOf(int taskId) => GameData.actor.tasks.Values.SelectMany(l => l.Values).Single(t => t.taskId == taskId);

    // A story site won by the whole team in auto mode (CombatTests' battle) and reported as the battle
    // map reports it; the server's answer comes into the client's actor.
    static void WinStorySite(int siteId)
    {
        var start = CombatTests.StartStorySite(siteId, unit => true);
        var report = CombatTests.FightInAutoMode(start.initData).report;
        Assert.Equal(1, JSON.Decode<CombatReport>(report).combatStatus.status);
        Assert.True(GameUtil.CheckResponse(S.Call(h => GameService.FinishSiteCombat(start.combatId, report, 0, 0, h))));
    }

    // The mailbox: a mail's Claim takes its attachments into the actor and marks it claimed; Claim All
    // does so for every other mail that has attachments.
    [Fact]
    public void AMailsClaimAndClaimAllTakeTheAttachmentsIntoTheActor()
    {
        S.Login();
        var mails = Models.mainMailViewModel;
        try
        {
            mails.OpenMainMail();
            Until(Mailbox);
            var row = VM.GetView<MainMailView>().GetComponentsInChildren<MailItem>().FirstOrDefault(i => i.actorMail.attachmentStatus == 1);
            Assert.True(row != null, "no mail with attachments to claim");
            var mail = row.actorMail;
            S.Click(GameSession.PathOf(row.transform));
            Until(Mail);
            ClaimedInto(mail.mail.attachments, () =>
            {
                S.Click(Mail + "/Window/Claim");
                S.Until(() => mails.actorMails.Single(m => m.id == mail.id).attachmentStatus == 2);
            });
            S.Click(Mail + "/Window/Ok");

            var others = mails.actorMails.Where(m => m.attachmentStatus == 1).ToList();
            Assert.NotEmpty(others);
            ClaimedInto(others.SelectMany(m => m.mail.attachments), () => ClaimAllOn(Mailbox));
            S.Wait(mails.GetMailBox);
            Assert.All(others.Append(mail).Select(m => m.id), id => Assert.Equal(2, mails.actorMails.Single(m => m.id == id).attachmentStatus));
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // The tasks: won sites count in the progress of Daily Battles (three wins) and Clear Chapter 1 (the
    // Bandit Camp); a complete task's row claims its reward into the actor, and Claim All the others'.
    [Fact]
    public void WonSitesCountInTheTasksWhoseRewardsAreClaimedOneAndAll()
    {
        S.Login();
        var tasks = Models.taskViewModel;
        try
        {
            S.Wait(tasks.OpenTask);
            var daily = int.Parse(TaskOf(DailyBattles).progress);
            WinStorySite(100001);
            Assert.Equal(Math.Min(3, daily + 1), int.Parse(TaskOf(DailyBattles).progress));
            WinStorySite(100002);
            WinStorySite(100003);
            Assert.Equal((2, "3"), (TaskOf(DailyBattles).status, TaskOf(DailyBattles).progress));
            Assert.Equal((2, "1"), (TaskOf(ClearChapter1).status, TaskOf(ClearChapter1).progress));

            tasks.OpenTask(() => VM.ShowView<TaskView>());
            Until(Tasks);
            var row = VM.GetView<TaskView>().GetComponentsInChildren<TaskItem>().Single(i => i.taskVO.taskId == DailyBattles);
            ClaimedInto(Rewards(DataHelper.GetTask(DailyBattles).rewardCode), () =>
            {
                S.Click(GameSession.PathOf(row.transform));
                Until(Award);
            });
            Assert.Equal(3, TaskOf(DailyBattles).status);
            S.Click(Award + "/Window/Ok");

            var complete = GameData.actor.tasks.Values.SelectMany(l => l.Values).Where(t => t.status == 2).Select(t => t.taskId).ToList();
            Assert.Contains(ClearChapter1, complete);
            ClaimedInto(complete.SelectMany(id => Rewards(DataHelper.GetTask(id).rewardCode)), () => ClaimAllOn(Tasks));
            Assert.All(complete, id => Assert.Equal(3, TaskOf(id).status));
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // Two awards (a won site's) in the popup: a double tap on Ok while the first closes still shows the second,
    // which its own Ok then closes.
    [Fact]
    public void ADoubleTapOnAnAwardsOkStillShowsTheNextAward()
    {
        S.Login();
        try
        {
            var closed = false;
            GameUtil.ShowCombatAwards(DataHelper.GetRewards("site_1001").Select(AwardVO.Initialize).ToList(), () => closed = true);
            Until(Award);
            S.Click(Award + "/Window/Ok", Award + "/Window/Ok");
            S.Player.Run("wait 1");
            Assert.False(closed);
            S.Click(Award + "/Window/Ok");
            S.Until(() => closed);
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // The day's check-in, as the main city opens it: its Confirm claims the day's award into the actor;
    // the same day no check-in is offered again (the main city opens none, the dialog shows none to claim).
    [Fact]
    public void TheDaysCheckInGivesItsAwardOnce()
    {
        S.Login();
        var checkIn = Models.checkInViewModel;
        try
        {
            Assert.True(checkIn.CheckCanCheckIn(), "the day's check-in was claimed before the test");
            VM.ShowView<CheckInView>();
            Until(CheckIn);
            var day = checkIn.checkDay;
            ClaimedInto(Rewards(DataHelper.GetCheckInsByDay(day).Values.Single(c => c.day == day).awardCode), () =>
            {
                S.Click(CheckIn + "/Window/Confirm");
                Until(Award);
            });
            Assert.Equal(day, GameData.actor.checkInRecord.value);
            S.Click(Award + "/Window/Ok");

            Assert.False(checkIn.CheckCanCheckIn());
            VM.ShowView<CheckInView>();
            Until(CheckIn);
            Assert.DoesNotContain(checkIn.GetCheckInData(), d => d.status == 0);
        }
        finally
        {
            VM.RemoveAllView();
        }
    }
}
