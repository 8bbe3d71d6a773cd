using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// What the actor trades for: stamina for a potion, heroes from a summon, crystals from a paid order.
public class MarketTests
{
    static GameSession S => GameSession.Current;
    static ViewManager VM => Game.ViewManager;


    // The top bar's stamina button, with stamina spent on the first story site and potions in the bag,
    // opens the potion exchange; its Use button gives a potion for stamina.
    [Fact]
    public void APotionIsExchangedForStamina()
    {
        S.Login();
        var site = SiteDetailVO.Initialize(100001);
        var form = LocalTeams.GetLocalTeams().GetCombatActorHeroFormBySiteId(site.siteId);
        Assert.True(GameUtil.CheckResponse(S.Call(h => GameService.StartSiteCombat(site.chapterId, site.sn, form, null, h))));
        int stamina = GameData.actor.stamina.value, potion = ConfigValue.GetExchangeStaminaCost().obj.id;
        int potions = GameData.actor.GetArticleAmount(potion);
        try
        {
            VM.ShowView<MainTopView>();
            S.Player.Run("click FrontUICanvas/MainTopPanel(Clone)/Bar/Stamina/Buy");
            S.Until(() => VM.GetView<BuyStaminaConsumeView>() != null);
            S.Player.Run("click FrontUICanvas/BuyStaminaConsumePanel(Clone)/Window/Use");
            S.Until(() => GameData.actor.stamina.value > stamina);
            Assert.Equal(potions - ConfigValue.GetExchangeStaminaCost().value, GameData.actor.GetArticleAmount(potion));
        }
        finally
        {
            VM.RemoveAllView();
        }
    }

    // A focus's first summon is free and the next orb costs its price; each opened orb is a new hero.
    [Fact]
    public void AFocusFirstSummonIsFreeAndTheNextOrbCostsItsPrice()
    {
        S.Login();
        var summon = Game.ViewModelManager.summonViewModel;
        var record = summon.actorSummonRecord;
        try
        {
            S.Wait(summon.OpenSummonView);
            var focus = summon.GetAllSummonFocusVos().Last(f => f.isFirstSummon).focusId;
            var cost = ConfigValue.GetSummonCost()[1];
            long money = GameData.actor.GetMoney(cost.currency.id);
            int heroes = GameData.actor.heroes.Count;

            S.Wait(done => summon.StartSummon(focus, done));
            var first = S.Wait<ActorHero>(done => summon.SummonHero(focus, 1, done));
            Assert.Equal(money, GameData.actor.GetMoney(cost.currency.id));
            S.Wait(done => summon.RedeemSummon(focus, 2, done));
            Assert.Equal(money - cost.amount, GameData.actor.GetMoney(cost.currency.id));
            var second = S.Wait<ActorHero>(done => summon.SummonHero(focus, 2, done));

            Assert.Equal(heroes + 2, GameData.actor.heroes.Count);
            Assert.Contains(first.id, GameData.actor.heroes.Keys);
            Assert.Contains(second.id, GameData.actor.heroes.Keys);
            S.Wait(done => summon.EndSummon(focus, done));
        }
        finally
        {
            summon.actorSummonRecord = record;
            VM.RemoveAllView();
        }
    }

    // A crystal pack of the shop, ordered and paid (the test marks the order paid, as billing never
    // does here): the store's confirmation delivers its crystals once; a second confirmation grants nothing.
    [Fact]
    public void APaidCrystalPackIsDeliveredOnce()
    {
        S.Login();
        var product = S.Wait<List<Product>>(Game.ViewModelManager.shopViewModel.LoadProducts).First();
        var order = S.Call(h => GameService.AddOrder(GameData.actor.user.id, GameData.actor.id, product.topupOptionId.ToString(),
            GameData.currentServer.id, GameData.msGameUserInitData.gameUser.sessionId, product.name, h));
        Assert.True(GameUtil.CheckResponse(order));
        var id = ((TopupOrder)order.message).id;
        long Crystals()
        {
            Assert.True(GameUtil.CheckResponse(S.Call(h => GameService.ActorMoney(GameConstant.CURRENCY_TYPE_CRYSTAL, h))));
            return GameData.actor.GetMoney(GameConstant.CURRENCY_TYPE_CRYSTAL);
        }
        long crystals = Crystals();
        S.Server.SetOrderPaid(id);

        S.Wait<SDKResult>(done => Game.sdk.Purchase(id, product.productId, product.name, product.currency, product.price, null, done));
        Assert.Equal(crystals + product.amount, Crystals());
        Assert.True(GameUtil.CheckResponse(S.Call(h => GameService.RecallByTest(id, "2", h))));
        Assert.Equal(crystals + product.amount, Crystals());
    }
}
