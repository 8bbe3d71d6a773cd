/*
 * Wraps the Spine runtime for UI SkeletonGraphic and scene SkeletonAnimation components. Creation
 * helpers give a graphic its data asset, the shared default material and an optional skin, then
 * rebuild it. Playback helpers set or queue animations on a track (the priority argument),
 * optionally clipped by frame numbers at a fixed 30 frames per second. Event helpers come in
 * Set/Clean pairs that add and remove delegates on the AnimationState, and time helpers move track
 * time or change time scale. Two static materials, built once from shaders, are shared by every
 * graphic that uses them.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

public static class SpineUtils {

    /// <summary>
    /// Built once when the class is first used; every graphic given this material shares the same
    /// instance, so editing its properties changes them all.
    /// </summary>
    public static readonly Material defaultMat = new Material(Shader.Find("Spine/SkeletonGraphic (Premultiply Alpha)"));
    public static readonly Material greyMat = new Material(Shader.Find("UI/UIGrey"));

    #region 

    /// <summary>
    /// Reuses an existing SkeletonGraphic on obj or adds one, so a second call reconfigures rather
    /// than stacks components; Initialize(true) forces a rebuild from the new data asset, and
    /// raycasts are turned off so the animation doesn't catch UI clicks.
    /// </summary>
    public static SkeletonGraphic Spine_CreateSkeletonGraphic(GameObject obj, SkeletonDataAsset skeletonDataAsset)
    {
        var animation = obj.GetComponent<SkeletonGraphic>();
        if (animation == null)
        {
            animation = obj.AddComponent<SkeletonGraphic>();
        }
        animation.skeletonDataAsset = skeletonDataAsset;
        animation.material = defaultMat;
        animation.Initialize(true);
        animation.raycastTarget = false;
        animation.timeScale = 1;
        return animation;
    }

    public static SkeletonGraphic Spine_CreateSkeletonGraphic(GameObject obj, SkeletonDataAsset skeletonDataAsset,string defaultSkinName)
    {
        var animation = obj.GetComponent<SkeletonGraphic>();
        if (animation == null)
        {
            animation = obj.AddComponent<SkeletonGraphic>();
        }
        animation.skeletonDataAsset = skeletonDataAsset;
        animation.material = defaultMat;
        // Set before Initialize so the skin is applied when the skeleton is built.
        animation.initialSkinName = defaultSkinName;
        animation.Initialize(true);
        animation.raycastTarget = false;
        animation.timeScale = 1;
        return animation;
    }

    /// <summary>
    /// Returns the entry currently playing on that track, or null when the track is empty.
    /// </summary>
    public static TrackEntry Spine_GetCurrent(SkeletonAnimation animation, int trackEntryIndex)
    {
        return animation.state.GetCurrent(trackEntryIndex);
    }

    /// <summary>
    /// priority is used as the track index; time is a float, so the seconds overload of
    /// Spine_JumpToTime positions the new entry, e.g. time 0.5 starts half a second in.
    /// </summary>
    public static TrackEntry Spine_PlayAnimation(SkeletonAnimation animation, string animName, bool isLoop = false, float time = 0, int priority = 0)
    {
        if (animation == null)
        {
            Debug.LogError("SkeletonAnimation" + "====> is null");
            return null;
        }
        var trackEntry = animation.state.SetAnimation(priority, animName, isLoop);
        Spine_JumpToTime(trackEntry, time);
        return trackEntry;
    }

    public static TrackEntry Spine_SetAnimation(SkeletonGraphic sg, string animName, bool loop = false, int startFrame = 0, int endFrame = 0, int priority = 0)
    {
        if (sg == null)
        {
            Debug.LogError("SkeletonGraphic" + "====> is null");
            return null;
        }
        var trackEntry = sg.AnimationState.SetAnimation(priority, animName, loop);
        var animationEnd = trackEntry.AnimationEnd;
        // Frames are counted at a fixed 30 per second: for an animation 2 s long totalFrames is
        // 60, and startFrame 15 gives 15 / 60 * 2 = 0.5 s, which is startFrame / 30 seconds.
        var totalFrames = trackEntry.AnimationEnd * 30;
        // startFrame is divided by a float, so there is no integer truncation.
        trackEntry.AnimationStart = startFrame / totalFrames * animationEnd;
        // endFrame 0 keeps the animation's full length; any other value clips the end the same
        // way, e.g. endFrame 45 on the 2 s animation gives 1.5 s.
        if (endFrame != 0)
        {
            trackEntry.AnimationEnd = endFrame / totalFrames * animationEnd;
        }
        return trackEntry;
    }

    /// <summary>
    /// Same frame clipping as Spine_SetAnimation, but the entry is queued behind whatever is
    /// already on the track, with delay 0, instead of replacing it.
    /// </summary>
    public static TrackEntry Spine_AddAnimation(SkeletonGraphic sg, string animName, bool isLoop = false, int startFrame = 0, int endFrame = 0, int priority = 0)
    {
        if (sg == null)
        {
            Debug.LogError("SkeletonGraphic" + "====> is null");
            return null;
        }
        var trackEntry = sg.AnimationState.AddAnimation(priority, animName, isLoop, 0);
        var animationEnd = trackEntry.AnimationEnd;
        var totalFrames = trackEntry.AnimationEnd * 30;
        trackEntry.AnimationStart = startFrame / totalFrames * animationEnd;
        if (endFrame != 0)
        {
            trackEntry.AnimationEnd = endFrame / totalFrames * animationEnd;
        }
        return trackEntry;
    }

    /// <summary>
    /// Mixes track 0 out to the empty animation over 1 second; the literal 0 binds to the int
    /// (frame) overload of Spine_JumpToTime, which also yields time 0.
    /// </summary>
    public static TrackEntry Spine_SetEmptyAnimation(SkeletonGraphic sg)
    {
        if (sg == null)
        {
            Debug.LogError("SkeletonGraphic" + "====> is null");
            return null;
        }
        var trackEntry = sg.AnimationState.SetEmptyAnimation(0, 1);
        Spine_JumpToTime(trackEntry, 0);
        return trackEntry;
    }

    public static void Spine_SetAnimationFlipX(SkeletonAnimation animation, bool flipX)
    {
        animation.skeleton.FlipX = flipX;
    }

    public static void Spine_SetAnimationFlipX(SkeletonGraphic animation, bool flipX)
    {
        animation.Skeleton.FlipX = flipX;
    }

    public static void Spine_SetAnimationFlipY(SkeletonAnimation animation, bool flipY)
    {
        animation.skeleton.FlipY = flipY;
    }

    /// <summary>
    /// Each Set adds a delegate and its Clean twin removes it; removal only matches an equal
    /// delegate, so a fresh lambda passed to Clean removes nothing.
    /// </summary>
    public static void Spine_SetStartEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Start += callback;
    }

    public static void Spine_CleanStartEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Start -= callback;
    }

    public static void Spine_SetEndEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.End += callback;
    }

    public static void Spine_CleanEndEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.End -= callback;
    }

    public static void Spine_SetCompleteEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Complete += callback;
    }

    public static void Spine_CleanCompleteEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Complete -= callback;
    }

    public static void Spine_SetStartEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Start += callback;
    }

    public static void Spine_CleanStartEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Start -= callback;
    }

    public static void Spine_SetEndEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.End += callback;
    }

    public static void Spine_CleanEndEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.End -= callback;
    }

    public static void Spine_SetCompleteEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Complete += callback;
    }

    public static void Spine_CleanCompleteEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Complete -= callback;
    }

    /// <summary>
    /// Interrupt fires when another animation replaces the entry on its track.
    /// </summary>
    public static void Spine_SetInterruptEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Interrupt += callback;
    }

    public static void Spine_SetInterruptEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Interrupt += callback;
    }

    public static void Spine_CleanInterruptEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Interrupt -= callback;
    }

    public static void Spine_CleanInterruptEvent(SkeletonGraphic animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.AnimationState.Interrupt -= callback;
    }

    /// <summary>
    /// Dispose fires when the AnimationState releases an entry.
    /// </summary>
    public static void Spine_SetDisposeEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Dispose += callback;
    }

    public static void Spine_CleanDisposeEvent(SkeletonAnimation animation, AnimationState.TrackEntryDelegate callback)
    {
        animation.state.Dispose -= callback;
    }

    /// <summary>
    /// Event delivers custom events keyed in the animation, with the Event data passed alongside
    /// the entry.
    /// </summary>
    public static void Spine_SetCustomEvent(SkeletonAnimation animation, AnimationState.TrackEntryEventDelegate callback)
    {
        animation.state.Event += callback;
    }

    public static void Spine_CleanCustomEvent(SkeletonAnimation animation, AnimationState.TrackEntryEventDelegate callback)
    {
        animation.state.Event -= callback;
    }

    public static void Spine_SetCustomEvent(SkeletonGraphic animation, AnimationState.TrackEntryEventDelegate callback)
    {
        animation.AnimationState.Event += callback;
    }

    public static void Spine_CleanCustomEvent(SkeletonGraphic animation, AnimationState.TrackEntryEventDelegate callback)
    {
        animation.AnimationState.Event -= callback;
    }

    public static void Spine_JumpToTime(TrackEntry trackEntry, float time)
    {
        trackEntry.TrackTime = time;
    }

    /// <summary>
    /// Converts a frame number at 30 per second, e.g. frame 45 becomes 1.5 s; an int argument picks
    /// this overload, a float one the seconds overload above.
    /// </summary>
    public static void Spine_JumpToTime(TrackEntry trackEntry, int frame)
    {
        trackEntry.TrackTime = frame / 30f;
    }

    /// <summary>
    /// Three scopes: the component's own scale, the whole AnimationState, or a single TrackEntry.
    /// </summary>
    public static void Spine_SetTimeScale(SkeletonAnimation animation, float timeScale)
    {
        animation.timeScale = timeScale;
    }

    public static void Spine_SetTimeScale(AnimationState animationState, float timeScale)
    {
        animationState.TimeScale = timeScale;
    }

    public static void Spine_SetTimeScale(TrackEntry trackEntry, float timeScale)
    {
        trackEntry.TimeScale = timeScale;
    }

    #endregion

    #region 自定义

    public static void GreyRoleAnimation(SkeletonGraphic sg)
    {
        if (sg != null)
            sg.material = greyMat;
    }

    /// <summary>
    /// Restores the shared default material rather than whatever material the graphic had before
    /// greying.
    /// </summary>
    public static void UnGreyRoleAnimation(SkeletonGraphic sg)
    {
        if (sg != null)
            sg.material = defaultMat;
    }



    #endregion
}
