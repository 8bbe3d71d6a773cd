/*
 * Defines the action types that make up a combat step. Each is a CombatActionVO subclass, so each
 * inherits a per-role effects list and an int type code. Subclasses add the data their action
 * needs: combat start and end, new rounds, next executor, role join and revive, stat, experience
 * and cooldown syncs, moves, skills, buffs, traps, tags, summon reserves and attack results. Some
 * also act as effect payloads, because the effect converter stores skill, buff, tag and trap
 * action objects as the value of matching effect records.
 */
using System.Collections.Generic;

public class CombatActionVO : CombatEffectListVO
{
	/// <summary>
	/// CombatStepVO compares this code with action constants to find, peek at or drop actions. When
	/// the code equals the skill constant, the object is cast to CombatActionSkillVO, so skill
	/// actions must be created as that subclass.
	/// </summary>
	public int type;

	public CombatActionVO()
	{

	}
}
public class CombatActionCombatStartVO : CombatActionVO
{
	public int id;
	public string attackerName = string.Empty; //显示的时候只需支持EN 2015-09-09
	public int siteId;
	public int attackerId;
	public string defenderName = string.Empty; //显示的时候只需支持EN 2015-09-09
	public int defenderId;
	public CombatActionCombatStartVO()
	{
		// Field initializers run before this body, so both name fields start as empty strings
		// rather than null.
		return;
	}
}
public class CombatActionCombatOverVO : CombatActionVO
{
	public int status;
	public CombatActionCombatOverVO()
	{

	}
}
public class CombatActionCleanUpVO : CombatActionVO
{
	public CombatActionCleanUpVO() : base()
	{
	}
}
public class CombatActionGodVO : CombatActionVO
{
	public CombatActionGodVO() : base()
	{
	}
}
public class CombatActionSerialVO : CombatActionVO
{
	public List<CombatSerialElementVO> elements;
	public string[] actors;
	public CombatActionSerialVO() : base()
	{
	}
}
public class CombatActionHintVO : CombatActionVO
{
	public int actorId;
	public string reason;
	public string message;
	public CombatActionHintVO() : base()
	{
	}
}
public class CombatActionNewRoundVO : CombatActionVO
{
	public int round;
	public CombatActionNewRoundVO() : base()
	{
	}
}
// 获得行动角色
public class CombatActionNextExecutorVO : CombatActionVO
{
	public string executorId;
	public int teamId;
	public bool canWait;
	public bool canDefense;
	public int currentTeam;
	public List<Range> roleReachable;  // 自己人的攻击范围
	public CombatActionNextExecutorVO() : base()
	{
	}
}
public class CombatActionRoleJoinVO : CombatActionVO
{
	public Role role;
	public CombatActionRoleJoinVO()
		: base()
	{

	}
}
public class CombatActionRoleReviveVO : CombatActionVO
{

	public Role role;
	public CombatActionRoleReviveVO(): base()
	{
	}
}
public class CombatActionSyncVO : CombatActionVO
{
	public bool syncAll;
	// 这里包含了： 
	// { int attack;int defencePhysics;int defenceMagic;int speed; 人物移动范围;人物反击加成,减成
	public List<CombatRoleStatusVO> roleStatus;
	public CombatActionSyncVO() : base()
	{
	}
}
public class CombatActionSyncExpVo : CombatActionVO
{
	public CombatActionSyncExpVo() : base()
	{
	}

	public string actorId { get; set; }
	// 戰力
	public int dmg { get; set; }
	// 物防
	public int defPhy { get; set; }
	// 法防
	public int defMag { get; set; }
	// 速度
	public int speed { get; set; }
	// 血量
	public int hp { get; set; }
	/// <summary>
	/// 当前SP
	/// </summary>
	public int sp { get; set; }
	/// <summary>
	/// 增加的SP
	/// </summary>
	public int upSp { get; set; }
	// 等級
	public int level { get; set; }
	// 经验
	public int exp { get; set; }
	// 下一级经验
	public int nextExp { get; set; }

