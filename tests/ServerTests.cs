/*
 * Each test logs a guest in, makes GameService requests through session.Call, and checks the
 * response and the client's GameData.actor, which the answers update.
 */
using System.Linq;
using Xunit;

// The game's requests to its servers, through GameService, answered by the server stand-in.
public class ServerTests
{
    [Fact]
    public void AGuestLogsInAndGetsAnActorWithHeroesAndATeam()
    {
        var session = GameSession.Current;
        session.Login();
        Assert.NotEmpty(GameData.actor.heroes);
        Assert.NotEmpty(GameData.actor.heroTeams);
        Assert.NotNull(GameData.actor.stamina);
    }

    [Fact]
    public void ALevelUpRaisesTheHeroAndTakesItsArticlesInTheClientsActor()
    {
        var session = GameSession.Current;
        session.Login();
        var hero = GameData.actor.heroes.Values.First();
        // The article that a level-up consumes comes from the level-up data for the hero's color.
        var article = DataHelper.GetHeroLevelUp(hero.GetHero().color).consumeArticle;
        int level = hero.level, articles = GameData.actor.GetArticleAmount(article);

        var response = session.Call(h => GameService.LevelupHero(hero.id, level + 1, h));

        Assert.True(GameUtil.CheckResponse(response));
        Assert.Equal(level + 1, GameData.actor.GetActorHero(hero.id).level);
        // Only a drop is checked, not the exact cost.
        Assert.True(GameData.actor.GetArticleAmount(article) < articles);
    }

    [Fact]
    public void APurchaseStaysUnpaidAndGrantsNothing()
    {
        var session = GameSession.Current;
        session.Login();
        var options = session.Call(h => GameService.TopupOptions(GameConfig.Channel.paymentGateway, GameData.actor.user.id, h));
        Assert.True(GameUtil.CheckResponse(options));
        // The first option that remains after filtering by the channel's payment methods is
        // ordered.
        var option = (options.message as TopupOptionBoard).FilterByPayments(GameConfig.Channel.paymentMethods).First();
        var order = session.Call(h => GameService.AddOrder(GameData.actor.user.id, GameData.actor.id, option.id.ToString(),
            GameData.currentServer.id, GameData.msGameUserInitData.gameUser.sessionId, "p", h));
        Assert.True(GameUtil.CheckResponse(order));
        long crystals = GameData.actor.GetMoney(GameConstant.CURRENCY_TYPE_CRYSTAL);

        // No one marks this order paid, so the recall must be refused.
        var paid = session.Call(h => GameService.RecallByTest((order.message as TopupOrder).id, "1", h));

        Assert.False(paid.ok);
        // The balance is fetched again before it is compared, as MarketTests does, so the server's
        // answer and not only the cached value counts.
        var money = session.Call(h => GameService.ActorMoney(GameConstant.CURRENCY_TYPE_CRYSTAL, h));
        Assert.True(GameUtil.CheckResponse(money));
        Assert.Equal(crystals, GameData.actor.GetMoney(GameConstant.CURRENCY_TYPE_CRYSTAL));
    }
}
