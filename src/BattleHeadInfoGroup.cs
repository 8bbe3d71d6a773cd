/*
 * Drives six child panels in a battle header and keeps at most one of them visible at a time.
 * InitComponent attaches a panel component to each of the first six entries of uiComponents.objs.
 * It must run before any other method here, because every other method uses those fields. The Show
 * methods pick a panel from the roles' teams, switch visibility through SelectShowInfo, and then
 * fill that panel. HP updates go only to whichever damage panel is currently active.
 */
using UnityEngine;

public class BattleHeadInfoGroup : CustomComponent
{
    private BattleRoleHeadInfoGroup _attackerInfoGroup;
    private BattleRoleHeadInfoGroup _defenderInfoGroup;
    private DPSInfoGroup _preDPSInfoGroup;
    private DPSInfoGroup _dpsInfoGroup;
    private DPSInfoGroup _msAttackerInfoGroup;
    private DPSInfoGroup _msDefenderInfoGroup;

    protected override void InitComponent()
    {
        // Slot order in uiComponents.objs is fixed: 0 attacker, 1 defender, 2 pre-attack, 3
        // damage, and 4 and 5 the same-team panels for the attack team and the other team.
        _attackerInfoGroup = uiComponents.objs[0].AddComponent<BattleRoleHeadInfoGroup>();
        _attackerInfoGroup.Initialize();

        _defenderInfoGroup = uiComponents.objs[1].AddComponent<BattleRoleHeadInfoGroup>();
        _defenderInfoGroup.Initialize();

        _preDPSInfoGroup = uiComponents.objs[2].AddComponent<DPSInfoGroup>();
        _preDPSInfoGroup.Initialize();

        _dpsInfoGroup = uiComponents.objs[3].AddComponent<DPSInfoGroup>();
        _dpsInfoGroup.Initialize();

        _msAttackerInfoGroup = uiComponents.objs[4].AddComponent<DPSInfoGroup>();
        _msAttackerInfoGroup.Initialize();

        _msDefenderInfoGroup = uiComponents.objs[5].AddComponent<DPSInfoGroup>();
        _msDefenderInfoGroup.Initialize();
    }

    public void ShowAttackerInfo( RoleVO vo )
    {
        SelectShowInfo(_attackerInfoGroup.gameObject);
        _attackerInfoGroup.ShowRoleInfo(vo);
    }

    public void ShowDefenderInfo( RoleVO vo )
    {
        SelectShowInfo(_defenderInfoGroup.gameObject);
        _defenderInfoGroup.ShowRoleInfo(vo);
    }

    public void ShowRoleInfo( RoleVO vo )
    {
        // Roles flagged isBarrier show nothing and leave the current visibility unchanged.
        if (!vo.isBarrier)
        {
            if (vo.IsAttacker)
                ShowAttackerInfo(vo);
            else
                ShowDefenderInfo(vo);
        }
    }

    public void ShowPreDPSInfo( RoleVO aVo, RoleVO bVo, AttackResultVO resultVo )
    {
        // Opposing teams get the preview panel. A same-team pair where both are
        // COMBAT_TEAM_TYPE_ATTACK goes to the attacker-side panel, and any other shared team goes
        // to the defender-side one, both through ShowMSInfo.
        if (aVo.teamType != bVo.teamType)
        {
            SelectShowInfo(_preDPSInfoGroup.gameObject);
            _preDPSInfoGroup.ShowPreDPSInfo(aVo, bVo, resultVo);
        }
        else
        {
            if (aVo.teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
            {
                SelectShowInfo(_msAttackerInfoGroup.gameObject);
                _msAttackerInfoGroup.ShowMSInfo(aVo, bVo, resultVo);
            }
            else
            {
                SelectShowInfo(_msDefenderInfoGroup.gameObject);
                _msDefenderInfoGroup.ShowMSInfo(aVo, bVo, resultVo);
            }
        }
    }

    public void ShowBattleDPSInfo( RoleVO a, RoleVO b, CombatActionAttackResultVO resultVo )
    {
        // Unlike ShowPreDPSInfo, a same-team pair shows nothing here and the visible panel stays
        // as it was.
        if (a.teamType != b.teamType)
        {
            SelectShowInfo(_dpsInfoGroup.gameObject);
            _dpsInfoGroup.ShowDPSInfo(a, b, resultVo);
        }
    }

    public void HidePreDPSInfoGroup()
    {
        // This hides only this panel; unlike SelectShowInfo, it leaves the others as they are.
        _preDPSInfoGroup.gameObject.SetActive(false);
    }

    public void HideDPSInfoGroup()
    {
        _dpsInfoGroup.gameObject.SetActive(false);
        _msAttackerInfoGroup.gameObject.SetActive(false);
        _msDefenderInfoGroup.gameObject.SetActive(false);
    }

    public void UpdateRoleHpProgressbar( string id, int value )
    {
        // Checks the damage panel first, then the attacker-side and defender-side panels. If none
        // of them is active, the update is dropped.
        if (_dpsInfoGroup.gameObject.activeSelf)
        {
            _dpsInfoGroup.UpdateHP(id, value);
        }
        else if (_msAttackerInfoGroup.gameObject.activeSelf)
        {
            _msAttackerInfoGroup.UpdateHP(id, value);
        }
        else if (_msDefenderInfoGroup.gameObject.activeSelf)
        {
            _msDefenderInfoGroup.UpdateHP(id, value);
        }
    }

    public void SelectShowInfo( GameObject go = null )
    {
        // Each panel is active exactly when go is its own GameObject, so calling with no argument
        // (null) hides all six.
        _attackerInfoGroup.gameObject.SetActive(go == _attackerInfoGroup.gameObject);
        _defenderInfoGroup.gameObject.SetActive(go == _defenderInfoGroup.gameObject);
        _preDPSInfoGroup.gameObject.SetActive(go == _preDPSInfoGroup.gameObject);
        _dpsInfoGroup.gameObject.SetActive(go == _dpsInfoGroup.gameObject);
        _msAttackerInfoGroup.gameObject.SetActive(go == _msAttackerInfoGroup.gameObject);
        _msDefenderInfoGroup.gameObject.SetActive(go == _msDefenderInfoGroup.gameObject);
    }

    public override void Clean()
    {
        base.Clean();
        _attackerInfoGroup.Clean();
        _defenderInfoGroup.Clean();
        _preDPSInfoGroup.Clean();
        _dpsInfoGroup.Clean();
        _msAttackerInfoGroup.Clean();
        _msDefenderInfoGroup.Clean();
    }

    public override void Unload()
    {
        base.Unload();
        _preDPSInfoGroup.Unload();
        _dpsInfoGroup.Unload();
        _msAttackerInfoGroup.Unload();
        _msDefenderInfoGroup.Unload();
        _attackerInfoGroup.Unload();
        _defenderInfoGroup.Unload();
    }
}
