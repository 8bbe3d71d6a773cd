/*
 * Extends the hero display data with combat state: board position, team, ranges, cooldowns and
 * script. Three Initialize overloads build a role from a combat start message, a site barrier or
 * an owned hero. The Sync overloads then overwrite parts of it as combat updates arrive, from full
 * status snapshots down to cooldown-only or position-only changes.
 */
using System.Collections.Generic;
using System.Linq;

public class RoleVO : FigureVO {
	
	public string id;
	public int x;
	public int y;
	/// <summary>
	/// Set only by the combat Initialize: range1 from the weapon skill, range2 from the stunt
	/// skill, 0 when that skill is absent.
	/// </summary>
	public int range1{ get; private set; }
	public int range2{ get; private set; }
	public int teamType;
	public int teamIndex;
	public int attackType;
	public string animationName;
	public int cd;
	/// <summary>
	/// -1 when the role has no ult skill, otherwise that skill's max cooldown.
	/// </summary>
	public int maxCd;
	public int attackUp{ get; private set;}
	public string script{ get; private set; }
	public bool isBarrier { get; set; }
	public bool actionMade {get;set;}
	public SkillVO weaponSkill {get; private set;}
	public RoleVO () { }
	public static RoleVO Initialize (CombatInitRole initRole, int teamType)
	{
		RoleVO roleVO = new RoleVO ();
		roleVO.id = initRole.id;
		roleVO.teamType = teamType;
		roleVO.roleType = initRole.roleType;
		roleVO.prototypeType = initRole.prototypeType;
		roleVO.prototypeId = initRole.prototypeId;
		roleVO.instanceId = initRole.instanceId;
		roleVO.level = initRole.level;
		roleVO.exp = initRole.exp;
		roleVO.hp.value = initRole.hp;
		roleVO.hp.maxValue = initRole.maxHp;
		roleVO.sp.value = initRole.sp;
		roleVO.x = initRole.x;
		roleVO.y = initRole.y;
		roleVO.star = initRole.star;
		Figure figureVO;
		// Heroes take static data from the hero table, and take nextExp from the owned instance
		// when the actor has it, else from the level table; enemies use the enemy table and
		// nextExp 0.
		if(initRole.roleType == CombatConstant.COMBAT_ROLE_TYPE_HERO){
			figureVO = DataHelper.GetHero(roleVO.prototypeId);
			var aciorHero = GameData.actor.GetActorHero(initRole.instanceId);
			if(aciorHero != null){
				roleVO.nextExp = aciorHero.nextExp;
			}else{
				roleVO.nextExp = ActorHero.GetNextExpByLevel(roleVO.level);
			}
		}else {
			figureVO = DataHelper.GetEnemy(roleVO.prototypeId);
			roleVO.nextExp = 0;
		}
		roleVO.script = figureVO.resource.script;
		roleVO.evolution = figureVO.evolution;
		roleVO.title = figureVO.title;
		roleVO.name = figureVO.name;
		roleVO.description = figureVO.description;
		var resource = figureVO.resource;
		roleVO.headIcon = resource.icon1;
		roleVO.tachie = resource.image;
		roleVO.animationName = resource.animation;
		var roleWeapon = figureVO.roleWeapon;
		roleVO.attackType = roleWeapon.attackType;
		roleVO.weaponIcon = roleWeapon.resource.icon1;
		roleVO.weaponType = figureVO.weapon;
		roleVO.SkillVos = InitSkillVos (initRole.skills);
		// Find returns the first match, so only the first skill of a type sets its range. Example:
		// weapon range 2, stunt range 3 and no ult give range1 2, range2 3 and maxCd -1.
		roleVO.weaponSkill = roleVO.SkillVos.Find(skillVO => { return skillVO.type == CombatConstant.SKILL_TYPE_WEAPON;});
		roleVO.range1 = roleVO.weaponSkill == null ? 0 : roleVO.weaponSkill.range;
		var skillRangeVO2 = roleVO.SkillVos.Find(skillvo => { return skillvo.type == CombatConstant.SKILL_TYPE_STUNT;});
		roleVO.range2 = skillRangeVO2 == null ? 0 : skillRangeVO2.range;
		var ultSkill = roleVO.SkillVos.Find(skillvo => { return skillvo.type == CombatConstant.SKILL_TYPE_ULT;});
		roleVO.maxCd = ultSkill == null ? -1 : ultSkill.maxCD;
		return roleVO;
	}

