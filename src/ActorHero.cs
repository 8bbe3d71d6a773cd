/*
 * Models one owned hero and reads its static data through DataHelper by heroId, level, star and
 * grade. The combined attribute figure is computed by CombatBridge on first read and cached.
 * Equipped skills are resolved from skill category and level, and static helpers give experience
 * and skill points per level. The file also holds the hero change set and per-hero combat state.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class ActorHero : ICloneable 
{
	// A skill whose status is at most this is not learned yet.
	public const int SKILL_STATUS_UNLOCK = GameConstant.ACTOR_HERO_SKILL_STATUS_UNLOCKED;

	private FigureRoleVO _figureRoleVO;

	public long id {get; set;}

	public int actorId {get; set;}

	public int heroId {get; set;}

	public int characterId {get; set;}

	public int level {get; set;}

	public int star {get; set;}

	public int grade {get; set;}

	public int exp {get; set;}

	public int sp {get; set;}

	public IntJsonMap<ActorHeroSkill> skills {get; set;}

	/// <summary>
	/// Computed on first read and then kept; assigning null makes the next read compute it again.
	/// </summary>
	public FigureRoleVO figureRoleVo 
	{ 
		get
		{
			if (_figureRoleVO == null)
			{
				_figureRoleVO = CalculateTotalAttributes();
			}
            return _figureRoleVO;
		}
		set { _figureRoleVO = value; }
	}

	public Hero GetHero()
	{
		return DataHelper.GetHero(heroId);
	}

	public HeroStar GetStar()
	{
		return DataHelper.GetHeroStar(heroId, star);
	}

	public HeroExpRequire GetHeroExpRequire()
	{
		return DataHelper.GetHeroExpRequire(level);
	}

	public HeroAdvance GetHeroAdvance()
	{
		return DataHelper.GetHeroAdvance(star, grade, GetHero().color);
	}

	/// <summary>
	/// Selects skills with status 3 and maps each one to the RoleSkill for its level. The sequence
	/// is lazy, so lookups and error logs happen on every enumeration, and a missing category or
	/// level yields a null entry.
	/// </summary>
	public virtual IEnumerable<RoleSkill> GetEquipedSkills()
	{
		var equipedSkills = skills.Values.Where(ahs => ahs.status == 3);
		return equipedSkills.Select(ahs => {
			var skillCategory = DataHelper.GetRoleSkillCategory(ahs.skillCategoryId);
			if (skillCategory != null)
			{
				var skill = skillCategory.GetSkill(ahs.skillLevel);
				if (skill != null)
				{
					return skill;
				}
				Log.Error(string.Format("skillCategory {0} level {1} not find", ahs.skillCategoryId, ahs.skillLevel));
				return null;
			}
			Log.Error(string.Format("skillCategory {0} not find", ahs.skillCategoryId));
			return null;
		});
	}

	/// <summary>
	/// 计算角色实时属性
	/// </summary>
	/// <returns>The total attributes.</returns>
	public FigureRoleVO CalculateTotalAttributes()
	{
		return CombatBridge.Instance().CalculateRoleAttributeGrow(this);
	}

	public object Clone()
	{ 
		// MemberwiseClone is shallow, so the skills map and any cached attribute figure are shared
		// with the original.
		return MemberwiseClone();
	}

	/// <summary>
	/// Scans every skill entry by key and returns 0 when the hero has no entry for skillId.
	/// </summary>
	public int GetSkillStatus(int skillId)
	{
		ActorHeroSkill actorHeroSkill = null;
		foreach(KeyValuePair<int, ActorHeroSkill> item in skills)
		{
			if(item.Key == skillId)
				actorHeroSkill = item.Value;
		}
		return actorHeroSkill == null ? 0 : actorHeroSkill.status;
	}

	/// <summary>
	/// The experience required by the entry after the current level, or 0 when no next entry
	/// exists.
	/// </summary>
	public int nextExp  
	{
		get
		{
			return DataHelper.GetHeroExpRequire(level).GetNext() == null ? 0 : DataHelper.GetHeroExpRequire(level).GetNext().expRequire;
		}
	}

	public static int GetNextExpByLevel(int level)
	{
		return DataHelper.GetHeroExpRequire(level).GetNext() == null ? 0 : DataHelper.GetHeroExpRequire(level).GetNext().expRequire;
	}

	/// <summary>
	/// True when any evolution entry has both its level and star requirements met by this hero.
	/// </summary>
	public bool CheckEvolution()
	{
		bool b = false;
		var evolutions = GetHero().evolutions;
		if(evolutions != null)
		{
			foreach(var evolution in evolutions)
			{
				if(level >= evolution.level && star >= evolution.star)
					b = true;
			}
		}

		return b;
	}

	/// <summary>
	/// Sums gainSp for each level gained: going from 5 to 8 adds the values for levels 6, 7 and 8.
	/// It returns 0 when targetLevel is not above currentLevel.
	/// </summary>
	public static int GetGainSp(int currentLevel, int targetLevel)
	{
		int sp = 0;
		for(int i = currentLevel; i < targetLevel; i++)
		{
			HeroExpRequire heroExpRequire = DataHelper.GetHeroExpRequire(i + 1);
			sp += heroExpRequire.gainSp;
		}
		return sp;
	}
}

public class ActorHeroChanges 
{
	public Int64JsonMap<ActorHero> modified{ get; set; }

	public List<long> removed{ get; set; }
}


public class ActorHeroCombatStates : Model
{
	//角色Id
	public long actorHeroId ;
	//当前血量
	public int hp ;
	//cd信息
	public int cd ;
}
