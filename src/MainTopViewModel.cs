/*
 * Supplies the top bar with crystal, stamina and arena challenge counts read from shared game
 * data. It also runs stamina purchase and exchange requests and turns four actor notifications
 * into callbacks. GetArenaCount may start a dashboard fetch whose completion returns through
 * HandleNotification as a dueling-chance event.
 */
using UnityEngine;

public class MainTopViewModel:ViewModel
{
	//金钱发生变化时的事件
	public event System.Action MoneyChangeCallBack;
	//道具发生变化时的事件
	public event System.Action ArticleChangeCallBack;
	//竞技场挑战次数发生变化时的事件
	public event System.Action ArenaDuelingChanceChangeCakkBack;

	//获取水晶的数量
	public long GetCrystal()
	{
		// Uses the same money id as ShopViewModel.GetCrystal.
		return GameData.actor.GetMoney(21);
	}

	//获取体力的数量
	public ActorTimeAttribute GetStamina()
	{
		return GameData.actor.stamina;
	}

	//获取体力的最大上限
	public int GetMaxStamina()
	{
		return ConfigValue.GetMaxStamina();
	}

	//购买体力
	public void BuyStamina(System.Action callBack)
	{
		// The handler is built before the request is sent. HUDView is removed on every response,
		// while the caller's callback and the success alert run only when CheckResponse passes.
		ServiceResponseHandler responseHandler = (response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				Utils.SafeInvoke(callBack);

				var alertView = Game.ViewManager.ShowView<AlertView>();
				alertView.SetContent(Game.LOC_TEXT("COMMON_OP_SUC"))
					.SetBlueLabel(Game.LOC_TEXT("BTN_01"));
			}
		};

		HUDView.Show();
		GameService.BuyStamina(responseHandler);
	}

	//体力兑换道具
	public void ExchangeStaminByArticle(System.Action callBack)
	{
		ServiceResponseHandler responseHandler = (response) => {
			HUDView.Remove();
			if (GameUtil.CheckResponse(response))
			{
				Utils.SafeInvoke(callBack);

				var alertView = Game.ViewManager.ShowView<AlertView>();
				alertView.SetContent(Game.LOC_TEXT("COMMON_OP_SUC"))
					.SetBlueLabel(Game.LOC_TEXT("BTN_01"));
			}
		};
		HUDView.Show();
		GameService.ExchangeStamina(responseHandler);
	}

	//获取竞技场的挑战战斗
	public int GetArenaCount()
	{
		var arenaViewModel = Game.ViewModelManager.arenaViewModel;

		if (arenaViewModel.arenaDashboard != null)
		{
			if (arenaViewModel.arenaDashboard.record != null)
			{
				var duelingChance = arenaViewModel.arenaDashboard.record.duelingChance;

				// Once the stored time has passed, the count resets to 3 and the next reset time
				// moves forward by one recovery period. This writes into the arena view model's
				// shared record.
				if (duelingChance.time <= TimeUtil.ServerMilliseconds)
				{
					duelingChance.value = 3;
					duelingChance.time += ConfigValue.GetArenaRecoverRate();
				}
				return duelingChance.value;

			}
		}
		else {
			// With no dashboard yet, 0 is returned now; the fetch's completion posts the
			// dueling-chance notification, which HandleNotification forwards so the view can ask
			// again. A dashboard with a null record also returns 0 but starts no fetch.
			arenaViewModel.GetActorArenaDashboard(delegate {
				GameData.actor.Notify("ACTOR_ARENA_DUELING_CHANCE_CHANGED");
			});
		}

		return 0;
	}

	public override string[] InterestedNotifications()
	{
		return new string[] {
			"STAMINA_CHANGED",
			"MONEY_CHANGED",
			"ARTICLES_CHANGED",
			"ACTOR_ARENA_DUELING_CHANCE_CHANGED"
		};
	}

	public override void HandleNotification(Notice notice)
	{
		base.HandleNotification(notice);

		switch (notice.Name)
		{
			// Stamina changes go to the inherited DispatchChange rather than to an event of this
			// class.
			case "STAMINA_CHANGED":
				DispatchChange();
				break;
			case "MONEY_CHANGED":
				if (this.MoneyChangeCallBack != null)
				{
					this.MoneyChangeCallBack();
				}
				break;
			case "ARTICLES_CHANGED":
				if (this.ArticleChangeCallBack != null)
				{
					this.ArticleChangeCallBack();
				}
				break;
			case "ACTOR_ARENA_DUELING_CHANCE_CHANGED":
				if(this.ArenaDuelingChanceChangeCakkBack != null){
					this.ArenaDuelingChanceChangeCakkBack();
				}
				break;
			default:
				break;
		}
	}
}
