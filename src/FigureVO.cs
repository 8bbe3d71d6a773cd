/*
 * Builds display data for a hero: identity, artwork, level, experience, equipped skills and seven
 * stat holders. TransformActorHero fills it from an owned hero instance, while TransformHero first
 * builds a temporary ActorHero at fixed starting values for a hero prototype and then fills the
 * same fields from it. Both convert equipped RoleSkill records to SkillVO through InitSkillVos and
 * copy stats out of the actor hero's figureRoleVo.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FigureVO {
	public long instanceId;
	public int prototypeId;
	public int roleType;
	public int prototypeType;
	public string title;
	public string name;
	public string description;
	public int level;
	public AttributeVO hp;
	public AttributeVO dmg;
	public AttributeVO defPhy;
	public AttributeVO defMag;
	public AttributeVO speed;
	public AttributeVO sp;
	public AttributeVO move;
	public int star;
	public int exp;
	public string headIcon;
	public string tachie;
	public string weaponIcon;
	public List<SkillVO> SkillVos;
	public int armType;
	public int weaponType;
	public int color;
	public int evolution;
	public int grade;
	public int nextExp;
    public bool locked; // 是否锁定(图鉴使用)

    /// <summary>
    /// Creates the six table-backed stat holders from fixed attribute ids, so their max values,
    /// names and icons are set before any transform assigns value; move gets an empty holder with
    /// no table data.
    /// </summary>
    public FigureVO () { 			
		this.hp = new AttributeVO(11);
		this.dmg = new AttributeVO(12);
		this.defPhy = new AttributeVO(14);
		this.defMag = new AttributeVO(15);
		this.speed = new AttributeVO(13);
		this.sp = new AttributeVO(16);
		this.move = new AttributeVO();
	}

	/// <summary>
	/// Maps each skill through SkillVO.Initialize(RoleSkill), which returns null for a null skill,
	/// so the list can contain null entries.
	/// </summary>
	protected static List<SkillVO> InitSkillVos (IEnumerable<RoleSkill> equipedSkills)
	{
		return equipedSkills.Select<RoleSkill,SkillVO>(SkillVO.Initialize).ToList<SkillVO>();
	}

	public static FigureVO TransformActorHero (ActorHero actorHero)
	{
		var hero = actorHero.GetHero();
		var heroVO = new FigureVO();
		heroVO.instanceId = actorHero.id;
		heroVO.prototypeId = hero.id;
		heroVO.name = hero.name;
		heroVO.title = hero.title;
		heroVO.description = hero.description;
		// Icons are copied only when the hero has a resource record; otherwise the three icon
		// fields stay null.
		if (hero.resource != null) {
			heroVO.headIcon = hero.resource.icon1;
			heroVO.weaponIcon = hero.roleWeapon.resource.icon1;
			heroVO.tachie = hero.resource.image;
		}
		heroVO.star = actorHero.star;
		heroVO.grade = actorHero.grade;
		heroVO.SkillVos = InitSkillVos(actorHero.GetEquipedSkills());
		heroVO.level = actorHero.level;
		var figureRoleVo = actorHero.figureRoleVo;
		heroVO.hp.value = figureRoleVo.hp;
		heroVO.dmg.value = figureRoleVo.atk;
		heroVO.speed.value = figureRoleVo.spd;
		heroVO.defPhy.value = figureRoleVo.def;
		heroVO.defMag.value = figureRoleVo.res;
		heroVO.sp.value = actorHero.sp;
		heroVO.exp = actorHero.exp;
		heroVO.armType = hero.arm;
		heroVO.evolution = hero.evolution;
		heroVO.nextExp = actorHero.nextExp;
		heroVO.color = hero.color;
		heroVO.weaponType = hero.weapon;
		return heroVO;
	}

	public static FigureVO TransformHero (Hero hero)
	{
		//struct ActorHero
		ActorHero actorHero = new ActorHero();
		actorHero.id = 0; // 没有实例id
		actorHero.heroId = hero.id;
		actorHero.characterId = 0;
		actorHero.level = 1;
		// Fixed starting values for a prototype: level 1, star 5, grade 0, no experience and no
		// skill points.
		actorHero.star = 5;
		actorHero.grade = 0;
		actorHero.exp = 0;
		actorHero.sp = 0;
		actorHero.skills = new IntJsonMap<ActorHeroSkill>();
		//===struct heroSkill({categoryId, ActorHeroSkill})
		foreach (var heroSkill in hero.heroSkills) {
			//====struct ActorHeroSkill
			var heroSkills = heroSkill.Value.GetSkills(); // struct roleSkillLevels({roleSkill,skillLevel})
			// Highest level among this category's skills; Max throws if the category has no
			// skills.
			var maxSkillLevel = heroSkills.Select(item => {return item.Value.skillLevel;}).Max();
			foreach (var roleSkillLevel in heroSkills) {
				var actorHeroSkill = new ActorHeroSkill();
				actorHeroSkill.skillCategoryId = heroSkill.Value.categoryId;
				actorHeroSkill.skillLevel = roleSkillLevel.Value.skillLevel;
				// Skills at the category's top level get status 3 and the rest status 2; with
				// levels 1, 2 and 3 only the level 3 entry gets 3, and tied top levels all get 3.
				if (actorHeroSkill.skillLevel == maxSkillLevel) {
					actorHeroSkill.status = 3;
				} else {
					actorHeroSkill.status = 2;
				}
				actorHero.skills.Add (roleSkillLevel.Key.id, actorHeroSkill);
			}
		}

		FigureVO heroVO = new FigureVO ();
		heroVO.prototypeId = hero.id;
		heroVO.name = hero.name;
		heroVO.title = hero.title;
		heroVO.description = hero.description;
		heroVO.armType = hero.arm;
		heroVO.evolution = hero.evolution;
		heroVO.color = hero.color;
		heroVO.weaponType = hero.weapon;
		if (hero.resource != null) {
			heroVO.headIcon = hero.resource.icon1;
			heroVO.weaponIcon = hero.roleWeapon.resource.icon1;
			heroVO.tachie = hero.resource.image;
		}
		heroVO.star = actorHero.star;
		heroVO.grade = actorHero.grade;
		heroVO.SkillVos = InitSkillVos (actorHero.GetEquipedSkills());
		// Every resulting skill is then forced to status 3, whatever the statuses set in the map
		// above.
		foreach (var skillVO in heroVO.SkillVos) {
			skillVO.status = 3;
		}
		heroVO.level = actorHero.level;

		var figureRoleVo = actorHero.figureRoleVo;
		heroVO.hp.value = figureRoleVo.hp;
		heroVO.dmg.value = figureRoleVo.atk;
		heroVO.speed.value = figureRoleVo.spd;
		heroVO.defPhy.value = figureRoleVo.def;
		heroVO.defMag.value = figureRoleVo.res;
		heroVO.sp.value = actorHero.sp;
		heroVO.exp = actorHero.exp;
		heroVO.nextExp = actorHero.nextExp;
		return heroVO;
	}
}
