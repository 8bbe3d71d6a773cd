/*
 * Holds one combat step as an ordered queue of actions, plus a random index and a status hash.
 * Callers take actions from the front. Some methods only peek, some remove the head
 * unconditionally, and some remove it only when it is the kind they want, so the order of calls
 * decides which action each caller receives. Every accessor returns null, or does nothing, when
 * the list is null or empty.
 */
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

/// <summary>
/// 战斗行进序列
/// 包括客户端显示和服务器反馈
/// </summary>
[fsObject(Converter = typeof(CombatStepConverter))]
public class CombatStepVO
{
	public List<CombatActionVO> actions { get; set; }
	public int randomIndex { get; set; }
	public string statusHash { get; set; }

	public CombatStepVO()
	{
	}

	public CombatActionVO ShiftAction()
	{
		if (actions == null || actions.Count <= 0)
		{
			return null;
		}
		CombatActionVO act = actions[0];
		// RemoveAt(0) shifts every remaining element, so each shift takes time proportional to the
		// list length.
		actions.RemoveAt(0);
		return act;
	}

	public CombatActionVO GetNextAction()
	{
		if (actions == null || actions.Count <= 0)
		{
			return null;
		}
		return actions[0];
	}

	public CombatActionVO GetSyncCDAction()
	{
		if (actions == null || actions.Count <= 0)
		{
			return null;
		}
		CombatActionVO act = actions[0];
		if (act.type != CombatConstant.COMBAT_ACTION_SYNC_CD)
		{
			return null;
		}
		actions.RemoveAt(0);
		return act;
	}

	/// <summary>
	/// 获取第二个技能攻击行为
	/// </summary>
	/// <returns>The second skill action.</returns>
	public CombatActionVO GetSecondSkillAction(CombatActionSkillVO actionSkillVo)
	{
		if (actions == null || actions.Count <= 0)
		{
			return null;
		}
		CombatActionVO act = actions[0];
		if (act.type != CombatConstant.COMBAT_ACTION_SKILL)
		{
			return null;
		}
		// Assumes every action with the skill type code is a CombatActionSkillVO; any other object
		// throws InvalidCastException here.
		CombatActionSkillVO skillVo = (CombatActionSkillVO)act;
		// A self-targeted skill, or a skill by a different actor than actionSkillVo, stays at the
		// head of the list.
		if (skillVo.actorId == skillVo.targetId)
		{
			return null;
		}
		if (skillVo.actorId != actionSkillVo.actorId)
		{
			return null;
		}
		actions.RemoveAt(0);
		return act;
	}

	public void RemoveMoveAction()
	{
		if (actions == null || actions.Count <= 0)
		{
			return;
		}
		CombatActionVO act = actions[0];
		if (act.type == CombatConstant.COMBAT_ACTION_MOVE)
		{
			actions.RemoveAt(0);
		}
	}

	/// <summary>
	/// 获取 Action
	/// </summary>
	public CombatActionVO GetAction(int type)
	{
		if (actions == null || actions.Count <= 0)
		{
			return null;
		}
		// Searches the whole list, not just the head, and returns the first match in list order.
		// RemoveAction deletes that same first match.
		return actions.Find((CombatActionVO item) =>
		{ return item.type == type; });
	}

	/// <summary>
	/// 删除 Action
	/// </summary>
	public void RemoveAction(int type)
	{
		CombatActionVO _action = this.GetAction(type);
		if (_action != null)
		{
			actions.Remove(_action);
		}
	}
}
