/*
 * Holds the player's account state and keeps it in step with server change sets. UpdateWithChanges
 * takes an ActorChanges and passes each part to its own Update method. Each of these merges into
 * the money, stamina, chapter, article, hero or team maps and then raises one of the string events
 * declared below through Notify, so listeners can refresh. Tasks arrive separately through
 * UpdateTasks, which first records before-and-after pairs in tasksChange and only then overwrites
 * the stored tasks. The Get methods read the nested maps and return null, 0 or -1 where nothing is
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

//玩家
[fsObject(Converter = typeof(JsonConverter))]
public class Actor : Model
{ 
	/// <summary>
	/// Event names passed to Notify; each Update method raises the one that matches the data it
	/// changed.
	/// </summary>
	public const string ACTOR_CHANGED = "ACTOR_CHANGED";
	public const string MONEY_CHANGED = "MONEY_CHANGED";
	public const string STAMINA_CHANGED = "STAMINA_CHANGED";
	public const string CHAPTER_CHANGED = "CHAPTER_CHANGED";
	public const string ARTICLES_CHANGED = "ARTICLES_CHANGED";
	public const string HEROES_CHANGED = "HEROES_CHANGED";
	public const string HERO_LEVEL_CHANGED = "HERO_LEVEL_CHANGED";
	public const string HERO_SKILL_CHANGED = "HERO_SKILL_CHANGED";
	public const string HERO_SKILL_FILTER = "HERO_SKILL_FILTER";
	public const string HERO_TEAMS_CHANGED = "HERO_TEAMS_CHANGED";
	public const string HERO_GROW_UP_OPENED = "HERO_GROW_UP_OPENED";
	public const string MAIN_HERO_SORT_CHANGE = "MAIN_HERO_SORT_CHANGE";
	public const string HERO_TEAM_NAME_CHANGE = "HERO_TEAM_NAME_CHANGE";
	public const string TASK_PICK_CHANGE = "TASK_PICK_CHANGE";
    public const string TASK_STATUS_CHANGE = "TASK_STATUS_CHANGE";
	public const string MAIL_STATUS_CHANGE = "MAIL_STATUS_CHANGE";
	public const string GAME_SETTING_CHANGED = "GAME_SETTING_CHANGED";
	public const string BATTLE_START = "battle_start";
    public const string BATTLE_END = "BATTLE_END";
	public const string ACTOR_BUY_CRYSTAL_SUCCESS = "ACTOR_BUY_CRYSTAL_SUCCESS";
	public const string ACTOR_ARENA_DUELING_CHANCE_CHANGED = "ACTOR_ARENA_DUELING_CHANCE_CHANGED";
	public const string ACTOR_ARENA_DUEL_DASHBOARD_CHANGED = "ACTOR_ARENA_DUEL_DASHBOARD_CHANGED";
	public const string ACTOR_SPECIAL_CHAPTER_CHANGED = "ACTOR_SPECIAL_CHAPTER_CHANGED";
	public const string ACTOR_SHOP_DASHBOARD_CHANGED = "ACTOR_SHOP_DASHBOARD_CHANGED";
	public const string SHOP_BUY_SUCCESS = "SHOP_BUY_SUCCESS";
	public const string BIND_GUEST_SUCCESS = "BIND_GUEST_SUCCESS";

	/// <summary>
	/// Backing field for isFirstOpenMainCity; it starts true for every new instance.
	/// </summary>
	private bool _isFirstOpenMainCIty = true;

	public int id {get; set;}

	public GameUser user {get; set;}

	public string name {get; set;}

	public Dictionary<int, Money> money {get; set;}

	public ActorTimeAttribute stamina {get; set;}

	public ActorTimeAttribute checkInRecord {get; set;}

	public ActorDailyValue dailyValue {get; set;}

	public long createTime {get; set;}

	public long lastLoginTime {get; set;}

	public bool freeNameChange {get; set;}

    public string status {get; set;}

	public string country {get; set;}

	public int barrackSize {get; set;}

	public int topupPoints {get; set;}

	public IntJsonMap<ActorArticle> articles {get; set;}

	public Int64JsonMap<ActorHero> heroes {get; set;}

	public IntJsonMap<ActorHeroTeam> heroTeams {get; set;}

	public ActorChainBattleChapter chainBattleChapter {get; set;}

	/// <summary>
	/// Chapters keyed first by chapter type and then by chapter sn, both taken from the chapter
	/// definition that DataHelper finds by chapterId.
	/// </summary>
	public IntJsonMap<IntJsonMap<ActorChapter>> chapters {get; set;}

	/// <summary>
	/// Tasks keyed by task type and then by task id; UpdateTasks creates the map if it is still
	/// null.
	/// </summary>
	public IntJsonMap<IntJsonMap<ActorTask>> tasks {get; set;}
	
	public IntJsonMap<ActorSubscription> subscriptions {get; set;}

	public ActorMembership membership {get; set;}

	/// <summary>
	/// Transitions found by the most recent UpdateTasks call; it is rebuilt on each call and
	/// emptied by CleanTaskChanges.
	/// </summary>
	public List<TaskChangeVO> tasksChange {get; set;}

	public bool isFirstOpenMainCity {
		get {
			return _isFirstOpenMainCIty;
		}
		set {
			_isFirstOpenMainCIty = value;
		}
	} 

	/// <summary>
	/// Applies a server change set in a fixed order: attributes, money, time attributes, chapters,
	/// articles, heroes, then hero teams. A null change set does nothing, and only the attribute
	/// map stored under key 0 is used.
	/// </summary>
	public void UpdateWithChanges(ActorChanges changes)
	{
		if (changes == null)
		{
			return;
		}
		if (!changes.attributes.IsEmpty() && changes.attributes.ContainsKey(0))
		{
			UpdateAttributes(changes.attributes[0]);
		}
		UpdateMoneies(changes.money);
		if (!changes.timeAttributes.IsEmpty())
		{
			UpdateTimeAttributes(changes.timeAttributes.Values);
		}
		UpdateChapters(changes.chapters);
		UpdateArticles(changes.articles);
		UpdateHeroes(changes.heroes);
		UpdateHeroTeams(changes.heroTeams);
	}

	/// <summary>
	/// Each entry is only written to the debug log; the method then raises ACTOR_CHANGED so
	/// listeners re-read the actor.
	/// </summary>
	public void UpdateAttributes(Dictionary<int, object> attributes)
	{
		foreach (var entry in attributes)
		{
			Log.Debug("UpdateAttributes:", entry.Key, entry.Value);
		}
		Notify(Actor.ACTOR_CHANGED, null);
	}

	/// <summary>
	/// Replaces the stored amount for a known currency rather than adding to it. An unknown
	/// currency gets a new Money entry built from DataHelper's currency data. MONEY_CHANGED fires
	/// once per call.
	/// </summary>
	public void UpdateMoney(int currency, long amount)
	{
		if (money.ContainsKey(currency)) 
		{
			money[currency].amount = amount;
		} 
		else 
		{
			money[currency] = new Money(DataHelper.GetCurrency(currency), amount);
		}
		Notify(Actor.MONEY_CHANGED, null);
	}

	/// <summary>
	/// Empty input returns early without raising any event; otherwise MONEY_CHANGED fires once for
	/// each currency in the map.
	/// </summary>
	public void UpdateMoneies(Dictionary<int, long> moneies)
	{
		if (moneies.IsEmpty())
		{
			return;
		}
		foreach (var entry in moneies)
		{
			UpdateMoney(entry.Key, entry.Value);
		}
	}

	/// <summary>
	/// Only an attribute whose code is exactly "STAMINA" is kept, and any other code is ignored.
	/// The event is sent through GameData.actor and carries the new stamina value.
	/// </summary>
	public void UpdateTimeAttribute(ActorTimeAttribute timeAttribute)
	{
		if (timeAttribute == null)
		{
			return;
		}
		if (timeAttribute.code == "STAMINA")
		{
			stamina = timeAttribute;
			GameData.actor.Notify(Actor.STAMINA_CHANGED, stamina.value); 
		}
	}

	public void UpdateTimeAttributes(ICollection<ActorTimeAttribute> timeAttributes)
	{
		if (timeAttributes == null || timeAttributes.Count == 0)
		{
			return;
		}
		foreach (var timeAttribute in timeAttributes)
		{
			UpdateTimeAttribute(timeAttribute);
		}
	}

	/// <summary>
	/// When a record already exists for the same type and sn, the update is merged into it. Status
	/// and dailyCount are replaced and each incoming site overwrites its key, while sites missing
	/// from the update stay as they were. Otherwise the whole record is stored, and a new chapter
	/// type first gets its inner map.
	/// </summary>
	public void UpdateChapter(ActorChapter actorChapter)
	{
		var chapter = actorChapter.chapter;
		var orignalChapter = GetActorChapter(chapter.chapterType, chapter.sn);
		if (orignalChapter != null)
		{
			orignalChapter.status = actorChapter.status;
			orignalChapter.dailyCount = actorChapter.dailyCount;
			foreach (var siteEntry in actorChapter.sites)
			{
				orignalChapter.sites[siteEntry.Key] = siteEntry.Value;
			}
		} 
		else 
		{
			if (!chapters.ContainsKey(chapter.chapterType))
			{
				chapters[actorChapter.chapter.chapterType] = new IntJsonMap<ActorChapter>();
			}
			chapters[actorChapter.chapter.chapterType][actorChapter.chapter.sn] = actorChapter;
		}
		Notify(Actor.CHAPTER_CHANGED, null);
	}

	public void UpdateChapters(List<ActorChapter> actorChapters)
	{
		if (actorChapters.IsEmpty())
		{
			return;
		}
		foreach (var actorChapter in actorChapters)
		{
			UpdateChapter(actorChapter);
		}
	}

	/// <summary>
	/// Removals run before modifications, so an id listed in both ends up present with the modified
	/// value. ARTICLES_CHANGED fires only when either list has entries.
	/// </summary>
	public void UpdateArticles(ActorArticleChanges articleChanges)
	{
		if (articleChanges == null) 
		{
			return;
		}
		if (!articleChanges.removed.IsEmpty()) 
		{
			articleChanges.removed.Each(removedId => 
			{ 
				articles.Remove(removedId);
			});
		}
		if (!articleChanges.modified.IsEmpty()) 
		{
			articleChanges.modified.Each(entry => 
			{ 
				articles[entry.Key] = entry.Value;
			});
		}
		if (!articleChanges.removed.IsEmpty() || !articleChanges.modified.IsEmpty())
		{
			Notify(Actor.ARTICLES_CHANGED, null);
		}
	}

	/// <summary>
	/// Uses the same removal-then-modification order as UpdateArticles, keyed by the 64-bit hero
	/// id. HEROES_CHANGED fires only when something was listed.
	/// </summary>
	public void UpdateHeroes(ActorHeroChanges heroChanges)
	{
		if (heroChanges == null) 
		{
			return;
		}
		if (!heroChanges.removed.IsEmpty()) 
		{
			heroChanges.removed.Each(removedId => 
			{ 
				heroes.Remove(removedId);
			});
		}
		if (!heroChanges.modified.IsEmpty()) 
		{
			heroChanges.modified.Each(entry => 
			{ 
				heroes[entry.Key] = entry.Value;
			});
		}	
		if (!heroChanges.removed.IsEmpty() || !heroChanges.modified.IsEmpty())	
		{
			Notify(Actor.HEROES_CHANGED, null); 
		}
	}

	/// <summary>
	/// Empty input returns without notifying; otherwise the incoming teams are merged into
	/// heroTeams and HERO_TEAMS_CHANGED is raised.
	/// </summary>
	public void UpdateHeroTeams(Dictionary<int, ActorHeroTeam> teams)
	{
		if (teams.IsEmpty())
		{
			return;
		}
		heroTeams.Merge(teams);
		Notify(Actor.HERO_TEAMS_CHANGED, null);
	}

	public void UpdateTasks(List<ActorTask> list)
	{
         
		// This must run before the loop below overwrites the stored tasks, because SetTasksChange
		// compares each incoming task with the version still held in tasks.
		SetTasksChange(list);
		foreach (var actorTask in list)
		{
           
			if (tasks == null) 
			{
				tasks = new IntJsonMap<IntJsonMap<ActorTask>>();
			}
			var task = actorTask.task;
			if (!tasks.ContainsKey(task.type))
			{
				tasks[task.type] = new IntJsonMap<ActorTask>();
			}
			// Logs when a task already held with another status arrives with status 2, which the
			// message treats as completion.
			if (tasks[task.type].ContainsKey(task.id) && tasks[task.type][task.id].status != 2 && actorTask.status == 2)
			{
				Log.Debug("有任务完成,taskId:" + task.id);
			}
			tasks[task.type][task.id] = actorTask;
		}

		// Raised once after the whole list is stored, even when the list was empty.
		Notify(Actor.TASK_STATUS_CHANGE, null);

	}
	

	/// <summary>
	/// Rebuilds tasksChange from an incoming task list. A task is recorded if it has status 1 and
	/// non-null progress, or if it has status 2. When an earlier version exists it is paired with
	/// the new one; otherwise the new task stands alone. Tasks with other statuses add nothing, and
	/// a null list leaves tasksChange unchanged.
	/// </summary>
	void SetTasksChange(List<ActorTask> actorTasks)
	{
		if(actorTasks != null)
		{
			if(tasksChange == null)
			{
				tasksChange = new List<TaskChangeVO>();			
			}
			else
			{
				tasksChange.Clear();
			}
			for (var i = 0; i < actorTasks.Count; i++)
			{
				if(actorTasks[i].status == 1)
				{ 
					if(actorTasks[i].progress != null)
					{
						var orignalActorTask = GetActorTask(actorTasks[i].task.type, actorTasks[i].taskId);
						if(orignalActorTask != null)
						{
							if(actorTasks[i].progress != null)
							{
								var taskChangeVO = new TaskChangeVO(orignalActorTask, actorTasks[i]);
								tasksChange.Add(taskChangeVO);
							}
						}
						else
						{
							var  taskChangeVO = new TaskChangeVO(actorTasks[i]);
							tasksChange.Add(taskChangeVO);
						}
					}
				}
				else if(actorTasks[i].status == 2)
				{
					var orignalActorTask = GetActorTask(actorTasks[i].task.type, actorTasks[i].taskId);
					TaskChangeVO  taskChangeVO;
					if(orignalActorTask != null)
					{
						taskChangeVO = new TaskChangeVO(orignalActorTask, actorTasks[i]);
 
					}
					else
					{
                         taskChangeVO = new TaskChangeVO(actorTasks[i]);
					}

					tasksChange.Add(taskChangeVO);
				}
			}

		}

	}

	/// <summary>
	/// Empties the list built by SetTasksChange; tasksChange has to exist already.
	/// </summary>
	public void CleanTaskChanges()
	{
		tasksChange.Clear();
	}

	/// <summary>
	/// Returns null when either the chapter type or the sn within it has no record.
	/// </summary>
	public ActorChapter GetActorChapter(int chapterType, int chapterSN)
	{
		IntJsonMap<ActorChapter> actorChapters;
		if (chapters.TryGetValue(chapterType, out actorChapters))
		{
			ActorChapter actorChapter;
			actorChapters.TryGetValue(chapterSN, out actorChapter);
			return actorChapter;
		}
		return null;
	}

	/// <summary>
	/// Returns null for an unknown type. Otherwise it returns a new list of that type's chapters,
	/// so changing the list does not change the map.
	/// </summary>
	public List<ActorChapter> GetActorChapters(int type)
	{
		if (!chapters.ContainsKey(type))
		{
			return null;
		}
		var actorChapters = chapters[type];
		return actorChapters.Values.ToList();
	}

	public ActorSite GetActorSite(int siteId)
	{
		var site = DataHelper.GetSite(siteId);
		return site == null ? null : GetActorSite(site);
	}

	/// <summary>
	/// Resolves the site's chapter through DataHelper to get its type and sn, then looks the site
	/// up by its sn in that chapter's sites. Returns null when the chapter or the site has no
	/// record.
	/// </summary>
	public ActorSite GetActorSite(Site site)
	{
		var chapter = DataHelper.GetChapter(site.chapterId);
		var actorChapter = GetActorChapter(chapter.chapterType, chapter.sn);
		var actorSite = default(ActorSite);
		return actorChapter == null || !actorChapter.sites.TryGetValue(site.sn, out actorSite) ? null : actorSite;
	}

	/// <summary>
	/// Returns -1 when the actor has no record of the site, so callers can tell it apart from a
	/// real status.
	/// </summary>
	public int GetActorSiteStatus(int siteId)
	{
		ActorSite actorSite = GetActorSite(siteId);
		return actorSite == null ? -1 : actorSite.status;
	}

	public ActorHero GetActorHero(long actorHeroId)
	{
		var actorHero = default(ActorHero);
		return !heroes.TryGetValue(actorHeroId, out actorHero) ? null : actorHero;
	}

	/// <summary>
	/// Returns true when at most one owned hero has this heroId, so a hero held once counts as new.
	/// With two copies, for example, the list has two entries and the result is false.
	/// </summary>
	public bool CheckNewHero(int heroId)
	{
        bool res = false;
        List<ActorHero> list = heroes.Select(ah => ah.Value).Where(ah => ah.heroId == heroId).ToList();
		if(list != null)
		{
			if(list.Count > 1)
			{
				res = false;
			}	
			else
			{
				
				res = true;
			}

		}
		else
		{
			res = true;
		}
        return res;


	}

	public ActorArticle GetActorArticle(int articleId)
	{
		var actorArticle = default(ActorArticle);
		return !articles.TryGetValue(articleId, out actorArticle) ? null : actorArticle;
	}

	public int GetArticleAmount(int articleId)
	{
		ActorArticle actorArticle = GetActorArticle(articleId);
		return actorArticle == null ? 0 : actorArticle.amount;
	}

	/// <summary>
	/// Fails when the article is missing or its amount is already zero or less. The given amount is
	/// added to the stored one, so a reduction needs a negative value: with 5 held and -2 given, 3
	/// remain.
	/// </summary>
	public bool ReduceArticleAmount(int articleId, int amount)
	{
		ActorArticle articles = GetActorArticle(articleId);
		if (articles == null || articles.amount <= 0)
		{
			return false;
		}
		articles.amount = articles.amount + amount;
		return true;
	}

	/// <summary>
	/// Follows the same rule as ReduceArticleAmount for a currency. It fails when the currency is
	/// missing or not positive; otherwise it adds amount and reports the spend through
	/// FBUtils.LogSpentCreditsEvent.
	/// </summary>
	public bool ReduceCurrency(int type, int amount)
	{
		Money currency;
		money.TryGetValue(type, out currency);
		if (currency == null || currency.amount <= 0)
		{
			return false;
		}
		currency.amount = currency.amount + amount;
		money [type] = currency;
		FBUtils.LogSpentCreditsEvent(type, amount);
		return true;
	}

	/// <summary>
	/// Returns null when no tasks are held, or when the type or id has no entry.
	/// </summary>
	public ActorTask GetActorTask(int taskType, int taskId)
	{
		IntJsonMap<ActorTask> actorTaskType;
		ActorTask actorTask = null;
		if (tasks.IsEmpty())
		{
			return null;
		}
		if (tasks.TryGetValue(taskType, out actorTaskType))
		{
			actorTaskType.TryGetValue(taskId, out actorTask);
		}
		return actorTask;
	}

	/// <summary>
	/// A currency the actor has no record of reads as 0.
	/// </summary>
	public long GetMoney(int type)
	{
		Money currency;
		return !money.TryGetValue(type, out currency) ? 0L : currency.amount;
	}

	/// <summary>
	/// Stores the status as a JSON-encoded string rather than as the object.
	/// </summary>
	public void UpdateStatus(ActorStatus actorStatus)
	{
		status = JSON.Encode(actorStatus);
	}

	/// <summary>
	/// Fills an Actor from parsed JSON. Every property goes through the base ModelConverter except
	/// money, whose JSON object is rebuilt into Money instances.
	/// </summary>
	private class JsonConverter : ModelConverter<Actor>
	{
		protected override fsResult SerializeProperty(Dictionary<string, fsData> data, ref Actor model, string propName)
		{
			var result = fsResult.Success;
			fsData propData;
			// A property absent from the JSON leaves the model's current value untouched.
			if (!data.TryGetValue(propName, out propData))
			{
				return result;
			}
			switch(propName)
			{
				case "money":
					// Each key is converted with Utils.CheckInt, and each value is read as a
					// 64-bit amount and paired with its currency data from DataHelper.
					model.money = JSON.Map(propData.AsDictionary, Utils.CheckInt, (key, val) => new Money(DataHelper.GetCurrency(key), val.AsInt64));
					break;
				default:
					result += base.SerializeProperty(data, ref model, propName);
					break;
			}
			return fsResult.Success;
		}
	}
}
