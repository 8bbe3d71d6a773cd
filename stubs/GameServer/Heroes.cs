// Stand-in of the game server's hero commands: level up (the level tables' experience, paid with the
// colour's level-up article, article 45 covering a shortfall, as the client's HeroLevelUpConfirmView
// counts it), advance (hero_advance), merge (hero_grade), evolve (hero_evolution), dismiss, and
// learning, equipping and inheriting skills (hero_skill, role_skill_category, role_skill).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    internal sealed partial class Cmd
    {
        int Color(ActorHero h) => D.Hero(h.heroId)?.I("color") ?? 0;

        object LevelUp(ActorHero h, int target)
        {
            var cur = D.Level(h.level);
            var next = D.Level(target);
            if (target <= h.level || cur == null || next == null) throw new Fail(Err.MaxLevel, "cannot reach level " + target);
            var cost = Math.Max(0, next.L("cumulative_exp_required") - (cur.L("cumulative_exp_required") + h.exp));
            var article = D.One("hero_level_up", "color", Color(h))?.I("consume_article") ?? Jewel;
            var own = Math.Min(Articles(article), cost);
            if (cost - own > (article == Jewel ? 0 : Articles(Jewel))) throw new Fail(Err.Articles, "not enough articles to level up");
            if (own > 0) AddArticle(article, -own);
            if (cost > own) AddArticle(Jewel, -(cost - own));
            for (int l = h.level + 1; l <= target; l++) h.sp += D.Level(l)?.I("gain_sp") ?? 0;
            h.level = target;
            h.exp = 0;
            PutHero(h);
            return h;
        }

        /// <summary>Experience won in a combat: a level takes the difference of hero_exp_require's cumulative
        /// experience (as a level-up counts it), and gives its gain_sp.</summary>
        void GainExp(ActorHero h, int exp, int sp)
        {
            h.exp += Math.Max(0, exp);
            h.sp += Math.Max(0, sp);
            for (Row cur = D.Level(h.level), next = D.Level(h.level + 1); cur != null && next != null; cur = next, next = D.Level(h.level + 1))
            {
                var need = next.L("cumulative_exp_required") - cur.L("cumulative_exp_required");
                if (h.exp < need) break;
                h.exp -= (int)need;
                h.level++;
                h.sp += next.I("gain_sp");
            }
            PutHero(h);
        }

        object Advance(ActorHero h)
        {
            var row = D.T("hero_advance").FirstOrDefault(r => r.I("star") == h.star && r.I("grade") == h.grade && r.I("color") == Color(h));
            if (row == null || D.HeroStar(h.heroId, h.star + 1) == null) throw new Fail(Err.MaxRarity, "the hero cannot advance");
            if (h.level < row.I("min_level")) throw new Fail(Err.MaxRarity, "the hero needs level " + row.I("min_level"));
            PayArticles(row.S("consume_Article"));
            h.star++;
            h.level = 1;
            h.exp = 0;
            OpenSkills(h);
            PutHero(h);
            return h;
        }

        object Merge(ActorHero h, ActorHero other)
        {
            if (h.id == other.id || h.heroId != other.heroId) throw new Fail(Err.MaxRarity, "only a copy of the same hero merges");
            if (h.grade >= MaxGrade) throw new Fail(Err.MaxRarity, "the hero is at the highest grade");
            h.grade++;
            h.sp += D.One("hero_grade", "hero_star", other.star)?.I("gain_sp") ?? 0;
            DropHero(other.id);
            PutHero(h);
            return h;
        }

        object Evolve(ActorHero h, int targetHero)
        {
            var row = D.T("hero_evolution").FirstOrDefault(r => r.I("hero_id") == targetHero && r.I("consume_hero_id") == h.heroId)
                ?? throw new Fail(Err.MaxRarity, "the hero cannot evolve into " + targetHero);
            if (h.level < row.I("minimum_hero_min_level") || h.star < row.I("consume_hero_min_star")) throw new Fail(Err.MaxRarity, "the hero is not ready to evolve");
            PayArticles(row.S("consume_article"));
            h.heroId = targetHero;
            h.skills = h.skills.Where(s => D.RequireStars(targetHero, s.Value.skillCategoryId).Length > 0).ToDictionary(s => s.Key, s => s.Value);
            UnlockSkills(h);
            PutHero(h);
            return h;
        }

        /// <summary>Dismissing gives back the level-up articles its experience cost.</summary>
        object Dismiss(ActorHero h)
        {
            var spent = (D.Level(h.level)?.L("cumulative_exp_required") ?? 0) + h.exp;
            DropHero(h.id);
            var article = D.One("hero_level_up", "color", Color(h))?.I("consume_article") ?? Jewel;
            if (spent > 0) AddArticle(article, spent);
            return C.articles?.modified.Values.ToList() ?? new List<ActorArticle>();
        }

        /// <summary>A new (or evolved) hero's own skills: each category's levels up to the highest its star opens, the
        /// top level of the first category of each skill type equipped. Levels that a higher star opens later are learnt for sp.</summary>
        void UnlockSkills(ActorHero h)
        {
            foreach (var (cat, level) in StarLevels(h))
            {
                var had = Learnt(h, cat);
                if (level == 0 || had >= level) continue;
                var type = D.Category(cat)?.I("skill_type") ?? 0;
                var equipped = h.skills.Values.Any(s => s.status == 3 && (D.Category(s.skillCategoryId)?.I("skill_type") ?? 0) == type);
                LearnTo(h, cat, level, had == 0 && !equipped);
            }
        }

        /// <summary>The skills map is the client's (ActorHero.skills): keyed by role_skill id, an entry for each
        /// learnt level of a category, status 2 learnt or 3 equipped, and status 1 for a level its star opens, not learnt.</summary>
        int SkillId(int cat, int level) => D.Category(cat)?.Ints("skill_id").ElementAtOrDefault(level - 1) ?? 0;
        int Learnt(ActorHero h, int cat) => h.skills.Values.Where(s => s.skillCategoryId == cat && s.status >= 2).Select(s => s.skillLevel).DefaultIfEmpty(0).Max();

        /// <summary>An advanced hero's levels that its new star opens are unlocked (status 1), to be learnt for sp.</summary>
        void OpenSkills(ActorHero h)
        {
            foreach (var (cat, open) in StarLevels(h))
                for (int l = Learnt(h, cat) + 1; l <= open; l++)
                    h.skills.TryAdd(SkillId(cat, l), new HeroSkill { actorHeroId = h.id, skillCategoryId = cat, skillLevel = l, status = 1 });
        }

        /// <summary>Each of the hero's skill categories (hero_skill) with how many of its levels the hero's star opens.</summary>
        IEnumerable<(int cat, int level)> StarLevels(ActorHero h) => D.T("hero_skill").Where(r => r.I("hero_id") == h.heroId)
            .Select(r => (r.I("category_id"), r.Ints("require_star").TakeWhile(s => s <= h.star).Count()));

        /// <summary>Learns a category's levels up to the given one; its new top level is equipped in place of an equipped lower one.</summary>
        void LearnTo(ActorHero h, int cat, int level, bool equip)
        {
            equip |= h.skills.Values.Any(s => s.skillCategoryId == cat && s.status == 3);
            for (int l = Learnt(h, cat) + 1; l <= level; l++)
                h.skills[SkillId(cat, l)] = new HeroSkill { actorHeroId = h.id, skillCategoryId = cat, skillLevel = l, status = 2 };
            if (equip) Equip(h, SkillId(cat, level));
        }

        /// <summary>A skill id names a role_skill (its category and level come from role_skill_category), or a category.</summary>
        (int cat, int level) SkillOf(int id, ActorHero h)
        {
            var (cat, level) = D.CategoryOfSkill(id);
            if (cat != null) return (cat.I("id"), level);
            if (D.Category(id) != null) return (id, Learnt(h, id) + 1);
            throw new Fail(Err.Request, "no skill " + id);
        }

        int SkillSp(int cat, int level) => D.Skill(SkillId(cat, level))?.I("sp") ?? 0;

        object Learn(ActorHero h, int skillId, bool equip)
        {
            var (cat, level) = SkillOf(skillId, h);
            var stars = D.RequireStars(h.heroId, cat);
            if (level < 1 || level > stars.Length || stars[level - 1] > h.star) throw new Fail(Err.Request, "the hero cannot learn this skill");
            if (Learnt(h, cat) >= level) throw new Fail(Err.Claimed, "the skill is learnt");
            var cost = SkillSp(cat, level);
            if (h.sp < cost) throw new Fail(Err.NoSp, "not enough sp");
            h.sp -= cost;
            LearnTo(h, cat, level, equip);
            PutHero(h);
            return h;
        }

        void Equip(ActorHero h, int skillId)
        {
            var type = D.Category(h.skills[skillId].skillCategoryId)?.I("skill_type") ?? 0;
            foreach (var s in h.skills.Values.Where(s => s.status == 3 && (D.Category(s.skillCategoryId)?.I("skill_type") ?? 0) == type)) s.status = 2;
            h.skills[skillId].status = 3;
        }

        object EquipSkills(ActorHero h, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            if (list.Any(id => !h.skills.TryGetValue(id, out var s) || s.status < 2)) throw new Fail(Err.Request, "a skill is not learnt");
            foreach (var s in h.skills.Values.Where(s => s.status == 3)) s.status = 2;
            foreach (var id in list) Equip(h, id);
            PutHero(h);
            return h;
        }

        /// <summary>Learns skills that another hero has learnt, for their sp, and dismisses that hero.</summary>
        object Inherit(ActorHero h, ActorHero from, IEnumerable<int> ids)
        {
            if (h.id == from.id) throw new Fail(Err.Request, "a hero cannot inherit from itself");
            foreach (var id in ids)
            {
                var (cat, level) = SkillOf(id, from);
                if (Learnt(from, cat) < level) throw new Fail(Err.Request, "the other hero has not learnt " + id);
                var cost = SkillSp(cat, level);
                if (h.sp < cost) throw new Fail(Err.NoSp, "not enough sp");
                h.sp -= cost;
                LearnTo(h, cat, level, false);
            }
            DropHero(from.id);
            PutHero(h);
            return h;
        }
    }
}
