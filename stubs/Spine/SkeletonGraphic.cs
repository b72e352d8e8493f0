// Stands in for the Spine Unity runtime's SkeletonGraphic: a UI graphic whose AnimationState advances each frame.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;
        public bool startingLoop;
        [NonSerialized] Skeleton skeletonState;
        [NonSerialized] AnimationState animState;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeletonState; } }
        public SkeletonData SkeletonData => Skeleton.data;
        public AnimationState AnimationState { get { Initialize(false); return animState; } }

        protected override void Awake() { base.Awake(); Initialize(false); }

        public void Initialize(bool overwrite)
        {
            if (animState != null && !overwrite) return;
            AnimationStateData data = SkeletonDataAsset.StateDataOf(skeletonDataAsset);
            skeletonState = new Skeleton(data.skeletonData);
            animState = new AnimationState(data);
            if (!string.IsNullOrEmpty(startingAnimation)) animState.SetAnimation(0, startingAnimation, startingLoop);
        }

        /// <summary>
        /// Only advances the AnimationState; the runtime also applies the animation to the skeleton
        /// and rebuilds the mesh each frame.
        /// </summary>
        public virtual void Update() => AnimationState.Update(Time.deltaTime);
    }
}
