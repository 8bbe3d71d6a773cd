/*
 * Contract for the combat map. Most methods take the decoded combat action they present, such as
 * combat start, role join, sync, next executor, round starts, move, attack, revive and combat
 * over. Others are UI helpers for effects, HP bars, surrender, team type and the auto button.
 * Attack receives a first skill action, a CD action and a second skill action together. Roles are
 * found by their string id.
 */
using UnityEngine;

public interface IMap
{
    void SetLoadingViewActive(bool active);

    void CombatStart(CombatActionCombatStartVO action);
    void JoinRole(CombatActionRoleJoinVO action);
    void SyncRole(CombatActionSyncVO action);
    void SyncCD(CombatActionCDVO action);
    void SyncExp(CombatActionSyncExpVo actionVo);
    void NextExecutor(CombatActionNextExecutorVO action,bool guest);
    void NewRoundStart(CombatActionNewRoundVO action,string helpKey);
    void DefenderRoundStart(CombatActionNewRoundVO action, string helpKey);

    void Move(CombatActionMoveVO action);

    void Attack(CombatActionSkillVO firstSkillAction, CombatActionCDVO cdAction, CombatActionSkillVO secondSkillAction);

    void CombatOver(CombatActionCombatOverVO action);

    void OpenCombatScene(CombatActionAttackSceneVO action);
    /// <summary>
    /// The scene action is optional and defaults to null.
    /// </summary>
    void CloseCombatScene(CombatActionAttackSceneVO action = null);
    void ReviveRole(CombatActionRoleReviveVO action);
    SpriteComponent FindRole(string id);

    void ShowMapEffect(EffectUnit effect, Vector3 position);

    void ShowAttackPrediction(CombatActionAttackResultVO vo);
    void UpdateRoleHpProgressbar(string id, int value);
    void DoDefense(CombatActionDefenseVO vo);

    void ShowHPUpdateEffect(SpriteComponent role, int value, bool isUlt);
    void Surrender();
    void BeforeRevive();
    void ShowReviveUIEffect();

    void SetTeamType(int teamId);

    void HideSwapBtn();


    void ChainCombatStart(ChainChallengeCombatData chainData);

    void ShowAutoButton(bool isShow);
}
