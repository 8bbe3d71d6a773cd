/*
 * End-of-battle banner: the boxed int in data picks a win or lose effect, which is loaded
 * asynchronously and parented under this view. A coroutine on Game.Mono closes the view after the
 * effect plays, and a tap on the view shortens the wait. OnExit stops any pending coroutine and
 * destroys the spawned effect, so the next opening starts empty.
 */
using System.Collections;
using SRF;
using UnicLegend;
using UnityEngine;

public class CombatReportView : BaseView
{
    public const string UI_RES_NAME = "CombatReportPanel";
    public const int COMBAT_WIN = 1;

    private Coroutine _coroutine;

    public override void OnEnter()
    {
        base.OnEnter();
        // With the guide enabled only the combat track is stopped; otherwise both turn tracks are
        // stopped.
        if (GameData.GuideEnable)
        {
            Game.SoundManager.StopBGM("audio_bgm_player_combat");
        }
        else
        {
            Game.SoundManager.StopBGM("audio_bgm_enemy_turn");
            Game.SoundManager.StopBGM("audio_bgm_player_turn");
        }

        // Unboxing requires data to be an int; any value other than COMBAT_WIN takes the lose
        // path.
        int result = (int)data;
        if (result == COMBAT_WIN)
        {
            PrefabUtils.GetGameObjectAsync("stage_clear", (effect) =>
            {
                UIUtils.SetTransforLayer(effect, "FrontUI", true);
                effect.transform.SetParent(transform, false);

                var animator = effect.GetComponent<Animator>();
                _coroutine = Game.Mono.StartCoroutine(Wait(animator, 5.0f));
                // The first tap clears its own handler and restarts Wait with no delay. This skips
                // the rest of the 5-second pause but still plays the close animation.
                UIEventTrigger.Get(gameObject).onClick = (go) =>
                {
                    UIEventTrigger.Get(gameObject).onClick = null;
                    Game.Mono.StopCoroutine(_coroutine);
                    _coroutine = Game.Mono.StartCoroutine(Wait(animator));
                };
                Game.SoundManager.PlaySound("audio_battle_win");
            });
        }
        else
        {
            PrefabUtils.GetGameObjectAsync("game_over", (effect) =>
            {
                UIUtils.SetTransforLayer(effect, "FrontUI", true);
                effect.transform.SetParent(transform, false);

                // 失败后关闭战斗界面
                Game.ViewManager.CloseView<BattleMapView>(false);
                _coroutine = Game.Mono.StartCoroutine(Wait(5.0f));
                // On a loss, a tap cancels the timer and closes the view at once.
                UIEventTrigger.Get(gameObject).onClick = (go) =>
                {
                    UIEventTrigger.Get(gameObject).onClick = null;
                    Game.Mono.StopCoroutine(_coroutine);
                    Close();
                };

                Game.SoundManager.PlaySound("audio_battle_lose");
            });
        }
    }

    /// <summary>
    /// After the delay, sets the animator's continue flag, waits for the stage_clear_close state,
    /// then waits for that state's length before closing.
    /// </summary>
    static private IEnumerator Wait(Animator animator, float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);

        yield return new WaitUntil(() => animator.isInitialized);
        animator.SetBool("continue", true);
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("stage_clear_close") == true);
        float duration = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(duration);
        Close();
    }

    static private IEnumerator Wait(float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);
        Close();
    }

    /// <summary>
    /// Static so the static coroutines can close the view without an instance reference.
    /// </summary>
    static private void Close()
    {
        Game.ViewManager.CloseView<CombatReportView>();
    }

    public override void OnExit()
    {
        base.OnExit();

        if (_coroutine != null)
            Game.Mono.StopCoroutine(_coroutine);
        _coroutine = null;
        transform.DestroyChildren();
    }

    public override void Unload()
    {
        base.Unload();
    }
}
