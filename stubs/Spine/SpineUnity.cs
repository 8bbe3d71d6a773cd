// Stand-in of spine-unity (namespace Spine.Unity), not its code: the skeleton components and the
// data asset, written from spine-unity's documented behaviour. A component builds its Skeleton and
// AnimationState from its SkeletonDataAsset in Awake (Initialize(false) keeps what is built;
// Clear drops it) and moves the AnimationState on by Time.deltaTime times its timeScale in Update,
// so an inactive or disabled one stands still. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    // The skeleton's data as the engine's asset reader fills it: the animations' names with their
    // lengths in seconds, index by index, and the slots' names.
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public const float DefaultDuration = 1f;
        public string[] animationNames = new string[0];
        public float[] animationDurations = new float[0];
        public string[] slotNames = new string[0];

        internal float Duration(string animation)
        {
            int i = Array.IndexOf(animationNames ?? new string[0], animation);
            return i >= 0 && animationDurations != null && i < animationDurations.Length ? animationDurations[i] : DefaultDuration;
        }

        internal Skeleton NewSkeleton() => new Skeleton(slotNames ?? new string[0]);

        // spine-unity drops its loaded data here; the stand-in's data is the fields themselves.
        public void Clear() { }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public Skeleton skeleton;

        public virtual void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            skeleton = skeletonDataAsset != null ? skeletonDataAsset.NewSkeleton() : null;
        }

        public virtual void Awake() => Initialize(false);
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        [NonSerialized] public Spine.AnimationState state;

        public override void Initialize(bool overwrite)
        {
            if (skeleton != null && !overwrite) return;
            base.Initialize(true);
            state = skeleton != null ? new Spine.AnimationState(skeletonDataAsset.Duration) : null;
        }

        public virtual void Update() => state?.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;
        Skeleton _skeleton;
        Spine.AnimationState _state;

        public Skeleton Skeleton => _skeleton;
        public Spine.AnimationState AnimationState => _state;

        /// <summary>Builds the skeleton and its animation state (and plays startingAnimation on track 0), unless built already and not overwrite.</summary>
        public void Initialize(bool overwrite)
        {
            if (_skeleton != null && !overwrite) return;
            Clear();
            if (skeletonDataAsset == null) return;
            _skeleton = skeletonDataAsset.NewSkeleton();
            _state = new Spine.AnimationState(skeletonDataAsset.Duration);
            if (!string.IsNullOrEmpty(startingAnimation)) _state.SetAnimation(0, startingAnimation, startingLoop);
        }

        public void Clear()
        {
            _skeleton = null;
            _state = null;
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        public virtual void Update() => _state?.Update(Time.deltaTime * timeScale);
    }

    // Editor pickers for a string field; they change nothing at run time.
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSlot : System.Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAttachment : System.Attribute
    {
        public SpineAttachment(bool currentSkinOnly = true, bool returnAttachmentPath = false, string dataField = "") { }

        /// <summary>The attachment that a "skin/slot/attachment" path names.</summary>
        public static Attachment GetAttachment(string attachmentPath, SkeletonDataAsset skeletonDataAsset) =>
            string.IsNullOrEmpty(attachmentPath) ? null : new Attachment(attachmentPath.Split('/').Last());
    }
}
