/*
 * Converts skill data into view objects: SkillVO from a combat start message or a RoleSkill table
 * record, and SkillDetailVO for skill learning, which also works out whether a hero can learn the
 * skill.
 */
using System;

public class SkillVO {
	
	public int id;
	public int type;
	public string name;
	public string des;
	public string icon;
	public int power;
	public int hp;
	public int atk;
	public int spd;
	public int def;
	public int res;
	public int range;
	public int status;
	public int value;
	public int maxCD;
	public SkillVO () { }

	/// <summary>
	/// Identity, name and description come from the table by id; power, stat values, range and
	/// cooldown come from the message.
	/// </summary>
	public static SkillVO Initialize(CombatInitSkill initSkill)
	{
		var sVO = new SkillVO();
		var skill = DataHelper.GetRoleSkill(initSkill.id);
		sVO.id = skill.id;
		sVO.type = skill.skillType;
		sVO.name = skill.name;
		sVO.des = skill.description;
		sVO.power = initSkill.power;
		sVO.hp = initSkill.hp;
		sVO.atk = initSkill.atk;
		sVO.spd = initSkill.spd;
		sVO.def = initSkill.def;
		sVO.res = initSkill.res;
		sVO.range = initSkill.range;
		sVO.maxCD = initSkill.cd;
		// A missing resource is logged with the skill id and then rethrown, so the caller still
		// gets the exception.
		try{
			sVO.icon = skill.resource.icon1;
		}catch(Exception){
			Log.Error(string.Format("skill {0} resource or icon is null", skill.id));
			throw;
		}

		return sVO;
	}

	public static SkillVO Initialize (RoleSkill skill)
	{

		// Null in gives null out; callers mapping lists pass that null through.
		if (skill == null)
			return null;
		
		var skillVO = new SkillVO ();
		skillVO.id = skill.id;
		skillVO.type = skill.skillType;
		skillVO.name = skill.name;
		skillVO.power = skill.power;
		skillVO.hp = skill.hp;
		skillVO.atk = skill.atk;
		skillVO.spd = skill.spd;
		skillVO.def = skill.def;
		skillVO.res = skill.res;
		skillVO.range = skill.range;
		skillVO.des = skill.description;
		skillVO.maxCD = skill.cd;
		try{
			skillVO.icon = skill.resource.icon1;
		}catch(Exception){
			Log.Error(string.Format("skill {0} resource or icon is null", skill.id));
			throw;
		}
		return skillVO;
	}
}

public class SkillDetailVO : SkillVO {
    public const int STATUS_LOCK = GameConstant.ACTOR_HERO_SKILL_STATUS_LOCKED;
    public const int STATUS_UNLOCK = GameConstant.ACTOR_HERO_SKILL_STATUS_UNLOCKED;
    public const int STATUS_LEARNED = GameConstant.ACTOR_HERO_SKILL_STATUS_LEARNED;
    public const int STATUS_USED = GameConstant.ACTOR_HERO_SKILL_STATUS_EQUIPED;
	public int skillPoint;
	public int skillLevel;
	public int requireStar;
	public string condition;
	public bool preSkillLearned;
	public bool canLearned;
	public int ahSp;
	public RoleSkill roleSkill; 
	public SkillDetailVO () : base () { }

	public static SkillDetailVO Initialize (RoleSkill skill)
	{
		var vo = new SkillDetailVO ();
		vo.id = skill.id;
		vo.type = skill.skillType;
		vo.name = skill.name;
		vo.des = skill.description;
		vo.power = skill.power;
		vo.range = skill.range;
		vo.icon = skill.resource.icon2;
		vo.skillPoint = skill.sp;
		vo.status = 0;
		vo.maxCD = skill.cd;
		vo.roleSkill = skill;
		try{
			vo.icon = skill.resource.icon1;
		}catch(Exception){
			Log.Error(string.Format("skill {0} resource or icon is null", skill.id));
			throw;
		}
		return vo;
	}

	/// <summary>
	/// Stores the hero's sp, then sets canLearned when every prerequisite has status above 1 and sp
	/// covers skillPoint. Example: sp 3 against skillPoint 5 gives false even with all
	/// prerequisites met.
	/// </summary>
	public void CheckSkillLearned (ActorHero ah)
	{
		ahSp = ah.sp;
		if (roleSkill.preSkill != null && roleSkill.preSkill.Length > 0) {
			bool preSkillLearned = true;
			for (int i = 0, endI = roleSkill.preSkill.Length; i < endI; ++i) {
				// Any prerequisite at status 1 or below fails the check and ends the loop.
				if (ah.GetSkillStatus(roleSkill.preSkill [i]) <= 1) {
					preSkillLearned = false;
					break;
				}
			}
			if (preSkillLearned && ah.sp >= this.skillPoint) {
				this.canLearned = true;
			} else {
				this.canLearned = false;
			}
			// Written only when prerequisites exist; a skill without them keeps its previous
			// preSkillLearned, which is false on a new object.
			this.preSkillLearned = preSkillLearned;
		} else if (ah.sp >= this.skillPoint) {
			this.canLearned = true;
		} else {
			this.canLearned = false;
		}
	}
}
