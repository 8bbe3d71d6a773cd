/*
 * Tween actions store a start value, end value, ease and duration. On Execute, a subclass snaps a
 * GameObject to the start value and tweens it to the end value with DOTween, passing on the start,
 * update and complete callbacks. The generic base only holds the settings and does nothing on
 * Execute. The position, scale and fade subclasses differ only in what property they tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace UTween
{
    public class TweenAction<T> : ITweenAction
    {
        public TweenAction() { }

        public TweenAction(T startValue, T endValue, float duration)
        {
            this.startValue = startValue;
            this.endValue = endValue;
            this.duration = duration;
        }

        public T startValue { get; set; }
        public T endValue { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it keeps the enum's default value unless it is
        /// assigned before Execute.
        /// </summary>
        public Ease ease { get; set; }
        public float duration { get; set; }

        public virtual void Execute(GameObject target, TweenCallback onStart, TweenCallback onComplete, TweenCallback onUpdate)
        {
        }
    }

    public class PositionAction : TweenAction<Vector3>
    {
        public PositionAction(Vector3 startValue, Vector3 endValue, float duration) : base(startValue, endValue, duration) { }

        /// <summary>
        /// Uses localPosition, so start and end are relative to the parent; snapping to startValue
        /// first makes every run begin from the same place.
        /// </summary>
        public override void Execute(GameObject target, TweenCallback onStart, TweenCallback onComplete, TweenCallback onUpdate)
        {
            //重置所有状态为初始状态
            target.transform.localPosition = startValue;

            //执行tween动画
            target.transform.DOLocalMove(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }

    public class ScaleAction : TweenAction<Vector3>
    {
        public ScaleAction(Vector3 startValue, Vector3 endValue, float duration) : base(startValue, endValue, duration) { }

        /// <summary>
        /// 缩放特效
        /// </summary>
        /// <param name="target"></param>
        /// <param name="onStart"></param>
        /// <param name="onComplete"></param>
        public override void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null, TweenCallback onUpdate = null)
        {
            // The default arguments on this override apply only when it is called through a
            // ScaleAction reference; called through the base type, all three callbacks must be
            // passed.
            target.transform.localScale = startValue;
            target.transform.DOScale(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }

    public class FadeAction : TweenAction<float>
    {
        public FadeAction(float startValue, float endValue, float duration) : base(startValue, endValue, duration) { }

        /// <summary>
        /// 淡入淡出
        /// </summary>
        /// <param name="target"></param>
        /// <param name="onStart"></param>
        /// <param name="onComplete"></param>
        public override void Execute(GameObject target, TweenCallback onStart = null, TweenCallback onComplete = null, TweenCallback onUpdate = null)
        {
            // Needs an Image on the target itself, not on a child; without one, ArgumentException
            // is thrown before any state changes.
            var image = target.GetComponent<Image>();
            if (image == null)
            {
                throw new System.ArgumentException("Can't found Image component in target.");
            }

            //重置所有状态为初始状态
            var color = image.color;
            // Only alpha is reset, and red, green and blue keep their values, since DOFade also
            // changes only alpha.
            color.a = startValue;
            image.color = color;

            image.DOFade(endValue, duration).SetEase(ease).OnStart(onStart).OnUpdate(onUpdate).OnComplete(onComplete);
        }
    }
}
