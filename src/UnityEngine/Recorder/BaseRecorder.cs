/*
 * Recorder option enums. Frame rates and image sources are single-bit [Flags] values that can be
 * combined, while aspect ratios are plain values.
 */
using System;
using UnityEngine.Recorder.Base;

namespace UnityEngine.Recorder
{
    /// <summary>
    /// Each rate is its own bit, so a set of allowed rates fits in one value.
    /// </summary>
    [Flags]
    public enum EFrameRate
    {
        FR_CUSTOM = 0x1,
        FR_23 = 0x4,
        FR_24 = 0x8,
        FR_25 = 0x10,
        FR_29 = 0x20,
        FR_30 = 0x40,
        FR_50 = 0x80,
        FR_59 = 0x100,
        FR_60 = 0x200
    }

    public enum EImageAspect
    {
        x16_9,
        x16_10,
        x19_10,
        x5_4,
        x4_3
    }

    [Flags]
    public enum EImageSource
    {
        ActiveCameras = 0x1,
        SceneView = 0x2,
        MainCamera = 0x4,
        TaggedCamera = 0x8,
        RenderTexture = 0x10
    }
}
