/*
 * Static helpers that move a Transform with DOTween and then call back. Each method builds a new
 * Sequence, appends one or more tweens, and then appends a callback that receives the target
 * Transform. The callback therefore runs only after every appended tween has finished. The
 * sequence is not returned, so callers cannot pause or kill it through these methods.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TweenManager : SingleBase
{
    //移动单个坐标
    public static void MoveTo(Transform target, Vector3 destPos, float time, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // AppendCallback makes the callback run when the move
        // finishes.
        seq.Append(target.DOMove(destPos, time));
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }

    //移动多个坐标
    public static void MoveTo(Transform target, Vector3[] path, float time, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // Each point is its own leg lasting time seconds, so three points at 0.5 take 1.5 seconds
        // before the callback.
        for (int i = 0; i < path.Length; i++)
        {
            seq.Append(target.DOMove(path[i], time).SetEase(Ease.InOutSine));
        }
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }

    public static void MoveTo(Transform target, Vector3[] path, float[] time, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // time must hold at least path.Length entries; leg i lasts time[i] with linear easing,
        // unlike the InOutSine legs above.
        for (int i = 0; i < path.Length; i++)
        {
            seq.Append(target.DOMove(path[i], time[i]).SetEase(Ease.Linear));
        }
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }

    public struct TweenParam
    {
        public Action<object> callback;
        public string tweenType;

        public TweenParam(string tweenType, Action<object> callback)
        {
            this.callback = callback;
            this.tweenType = tweenType;
        }
    }

    //创建沿曲线运动的路线
    public static void MoveToByPath(Transform target, Vector3[] path, float duration, TweenCallback<int> waypointChange = null, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // CatmullRom gives a smooth curve through every point over the whole duration, and
        // waypointChange receives the index of each waypoint as it is reached.
        seq.Append(target.DOPath(path, duration, PathType.CatmullRom, PathMode.Ignore).SetEase(Ease.Linear).OnWaypointChange(waypointChange));
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }

    //技能移动路线
    public static void MoveToBySkillPath(Transform target, Vector3[] path, float time, TweenCallback<int> waypointChange = null, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // PathType.Linear moves in straight segments between the points, unlike the curved path of
        // MoveToByPath.
        seq.Append(target.DOPath(path, time, PathType.Linear, PathMode.Full3D).SetEase(Ease.Linear).OnWaypointChange(waypointChange));
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }

    public static void MoveToByPath(Transform target, Vector3[] path, float[] time, Action<object> callback = null)
    {
        Sequence seq = DOTween.Sequence();
        // time[i] is the time to reach path[i], so the curve takes the sum of the first path.Length
        // entries.
        float duration = 0f;
        for (int i = 0; i < path.Length; i++)
        {
            // For time {0.5, 1, 1.5}, the whole curve takes 3 seconds.
            duration += time[i];
        }
        seq.Append(target.DOPath(path, duration, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear));
        seq.AppendCallback(delegate()
        {
            if (callback != null)
                callback(target);
        });
    }
}
