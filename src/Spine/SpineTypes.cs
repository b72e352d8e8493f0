/*
 * Small Spine runtime contracts and enums. They cover update and ordering hooks for constraints,
 * access to the renderer object, texture loading, and the blend, mix, path and wrap modes.
 */
using System;

namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    public interface IUpdatable
    {
        void Update();
    }

    /// <summary>
    /// Constraints add an Order to the Update contract, which lets their update sequence be sorted.
    /// </summary>
    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface IHasRendererObject
    {
        object RendererObject { get; }
    }

    public enum MixDirection
    {
        In,
        Out
    }

    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    /// <summary>
    /// Load receives the atlas page and its path; Unload receives the texture back as an object.
    /// </summary>
    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// NoRotationOrReflection is 1 and NoScale is 2; NoScaleOrReflection, 6, adds bit 4, and
    /// OnlyTranslation, 7, combines all three.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }
}
