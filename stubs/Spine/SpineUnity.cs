// Stands in for the Spine Unity runtime: SkeletonDataAsset (reads the Spine JSON export it names), SkeletonRenderer,
// SkeletonAnimation (advances its AnimationState each frame), SkeletonUtility(Bone),
// MeshGenerator, WaitForSpineAnimationComplete. Headless: nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public TextAsset skeletonJSON;
        public float scale = 0.01f;
        [NonSerialized] SkeletonData skeletonData;
        [NonSerialized] AnimationStateData stateData;

        /// <summary>
        /// quiet is ignored, and a missing skeletonJSON gives an empty SkeletonData; the runtime
        /// returns null there and logs an error unless quiet is set.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
                skeletonData = skeletonJSON == null ? new SkeletonData { name = name } : SkeletonData.FromJson(skeletonJSON.text, name, scale);
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData() => stateData ??= new AnimationStateData(GetSkeletonData(false));

        internal static AnimationStateData StateDataOf(SkeletonDataAsset asset) =>
            asset != null ? asset.GetAnimationStateData() : new AnimationStateData(new SkeletonData());
    }

    /// <summary>
    /// Empty here; the runtime's MeshGenerator builds the skeleton's render mesh.
    /// </summary>
    public class MeshGenerator { }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] protected Skeleton skeletonState;
        [NonSerialized] public bool valid;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { Initialize(false); return skeletonState; } }
        public Skeleton skeleton => Skeleton;

        public virtual void Awake() => Initialize(false);

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            skeletonState = new Skeleton(SkeletonDataAsset.StateDataOf(skeletonDataAsset).skeletonData);
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] protected string _animationName;
        public bool loop;
        [NonSerialized] AnimationState animState;

        public AnimationState AnimationState { get { Initialize(false); return animState; } }
        public AnimationState state => AnimationState;

        public string AnimationName
        {
            get { TrackEntry e = AnimationState.GetCurrent(0); return e == null ? null : e.Animation.Name; }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value)) AnimationState.ClearTrack(0);
                else AnimationState.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            animState = new AnimationState(SkeletonDataAsset.StateDataOf(skeletonDataAsset));
            if (!string.IsNullOrEmpty(_animationName)) animState.SetAnimation(0, _animationName, loop);
        }

        /// <summary>
        /// Only advances the AnimationState; the runtime's Update also applies it to the skeleton
        /// and updates the world transforms.
        /// </summary>
        public virtual void Update() => AnimationState.Update(Time.deltaTime);
    }

    public class SkeletonUtilityBone : MonoBehaviour
    {
        public enum Mode { Follow, Override }
        public string boneName;
        public Mode mode;
        public bool position, rotation, scale;
        [NonSerialized] public Bone bone;
    }

    public class SkeletonUtility : MonoBehaviour
    {
        public GameObject SpawnBone(Bone bone, Transform parent, SkeletonUtilityBone.Mode mode, bool pos, bool rot, bool sca)
        {
            var go = new GameObject(bone.Data.Name);
            go.transform.SetParent(parent, false);
            SkeletonUtilityBone b = go.AddComponent<SkeletonUtilityBone>();
            b.boneName = bone.Data.Name;
            b.bone = bone;
            b.mode = mode;
            b.position = pos;
            b.rotation = rot;
            b.scale = sca;
            go.transform.localPosition = new Vector3(bone.X, bone.Y, 0);
            go.transform.localRotation = Quaternion.Euler(0, 0, bone.Rotation);
            go.transform.localScale = new Vector3(bone.ScaleX, bone.ScaleY, 1);
            return go;
        }
    }

    public class WaitForSpineAnimationComplete : CustomYieldInstruction
    {
        bool fired;
        public WaitForSpineAnimationComplete(TrackEntry trackEntry)
        {
            if (trackEntry == null) fired = true;
            else trackEntry.Complete += e => fired = true;
        }
        public override bool keepWaiting => !fired;
    }
}
