/*
 * A custom FullSerializer converter that turns a combat step's JSON into a CombatStepVO. It
 * decodes each entry of the actions array into the concrete action class that matches the entry's
 * numeric type field. SerializeProperty handles actions itself and hands every other property name
 * back to the base ModelConverter. A property that is absent or null is skipped, leaving the model
 * field as it was. An action whose type code matches none of the listed constants is not added, so
 * the resulting list can be shorter than the JSON array.
 */
using FullSerializer;
using System.Collections.Generic;

/// <summary>
/// @ Combat Step Convertor
/// </summary>
public class CombatStepConverter : ModelConverter<CombatStepVO>
{
    public CombatStepConverter()
    {

    }

    /// <summary>
    /// Reads the single property propName from data into model, which is passed by ref. Returns
    /// Success when the key is missing or null. For actions it also returns Success after the list
    /// is built; for any other name it returns the base converter's result merged in.
    /// </summary>
    override protected fsResult SerializeProperty(Dictionary<string, fsData> data, ref CombatStepVO model, string propName)
    {
        fsResult result = fsResult.Success;

        fsData d = null;
        // A missing key, a null entry and a JSON null all count as absent, and returning here
        // keeps whatever value the model already holds.
        if (!data.TryGetValue(propName, out d) || d == null || d.IsNull)
        {
            return result;
        }
        switch (propName)
        {
            case "actions":
                // A fresh list replaces any earlier one, so each call rebuilds actions only from
                // this JSON array.
                model.actions = new List<CombatActionVO>();

                // d.AsList expects actions to be a JSON array, and each element's AsDictionary
                // expects an object; actionDict["type"] throws KeyNotFoundException when an
                // element has no type key.
                foreach (fsData actionData in d.AsList)
                {
                    Dictionary<string, fsData> actionDict = actionData.AsDictionary;
                    // Each branch reads type as a 64-bit integer and casts it to int before
                    // comparing. The first matching constant picks the decoded class; for example,
                    // a type equal to COMBAT_ACTION_MOVE becomes a CombatActionMoveVO.
                    if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_COMBAT_START)
                    {
                        model.actions.Add(JSON.Decode<CombatActionCombatStartVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_COMBAT_OVER)
                    {
                        model.actions.Add(JSON.Decode<CombatActionCombatOverVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_NEW_ROUND)
                    {
                        model.actions.Add(JSON.Decode<CombatActionNewRoundVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_NEW_DEFENSE_ROUND)
                    {
                        // The new-round and defense-round codes both decode to
                        // CombatActionNewRoundVO.
                        model.actions.Add(JSON.Decode<CombatActionNewRoundVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_ROLE_JOIN)
                    {
                        model.actions.Add(JSON.Decode<CombatActionRoleJoinVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_RESURRECTION)
                    {
                        model.actions.Add(JSON.Decode<CombatActionRoleReviveVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR)
                    {
                        model.actions.Add(JSON.Decode<CombatActionNextExecutorVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_ATTACK_OPEN)
                    {
                        // Attack-open and attack-end codes share CombatActionAttackSceneVO, so
                        // only the type field tells them apart after decoding.
                        model.actions.Add(JSON.Decode<CombatActionAttackSceneVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_ATTACK_END)
                    {
                        model.actions.Add(JSON.Decode<CombatActionAttackSceneVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SYNC)
                    {
                        model.actions.Add(JSON.Decode<CombatActionSyncVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SYNC_EXP)
                    {
                        model.actions.Add(JSON.Decode<CombatActionSyncExpVo>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SYNC_CD)
                    {
                        model.actions.Add(JSON.Decode<CombatActionCDVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_CLEAN_UP)
                    {
                        model.actions.Add(JSON.Decode<CombatActionCleanUpVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_GOD)
                    {
                        model.actions.Add(JSON.Decode<CombatActionGodVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SERIAL)
                    {
                        model.actions.Add(JSON.Decode<CombatActionSerialVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_TRAP_JOIN)
                    {
                        model.actions.Add(JSON.Decode<CombatActionTrapJoinVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_TRAP_REMOVE)
                    {
                        model.actions.Add(JSON.Decode<CombatActionTrapRemoveVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SUMMON_RESERVE)
                    {
                        model.actions.Add(JSON.Decode<CombatActionSummonReserveVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_DEFENSE)
                    {
                        model.actions.Add(JSON.Decode<CombatActionDefenseVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_MOVE)
                    {
                        model.actions.Add(JSON.Decode<CombatActionMoveVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_WAIT)
                    {
                        model.actions.Add(JSON.Decode<CombatActionWaitVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_SKILL)
                    {
                        model.actions.Add(JSON.Decode<CombatActionSkillVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_HINT)
                    {
                        model.actions.Add(JSON.Decode<CombatActionHintVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_BUFF)
                    {
                        model.actions.Add(JSON.Decode<CombatActionBuffVO>(actionData));
                    }
                    else if ((int)actionDict["type"].AsInt64 == CombatConstant.COMBAT_ACTION_TRAP)
                    {
                        // Trap actions are decoded as CombatActionAttackResultVO.
                        model.actions.Add(JSON.Decode<CombatActionAttackResultVO>(actionData));
                    }
                }
                break;

            default:
                // Every other property goes to the base converter, and its result is added to the
                // running result with fsResult's + operator.
                result += base.SerializeProperty(data, ref model, propName);
                break;
        }


        return result;
    }
}
