using UnityEngine;
using DG.Tweening;

namespace UTween
{
    /// <summary>
    /// A transition that a view plays on a game object when it enters or exits (ViewParams).
    /// </summary>
    public interface ITweenAction
    {
        void Execute(GameObject target, TweenCallback onStart, TweenCallback onComplete, TweenCallback onUpdate);
    }
}
