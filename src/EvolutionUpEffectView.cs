/*
 * Reuses the level-up effect panel to play the evolution animation once, then closes itself under
 * its own view type.
 */
using Spine.Unity;
using UnityEngine;

public class EvolutionUpEffectView : LevelUpEffectView
{
    public const string UI_RES_NAME = "LevelUpEffectPanel";
   
    protected override void PlayAnimation()
    {
        _sg.AnimationState.SetAnimation(0, "ui_evolution_up", false);
    }

    protected override void Close()
    {
        Game.ViewManager.CloseView<EvolutionUpEffectView>();
    }
}
