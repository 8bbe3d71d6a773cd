/*
 * Shows a one-shot Spine celebration on the level-up effect panel. On entry it turns the
 * background music down to 0.1, plays a sound and starts the non-looping animation, and when Spine
 * reports the track complete the view closes itself. Subclasses change only the animation name and
 * the type passed to CloseView.
 */
using Spine.Unity;
using UnityEngine;

public class LevelUpEffectView : BaseView
{
    public const string UI_RES_NAME = "LevelUpEffectPanel";
    protected SkeletonGraphic _sg;

    public LevelUpEffectView()
    {

    }

    public override void Init()
    {
        base.Init();
        _sg = gameObject.GetComponentInChildren<SkeletonGraphic>();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        Game.SoundManager.SetBGMVolume(0.1f);
        Game.SoundManager.PlaySound("audio_level_up");
        this.PlayAnimation();
    }

    protected virtual void PlayAnimation()
    {
        _sg.AnimationState.SetAnimation(0, "ui_level_up", false);
    }

    protected void OnAnimationCompleted(Spine.TrackEntry d)
    {
        Close();
    }

    public override void AddListener()
    {
        base.AddListener();
        // Subscribed here and removed in RemoveListener, so the automatic close is wired only
        // while listeners are attached.
        _sg.AnimationState.Complete += OnAnimationCompleted;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        _sg.AnimationState.Complete -= OnAnimationCompleted;
    }

    protected virtual void Close()
    {
        Game.ViewManager.CloseView<LevelUpEffectView>();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
