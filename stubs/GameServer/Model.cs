// Stand-in of the game servers' stored state: accounts (the user and master servers), orders (the
// payment server) and each player's actor (the game server), in the shapes the client parses
// (field names are the JSON keys; see the client's Actor*.cs, ActorChanges.cs, ActorMail.cs,
// ActorStatus.cs). Kept in memory and saved as JSON files in the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GameServer
{
    internal class TimeAttr { public string code; public long time, absoluteTime; public int value; }
    internal class TimeValue { public int id, value; public long time; }
    internal class ActorArticle { public int actorId, articleId, amount; }
    internal class HeroSkill { public long actorHeroId; public int skillCategoryId, skillLevel, status; }
    internal class ActorHero
    {
        public long id; public int actorId, heroId, characterId, level = 1, star, grade, exp, sp;
        public Dictionary<int, HeroSkill> skills = new Dictionary<int, HeroSkill>();
        public int? power; // only on arena opponents' heroes (ArenaActorHero)
    }
    internal class TeamMember { public int actorId, teamSn, slot; public long actorHeroId; }
    internal class Team { public int actorId, teamSn; public string teamName; public bool defensive; public Dictionary<int, TeamMember> members = new Dictionary<int, TeamMember>(); }
    internal class ActorSite { public int actorId, siteId, status, dailyCount; }
    internal class ActorChapter { public int actorId, chapterId, status, dailyCount; public Dictionary<int, ActorSite> sites = new Dictionary<int, ActorSite>(); }
    internal class ActorTask { public long id; public int actorId, taskId, status; public long acceptTime; public string progress; }
    internal class Acq { public long id; public int targetType, targetId; public long amount; public long? mailId; }
    internal class HeroState { public long actorHeroId; public int hp, cd; }
    internal class ChainSite { public int actorId, chapterId, siteSn, status; public Dictionary<int, Dictionary<string, int>> members = new Dictionary<int, Dictionary<string, int>>(); }
    internal class ChainChapter
    {
        public long actorId, battleStartTime, combatId; public int chapterId, status;
        public List<Dictionary<int, HeroState>> heroes = new List<Dictionary<int, HeroState>>();
        public Dictionary<int, ChainSite> sites = new Dictionary<int, ChainSite>();
    }
    internal class GameUser { public long id; public string userId, deviceToken; }
    internal class DailyValue { public long lastUpdateTime; public int trainingPassCount; }
    internal class Subscription { public int iapId; public string subscriptionId; public long activeTime, expireTime; public bool freeTrial, expireOverride; }
    internal class Membership { public Subscription subscription = new Subscription(); public long nextDailyClaimTime; }

    internal class Actor
    {
        public int id; public GameUser user; public string name;
        public Dictionary<int, long> money = new Dictionary<int, long>();
        public TimeAttr stamina, checkInRecord; public DailyValue dailyValue = new DailyValue();
        public long createTime, lastLoginTime; public bool freeNameChange = true;
        public string status, country = "US"; public int barrackSize, topupPoints;
        public Dictionary<int, ActorArticle> articles = new Dictionary<int, ActorArticle>();
        public Dictionary<long, ActorHero> heroes = new Dictionary<long, ActorHero>();
        public Dictionary<int, Team> heroTeams = new Dictionary<int, Team>();
        public ChainChapter chainBattleChapter;
        public Dictionary<int, Dictionary<int, ActorChapter>> chapters = new Dictionary<int, Dictionary<int, ActorChapter>>();
        public Dictionary<int, Dictionary<int, ActorTask>> tasks = new Dictionary<int, Dictionary<int, ActorTask>>();
        public Dictionary<int, Subscription> subscriptions = new Dictionary<int, Subscription>();
        public Membership membership = new Membership();
    }

    internal class Mail
    {
        public long id; public int type, iconUnreadType, iconUnreadId, iconReadType, iconReadId;
        public string code, subject, content, parameters = ""; public Sender sender; public long createTime; public bool autoDelete;
        public List<Acq> attachments = new List<Acq>();
    }
    internal class Sender { public int id; public string name; }
    internal class ActorMail { public long id, actorId, receiveTime; public Mail mail; public int status, attachmentStatus; }

    internal class SummonSet { public int slot, color, heroId, star; public long actorHeroId; }
    internal class SummonRecord { public int summonFocusId, summonCount; public Dictionary<int, SummonSet> summonSet = new Dictionary<int, SummonSet>(); }
    /// <summary>A summon session: the orbs drawn in advance (hero and star per slot), kept on the server only.</summary>
    internal class SummonSession { public Dictionary<int, int[]> picks = new Dictionary<int, int[]>(); public int drawn, paid; }

    internal class ArenaRecord
    {
        public int actorId, seasonId, groupId = 1, groupSize, tier = 1, preTier, attackScore, defenseScore, ranking, status, currentWinCount, currentAttackScore, refreshCount;
        public long joinGrouptime, settleLeftTime, lastRefreshTime;
        public TimeValue duelingChance;
        public MatchInfo matchInfo;
    }
    internal class MatchInfo { public int teamSn, teamPower; public List<ArenaActor> opponents = new List<ArenaActor>(); }
    internal class ArenaActor { public ActorInfo actor; public int arenaTier, defenseScore; public ArenaTeam team; }
    internal class ActorInfo { public int id; public string name, country; }
    internal class ArenaTeam { public int power; public Dictionary<int, ActorHero> members = new Dictionary<int, ActorHero>(); }

    internal class Combat { public long id; public int siteId, chapterId, enemyLevel; public bool chain; public Dictionary<long, int[]> start = new Dictionary<long, int[]>(); }

    /// <summary>Everything the game server keeps of one player.</summary>
    internal class Player
    {
        public Actor actor; public string token; public long nextId = 1, nextHeroId = 1;
        public List<ActorMail> mails = new List<ActorMail>();
        public Dictionary<int, SummonRecord> summons = new Dictionary<int, SummonRecord>();
        public Dictionary<int, SummonSession> sessions = new Dictionary<int, SummonSession>();
        public ArenaRecord arena;
        public Dictionary<long, Combat> combats = new Dictionary<long, Combat>();
        public List<string> redeemed = new List<string>();
        /// <summary>Changes made outside a request of this player (a paid order), sent with its next reply as messages.changes.</summary>
        public List<Changes> pending = new List<Changes>();
        public long NewId() => actor.id * 100000000L + nextId++;
        /// <summary>Hero ids stay within an int: the client reads them back from "actorId_heroId" with int.TryParse.</summary>
        public long NewHeroId() => actor.id * 10000L + nextHeroId++;
    }

    internal class Account
    {
        public long id; public string username, password, userSession, masterSession; public int actorId; public long createTime, lastLoginTime;
    }
    /// <summary>An order; paid is never stored (only a test's own SetOrderPaid sets it, in memory).</summary>
    internal class Order { public long id, userId, createTime; public int playerId, optionId; public float amount; [JsonIgnore] public bool paid; public bool delivered; }

    /// <summary>ActorChanges: what a command changed, which the client applies to its Actor.</summary>
    internal class Changes
    {
        public List<Acq> acquisitions;
        public Dictionary<string, TimeAttr> timeAttributes;
        public List<ActorChapter> chapters;
        public ArticleChanges articles;
        public HeroChanges heroes;
        public Dictionary<int, Team> heroTeams;
        public Dictionary<int, long> money;
    }
    internal class ArticleChanges { public Dictionary<int, ActorArticle> modified = new Dictionary<int, ActorArticle>(); public List<int> removed = new List<int>(); }
    internal class HeroChanges { public Dictionary<long, ActorHero> modified = new Dictionary<long, ActorHero>(); public List<long> removed = new List<long>(); }

    /// <summary>The state folder: accounts.json, orders.json and one actor-&lt;id&gt;.json a player.</summary>
    internal sealed class Store
    {
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        readonly string _dir;
        public List<Account> Accounts;
        public List<Order> Orders;
        readonly Dictionary<int, Player> _players = new Dictionary<int, Player>();

        public Store(string dir)
        {
            _dir = dir;
            Directory.CreateDirectory(dir);
            Accounts = Read<List<Account>>("accounts.json") ?? new List<Account>();
            Orders = Read<List<Order>>("orders.json") ?? new List<Order>();
        }

        T Read<T>(string name) where T : class
        {
            var f = Path.Combine(_dir, name);
            return File.Exists(f) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(f), Json) : null;
        }

        void Write(string name, object o)
        {
            var f = Path.Combine(_dir, name);
            File.WriteAllText(f + ".tmp", JsonConvert.SerializeObject(o, Formatting.Indented, Json));
            File.Move(f + ".tmp", f, true);
        }

        public void SaveAccounts() => Write("accounts.json", Accounts);
        public void SaveOrders() => Write("orders.json", Orders);
        public void Save(Player p) { _players[p.actor.id] = p; Write("actor-" + p.actor.id + ".json", p); }

        /// <summary>The stored player, read again from its file when reload is set (the request that changed it failed).</summary>
        public Player Get(int actorId, bool reload = false)
        {
            if (!reload && _players.TryGetValue(actorId, out var p)) return p;
            p = Read<Player>("actor-" + actorId + ".json");
            if (p != null) _players[actorId] = p; else _players.Remove(actorId);
            return p;
        }

        /// <summary>Every stored player (arena opponents, ranking).</summary>
        public IEnumerable<Player> All()
        {
            foreach (var a in Accounts) { var p = Get(a.actorId); if (p != null) yield return p; }
        }
    }
}
