/*
 * Interfaces that let Spine Unity components expose their animation state, skeleton, data asset or
 * renderer. The file also defines the mesh buffer struct and the bone and mesh callbacks.
 */
namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface IHasSkeletonComponent
    {
        ISkeletonComponent SkeletonComponent { get; }
    }

    public interface IHasSkeletonDataAsset
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }

    public interface IHasSkeletonRenderer
    {
        SkeletonRenderer SkeletonRenderer { get; }
    }

    /// <summary>
    /// The three events share UpdateBonesDelegate, which takes an ISkeletonAnimation.
    /// </summary>
    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }

    /// <summary>
    /// Passing this struct copies its fields, but the arrays are references, so element writes made
    /// by a MeshGeneratorDelegate reach the caller's buffers.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