	public static RoleVO Initialize (SiteBarrier block)
	{
		var roleVo = new RoleVO();
		roleVo.isBarrier = true;
		roleVo.id = block.id;
		roleVo.x = block.x;
		roleVo.y = block.y;
		roleVo.star = 2;
		roleVo.prototypeType = block.type;
		// Replaces the table-backed holder with an empty one, so this hp has no name or icon, only
		// the barrier's hp as both value and max.
		roleVo.hp = new AttributeVO();
		roleVo.hp.value = block.hp;
		roleVo.hp.maxValue = block.hp;
		var resource = block.resource;
		roleVo.animationName = resource.animation;
		roleVo.headIcon = resource.icon1;
		roleVo.weaponIcon = "lucid";
		roleVo.name = Game.LOC_TEXT ("BATTLE_TEXT_21");
		roleVo.script = resource.script;
		return roleVo;
	}

	/// <summary>
	/// Overloads the base InitSkillVos for combat skill messages, whose numbers come from the
	/// message rather than the skill table.
	/// </summary>
	public static List<SkillVO> InitSkillVos(List<CombatInitSkill> skills){
		var vos = new List<SkillVO>();
		skills.ForEach(initSKill => {
			var skillVO = SkillVO.Initialize(initSKill);
			vos.Add(skillVO);
		});
		
		return vos;
	}

	public static RoleVO Initialize (ActorHero actorHero)
	{
		var hero = actorHero.GetHero();
		RoleVO roleVO = new RoleVO();
		roleVO.instanceId = actorHero.id;
		roleVO.id = actorHero.id.ToString();
		roleVO.prototypeId = hero.id;
		roleVO.name = hero.name;
		roleVO.title = hero.title;
		roleVO.description = hero.description;
		if (hero.resource != null) {
			roleVO.headIcon = hero.resource.icon1;
			roleVO.weaponIcon = hero.roleWeapon.resource.icon1;
			roleVO.tachie = hero.resource.image;
		}
		roleVO.star = actorHero.star;
		roleVO.grade = actorHero.grade;
		roleVO.SkillVos = actorHero.GetEquipedSkills().Select<RoleSkill,SkillVO>(SkillVO.Initialize).ToList<SkillVO>();
		roleVO.level = actorHero.level;
		var figureRoleVo = actorHero.figureRoleVo;
		roleVO.hp.value = figureRoleVo.hp;
		roleVO.dmg.value = figureRoleVo.atk;
		roleVO.speed.value = figureRoleVo.spd;
		roleVO.defPhy.value = figureRoleVo.def;
		roleVO.defMag.value = figureRoleVo.res;
		roleVO.sp.value = actorHero.sp;
		roleVO.exp = actorHero.exp;
		roleVO.armType = hero.arm;
		roleVO.evolution = hero.evolution;
		roleVO.nextExp = actorHero.nextExp;
		roleVO.color = hero.color;
		roleVO.weaponType = hero.weapon;
		var ultSkill = roleVO.SkillVos.Find(skillvo => { return skillvo.type == CombatConstant.SKILL_TYPE_ULT;});
		roleVO.maxCd = ultSkill == null ? -1 : ultSkill.maxCD;
		// Reassigns max hp from attribute record 11, the same record the base constructor reads
		// for hp.
		var attribute = DataHelper.GetRoleAttribute(11);
		roleVO.hp.maxValue = attribute.maxValue;
		return roleVO;
	}

