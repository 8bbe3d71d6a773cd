/*
 * Round-start banner: Show writes the localized round label on the player or enemy side, plays
 * that side's effect and keeps the callback. Wait hides everything and fires the callback once the
 * animation has run.
 */
using System;
using System.Collections;
using UnicLegend;
using UnityEngine;

public class CombatRoundGroup : CustomComponent
{
    private UIText _playerRountText;
    private UIText _enemyRoundText;
    private GameObject _playerRoundEffect;
    private GameObject _enemyRoundEffect;
    private System.Action _callback;

    protected override void InitComponent()
    {
        _playerRountText = uiComponents.texts[0] as UIText;
        _enemyRoundText = uiComponents.texts[1] as UIText;
        _playerRoundEffect = uiComponents.objs[0];
        _enemyRoundEffect = uiComponents.objs[1];
    }

    /// <summary>
    /// 回合开始的弹框
    /// </summary>
    public void Show(int round, int teamType, System.Action callback)
    {
        gameObject.SetActive(true);
        // Only one callback is held, so a second Show before the first finishes replaces it; the
        // callback is invoked directly and must not be null.
        _callback = callback;
        // Any team type other than the attack constant uses the enemy side.
        if (teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
        {
            _playerRountText.text = Game.LOC_TEXT("BATTLE_TEXT_04") + round;
            _playerRoundEffect.gameObject.SetActive(true);
            Animator animator = _playerRoundEffect.GetComponent<Animator>();
            Game.Mono.StartCoroutine(Wait(animator));
        }
        else
        {
            _enemyRoundText.text = Game.LOC_TEXT("BATTLE_TEXT_04") + round;
            _enemyRoundEffect.gameObject.SetActive(true);
            Animator animator = _enemyRoundEffect.GetComponent<Animator>();
            Game.Mono.StartCoroutine(Wait(animator));
        }
    }

    private IEnumerator Wait(Animator animator)
    {
        yield return new WaitUntil(() => animator.isInitialized);
        // Both sides wait for the state named enemy_phase, then hide after that state's length
        // through Utils.SetTimeout rather than inside the coroutine.
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("enemy_phase") == true);
        float duration = animator.GetCurrentAnimatorStateInfo(0).length;
        Utils.SetTimeout(() =>
        {
            _playerRoundEffect.gameObject.SetActive(false);
            _enemyRoundEffect.gameObject.SetActive(false);
            gameObject.SetActive(false);
            _callback();
        }, duration);
    }
}
