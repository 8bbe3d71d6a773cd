/*
 * Builds hero head slot view objects, a FigureVO subtype, from static hero definitions and from
 * owned ActorHero instances. TransformHero fills the definition fields. The ActorHero variants
 * call it first and then add instance data on top. They differ in how much they add: full stats
 * plus skills, recalculated totals without skills, or only star and grade for mail. totalValue is
 * the plain sum of the five displayed stats.
 */
using UnityEngine;

public class HeroHeadVO : FigureVO
{   
    /// <summary>
    /// The showType a hero head slot is refreshed with: 1 for the merge view's slots.
    /// </summary>
    public static class HeroHeadType
    {
        public const int HeroMerge = 1;
    }

    public HeroHeadVO()
    {
        
    }
    /// <summary>
    /// type of attack
    /// </summary>
    public int attackType;

    /// <summary>
    /// Sum of hp, dmg, speed, defPhy and defMag, set only by the ActorHero transforms. For example,
    /// 100 + 20 + 10 + 5 + 5 gives 140. TransformHero leaves it at 0.
    /// </summary>
    public int totalValue;

    public bool isCanEvolution;

    /// <summary>
    /// 英雄图标是否已被选中
    /// </summary>
    public bool isChoose;//是否已被选中。选中显示黑色遮罩
    public bool isCross;//武器类型相克（英雄生死转生时用到的一种高亮）
    public bool isClick; //可点击的需做高亮显示
    /// <summary>
    /// Fills definition fields only; instanceId, level, stats and skills stay at their defaults.
    /// </summary>
    public static HeroHeadVO TransformHero(Hero hero)
    {
        HeroHeadVO  ttvo = new HeroHeadVO();
        ttvo.prototypeId = hero.id;
        ttvo.name = hero.name;
        ttvo.title = hero.title;
        // Icons and the portrait are set only when the hero has resource data, and otherwise keep
        // their defaults. The weapon icon comes from the roleWeapon's resources, read inside this
        // same check.
        if (hero.resource != null)
        {
            ttvo.headIcon = hero.resource.icon1;
            ttvo.weaponIcon = hero.roleWeapon.resource.icon1;
            ttvo.tachie = hero.resource.image;
        }
        ttvo.color = hero.color;
        // attackType is read from roleWeapon outside the resource check, so the hero needs a
        // roleWeapon even when it has no resource data.
        ttvo.attackType = hero.roleWeapon.attackType;
        ttvo.weaponType = hero.weapon;
        ttvo.armType = hero.arm;
        ttvo.evolution = hero.evolution;
        ttvo.color = hero.color;
        return ttvo;
    }
    /// <summary>
    /// Transformmyheros the hero to hero head VO. enter: actorhero
    /// </summary>
    /// <returns>The hero to hero head VO.</returns>
    /// <param name="ac">Ac.</param>
    public static HeroHeadVO TransformActorHeroToHeroHeadVO(ActorHero ac)
    {
        HeroHeadVO ttvo = TransformHero(ac.GetHero());
        ttvo.instanceId = ac.id;
        ttvo.level = ac.level;
        ttvo.star = ac.star;
        ttvo.grade = ac.grade;
        ttvo.exp = ac.exp;
        // sp and the stat fields are objects held by the base view object; only their value
        // members are written here.
        ttvo.sp.value = ac.sp;
        // Stats come from the hero's cached figureRoleVo. TransActorHeroAndChangeAttributes
        // instead recomputes them with CalculateTotalAttributes.
        FigureRoleVO actorHeroVO = ac.figureRoleVo;
        ttvo.hp.value = actorHeroVO.hp;
        ttvo.dmg.value = actorHeroVO.atk;
        ttvo.speed.value = actorHeroVO.spd;
        ttvo.defPhy.value = actorHeroVO.def;
        ttvo.defMag.value = actorHeroVO.res;
        ttvo.totalValue = ttvo.hp.value + ttvo.dmg.value + ttvo.speed.value + ttvo.defPhy.value + ttvo.defMag.value;
        ttvo.isCanEvolution = ac.CheckEvolution();

        // Of the ActorHero variants, only this one fills SkillVos, built from the equipped skills.
        ttvo.SkillVos = FigureVO.InitSkillVos(ac.GetEquipedSkills());
        return ttvo;
    }

    public static HeroHeadVO TransActorHeroAndChangeAttributes(ActorHero ac)
    {
        HeroHeadVO ttvo = TransformHero(ac.GetHero());

        ttvo.instanceId = ac.id;
        ttvo.level = ac.level;
        ttvo.star = ac.star;
        ttvo.grade = ac.grade;
        ttvo.exp = ac.exp;
        ttvo.sp.value = ac.sp;
        // Recalculates the totals on each call instead of reading figureRoleVo; SkillVos is left
        // unset.
        FigureRoleVO actorHeroVO = ac.CalculateTotalAttributes();
        ttvo.hp.value = actorHeroVO.hp;
        ttvo.dmg.value = actorHeroVO.atk;
        ttvo.speed.value = actorHeroVO.spd;
        ttvo.defPhy.value = actorHeroVO.def;
        ttvo.defMag.value = actorHeroVO.res;
        ttvo.totalValue = ttvo.hp.value + ttvo.dmg.value + ttvo.speed.value + ttvo.defPhy.value + ttvo.defMag.value;
        ttvo.isCanEvolution = ac.CheckEvolution();
        return ttvo;
    }
    /// <summary>
    /// Transformmyheros the hero to hero head VO. enter: myhero id
    /// </summary>
    /// <returns>The hero to hero head VO.</returns>
    /// <param name="id">Id.</param>
    public static HeroHeadVO TransformActorHero(long id)
    {
        
        // Looks the hero up by instance id on the current actor before the full conversion.
        ActorHero ac = GameData.actor.GetActorHero(id);
        HeroHeadVO heroHeadVO = TransformActorHeroToHeroHeadVO(ac);
		return heroHeadVO;
    }

    /// <summary>
    /// Transformmyheros to mail. Need info: star, grade, name
    /// </summary>
    /// <returns>The to mail.</returns>
    /// <param name="ac">Ac.</param>
    public static HeroHeadVO TransformActorHeroToMail(ActorHero ac)
    {
        // Sets only identity, star and grade; level, exp, stats and skills stay at their defaults.
        HeroHeadVO ttvo = TransformHero(ac.GetHero());
        ttvo.instanceId = ac.id;
        ttvo.star = ac.star;
        ttvo.grade = ac.grade;
        return ttvo;
    }


    /// <summary>
    /// Takes the star from the caller instead of an owned hero. It copies description rather than
    /// title, and sets no portrait or evolution.
    /// </summary>
    public static HeroHeadVO TransformHero(Hero hero,int star)
    {
        HeroHeadVO  ttvo = new HeroHeadVO ();
        ttvo.prototypeId = hero.id;
        ttvo.name = hero.name;
        ttvo.description = hero.description;
        if (hero.resource != null)
        {
            ttvo.headIcon = hero.resource.icon1;
            ttvo.weaponIcon = hero.roleWeapon.resource.icon1;
        }
        ttvo.color = hero.color;
        ttvo.attackType = hero.roleWeapon.attackType;
        ttvo.weaponType = hero.weapon;
        ttvo.armType = hero.arm;
        ttvo.star = star;

        return ttvo;
    }
}