	/// <summary>
	/// 是否上了级
	/// </summary>
	public bool isUpLevel { get; set; }
}
/// <summary>
/// Cooldown-only counterpart of CombatActionSyncVO, listing id, HP and cooldown for each role.
/// </summary>
public class CombatActionCDVO : CombatActionVO
{
	public bool syncAll;
	public List<CombatRoleCDStatusVO> roleStatus;
	public CombatActionCDVO() : base()
	{
	}
}
// 行动 防御
public class CombatActionDefenseVO : CombatActionVO
{
	public string actorId;
	public CombatActionDefenseVO()
	{
		return;
	}
}

/// <summary>
/// 移动动作服务器模型
/// 
/// 如果携带 skillId 则为闪现技能 FlashSkill
/// 在闪现技能情况下有 Move-8 存在， 这时 speed 无效且 path 为空
/// 创建视图层动作时，可携带 speed 参数来找到闪现的移动时间
/// </summary>
public class CombatActionMoveVO : CombatActionVO
{
	public string actorId;
	public List<Vector5> path;
	public int skillId;
	public CombatActionMoveVO() : base()
	{
	}
}

public class CombatActionSkillVO : CombatActionVO
{
	public CombatActionSkillVO() : base()
	{
	}

	/// <summary>
	/// CombatStepVO.GetSecondSkillAction compares actorId and targetId to decide whether the next
	/// skill belongs with the current one.
	/// </summary>
	public string actorId { get; set; }

	public string targetId { get; set; }

	public int skillId { get; set; }

	public Vector5 targetPosition { get; set; }

	public int apCost { get; set; }

	public bool beatback { get; set; }

	public bool followAttack { get; set; }

	public bool isUlt { get; set; }

	/// <summary>
	/// Looks the skill up through DataHelper on every read, so it follows any change to skillId and
	/// costs one lookup per access.
	/// </summary>
	public RoleSkill skill
	{
		get
		{
			return DataHelper.GetRoleSkill(this.skillId);
		}
	}
}

// 行动 待机
public class CombatActionWaitVO : CombatActionVO
{
	public int actorId;
	public CombatActionWaitVO()
	{
		return;
	}
}
/// <summary>
/// Also serves as the decoded value of buff-on-hurt effect records, just as the trap and tag
/// classes below do for trap-on-hurt and tag-on-hurt.
/// </summary>
public class CombatActionBuffVO : CombatActionVO
{
	public int actorId;
	public string buff; // 技能ID|BUFFID
	public CombatActionBuffVO() : base()
	{
	}
}
public class CombatActionTrapVO : CombatActionVO
{
	public int actorId;
	public CombatActionTrapVO() : base()
	{
	}
}
public class CombatActionTagVO : CombatActionVO
{
	public int actorId;
	public int tagId;
	public CombatActionTagVO() : base()
	{
	}
}
public class CombatActionTrapJoinVO : CombatActionVO
{
	public CombatTrapVO trap;
	public CombatActionTrapJoinVO() : base()
	{
	}
}
public class CombatActionTrapRemoveVO : CombatActionVO
{
	public List<int> trapIds;
	public CombatActionTrapRemoveVO() : base()
	{
	}
}
/// <summary>
/// 预备后续行动
/// </summary>
public class CombatActionSummonReserveVO : CombatActionVO
{
	// 我方预备行动的队伍号， 0 or 1
	public int teamId;
	public CombatActionSummonReserveVO() : base()
	{
	}
}
public class CombatActionAttackResultVO : CombatActionVO
{
	public int actorId;
	/// <summary>
	/// 數組中第一個是攻擊者
	/// </summary>
	public List<RoleAttackResultVO> data;
	public CombatActionAttackResultVO()
	{
	}
}
// 执行攻击ILR动画
public class CombatActionAttackSceneVO : CombatActionVO
{
	public CombatActionAttackSceneVO() : base()
	{
	}
	public string executorId;

}
