/*
 * Holds float timings for the camera's level-start preview and for its move to the next region
 * once the current region's goals are done, plus a clipping offset.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class CameraGroup
    {
        [Tooltip("关卡开始后延时多长时间开始预览整个区域")]
        public float previewDelay = 1.0f;

        [Tooltip("关卡开始后开始预览时，相机移动到另一个区域所需的时间")]
        public float previewDuring = 2.0f;

        [Tooltip("完成当前区域的目标后，延时多长时间后相机开始移动到下一个区域")]
        public float moveDelay = 0.2f;

        [Tooltip("完成当前区域的目标后，相机移动到另一个区域所需的时间")]
        public float moveDuring = 1.5f;

        [Tooltip("相对区域裁剪时相对于当前区域的偏移量")]
        public float clipOffset = 0.3f;
    }
}
