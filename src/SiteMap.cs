/*
 * Describes a battle map: its size, cell data, attacker and defender start positions, barriers and
 * a resource. SetValueForKey decodes the JSON text columns for the start positions and barriers.
 * GetCombatFormUnits places the player's heroes on attackerBase slots in order.
 * GetCombatTeamMembers builds the enemy list for a defender team, sorted by instance id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 战斗地图。
/// </summary>
public class SiteMap : CModel
{
    /// <summary>
    /// 地图编号。
    /// </summary>
    public int id { get; set; }
    /// <summary>
    /// 宽度。
    /// </summary>
    public int width { get; set; }
    /// <summary>
    /// 高度。
    /// </summary>
    public int height { get; set; }
    /// <summary>
    /// 数据：xy1|xy2|xy3,例如: 1,1|2,1|3,1。
    /// </summary>
    public string data { get; set; }
    /// <summary>
    /// 攻击方(我方)初始化位置列表。
    /// </summary>
    public List<Vector7> attackerBase { get; set; }
    /// <summary>
    /// 防守方(敌方)初始化位置列表。
    /// </summary>
    public List<Vector7> defenderBase { get; set; }
    /// <summary>
    /// 资源编号。
    /// </summary>
    public string resourceCode { get; set; }
    /// <summary>
    /// 障碍物列表。
    /// </summary>
    public List<SiteBarrier> block { get; set; }

    /// <summary>
    /// 资源。
    /// </summary>
    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }

    public override void SetValueForKey(string key, object val)
    {
        if (key == "attackerBase" || key == "defenderBase")
        {
            string valStr = val as string;
            // An empty value stores null, so attackerBase or defenderBase can be null after
            // loading.
            var value = !string.IsNullOrEmpty(valStr) ? JSON.Decode<List<Vector7>>(valStr) : null;
            base.SetValueForKey(key, value);
        }
        else if (key == "block")
        {
            var valStr = val as string;
            // An empty block value leaves block untouched instead of clearing it.
            if (!string.IsNullOrEmpty(valStr))
            {
                block = JSON.Decode<List<SiteBarrier>>(valStr);
            }
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }

    /// <summary>
    /// 获取战斗角色列表。
    /// </summary>
    /// <param name="actorHeroes"></param>
    /// <returns></returns>
    public List<CombatFormUnit> GetCombatFormUnits(ICollection<ActorHero> actorHeroes)
    {
        // Each hero needs its own start slot. Three heroes need at least three attackerBase
        // entries; otherwise an exception is thrown.
        if (actorHeroes.Count > attackerBase.Count)
        {
            throw new Exception("Number of heroes out of range.");
        }
        return Utils.Map(actorHeroes, delegate (ActorHero ah, int i) {
            // The hero at index i, as passed by the mapper, takes the start position at the same
            // index in attackerBase.
            Vector7 v7 = attackerBase[i];
            return new CombatFormUnit()
            {
                actorId = ah.actorId,
                actorHeroId = ah.id,
                actorHero = StageActorHero.Initialize(ah.id),
                x = Utils.CheckInt(v7.x),
                y = Utils.CheckInt(v7.y)
            };
        });
    }

    /// <summary>
    /// 获取敌对角色列表。
    /// </summary>
    /// <param name="defenderTeamId"></param>
    /// <returns></returns>
    public List<CombatInitRole> GetCombatTeamMembers(int defenderTeamId)
    {
        List<CombatTeamMember> teamMembers = DataHelper.GetCombatTeamMembers(defenderTeamId);
        // Sorting by instanceId before mapping makes teamIndex follow instance order: members with
        // ids 7, 3 and 5 get teamIndex 2, 0 and 1.
        teamMembers.Sort((CombatTeamMember a, CombatTeamMember b) => a.instanceId.CompareTo(b.instanceId));
        return Utils.Map(teamMembers, delegate (CombatTeamMember teamMember, int i)
        {
            CombatInitRole init = (new CombatInitRole()).TransformFromCombatTeamMember(teamMember);
            init.teamIndex = i;
            return init;
        });
    }
}
