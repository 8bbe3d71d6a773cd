/*
 * Models the effect records attached to combat actions and converts them to and from
 * FullSerializer data. CombatEffectDataVO pairs an int type code with an untyped value, and
 * CombatEffectDataVOConverter uses that code to decide how value is written and how it is rebuilt
 * on read: as a skill, buff, tag or trap action object, as a string, or as an int. CombatEffectVO
 * groups these records for one affected role, and CombatEffectListVO holds the list of them. The
 * write and read sides must list the same codes in the same branches, or a value round-trips as
 * the wrong kind.
 */
using System.Collections.Generic;
using FullSerializer;
using System;

[fsObject(Converter = typeof(CombatEffectDataVOConverter))]
public class CombatEffectDataVO
{
	public CombatEffectDataVO()
	{
	}

	public int type { get; set; }

	/// <summary>
	/// The kind of object held here depends on type. Skill, buff, tag and trap codes hold the
	/// matching CombatAction*VO. Force-move, animation, resurgence, summon and action-made codes
	/// hold a string. Any other code holds an int.
	/// </summary>
	public object value { get; set; }
}

/// <summary>
/// Carries the same type and value pair as CombatEffectDataVO, plus an id, and Initialize fills all
/// three in one call.
/// </summary>
public class CombatDelayEffectDataVO
{
	public CombatDelayEffectDataVO()
	{
	}

	public string id { get; set; }
	public int type { get; set; }
	public object value { get; set; }


	public static CombatDelayEffectDataVO Initialize(string id, int type, object value)
	{
		CombatDelayEffectDataVO vo;
		vo = new CombatDelayEffectDataVO
		{
			id = id,
			type = type,
			value = value
		};
		return vo;
	}
}

public class CombatEffectDataVOConverter : ModelConverter<CombatEffectDataVO>
{
	protected override fsResult DoSerialize(CombatEffectDataVO model, Dictionary<string, fsData> serialized)
	{
		fsResult result = fsResult.Success;
		result += SerializeMember<int>(serialized, null, "type", model.type);
		// Each list of codes here must match its branch in SerializeProperty. For example, a value
		// written as a string is only read back as a string if the same code falls into the string
		// branch there.
		if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE)
		{
			// The as cast gives null instead of throwing when value is not a CombatActionSkillVO,
			// and the buff, tag and trap branches behave the same way.
			result += SerializeMember<CombatActionSkillVO>(serialized, null, "value", model.value as CombatActionSkillVO);
		}
		else if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT)
		{
			result += SerializeMember<CombatActionBuffVO>(serialized, null, "value", model.value as CombatActionBuffVO);
		}
		else if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT)
		{
			result += SerializeMember<CombatActionTagVO>(serialized, null, "value", model.value as CombatActionTagVO);
		}
		else if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT)
		{
			result += SerializeMember<CombatActionTrapVO>(serialized, null, "value", model.value as CombatActionTrapVO);
		}
		else if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE || model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_RESURGENCE
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_ROLE
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_RESERVE
			|| model.type == CombatConstant.COMBAT_ACTION_EFFECT_ACTIONMADE)
		{
			// COMBAT_ACTION_EFFECT_SUMMON_RESERVE is written as a string here. The read side has
			// a matching branch for it, so on decode it is read back as a string.
			result += SerializeMember<string>(serialized, null, "value", model.value.ToString());
		}
		else
		{
			result += SerializeMember<int>(serialized, null, "value", Utils.CheckInt<object>(model.value));
		}
		return result;
	}

	/// <summary>
	/// Handles one property per call. Only value needs custom handling, and every other property,
	/// including type, goes to the base converter.
	/// </summary>
	protected override fsResult SerializeProperty(Dictionary<string, fsData> data, ref CombatEffectDataVO model, string propName)
	{
		fsResult result = fsResult.Success;
		fsData value = null;
		// A missing or null property is skipped and reported as success, so the model keeps
		// whatever value it already had.
		if (!data.TryGetValue(propName, out value) || value == null || value.IsNull)
		{
			return result;
		}

		switch (propName)
		{
			case "value":
				// Reads type from the same data dictionary rather than from model, so it does not
				// matter whether type has been assigned yet. The data must contain a type entry,
				// or the indexer throws KeyNotFoundException.
				int type = (int)data["type"].AsInt64;
				if (type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT || type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE)
				{
					model.value = JSON.Decode<CombatActionSkillVO>(value);
				}
				else if (type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT)
				{
					model.value = JSON.Decode<CombatActionBuffVO>(value);
				}
				else if (type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT)
				{
					model.value = JSON.Decode<CombatActionTagVO>(value);
				}
				else if (type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT)
				{
					model.value = JSON.Decode<CombatActionTrapVO>(value);
				}
				else if (type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE || type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_RESURGENCE
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_ROLE
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_RESERVE
					|| type == CombatConstant.COMBAT_ACTION_EFFECT_ACTIONMADE)
				{
					model.value = value.AsString;
				}
				else
				{
					model.value = (int)value.AsInt64;
				}
				break;
			default:
				result += base.SerializeProperty(data, ref model, propName);
				break;
		}
		return result;
	}
}

/// <summary>
/// 影响列表
/// </summary>
public class CombatEffectListVO
{
	/// <summary>
	/// CombatActionVO inherits this list, so every action can carry its own per-role effects.
	/// </summary>
	public List<CombatEffectVO> effects;

	public CombatEffectListVO()
	{
	}
}

/// <summary>
/// 影响列表成员实体
/// </summary>
public class CombatEffectVO
{
	/// <summary>
	/// 受影响者ID
	/// </summary>
	public string takerId;
	/// <summary>
	/// 受影响者坐标
	/// </summary>
	public ICoord takerPosition;
	/// <summary>
	/// 影响数据
	/// </summary>
	public List<CombatEffectDataVO> data;
	/// <summary>
	/// Buff 变化
	/// </summary>
	public Dictionary<string, bool> buffChanges;

	/// <summary>
	/// 是否为技能攻击
	/// </summary>
	public bool skillTaker;

	public object summon;

	public CombatEffectVO()
	{
	}
}
