// Stand-in of the game server's command endpoint, <server.url>/session/jsoncontr (jobs.md 4.3): the
// session check, the reply envelope {result, changes, messages}, a new player's actor, and the
// commands on the actor as a whole: status, money, teams, mail, stamina, barrack, tasks, check-in,
// redeem codes, shop dashboard and events. Heroes.cs, Summon.cs, Combat.cs and Arena.cs hold the
// rest. Every change a command makes is recorded in Cmd.C, the ActorChanges the client applies.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        internal Data D => _data;
        internal Store S => _store;
        internal Random Rng => _rng;
        internal string Base => _base;
        internal Dictionary<string, string> Codes => _codes;

        string GameCommand(string cmd, Dictionary<string, string> p)
        {
            var actorId = NeedInt(p, "actorId");
            var pl = _store.Get(actorId);
            int authStatus = 0;
            if (cmd == "initialCall")
            {
                // From the master server's session (msid), or from the game token the client cached; a cached
                // login is checked again through authUser and session/auth (authStatus 1).
                var a = _store.Accounts.FirstOrDefault(x => x.actorId == actorId);
                var byMaster = !string.IsNullOrEmpty(p.GetValueOrDefault("msid"));
                if (pl == null || a == null || (byMaster ? a.masterSession != p["msid"] : pl.token != p.GetValueOrDefault("token")))
                    throw new Fail(Err.Relogin, "the session is stale: log in again");
                pl.token = NewToken();
                authStatus = byMaster ? 0 : 1;
            }
            else if (pl == null || pl.token != p.GetValueOrDefault("token")) throw new Fail(Err.Session, "the game session is not valid");
            var c = new Cmd(this, pl, p);
            object result;
            try { result = c.Run(cmd, authStatus); }
            catch (Exception e)
            {
                _store.Get(actorId, reload: true); // drop what the failed command changed
                if (e is Fail) throw;
                Log("command " + cmd + " failed: " + e);
                throw new Fail(Err.Request, e.Message);
            }
            var message = new Dictionary<string, object> { ["result"] = result };
            if (!c.Empty) message["changes"] = c.C;
            var messages = new Dictionary<string, object>();
            if (c.Tasks.Count > 0) messages["task"] = c.Tasks.Distinct().ToList();
            if (pl.pending.Count > 0) { messages["changes"] = new[] { Cmd.Merge(pl.pending) }; pl.pending.Clear(); }
            if (messages.Count > 0) message["messages"] = messages;
            _store.Save(pl);
            return Ok(message);
        }

        /// <summary>A new account's player: the actor a new game starts with (see Cmd.Setup).</summary>
        Player NewPlayer(Account a)
        {
            var pl = new Player
            {
                actor = new Actor
                {
                    id = a.actorId, user = new GameUser { id = a.id, userId = a.id.ToString(), deviceToken = "" }, name = "Guest" + a.actorId,
                    createTime = Now, lastLoginTime = Now,
                    status = JsonConvert.SerializeObject(new { guideIndex = 0, guideWeakIndexList = new int[0], canGetBonusEnterPvpIn24Hours = false, hasShowHeroesViewIntro = false }),
                },
            };
            new Cmd(this, pl, new Dictionary<string, string>()).Setup();
            return pl;
        }
    }

    /// <summary>One game command on one player: the request's fields, the player, and what changed.</summary>
    internal sealed partial class Cmd
    {
        public const int Jewel = 45;      // the article that covers a level-up's shortfall (ARTICLE_COMMON_JEWEL)
        public const int MaxGrade = 10;   // GameConstant.MAX_GRADE
        const long Day = 86400000;

        readonly Server _s;
        readonly Dictionary<string, string> _p;
        public readonly Player P;
        public readonly Changes C = new Changes();
        public readonly List<ActorTask> Tasks = new List<ActorTask>();
        Data D => _s.D;
        Actor A => P.actor;
        static long Now => Server.Now;

        public Cmd(Server s, Player p, Dictionary<string, string> fields) { _s = s; P = p; _p = fields; }

        public bool Empty => C.acquisitions == null && C.timeAttributes == null && C.chapters == null && C.articles == null && C.heroes == null && C.heroTeams == null && C.money == null;

        string Str(string key) => _p.TryGetValue(key, out var v) && !string.IsNullOrEmpty(v) ? v : throw new Fail(Err.Request, "missing " + key);
        long Long(string key) => long.TryParse(Str(key), out var v) ? v : throw new Fail(Err.Request, "bad " + key);
        int Int(string key) => (int)Long(key);
        JToken Json(string key) { try { return JToken.Parse(Str(key)); } catch (JsonException) { throw new Fail(Err.Request, "bad " + key); } }

        public object Run(string cmd, int authStatus)
        {
            Daily();
            switch (cmd)
            {
                case "initialCall":
                    A.lastLoginTime = Now;
                    Regen();
                    return new { actor = A, sessionId = P.token, waitting = 0, timeZone = 0, systemTime = Now, authStatus, geoCountry = A.country, clientConfigs = new Dictionary<string, string> { ["clientDB"] = "0" } };
                case "changeActorStatus": JToken.Parse(Str("status")); A.status = Str("status"); return true;
                case "actorMoney": { var id = Int("currency"); return new { id, value = Money(id) }; }
                case "levelupHero": return LevelUp(MyHero(Long("ahid")), Int("level"));
                case "advanceHero": return Advance(MyHero(Long("ahid")));
                case "mergeHero": return Merge(MyHero(Long("ahid")), MyHero(Long("chid")));
                case "evolveHero": return Evolve(MyHero(Long("ahid")), Int("thid"));
                case "dismissHero": return Dismiss(MyHero(Long("ahid")));
                case "learnSkill": return Learn(MyHero(Long("ahid")), Int("skillId"), string.Equals(_p.GetValueOrDefault("equip"), "true", StringComparison.OrdinalIgnoreCase));
                case "equipSkill": return EquipSkills(MyHero(Long("ahid")), Json("skills").Values<int>());
                case "inheritSkill": return Inherit(MyHero(Long("ahid")), MyHero(Long("chid")), Json("skills").Values<int>());
                case "updateHeroTeamName": { var t = MyTeam(Int("teamSn")); t.teamName = Str("name"); TeamChanged(t); return true; }
                case "updateHeroTeam": return UpdateTeams(Json("teams"));
                case "mailBox": return P.mails.Where(m => m.status != 2).ToList();
                case "openMail": { var m = MyMail(Long("mid")); m.status = Math.Max(m.status, 1); return m; }
                case "deleteMail": { var m = MyMail(Long("mid")); if (m.attachmentStatus == 1) PickMail(m); m.status = 2; return m; }
                case "pickAttachment": { var m = MyMail(Long("mid")); if (m.attachmentStatus != 1) throw new Fail(Err.Claimed, "nothing to pick"); PickMail(m); return m; }
                case "pickAllAttachments": return P.mails.Where(m => m.status != 2 && m.attachmentStatus == 1).ToList().Select(m => { PickMail(m); return m; }).ToList();
                case "buyStamina": Pay(D.ConfigPair("BUY_STAMINA_COST"), false); return Refill();
                case "exchangeStamina": Pay(D.ConfigPair("EXCHANGE_STAMINA_COST"), true); return Refill();
                case "expandBarrack":
                    Pay(D.ConfigPair("EXPAND_BARRACK_COST"), false);
                    return A.barrackSize += D.ConfigInt("EXPAND_BARRACK_SIZE", 5);
                case "actorTasks": return TaskBoard();
                case "actorTask": return MyTask(Int("taskId"));
                case "taskStatus": return MyTask(Int("taskId")).status;
                case "pickTaskAward": PickTask(MyTask(Int("taskId"))); return C;
                case "pickTaskAwards":
                    foreach (var t in A.tasks.Values.SelectMany(x => x.Values).Where(t => t.status == 2).ToList()) PickTask(t);
                    return TaskBoard();
                case "checkIn": return CheckIn(Int("day"));
                case "claimCheckCode":
                    {
                        var code = Str("code").Trim();
                        if (!_s.Codes.TryGetValue(code, out var award)) throw new Fail(Err.BadCode, "no such code");
                        if (P.redeemed.Contains(code)) throw new Fail(Err.Claimed, "the code was used");
                        P.redeemed.Add(code);
                        Grant(award);
                        return C;
                    }
                case "shopDashboard": Progress("openShop", 0, 1); return new { promotions = D.T("iap_promotion").Select(Promotion).ToList() };
                case "myEvents": return Events();
                case "summonDashboard": return D.T("summon_focus").Where(_s.Active).ToDictionary(f => f.I("focus_id"), f => Record(f.I("focus_id")));
                case "startSummon": return StartSummon(Focus(Int("focusId")));
                case "redeemSummon": return RedeemSummon(Focus(Int("focusId")), Int("count"));
                case "summonHero": return SummonHero(Focus(Int("focusId")), Int("slot"));
                case "endSummon": P.sessions.Remove(Int("focusId")); Record(Int("focusId")).summonSet.Clear(); return true;
                case "summonRates": return Rates(Focus(Int("focusId"))).Select(r => new { r.star, r.focus, r.rate }).ToList();
                case "startSiteCombat": return StartCombat(Int("cid"), Int("ssn"), Json("form"), _p.TryGetValue("enemyForm", out var ef) && ef != "" && ef != "null" ? Json("enemyForm") : null);
                case "finishSiteCombat": return FinishCombat(Long("combatId"), Json("report"), false);
                case "finishChainCombat": return FinishCombat(Long("combatId"), Json("report"), true);
                case "giveupChainBattle": Int("chapterId"); A.chainBattleChapter = null; return null;
                case "arenaDuelDashboard": return Dashboard();
                case "startDuelMatch": return StartMatch(Int("teamSn"));
                case "abortDuelMatch": EndRun(); return Dashboard();
                case "arenaDuel": return Duel(Int("opponentId"), Json("report"));
                case "buyDuelChance": return BuyChance(Str("type"));
                default: throw new Fail(Err.Request, "unknown command " + cmd);
            }
        }

        // ---- a new actor: the award "NEW_ACTOR" (else a few of each thing), teams, the first chapter, tasks and mails ----
        public void Setup()
        {
            A.barrackSize = D.ConfigInt("BARRACK_SIZE", 100);
            A.stamina = new TimeAttr { code = "STAMINA", value = MaxStamina, absoluteTime = Now };
            A.checkInRecord = new TimeAttr { code = "CHECK_IN" };
            A.dailyValue.lastUpdateTime = Now;
            foreach (var cur in D.T("currency")) A.money[cur.I("id")] = 0;
            if (D.Award("NEW_ACTOR").Count > 0) Grant("NEW_ACTOR");
            else
            {
                foreach (var cur in D.T("currency")) AddMoney(cur.I("id"), 100);
                var articles = D.T("hero_level_up").Select(r => r.I("consume_article")).Append(Jewel)
                    .Concat(new[] { "EXCHANGE_STAMINA_COST", "EXCHANGE_ARENA_COST", "EXCHANGE_BATTLE_REVIVE_COST" }.Select(k => D.ConfigPair(k)?.id ?? 0));
                foreach (var id in articles.Where(id => id > 0 && D.One("article", "id", id) != null).Distinct()) AddArticle(id, 500);
                foreach (var h in D.T("hero").Where(h => D.T("hero_star").Any(s => s.I("hero_id") == h.I("id"))).Take(4))
                    PutHero(NewHero(h.I("id"), LowestStar(h.I("id"))));
            }
            for (int sn = 1; sn <= 5; sn++)
            {
                var t = new Team { actorId = A.id, teamSn = sn, teamName = "Team " + sn, defensive = sn == 1 };
                if (sn == 1) foreach (var h in A.heroes.Values.Take(4)) t.members[t.members.Count + 1] = new TeamMember { actorId = A.id, teamSn = 1, slot = t.members.Count + 1, actorHeroId = h.id };
                A.heroTeams[sn] = t;
            }
            foreach (var type in new[] { 1, 21 }) { var first = D.ChaptersOf(type).FirstOrDefault(); if (first != null) OpenChapter(first, false); }
            foreach (var type in new[] { 4, 8, 9, 10, 101 }) foreach (var ch in D.ChaptersOf(type)) OpenChapter(ch, true);
            foreach (var t in D.T("task")) TaskList(t.I("task_type"))[t.I("id")] = new ActorTask { id = P.NewId(), actorId = A.id, taskId = t.I("id"), status = 1, acceptTime = Now, progress = "0" };
            var mailCodes = D.T("award").Select(r => r.S("code")).Distinct().Where(c => c.StartsWith("MAIL", StringComparison.OrdinalIgnoreCase)).ToList();
            if (mailCodes.Count == 0) mailCodes = D.T("check_in").OrderBy(r => r.I("day")).Select(r => r.S("award_code")).Distinct().Take(3).ToList();
            foreach (var code in mailCodes) NewMail(code);
        }

        string Text(string key) => D.One("local", "key", key)?.S("text");

        void NewMail(string code)
        {
            var m = new Mail { id = P.NewId(), type = 1, code = code, content = Text(code + "_CONTENT") ?? "", sender = new Sender { id = 0, name = "GM" }, createTime = Now };
            foreach (var (type, id, amount) in D.Award(code)) m.attachments.Add(new Acq { id = P.NewId(), targetType = type, targetId = id, amount = amount, mailId = m.id });
            var table = new[] { "", "article", "actor_attribute", "hero", "currency" };
            m.subject = Text(code + "_TITLE") ?? string.Join(", ", m.attachments.Select(a => D.One(table[Math.Clamp(a.targetType, 0, 4)], "id", a.targetId)?.S("name") + " x" + a.amount));
            if (m.attachments.Count > 0) m.iconUnreadType = m.iconReadType = m.attachments[0].targetType;
            if (m.attachments.Count > 0) m.iconUnreadId = m.iconReadId = m.attachments[0].targetId;
            P.mails.Add(new ActorMail { id = m.id, actorId = A.id, receiveTime = Now, mail = m, status = 0, attachmentStatus = m.attachments.Count > 0 ? 1 : 0 });
        }

        ActorMail MyMail(long id) => P.mails.FirstOrDefault(m => m.id == id && m.status != 2) ?? throw new Fail(Err.Request, "no mail " + id);

        void PickMail(ActorMail m)
        {
            foreach (var a in m.mail.attachments) Give(a.targetType, a.targetId, a.amount);
            m.attachmentStatus = 2;
            m.status = Math.Max(m.status, 1);
        }

        // ---- money, articles, heroes and awards ----
        public long Money(int cur) => A.money.GetValueOrDefault(cur);

        public void AddMoney(int cur, long delta)
        {
            var v = Money(cur) + delta;
            if (v < 0) throw new Fail(Err.Money, "not enough currency " + cur);
            A.money[cur] = v;
            (C.money ??= new Dictionary<int, long>())[cur] = v;
        }

        public int Articles(int id) => A.articles.TryGetValue(id, out var a) ? a.amount : 0;

        public void AddArticle(int id, long delta)
        {
            var v = Articles(id) + delta;
            if (v < 0) throw new Fail(Err.Articles, "not enough of article " + id);
            C.articles ??= new ArticleChanges();
            if (v == 0) { A.articles.Remove(id); C.articles.modified.Remove(id); C.articles.removed.Add(id); return; }
            var a = A.articles[id] = new ActorArticle { actorId = A.id, articleId = id, amount = (int)v };
            C.articles.modified[id] = a;
            C.articles.removed.Remove(id);
        }

        /// <summary>A cost from a client_config setting: "currencyId|amount", or "articleId|count".</summary>
        void Pay((int id, int n)? cost, bool article)
        {
            if (cost == null) return;
            if (article) AddArticle(cost.Value.id, -cost.Value.n); else AddMoney(cost.Value.id, -cost.Value.n);
        }

        void PayArticles(string list) { foreach (var (id, n) in Data.Pairs(list)) AddArticle(id, -n); }

        public List<Acq> Grant(string awardCode) => D.Award(awardCode).Select(r => Give(r.type, r.id, r.amount)).ToList();

        /// <summary>One acquisition: target type 1 an article, 2 an actor attribute (stamina), 3 heroes, 4 a currency.</summary>
        Acq Give(int type, int id, long amount)
        {
            switch (type)
            {
                case 1: AddArticle(id, amount); break;
                case 2:
                    var attr = D.One("actor_attribute", "id", id);
                    if (attr != null && (attr.S("name") + attr.S("resource_code")).IndexOf("stamina", StringComparison.OrdinalIgnoreCase) >= 0)
                    { Regen(); A.stamina.value += (int)amount; StaminaChanged(); }
                    break;
                case 3: for (long i = 0; i < Math.Max(1, amount); i++) PutHero(NewHero(id, LowestStar(id))); break;
                case 4: AddMoney(id, amount); break;
            }
            var acq = new Acq { id = P.NewId(), targetType = type, targetId = id, amount = amount };
            (C.acquisitions ??= new List<Acq>()).Add(acq);
            return acq;
        }

        /// <summary>The star a hero comes with (awards, mails, a new actor): its lowest star that summons give
        /// (the lowest star of the summon focuses' rates), else its lowest star.</summary>
        int LowestStar(int heroId)
        {
            var summoned = D.T("summon_focus").SelectMany(f => f.Pairs("focus_rate").Concat(f.Pairs("common_rate"))).Select(p => p.a).DefaultIfEmpty(0).Min();
            var stars = D.T("hero_star").Where(s => s.I("hero_id") == heroId).Select(s => s.I("star")).ToList();
            return stars.Where(s => s >= summoned).DefaultIfEmpty(stars.DefaultIfEmpty(1).Min()).Min();
        }

        public ActorHero NewHero(int heroId, int star)
        {
            if (D.Hero(heroId) == null) throw new Fail(Err.Request, "no hero " + heroId);
            var chars = D.T("role_character").Select(r => r.I("id")).ToList();
            var h = new ActorHero { id = P.NewHeroId(), actorId = A.id, heroId = heroId, star = star, characterId = chars.Count > 0 ? chars[_s.Rng.Next(chars.Count)] : 1 };
            UnlockSkills(h);
            return h;
        }

        public void PutHero(ActorHero h)
        {
            A.heroes[h.id] = h;
            C.heroes ??= new HeroChanges();
            C.heroes.modified[h.id] = h;
        }

        void DropHero(long id)
        {
            A.heroes.Remove(id);
            C.heroes ??= new HeroChanges();
            C.heroes.modified.Remove(id);
            C.heroes.removed.Add(id);
            foreach (var t in A.heroTeams.Values)
                foreach (var slot in t.members.Where(m => m.Value.actorHeroId == id).Select(m => m.Key).ToList()) { t.members.Remove(slot); TeamChanged(t); }
        }

        ActorHero MyHero(long id) => A.heroes.TryGetValue(id, out var h) ? h : throw new Fail(Err.NoHero, "no hero " + id);

        // ---- teams ----
        Team MyTeam(int sn) => A.heroTeams.TryGetValue(sn, out var t) ? t : throw new Fail(Err.BadTeam, "no team " + sn);
        void TeamChanged(Team t) => (C.heroTeams ??= new Dictionary<int, Team>())[t.teamSn] = t;

        object UpdateTeams(JToken teams)
        {
            foreach (var t in teams.ToObject<List<Team>>())
            {
                if (t.teamSn <= 0) throw new Fail(Err.BadTeam, "bad team");
                t.actorId = A.id;
                t.members ??= new Dictionary<int, TeamMember>();
                foreach (var (slot, m) in t.members) { MyHero(m.actorHeroId); m.actorId = A.id; m.teamSn = t.teamSn; m.slot = slot; }
                t.teamName ??= A.heroTeams.GetValueOrDefault(t.teamSn)?.teamName ?? "Team " + t.teamSn;
                A.heroTeams[t.teamSn] = t;
                TeamChanged(t);
            }
            return A.heroTeams;
        }

        // ---- stamina: recovers STAMINA_RECOVER_VALUE every STAMINA_RECOVER_RATE ms up to MAX_STAMINA ----
        int MaxStamina => D.ConfigInt("MAX_STAMINA", 99);

        void Regen()
        {
            var s = A.stamina;
            long rate = Math.Max(1, D.ConfigInt("STAMINA_RECOVER_RATE", 300000));
            if (s.value < MaxStamina && s.absoluteTime <= Now)
            {
                var n = (Now - s.absoluteTime) / rate + 1;
                s.value = (int)Math.Min(MaxStamina, s.value + n * D.ConfigInt("STAMINA_RECOVER_VALUE", 1));
                s.absoluteTime += n * rate;
            }
            s.time = Math.Max(0, s.absoluteTime - Now);
        }

        void StaminaChanged() { A.stamina.time = Math.Max(0, A.stamina.absoluteTime - Now); (C.timeAttributes ??= new Dictionary<string, TimeAttr>())["STAMINA"] = A.stamina; }

        void UseStamina(int n)
        {
            Regen();
            if (A.stamina.value < n) throw new Fail(Err.Stamina, "not enough stamina");
            if (A.stamina.value >= MaxStamina) A.stamina.absoluteTime = Now + D.ConfigInt("STAMINA_RECOVER_RATE", 300000);
            A.stamina.value -= n;
            StaminaChanged();
        }

        int Refill()
        {
            Regen();
            A.stamina.value = Math.Max(A.stamina.value, MaxStamina);
            StaminaChanged();
            return A.stamina.value;
        }

        // ---- daily reset at 05:00 (server time, UTC): daily tasks, daily counts ----
        static long DayStart(long t) => (t - 5 * 3600000L) / Day * Day + 5 * 3600000L;

        void Daily()
        {
            if (A.dailyValue.lastUpdateTime >= DayStart(Now)) return;
            A.dailyValue = new DailyValue { lastUpdateTime = Now };
            foreach (var ch in A.chapters.Values.SelectMany(x => x.Values)) { ch.dailyCount = 0; foreach (var s in ch.sites.Values) s.dailyCount = 0; }
            foreach (var t in TaskList(1).Values) { t.status = 1; t.progress = "0"; t.acceptTime = Now; }
        }

        // ---- tasks: progress follows the task's path (openSite;id: wins at that site, openTrainingtower;n: wins on
        // floor n, a daily task's: any of them; openShop: shop visits; any other: every win) up to progress_requirement;
        // then the award can be picked ----
        Dictionary<int, ActorTask> TaskList(int type) => A.tasks.TryGetValue(type, out var l) ? l : A.tasks[type] = new Dictionary<int, ActorTask>();
        ActorTask MyTask(int taskId) => A.tasks.Values.Select(l => l.GetValueOrDefault(taskId)).FirstOrDefault(t => t != null) ?? throw new Fail(Err.Request, "no task " + taskId);
        object TaskBoard() => new { tasks = A.tasks, allTaskStatus = new Dictionary<int, TimeValue>() };

        public void Progress(string kind, int place, int n)
        {
            foreach (var t in A.tasks.Values.SelectMany(l => l.Values).Where(t => t.status == 1))
            {
                var row = D.One("task", "id", t.taskId);
                if (row == null) continue;
                var path = row.S("path").Split(';');
                var here = row.I("task_type") == 1 || path.Length > 1 && path[1] == place.ToString();
                var counts = path[0] switch
                {
                    "openSite" => kind == "site" && here,
                    "openTrainingtower" => kind == "tower" && here,
                    "openShop" => kind == "openShop",
                    _ => kind == "site" || kind == "tower",
                };
                if (!counts) continue;
                var v = long.TryParse(t.progress, out var x) ? x + n : n;
                var need = Math.Max(1, row.I("progress_requirement", 1));
                t.progress = Math.Min(v, need).ToString();
                if (v >= need) t.status = 2;
                Tasks.Add(t);
            }
        }

        void PickTask(ActorTask t)
        {
            if (t.status != 2) throw new Fail(t.status == 3 ? Err.Claimed : Err.NotComplete, "the task is not complete");
            t.status = 3;
            Grant(D.One("task", "id", t.taskId)?.S("reward_code"));
            C.acquisitions ??= new List<Acq>();
            Tasks.Add(t);
        }

        // ---- check-in: day n once the day before is claimed, one a day; checkInRecord = {value: last day, time: next claim} ----
        object CheckIn(int day)
        {
            var r = A.checkInRecord;
            if (r.time > Now) throw new Fail(Err.CheckedIn, "already checked in today");
            if (day != r.value + 1) throw new Fail(Err.Request, "the next check-in day is " + (r.value + 1));
            var row = D.One("check_in", "day", day) ?? throw new Fail(Err.Locked, "no check-in day " + day);
            Grant(row.S("award_code"));
            C.acquisitions ??= new List<Acq>();
            r.value = day;
            r.time = (Now / Day + 1) * Day;
            return r;
        }

        // ---- shop promotions (iap_promotion, priced as the payment server's options, their pictures served here) and events ----
        static long WeekEnd => (Now / Day + 7 - (int)DateTimeOffset.UtcNow.DayOfWeek) * Day;

        object Promotion(Row r)
        {
            var sn = 0;
            return new
            {
                id = r.I("id"), sn = r.I("sn"), name = r.S("name"), description = r.S("description"), resourceCode = r.S("resource_code"),
                resource = new { icon1 = D.One("resource", "code", r.S("resource_code"))?.S("icon_1"), image = _s.Base + "/event/promotion_" + r.I("id") + ".png" },
                endTime = r.Has("end_time") ? r.L("end_time") : WeekEnd, rewardCode = r.S("reward_code"), priceType = "money",
                price = _s.PriceText("iap_promotion", r.I("id")),
                awards = D.Award(r.S("reward_code")).ToDictionary(_ => (++sn).ToString(), a => new Acq { id = sn, targetType = a.type, targetId = a.id, amount = a.amount }),
            };
        }

        /// <summary>Events: the rows of an "event" table when the data has one, else one for each shop promotion
        /// (leading to the shop) and each summon focus running now.</summary>
        object Events()
        {
            var rows = D.T("event");
            var list = rows.Count > 0
                ? rows.Select(r => (id: r.I("id"), sn: r.I("sn"), path: r.S("path"), begin: r.L("begin_time"), end: r.L("end_time")))
                : D.T("iap_promotion").Select(r => (id: r.I("id"), sn: r.I("sn"), path: "openShop", begin: Now / Day * Day, end: WeekEnd))
                    .Concat(D.T("summon_focus").Where(_s.Active).Select(f => (id: 1000 + f.I("focus_id"), sn: 100 + f.I("focus_id"), path: "", begin: _s.FocusTime(f, "start_time", 0), end: _s.FocusTime(f, "end_time", WeekEnd))));
            return list.Where(e => e.begin <= Now && Now < e.end)
                .Select(e => new { progress = 0, @event = new { e.id, e.sn, imageUrl = _s.Base + "/event/" + e.id + ".png", e.path, begainTime = e.begin, endTime = e.end } }).ToList();
        }

        /// <summary>The changes queued for a player by paid orders, as one ActorChanges (the client applies the first).</summary>
        public static Changes Merge(List<Changes> list)
        {
            var m = new Changes();
            foreach (var c in list)
            {
                if (c.acquisitions != null) (m.acquisitions ??= new List<Acq>()).AddRange(c.acquisitions);
                if (c.money != null) foreach (var (k, v) in c.money) (m.money ??= new Dictionary<int, long>())[k] = v;
                if (c.articles != null) { m.articles ??= new ArticleChanges(); foreach (var (k, v) in c.articles.modified) m.articles.modified[k] = v; m.articles.removed.AddRange(c.articles.removed); }
                if (c.heroes != null) { m.heroes ??= new HeroChanges(); foreach (var (k, v) in c.heroes.modified) m.heroes.modified[k] = v; m.heroes.removed.AddRange(c.heroes.removed); }
                if (c.timeAttributes != null) m.timeAttributes = c.timeAttributes;
            }
            return m;
        }
    }
}
