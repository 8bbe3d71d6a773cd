// Stand-in of the game server's combats: startSiteCombat builds the CombatInitData (the sample shape is
// in the client's Guide.cs) from the site, its map, the player's form and the enemy team (the enemy
// form the client sends, else the site's combat_team_member rows) with a server random list;
// finishSiteCombat and finishChainCombat read the report's status, give the site's reward code on a
// win (a tower floor: its training_tower row's rewards), the heroes' experience, open the next site
// or chapter, and keep the chain chapter's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed partial class Cmd
    {
        const int ChainType = 101, TowerType = 4;

        ActorChapter ActorChapter(Row ch) => A.chapters.GetValueOrDefault(ch.I("chapter_type"))?.GetValueOrDefault(ch.I("sn"));

        void ChapterChanged(ActorChapter ch)
        {
            C.chapters ??= new List<ActorChapter>();
            C.chapters.RemoveAll(c => c.chapterId == ch.chapterId);
            C.chapters.Add(ch);
        }

        /// <summary>Opens a chapter with its first site (or all its sites), if the actor has not got it.</summary>
        void OpenChapter(Row ch, bool allSites)
        {
            if (ch == null || ActorChapter(ch) != null) return;
            var type = ch.I("chapter_type");
            if (!A.chapters.ContainsKey(type)) A.chapters[type] = new Dictionary<int, ActorChapter>();
            var ach = A.chapters[type][ch.I("sn")] = new ActorChapter { actorId = A.id, chapterId = ch.I("id") };
            foreach (var s in D.SitesOf(ch.I("id")).Take(allSites ? int.MaxValue : 1))
                ach.sites[s.I("sn")] = new ActorSite { actorId = A.id, siteId = s.I("id") };
            ChapterChanged(ach);
        }

        /// <summary>A site passed for the first time opens the next site; the last one passes the chapter and opens the
        /// next chapter of its type, and a story chapter opens the harder chapter of the same number.</summary>
        void SitePassed(Row ch, ActorChapter ach, Row site)
        {
            var next = D.SitesOf(ch.I("id")).FirstOrDefault(s => s.I("sn") > site.I("sn"));
            if (next != null && !ach.sites.ContainsKey(next.I("sn"))) ach.sites[next.I("sn")] = new ActorSite { actorId = A.id, siteId = next.I("id") };
            if (next == null && ach.status != 1)
            {
                ach.status = 1;
                var type = ch.I("chapter_type");
                OpenChapter(D.ChaptersOf(type).FirstOrDefault(c => c.I("sn") > ch.I("sn")), type == TowerType);
                var harder = type switch { 1 => 2, 21 => 22, 2 => 3, 22 => 23, _ => 0 };
                if (harder > 0) OpenChapter(D.ChaptersOf(harder).FirstOrDefault(c => c.I("sn") == ch.I("sn")), false);
            }
            ChapterChanged(ach);
        }

        object StartCombat(int chapterId, int siteSn, JToken form, JToken enemyForm)
        {
            var ch = D.Chapter(chapterId) ?? throw new Fail(Err.Request, "no chapter " + chapterId);
            var site = D.SiteOf(chapterId, siteSn) ?? throw new Fail(Err.Request, "no site " + siteSn + " in chapter " + chapterId);
            var asite = ActorChapter(ch)?.sites.GetValueOrDefault(siteSn);
            if (asite == null || asite.status < 0) throw new Fail(Err.Locked, "the site is locked");
            var units = (form?["form"] as JArray)?.ToList() ?? new List<JToken>();
            if (units.Count == 0) throw new Fail(Err.BadTeam, "the form is empty");
            var chain = ch.I("chapter_type") == ChainType;
            var combat = new Combat { id = P.NewId(), siteId = site.I("id"), chapterId = chapterId, chain = chain };
            if (chain)
            {
                var cb = A.chainBattleChapter;
                if (cb == null || cb.chapterId != chapterId || cb.status == 1)
                {
                    if (siteSn != D.SitesOf(chapterId).First().I("sn")) throw new Fail(Err.Locked, "a chain starts at its first site");
                    UseStamina(site.I("consume_stamina"));
                    cb = A.chainBattleChapter = new ChainChapter { actorId = A.id, chapterId = chapterId, battleStartTime = Now };
                }
                if (cb.heroes.Count == 0 || cb.sites.Values.Any(s => s.status == 2 && s.siteSn == siteSn)) cb.heroes.Add(new Dictionary<int, HeroState>());
                cb.combatId = combat.id;
            }
            else UseStamina(site.I("consume_stamina"));

            var attack = units.Select((u, i) =>
            {
                var h = MyHero((long)u["actorHeroId"]);
                combat.start[h.id] = new[] { h.exp, h.sp };
                var r = HeroRole(h, (int?)u["x"] ?? 0, (int?)u["y"] ?? 0, i);
                var hp = (int?)u["actorHero"]?["hp"] ?? 0;
                if (hp > 0) { r["hp"] = hp; r["cd"] = (int?)u["actorHero"]?["cd"] ?? 0; }
                return r;
            }).ToList();
            var enemies = (enemyForm?["form"] as JArray)?.ToList() ?? new List<JToken>();
            var defense = enemies.Count > 0
                ? enemies.Select((u, i) =>
                {
                    var st = u["enemy"];
                    var e = st?["enemy"];
                    var r = EnemyRole((int?)e?["enemyId"] ?? (int?)u["enemyId"] ?? 0, ((long?)e?["instanceId"] ?? i + 1).ToString(), (int?)e?["star"] ?? 1, (int?)e?["level"] ?? 1,
                        (int?)e?["grade"] ?? 0, (e?["Skills"] as JArray)?.Values<int>() ?? new int[0], (int?)u["x"] ?? 0, (int?)u["y"] ?? 0, i);
                    var hp = (int?)st?["hp"] ?? 0;
                    if (hp > 0) { r["hp"] = hp; r["cd"] = (int?)st?["cd"] ?? 0; }
                    return r;
                }).ToList()
                : D.Where("combat_team_member", "team_id", site.I("defender_team_id")).OrderBy(m => m.S("instance_id")).Select((m, i) =>
                    EnemyRole(m.I("enemy_id"), m.S("instance_id"), m.I("star", 1), m.I("level", 1), m.I("grade"), m.Ints("skill_id"), m.I("x"), m.I("y"), i)).ToList();
            var map = D.One("site_map", "id", site.I("map_id")) ?? throw new Fail(Err.Request, "no map " + site.I("map_id"));
            combat.enemyLevel = defense.Select(r => (int)r["level"]).DefaultIfEmpty(0).Max();
            P.combats[combat.id] = combat;
            return new
            {
                combatId = combat.id,
                stamina = A.stamina,
                initData = new
                {
                    initTeamAttack = new { id = site.I("attacker_team_id"), displayName = A.name, useAIDecider = false, maxMember = site.I("attacker_member_limit"), members = attack },
                    // A tower floor names no defender team: its enemies (the client's form) are its chapter's, as TrainingLayerCell's teamId.
                    initTeamDefense = new { id = site.I("defender_team_id") > 0 ? site.I("defender_team_id") : chapterId, displayName = "DEFENDER", useAIDecider = true, maxMember = site.I("defender_member_limit"), members = defense },
                    initMap = new { id = map.I("id"), siteId = site.I("id"), name = site.S("name"), width = map.I("width"), height = map.I("height"), block = map.Has("block") ? map.S("block") : null, data = map.S("data") },
                    randomNumberList = Enumerable.Range(0, 200).Select(_ => (float)Math.Round(_s.Rng.NextDouble(), 4)).ToList(),
                    roundLimit = site.I("round_limit"),
                    model = site.S("model"),
                    expFactor = 1f,
                    spFactor = 1f,
                },
            };
        }

        /// <summary>The fields a hero or an enemy takes from its figure row (weapon, colour, arm) and its star row.</summary>
        Dictionary<string, object> Figure(Row fig, Row star, IEnumerable<int> skills)
        {
            int weapon = fig?.I("weapon") ?? 0, color = fig?.I("color") ?? 0, arm = fig?.I("arm") ?? 0;
            var w = D.T("role_weapon").FirstOrDefault(r => r.I("weapon") == weapon && r.I("color") == color);
            int hp = star?.I("hp") ?? 1;
            return new Dictionary<string, object>
            {
                ["prototypeId"] = fig?.I("id") ?? 0, ["prototypeType"] = 2, ["maxHp"] = hp, ["hp"] = hp, ["dmg"] = star?.I("atk") ?? 0,
                ["defPhy"] = star?.I("def") ?? 0, ["defMag"] = star?.I("res") ?? 0, ["speed"] = star?.I("spd") ?? 0,
                ["hpGrow"] = star?.I("hp_grow") ?? 0, ["atkGrow"] = star?.I("atk_grow") ?? 0, ["spdGrow"] = star?.I("spd_grow") ?? 0,
                ["defGrow"] = star?.I("def_grow") ?? 0, ["resGrow"] = star?.I("res_grow") ?? 0,
                ["move"] = D.One("role_arm", "id", arm)?.I("move_range") ?? 1, ["attackType"] = w?.I("attack_type") ?? 1, ["attackRange"] = w?.I("attack_range") ?? 1,
                ["armType"] = arm, ["color"] = color, ["weaponType"] = weapon, ["backToBack"] = false, ["cd"] = 0,
                ["skills"] = skills.Distinct().Select(id => D.Skill(id)).Where(s => s != null).Select(s => new
                {
                    id = s.I("id"), type = s.I("skill_type"), power = s.I("power"), hp = s.I("hp"), atk = s.I("atk"), spd = s.I("spd"), def = s.I("def"), res = s.I("res"),
                    cd = s.I("cd"), range = s.I("range"), sp = s.I("sp"), script = D.One("resource", "code", s.S("resource_code"))?.S("script") ?? "", skillParams = s.S("params"),
                }).ToList(),
            };
        }

        Dictionary<string, object> HeroRole(ActorHero h, int x, int y, int index)
        {
            var skills = h.skills.Values.Where(s => s.status == 3).Select(s => D.Category(s.skillCategoryId)?.Ints("skill_id").ElementAtOrDefault(s.skillLevel - 1) ?? 0);
            var r = Figure(D.Hero(h.heroId), D.HeroStar(h.heroId, h.star), skills);
            r["id"] = h.actorId + "_" + h.id; r["instanceId"] = h.id; r["roleType"] = 2; r["level"] = h.level; r["exp"] = h.exp; r["sp"] = h.sp;
            r["star"] = h.star; r["grade"] = h.grade; r["character"] = h.characterId; r["x"] = x; r["y"] = y; r["teamIndex"] = index;
            return r;
        }

        Dictionary<string, object> EnemyRole(int enemyId, string instanceId, int star, int level, int grade, IEnumerable<int> skills, int x, int y, int index)
        {
            var es = D.EnemyStar(enemyId, star);
            var r = Figure(D.One("enemy", "id", enemyId), es, skills.Concat(es?.Ints("skill_id") ?? new int[0]));
            r["id"] = instanceId; r["instanceId"] = long.TryParse(instanceId, out var n) ? n : index + 1; r["roleType"] = 1; r["level"] = level; r["exp"] = 0; r["sp"] = 0;
            r["star"] = star; r["grade"] = grade; r["character"] = 1; r["x"] = x; r["y"] = y; r["teamIndex"] = index;
            return r;
        }

        /// <summary>The end of a site or chain combat, from the client's report: combatStatus.status 1 is a win
        /// (the site's reward code, the site passed), 2 a loss, 3 an escape; each hero of the attack team gains
        /// the exp and sp its final state shows above its start; revives bought in the combat (cost1 articles of
        /// EXCHANGE_BATTLE_REVIVE_COST, cost2 currency of BUY_REVIVE_COST) are paid as far as they can be.</summary>
        object FinishCombat(long combatId, JToken report, bool chain)
        {
            if (!P.combats.TryGetValue(combatId, out var combat) || combat.chain != chain) throw new Fail(Err.Request, "no such combat " + combatId);
            P.combats.Remove(combatId);
            var status = (int?)report["combatStatus"]?["status"] ?? 2;
            foreach (var (key, cost, article) in new[] { ("EXCHANGE_BATTLE_REVIVE_COST", "cost1", true), ("BUY_REVIVE_COST", "cost2", false) })
            {
                var id = D.ConfigPair(key)?.id ?? 0;
                var n = long.TryParse(_p.GetValueOrDefault(cost), out var v) ? v : 0;
                if (n > 0 && id > 0) { if (article) AddArticle(id, -Math.Min(n, Articles(id))); else AddMoney(id, -Math.Min(n, Money(id))); }
            }
            var finals = (report["combatStatus"]?["attackTeam"] as JArray)?.ToList() ?? new List<JToken>();
            foreach (var f in finals)
            {
                var parts = ((string)f["id"] ?? "").Split('_');
                if (parts.Length > 1 && long.TryParse(parts[1], out var ahid) && A.heroes.TryGetValue(ahid, out var h) && combat.start.TryGetValue(ahid, out var start))
                    GainExp(h, ((int?)f["exp"] ?? 0) - start[0], ((int?)f["sp"] ?? 0) - start[1]);
            }
            var site = D.Site(combat.siteId);
            var ch = D.Chapter(combat.chapterId);
            var ach = ActorChapter(ch);
            var asite = ach?.sites.GetValueOrDefault(site.I("sn"));
            var rewards = new List<Acq>();
            var bonus = new List<Acq>();
            C.acquisitions ??= new List<Acq>();
            if (status == 1 && asite != null)
            {
                var first = asite.status != 1;
                asite.status = 1;
                asite.dailyCount++;
                ach.dailyCount++;
                // A tower floor gives its training_tower row's (by the enemies' top level and the day, Sunday 1, as
                // TrainingDetailView reads it) fixed rewards, and the bonus reward on the day's first clear.
                var tower = ch.I("chapter_type") != TowerType ? null
                    : D.T("training_tower").FirstOrDefault(r => r.I("enemy_level") == combat.enemyLevel && r.I("day_of_week") == (int)DateTimeOffset.UtcNow.DayOfWeek + 1);
                rewards = tower == null ? Grant(site.S("reward_code")) : tower.S("fix_reward_code").Split(';').SelectMany(Grant).ToList();
                if (tower != null && A.dailyValue.trainingPassCount == 0) bonus = Grant(tower.S("bonus_reward_code"));
                if (first) SitePassed(ch, ach, site); else ChapterChanged(ach);
                if (ch.I("chapter_type") == TowerType) { A.dailyValue.trainingPassCount++; Progress("tower", ch.I("sn"), 1); }
                else Progress("site", site.I("id"), 1);
            }
            if (!chain) return new { status, rewards, bonus, dailyValue = A.dailyValue };

            var cb = A.chainBattleChapter;
            if (cb == null || cb.chapterId != combat.chapterId) throw new Fail(Err.Request, "no chain battle in chapter " + combat.chapterId);
            var sn = site.I("sn");
            var cs = cb.sites[sn] = new ChainSite { actorId = A.id, chapterId = cb.chapterId, siteSn = sn, status = status == 1 ? 1 : 2 };
            var defense = (report["combatStatus"]?["defenseTeam"] as JArray)?.ToList() ?? new List<JToken>();
            for (int i = 0; i < defense.Count; i++)
                cs.members[i + 1] = new Dictionary<string, int> { ["instanceId"] = int.TryParse((string)defense[i]["id"], out var inst) ? inst : i + 1, ["hp"] = (int?)defense[i]["hp"] ?? 0, ["cd"] = (int?)defense[i]["cd"] ?? 0 };
            var team = cb.heroes.Last();
            for (int i = 0; i < finals.Count; i++)
            {
                var parts = ((string)finals[i]["id"] ?? "").Split('_');
                if (parts.Length > 1 && long.TryParse(parts[1], out var ahid)) team[i + 1] = new HeroState { actorHeroId = ahid, hp = (int?)finals[i]["hp"] ?? 0, cd = (int?)finals[i]["cd"] ?? 0 };
            }
            var last = status == 1 && D.SitesOf(cb.chapterId).Last().I("sn") == sn;
            if (last || (status != 1 && cb.heroes.Count >= Math.Max(1, ch.I("chain_limit", 1))))
            {
                cb.status = 1;
                A.chainBattleChapter = null;
            }
            return new { status, rewards, bonus = new List<Acq>(), dailyValue = A.dailyValue, chainBattleChapter = cb };
        }
    }
}
