/*
 * Sends game analytics to the Facebook SDK. Each public Log* method builds a parameter dictionary
 * and passes it to LogEvent, or to LogPurchasedEventImpl for purchases. Those two return at once
 * when the channel config turns off Facebook analytics. Otherwise they add the ADID and UDID, plus
 * the actor id for purchases, and wrap the data in an FBEvent or FBPurchaseEvent. AddEvent sends
 * the event at once if FB is initialized. If not, it queues the event and starts FB.Init, whose
 * callback flushes the queue. ShareLink logs the user in with read permissions if needed before
 * opening the share dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Facebook.Unity;

public static class FBUtils
{
#region FB Event Names
		/// <summary>
		/// These are the standard Facebook app event names passed to FB.LogAppEvent.
		/// </summary>
		static readonly string Event_ActivatedApp = "fb_mobile_activate_app";
		static readonly string Event_AchievedLevel = "fb_mobile_level_achieved";
		static readonly string Event_CompletedRegistration = "fb_mobile_complete_registration";
		static readonly string Event_CompletedTutorial = "fb_mobile_tutorial_completion";
		static readonly string Event_UnlockedAchievement = "fb_mobile_achievement_unlocked";
		static readonly string Event_InitiatedCheckout = "fb_mobile_initiated_checkout";
		static readonly string Event_SpentCredits = "fb_mobile_spent_credits";
#endregion

#region FB Event Params
		/// <summary>
		/// The custom parameter keys below are added alongside the fb_ prefixed standard keys.
		/// </summary>
		private const string EventParamName_ACTOR_ID = "actorId";
		private const string EventParamName_UDID = "UDID";
		private const string EventParamName_ADID = "ADID";
		private const string EventParamName_USERNAME = "name";
		private const string EventParamName_SERV = "serverId";
		private const string EventParamName_LOCAL = "userLocal";
		private const string EventParamName_COUNTRY = "country";
		private const string EventParamName_PLATFORM = "platform";
		private const string EventParamName_App_Install = "App_Install";
		private const string EventParamName_ProductName = "ProductName";
		static readonly string EventParamName_RegistrationMethod = "fb_registration_method";
		static readonly string EventParamName_Success = "fb_success";
		static readonly string EventParamName_Currency = "fb_currency";
		static readonly string EventParamName_ContentID = "fb_content_id";
		static readonly string EventParamName_ContentType = "fb_content_type";
		static readonly string EventParamName_Description = "fb_description";

		/// <summary>
		/// These public names can be used as the parameter key argument of
		/// LogUnlockedAchievementEvent.
		/// </summary>
		public const string EventParamName_Arena_Begin = "Arena_Begin";
		public const string EventParamName_Arena_Waive = "Arena_Waive";
		public const string EventParamName_Arena_Defeated = "Arena_Defeated";
		public const string EventParamName_Arena_Win = "Arena_Win";
#endregion

		/// <summary>
		/// Common base for queued events, so both event kinds can share one hold list.
		/// </summary>
		private class EventBase
		{
			public Dictionary<string, object> parameters { get; set; }
		}

		private class FBEvent : EventBase
		{
			public string eventName { get; set; }
			/// <summary>
			/// A null value logs the event with no value to sum.
			/// </summary>
			public float? valueToSum { get; set; }
		}

		private class FBPurchaseEvent : EventBase
		{
			public string currency { get; set; }
			public float  amount { get; set; }
		}

		/// <summary>
		/// Events created before FB is initialized wait here until an FB.Init callback sends them.
		/// </summary>
		static List<EventBase> _holdEvents;
		static Action<EventBase> _logEvent;
		/// <summary>
		/// Builds the shared dispatcher once, on the first call. It picks FB.LogAppEvent or
		/// FB.LogPurchase by the event's runtime type.
		/// </summary>
		static private void AddEvent(EventBase evt)
		{
			if (_logEvent == null)
			{
				_logEvent = fbEvent =>
				{
					if (fbEvent is FBEvent)
					{
						var evnt_fb = fbEvent as FBEvent;
						Log.Debug("Send FBAnalytics evnet:", evnt_fb.eventName);
						FB.LogAppEvent(
							evnt_fb.eventName,
							evnt_fb.valueToSum,
							evnt_fb.parameters
					);
					}
					else if (fbEvent is FBPurchaseEvent)
					{
						var purchaseEvent_fb = fbEvent as FBPurchaseEvent;
						Log.Debug("Send FBAnalytics purchase evnet:", purchaseEvent_fb.amount, purchaseEvent_fb.currency);
						FB.LogPurchase(
							purchaseEvent_fb.amount,
							purchaseEvent_fb.currency,
							purchaseEvent_fb.parameters);
				}
			};
		}
		var logEvent = _logEvent;
		if (!FB.IsInitialized)
		{
			_holdEvents = _holdEvents ?? new List<EventBase>();
			_holdEvents.Add(evt);
			// Every call made while uninitialized queues its event and calls FB.Init again. For
			// example, with two such calls, the first Init callback sends both events and clears
			// the list, and the second finds it empty and returns.
			FB.Init(() => {
				Log.Debug("qwq FBUtils FB.Init==========>");
				if (_holdEvents.Count == 0)
				{
					return;
				}
				_holdEvents.ForEach(logEvent);
				_holdEvents.Clear();
	}
			);
		}
		else
			logEvent(evt);
	}

		/// <summary>
		/// The caller's dictionary is changed in place. Any ADID or UDID keys it already holds are
		/// overwritten.
		/// </summary>
		private static void LogEvent(string eventName, float? valueToSum = null, Dictionary<string, object> eventParams = null)
		{
			Log.Debug("qwq FBUtils logEvent==========>" + GameConfig.Channel.isEnableFacebookAnalytics);
			if (!GameConfig.Channel.isEnableFacebookAnalytics)
			{
				return;
			}

			eventParams = eventParams ?? new Dictionary<string, object>();
			eventParams[EventParamName_ADID] = GameUtil.GetADID();
			eventParams[EventParamName_UDID] = GameUtil.GetUDID();
			var evt = new FBEvent();
			evt.eventName = eventName;
			evt.valueToSum = valueToSum;
			evt.parameters = eventParams;
			AddEvent(evt);
	}

		private static void LogPurchasedEventImpl(string currency, float amount, Dictionary<string, object> eventParams)
		{
			Log.Debug("qwq FBUtils LogPurchasedEventImpl==========>" + GameConfig.Channel.isEnableFacebookAnalytics);
			if (!GameConfig.Channel.isEnableFacebookAnalytics)
			{
				return;
			}
			eventParams = eventParams ?? new Dictionary<string, object>();
			// Purchases also carry the current actor id, so GameData.actor must be set before a
			// purchase is logged.
			eventParams[EventParamName_ACTOR_ID] = GameData.actor.id;
			eventParams[EventParamName_ADID] = GameUtil.GetADID();
			eventParams[EventParamName_UDID] = GameUtil.GetUDID();
			var evt = new FBPurchaseEvent();
			evt.currency = currency;
			evt.amount = amount;
			evt.parameters = eventParams;
			AddEvent(evt);
		}

		/// <summary>
		/// 激活游戏 App_Install
		/// </summary>
		public static void LogAppInstallEnv()
		{
			// This is logged under the custom name App_Install, not a standard fb_mobile name.
			LogEvent(EventParamName_App_Install);
		}

		/// <summary>
		/// 激活游戏
		/// </summary>
		public static void LogActivatedAppEvent()
		{
			LogEvent(Event_ActivatedApp);
		}

		/// <summary>
		/// 注册完成
		/// </summary>
		/// <param name="registrationMethod"></param>
		public static void LogCompletedRegistrationEvent(string registrationMethod)
		{
			var eventParams = new Dictionary<string, object>();
			eventParams[EventParamName_RegistrationMethod] = registrationMethod;
			LogEvent(Event_CompletedRegistration, eventParams: eventParams);
		}

		/// <summary>
		/// 完成新手引导
		/// </summary>
		/// <param name="stepId"></param>
		/// <param name="success"></param>
		public static void LogCompletedTutorialEvent(int stepId, bool success)
		{
			var eventParams = new Dictionary<string, object>();
			eventParams[EventParamName_ContentID] = stepId;
			// The success flag is sent as 1 or 0, not as a bool.
			eventParams[EventParamName_Success] = success ? 1 : 0;
			LogEvent(Event_CompletedTutorial, eventParams: eventParams);
		}

		/// <summary>
		/// 钻石消费
		/// </summary>
		/// <param name="contentType"></param>
		/// <param name="totalNums"></param>
		/// <param name="productId"></param>
		/// <param name="productName"></param>
		public static void LogSpentCreditsEvent(int contentType, int totalNums, string productId=null, string productName=null)
		{
			var eventParams = new Dictionary<string, object>();
			eventParams[EventParamName_ContentType] = contentType.ToString();
			eventParams[EventParamName_ContentID] = productId ?? string.Empty;
			eventParams[EventParamName_ProductName] = productName ?? string.Empty;

			// totalNums becomes the event's value to sum.
			LogEvent(Event_SpentCredits, totalNums, eventParams);
		}

		/// <summary>
		/// 购买：钻石、月卡、时装
		/// </summary>
		/// <param name="iapId"></param>
		/// <param name="price"></param>
		/// <param name="currency"></param>
		/// <param name="itemName"></param>
		public static void LogPurchasedEvent(string iapId, string itemName, string currency, float price)
		{
			// Currency is compared without regard to case. For example, "cny" and 30 become "USD"
			// and Utils.CNY2USD(30). A null or empty currency is passed on unchanged.
			if (!string.IsNullOrEmpty(currency))
			{
				if (currency.ToUpper() == "RMB" || currency.ToUpper() == "CNY")
				{
					currency = "USD";
					price = Utils.CNY2USD(price);
				}
			}
			var eventParams = new Dictionary<string, object>();
			eventParams[EventParamName_ContentType] = "IAP";
			eventParams[EventParamName_ContentID] = iapId;
			eventParams[EventParamName_ProductName] = itemName;
			// The stored currency is the one after conversion, so the parameter always matches the
			// amount sent.
			eventParams[EventParamName_Currency] = currency;
			LogPurchasedEventImpl(currency, price, eventParams);
		}

		// Level achieved
		/// <summary>
		/// 达到级别：升级
		/// </summary>
		/// <param name="level"></param>
		public static void LogAchievedLevelEvent(int level)
		{
			var eventParams = new Dictionary<string, object>();
			eventParams[EventParamName_USERNAME] = GameData.actor.name;
			eventParams[EventParamName_SERV] = GameData.currentServer.id;
			eventParams[EventParamName_LOCAL] = Game.LanguageManager.language;
			// A missing geo country is sent as an empty string instead of null.
			eventParams[EventParamName_COUNTRY] = GameData.initialBean.geoCountry ?? string.Empty;
			eventParams[EventParamName_PLATFORM] = Application.platform.ToString();
			// The level is sent as the value to sum, and the player and locale details go in the
			// parameters.
			LogEvent(Event_AchievedLevel, level, eventParams);
		}

		/// <summary>
		///  成就解锁：天梯
		/// </summary>
		/// <param name="ladderGrade"></param>
		/// <param name="arenaParam"></param>
		/// <param name="enemyScore"></param>
		public static void LogUnlockedAchievementEvent(int ladderGrade, string arenaParam, string enemyScore)
		{
			var eventParams = new Dictionary<string, object>();
			// The key comes from the caller, and the enemy score is its value. The ladder grade is
			// the value to sum.
			eventParams[arenaParam] = enemyScore;
			LogEvent(Event_UnlockedAchievement, ladderGrade, eventParams);
		}

		public static void ShareLink(string contentUrl, string contentTitle, string contentDesc, string photoUrl,
				Action successCallback = null,
				Action faildCallback = null)
		{
				// new Uri throws if contentUrl or photoUrl is null or not a valid absolute URI,
				// and it does so before the share dialog opens.
				Action onInvite = () =>
				{
						FB.ShareLink(
								contentURL: new Uri(contentUrl),
								contentTitle: contentTitle,
								contentDescription: contentDesc,
								photoURL: new Uri(photoUrl),
								callback: result =>
								{
										// Only a result with no cancel, no error and an empty
										// PostId reaches successCallback.
										if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
										{
												if (faildCallback != null)
														faildCallback();
												Log.Debug("ShareLink Error: " + result);
										}
										else if (!string.IsNullOrEmpty(result.PostId))
										{
												if (faildCallback != null)
														faildCallback();
												Log.Debug(result.PostId);
										}
										else
										{
												if (successCallback != null)
														successCallback();
												Log.Debug("ShareLink success!");
										}
								});
				};

				// If login is cancelled or fails, the error is only logged, and neither callback
				// is called.
				if (!FB.IsLoggedIn)
				{
						var perms = new List<string>();
						perms.Add("public_profile");
						perms.Add("email");
						perms.Add("user_friends");
						FB.LogInWithReadPermissions(
							perms,
							loginResult =>
							{
									if (loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error))
									{
											Log.Debug("LogInWithReadPermissions Error: " + loginResult.Error);
									}
									else
									{
											Log.Debug("LogInWithReadPermissions Sucess:");
											onInvite();
									}
							});
				}
				else
				{
						onInvite();
				}
		}
}
