/*
 * Holds swap animation lengths in frames for successful and failed swaps. It also holds float
 * timings for when the hint appears, how long it lasts and how often it repeats.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class SwapGroup
    {
        [Tooltip("成功匹配交换动画的帧数")]
        public int swapSuccessFrame = 12;

        [Tooltip("失败匹配交换动画的帧数")]
        public int swapFailFrame = 20;

        [Tooltip(" 棋盘稳定之后多长时间出现提示")]
        public float swapTipDelay = 5.0f;

        [Tooltip("单次提示持续时间")]
        public float swapTipDuration = 5.0f;

        [Tooltip("两次提示之间的间隔时间")]
        public float swapTipDeltaTime = 10.0f;
    }
}
