// Stand-in of the game server's summon: the focuses of summon_focus running now, a session of five
// orbs drawn in advance (a star by focus_rate/common_rate, then a hero: the focus's heroes by their
// weights, or any hero with that star), each orb paid for by SUMMON_COST (the n-th of the session)
// before it is opened: the first by starting the session (free for a focus's first summon, as
// SummonFocusVO.isFirstSummon shows it), the others by redeeming them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        /// <summary>A focus's start_time or end_time (date text) in ms, or the default when it does not parse.</summary>
        internal long FocusTime(Row f, string col, long d) =>
            DateTimeOffset.TryParse(f.S(col), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var t) ? t.ToUnixTimeMilliseconds() : d;

        internal bool Active(Row f) => FocusTime(f, "start_time", 0) <= Now && Now < FocusTime(f, "end_time", long.MaxValue);

        IEnumerable<Row> ActiveFocuses() => _data.T("summon_focus").Where(Active);
    }

    internal sealed partial class Cmd
    {
        const int Orbs = 5;

        Row Focus(int id) => D.T("summon_focus").FirstOrDefault(f => f.I("focus_id") == id && _s.Active(f)) ?? throw new Fail(Err.Locked, "no summon focus " + id + " now");

        SummonRecord Record(int focusId) => P.summons.TryGetValue(focusId, out var r) ? r : P.summons[focusId] = new SummonRecord { summonFocusId = focusId };

        List<(int star, bool focus, int rate)> Rates(Row f) =>
            f.Pairs("focus_rate").Select(p => (p.a, true, p.b)).Concat(f.Pairs("common_rate").Select(p => (p.a, false, p.b))).ToList();

        T Weighted<T>(IList<(T item, int weight)> items)
        {
            var total = items.Sum(i => Math.Max(0, i.weight));
            if (total <= 0) return items[_s.Rng.Next(items.Count)].item;
            var x = _s.Rng.Next(total);
            foreach (var (item, weight) in items) if ((x -= Math.Max(0, weight)) < 0) return item;
            return items[items.Count - 1].item;
        }

        int[] Draw(Row f)
        {
            var focusHeroes = f.Pairs("hero").Where(p => D.Hero(p.a) != null).ToList();
            var rates = Rates(f);
            var (star, focus, _) = rates.Count > 0 ? Weighted(rates.Select(r => (r, r.rate)).ToList()) : (0, true, 0);
            List<(int, int)> pool = focus ? focusHeroes.Where(p => star == 0 || D.HeroStar(p.a, star) != null).ToList() : new List<(int, int)>();
            if (pool.Count == 0) pool = D.T("hero_star").Where(s => s.I("star") == star).Select(s => (s.I("hero_id"), 1)).Where(p => D.Hero(p.Item1) != null).Distinct().ToList();
            if (pool.Count == 0) pool = focusHeroes;
            if (pool.Count == 0) throw new Fail(Err.Request, "the focus has no heroes");
            var hero = Weighted(pool);
            return new[] { hero, star > 0 && D.HeroStar(hero, star) != null ? star : LowestStar(hero) };
        }

        object StartSummon(Row f)
        {
            var id = f.I("focus_id");
            var rec = Record(id);
            if (P.sessions.ContainsKey(id)) return rec;
            var s = P.sessions[id] = new SummonSession();
            rec.summonSet.Clear();
            for (int slot = 1; slot <= Orbs; slot++)
            {
                s.picks[slot] = Draw(f);
                rec.summonSet[slot] = new SummonSet { slot = slot, color = D.Hero(s.picks[slot][0])?.I("color") ?? 0 };
            }
            if (rec.summonCount > 0) Pay(s, 1); else s.paid++;
            return rec;
        }

        SummonSession Session(Row f) => P.sessions.TryGetValue(f.I("focus_id"), out var s) ? s : throw new Fail(Err.Request, "no summon has started");

        object RedeemSummon(Row f, int count)
        {
            var s = Session(f);
            if (count != s.drawn + 1 || s.paid > s.drawn || count > Orbs) throw new Fail(Err.Request, "orb " + count + " is not the next one");
            var cur = Pay(s, count);
            return new { currencyId = cur, amount = Money(cur) };
        }

        // Pays the count-th orb of the session; returns the currency paid in.
        int Pay(SummonSession s, int count)
        {
            var costs = Data.Pairs(D.Config("SUMMON_COST"));
            var (cur, amount) = costs.Count == 0 ? (0, 0) : costs[Math.Min(count, costs.Count) - 1];
            if (amount > 0) AddMoney(cur, -amount);
            s.paid++;
            return cur;
        }

        object SummonHero(Row f, int slot)
        {
            var s = Session(f);
            var rec = Record(f.I("focus_id"));
            if (s.paid <= s.drawn) throw new Fail(Err.Request, "the orb is not paid for");
            if (!s.picks.TryGetValue(slot, out var pick) || rec.summonSet[slot].heroId != 0) throw new Fail(Err.Request, "orb " + slot + " cannot be opened");
            if (A.heroes.Count >= A.barrackSize) throw new Fail(Err.Request, "the barrack is full");
            var h = NewHero(pick[0], pick[1]);
            PutHero(h);
            s.drawn++;
            rec.summonCount++;
            var set = rec.summonSet[slot];
            (set.heroId, set.star, set.actorHeroId) = (h.heroId, h.star, h.id);
            (C.acquisitions ??= new List<Acq>()).Add(new Acq { id = P.NewId(), targetType = 3, targetId = h.heroId, amount = 1 });
            return new { record = rec, hero = h };
        }
    }
}
