// Stand-in of the game server's arena: weekly seasons (bonus heroes from arena_season, else drawn from
// the hero table by the season's number), a record per player, three dueling chances that refill every
// ARENA_RECOVER_RATE ms, runs of up to seven duels against opponents made from the other stored
// players' defensive teams (else from the hero table), scores with the arena_atkscore rewards, and at a
// season's end the tier moved by rank (arena_grade) with that grade's reward.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal sealed partial class Cmd
    {
        const int Chances = 3, RunLength = 7, MadeUpActor = 900000;

        /// <summary>The season running now: the arena_season row whose start_time..end_time (ms) holds now, else
        /// the week (from Monday 00:00 UTC), numbered from 1970, with three bonus heroes drawn by that number.</summary>
        (int id, long begin, long end, int[] bonus) Season()
        {
            var row = D.T("arena_season").FirstOrDefault(r => r.L("start_time") <= Now && Now < r.L("end_time"));
            if (row != null) return (row.I("id"), row.L("start_time"), row.L("end_time"), row.Ints("bonus_hero"));
            var monday = Now / Day - (Now / Day + 3) % 7; // 1970-01-05 was a Monday
            var id = (int)((monday + 3) / 7);
            var bonus = D.T("hero").Select(h => h.I("id")).OrderBy(h => (h * 7919L + id * 104729L) % 1000003).Take(3).ToArray();
            return (id, monday * Day, (monday + 7) * Day, bonus);
        }

        List<ArenaRecord> Group(int season) => _s.S.All().Select(p => p.arena).Where(r => r != null && r.seasonId == season && r.status == 1).ToList();

        ArenaRecord Arena(out Changes reward)
        {
            reward = null;
            var season = Season();
            var SeasonId = season.id;
            var r = P.arena ??= new ArenaRecord { actorId = A.id, seasonId = SeasonId, duelingChance = new TimeValue { id = 1, value = Chances, time = Now + RecoverRate } };
            if (r.seasonId != SeasonId)
            {
                if (r.status == 1)
                {
                    // The season ended: its rank moves the tier, and the tier's grade reward is given.
                    var group = Group(r.seasonId);
                    var rank = 1 + group.Count(o => o.attackScore > r.attackScore);
                    var percent = rank * 100 / Math.Max(1, group.Count);
                    var grades = D.T("arena_grade").OrderBy(g => g.I("grade")).ToList();
                    var g = grades.FirstOrDefault(x => x.I("grade") == r.tier);
                    var step = g == null ? 0 : percent <= g.I("grade_up_three") ? 3 : percent <= g.I("grade_up_two") ? 2 : percent <= g.I("grade_up_one") ? 1 : percent <= g.I("grade_stay") ? 0 : -1;
                    var tier = grades.Count == 0 ? r.tier : Math.Clamp(r.tier + step, grades[0].I("grade"), grades[grades.Count - 1].I("grade"));
                    Grant(g?.S("reward_code"));
                    reward = C;
                    (r.preTier, r.tier) = (r.tier, tier);
                }
                (r.seasonId, r.status, r.attackScore, r.defenseScore, r.currentWinCount, r.currentAttackScore, r.matchInfo) = (SeasonId, 0, 0, 0, 0, 0, null);
            }
            if (r.duelingChance.time <= Now) { r.duelingChance.value = Math.Max(r.duelingChance.value, Chances); r.duelingChance.time = Now + RecoverRate; }
            var all = Group(SeasonId);
            r.groupSize = Math.Max(1, all.Count);
            r.ranking = 1 + all.Count(o => o.attackScore > r.attackScore && o.actorId != A.id);
            r.settleLeftTime = Math.Max(0, season.end - Now);
            return r;
        }

        int RecoverRate => D.ConfigInt("ARENA_RECOVER_RATE", 3600000);

        object Dashboard()
        {
            var r = Arena(out var reward);
            var (id, begin, end, bonus) = Season();
            return new { currentSeason = new { id, beginTime = begin, endTime = end, bonusHeroes = bonus }, record = r, reward };
        }

        int Power(ActorHero h)
        {
            var s = D.HeroStar(h.heroId, h.star);
            if (s == null) return h.level;
            return s.I("hp") + s.I("atk") + s.I("spd") + s.I("def") + s.I("res") + h.grade
                + (h.level - 1) * (s.I("hp_grow") + s.I("atk_grow") + s.I("spd_grow") + s.I("def_grow") + s.I("res_grow")) / 10;
        }

        ArenaTeam TeamOf(IEnumerable<ActorHero> heroes)
        {
            var t = new ArenaTeam();
            foreach (var h in heroes)
            {
                var copy = JObject.FromObject(h).ToObject<ActorHero>();
                copy.power = Power(h);
                t.members[t.members.Count + 1] = copy;
                t.power += copy.power.Value;
            }
            return t;
        }

        /// <summary>Opponents: the stored players of closest power (their defensive team, else their first),
        /// then teams of heroes from the data at the player's own average star and level.</summary>
        List<ArenaActor> Opponents(Team mine)
        {
            var heroes = mine.members.Values.Select(m => A.heroes.GetValueOrDefault(m.actorHeroId)).Where(h => h != null).ToList();
            var power = TeamOf(heroes).power;
            var list = _s.S.All().Where(p => p.actor.id != A.id).Select(p =>
            {
                var t = p.actor.heroTeams.Values.Where(x => x.members.Count > 0).OrderByDescending(x => x.defensive).ThenBy(x => x.teamSn).FirstOrDefault();
                return t == null ? null : new ArenaActor
                {
                    actor = new ActorInfo { id = p.actor.id, name = p.actor.name, country = p.actor.country }, arenaTier = p.arena?.tier ?? 1, defenseScore = p.arena?.defenseScore ?? 0,
                    team = TeamOf(t.members.Values.Select(m => p.actor.heroes.GetValueOrDefault(m.actorHeroId)).Where(h => h != null)),
                };
            }).Where(a => a != null && a.team.members.Count > 0).OrderBy(a => Math.Abs(a.team.power - power)).Take(3).ToList();
            var pool = D.T("hero").Select(h => h.I("id")).Where(id => D.T("hero_star").Any(s => s.I("hero_id") == id)).ToList();
            int size = Math.Max(1, heroes.Count), star = heroes.Count > 0 ? (int)heroes.Average(h => h.star) : 1, level = heroes.Count > 0 ? (int)heroes.Average(h => h.level) : 1;
            while (list.Count < 3 && pool.Count > 0)
            {
                var id = MadeUpActor + _s.Rng.Next(1, 99999);
                var made = Enumerable.Range(0, size).Select(i =>
                {
                    var heroId = pool[_s.Rng.Next(pool.Count)];
                    var h = new ActorHero { id = id * 10L + i, actorId = id, heroId = heroId, level = level, star = D.HeroStar(heroId, star) != null ? star : LowestStar(heroId), characterId = 1 };
                    UnlockSkills(h);
                    return h;
                }).ToList();
                list.Add(new ArenaActor { actor = new ActorInfo { id = id, name = D.Hero(made[0].heroId)?.S("name") ?? "Rival", country = A.country }, arenaTier = P.arena.tier, team = TeamOf(made) });
            }
            return list;
        }

        object StartMatch(int teamSn)
        {
            var r = Arena(out _);
            var team = MyTeam(teamSn);
            if (team.members.Count == 0) throw new Fail(Err.BadTeam, "the team is empty");
            if (r.matchInfo == null)
            {
                if (r.duelingChance.value <= 0) throw new Fail(Err.NoDuels, "no dueling chance left");
                if (r.duelingChance.value-- >= Chances) r.duelingChance.time = Now + RecoverRate;
                (r.status, r.currentWinCount, r.currentAttackScore) = (1, 0, 0);
                if (r.joinGrouptime == 0) r.joinGrouptime = Now;
                r.matchInfo = new MatchInfo { teamSn = teamSn };
            }
            r.matchInfo.teamSn = teamSn;
            r.matchInfo.opponents = Opponents(team);
            r.matchInfo.teamPower = TeamOf(team.members.Values.Select(m => A.heroes.GetValueOrDefault(m.actorHeroId)).Where(h => h != null)).power;
            r.refreshCount++;
            r.lastRefreshTime = Now;
            return Dashboard();
        }

        void EndRun() { Arena(out _).matchInfo = null; }

        object Duel(int opponentId, JToken report)
        {
            var r = Arena(out _);
            var opponent = r.matchInfo?.opponents.FirstOrDefault(o => o.actor.id == opponentId) ?? throw new Fail(Err.Request, "no such opponent " + opponentId);
            var status = (int?)report["combatStatus"]?["status"] ?? 2;
            var score = 0;
            var rewards = new List<Acq>();
            if (status == 1)
            {
                r.currentWinCount++;
                // The opponent team's power, less a tenth for each hero of the player's that fell (ArenaOpponentVO's range).
                var fallen = (report["combatStatus"]?["attackTeam"] as JArray)?.Count(f => ((int?)f["hp"] ?? 0) <= 0) ?? 0;
                score = (int)Math.Floor(opponent.team.power * (100 - fallen * 10) / 100f);
                foreach (var row in D.T("arena_atkscore").Where(x => x.I("atk_score") > r.attackScore && x.I("atk_score") <= r.attackScore + score))
                    rewards.AddRange(Grant(row.S("reward_code")));
                r.attackScore += score;
                r.currentAttackScore += score;
            }
            else if (opponentId < MadeUpActor && _s.S.Get(opponentId) is Player other && other.arena != null)
            {
                other.arena.defenseScore++;
                _s.S.Save(other);
            }
            if (status == 1 && r.currentWinCount < RunLength) r.matchInfo.opponents = Opponents(MyTeam(r.matchInfo.teamSn));
            else r.matchInfo = null;
            C.acquisitions ??= new List<Acq>();
            return new { status, scoreChange = score, rewards, dashboard = Dashboard() };
        }

        object BuyChance(string type)
        {
            var r = Arena(out _);
            if (type != "article" && type != "money") throw new Fail(Err.Request, "bad type " + type);
            Pay(D.ConfigPair(type == "article" ? "EXCHANGE_ARENA_COST" : "BUY_ARENA_COST"), type == "article");
            r.duelingChance.value = Chances;
            return r.duelingChance;
        }
    }
}
