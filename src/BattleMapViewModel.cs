/*
 * Converts combat init data into view objects for the battle map and re-raises game-setting
 * changes through OnGameSettingChanged. Teams and barriers become RoleVOs keyed by id, and
 * barriers are split between the two dictionary builders by their type.
 */
using System;
using System.Collections.Generic;

public class BattleMapViewModel : ViewModel
{
    public event Action OnGameSettingChanged;
    
    public BattleMapViewModel()
    {
        
    }

    public CombatMapVO GetMapVO(CombatInitMap initMap)
    {
        return CombatMapVO.Initialize(initMap);
    }

    public Dictionary<string, RoleVO> InitRoleVOS(CombatInitTeam initTeamAttack, CombatInitTeam initTeamDefense, List<SiteBarrier> blocks)
    {
        // Attack members are added first, then defence members, then barriers of type 4. A later
        // entry with a duplicate id overwrites an earlier one.
        Dictionary<string, RoleVO> roleVOs = new Dictionary<string, RoleVO>();
        initTeamAttack.members.ForEach(initRole =>
        {
            RoleVO roleVO = RoleVO.Initialize(initRole, CombatConstant.COMBAT_TEAM_TYPE_ATTACK);
            roleVOs[initRole.id] = roleVO;
        });
        initTeamDefense.members.ForEach(initRole =>
        {
            RoleVO roleVO = RoleVO.Initialize(initRole, CombatConstant.COMBAT_TEAM_TYPE_DEFENSE);
            roleVOs[initRole.id] = roleVO;
        });
        blocks.ForEach(block =>
        {
            if (block.type != 4) return;
            RoleVO roleVO = RoleVO.Initialize(block);
            roleVOs[block.id] = roleVO;
        });
        return roleVOs;
    }

    /// <summary>
    /// This is the complement of the barrier filter above: every barrier not of type 4 becomes a
    /// role VO here, so each barrier lands in exactly one of the two dictionaries.
    /// </summary>
    public Dictionary<string, RoleVO> InitIndestructibleRoleVOS(List<SiteBarrier> blocks)
    {
        Dictionary<string, RoleVO> roleVOs = new Dictionary<string, RoleVO>();
        blocks.ForEach(block =>
        {
            if (block.type == 4) return;
            RoleVO roleVO = RoleVO.Initialize(block);
            roleVOs[block.id] = roleVO;
        });
        return roleVOs;
    }


    public override string[] InterestedNotifications()
    {
        return new[]{
            "GAME_SETTING_CHANGED"
        };
    }

    public override void HandleNotification(Notice notice)
    {
        switch (notice.Name)
        {
            case "GAME_SETTING_CHANGED":
                // The event carries no data, so subscribers must re-read the settings themselves.
                OnGameSettingChanged?.Invoke();
                break;
        }
    }

}