	public void Sync (Role role)
	{
		id = role.id;
		teamType = role.teamType;
		roleType = role.roleType;
		prototypeId = role.prototypeId;
		level = role.level;
		hp.value = role.hp;
		hp.maxValue = role.maxHp;
		cd = role.cd;
		armType = role.armType;
		attackType = role.attackType;
		color = role.color;
		teamIndex = role.teamIndex;
	}

	/// <summary>
	/// Full status snapshot: overwrites position, hp, cooldown, level, experience, base stats and
	/// both modifier sets, clears attackUp and copies actionMade.
	/// </summary>
	public void Sync(CombatRoleStatusVO vo){
		hp.value = vo.hp;
		hp.maxValue = vo.maxHp;
		x = vo.x; 
		y = vo.y;
		cd = vo.cd;
		level = vo.level;
		exp = vo.exp;
		dmg.value = vo.dmg;
		defMag.value = vo.defMag;
		defPhy.value = vo.defPhy;
		speed.value = vo.speed; 
		dmg.buffValue = vo.buff.dmg;
		defMag.buffValue = vo.buff.defMag;
		defPhy.buffValue = vo.buff.defPhy;
		speed.buffValue = vo.buff.speed;
		move.buffValue = vo.buff.move;
		//当攻方有buff反转时，ui 上属性不加成而应该变为减成，需要在这里处理
		if (vo.rvrsIncmt != 0) {
			dmg.buffValue *= vo.rvrsIncmt;
			defMag.buffValue *= vo.rvrsIncmt;
			defPhy.buffValue *= vo.rvrsIncmt;
			speed.buffValue *= vo.rvrsIncmt;
			move.buffValue *= vo.rvrsIncmt;
		}
		dmg.debuffValue = vo.debuff.dmg;
		defMag.debuffValue = vo.debuff.defMag;
		defPhy.debuffValue = vo.debuff.defPhy;
		speed.debuffValue = vo.debuff.speed;
		move.debuffValue = vo.debuff.move;
		//当攻方有buff反转时，ui 上属性不减成而应该变为加成，需要在这里处理
		if (vo.rvrsDecrement != 0) {
			dmg.debuffValue *= vo.rvrsDecrement;
			defMag.debuffValue *= vo.rvrsDecrement;
			defPhy.debuffValue *= vo.rvrsDecrement;
			speed.debuffValue *= vo.rvrsDecrement;
			move.debuffValue *= vo.rvrsDecrement;
		}
		attackUp = 0;
		actionMade = vo.actionMade;
	}

	public void Sync(CombatRoleCDStatusVO vo)
	{
		hp.value = vo.hp;
		cd = vo.cd;
	}

	/// <summary>
	/// Stat fields are added to the current values and to max hp, and sp gets both sp and upSp
	/// added, while exp, nextExp and level replace the old values.
	/// </summary>
	public void Sync(CombatActionSyncExpVo vo)
	{
		hp.maxValue += vo.hp;
		sp.value += vo.sp + vo.upSp;
		defMag.value += vo.defMag;
		defPhy.value += vo.defPhy;
		speed.value += vo.speed;
		dmg.value += vo.dmg;
		exp = vo.exp;
		nextExp = vo.nextExp;
		level = vo.level;
	}

	/// <summary>
	/// attackUp is set only here; the snapshot Sync resets it to 0.
	/// </summary>
	public void Sync (RoleAttackResultVO vo)
	{
		attackUp = vo.attackUp;
	}

	/// <summary>
	/// Lighter than Sync(Role): copies id, hp, cooldown and position but leaves team, type and
	/// level alone.
	/// </summary>
	public void Sync2 (Role vo)
	{
		id = vo.id;
		hp.value = vo.hp;
		cd = vo.cd;
		x = vo.x;
		y = vo.y;
		hp.maxValue = vo.maxHp;
	}

	public Vector5 point {
		get{ return new Vector5(this.x, this.y); }
	}

	public bool IsAttacker {
		get{ return teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK; }
	}
}
