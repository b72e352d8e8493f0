/*
 * Holds rainbow lightning timings in frames: the emission interval, speed and minimum travel time,
 * the wait after all bolts connect, the destroy animation, and the spacing between bonus triggers.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class RainbowGroup
    {
        [Tooltip("彩球发射闪电间隔帧数")]
        public int lightningIntervalFrame = 5;

        /// <summary>
        /// This is far above the kite's flySpeed of 160 and the bomb's spread speed of 600.
        /// </summary>
        [Tooltip("彩球闪电移动速度")]
        public int lightningSpeed = 4000;

        [Tooltip("彩球闪电移动需要的最小时间")]
        public int lightningMinNeedFrame = 10;

        [Tooltip("所有闪电连线完成后，等待时间")]
        public int afterLightningDelayFrame = 15;

        [Tooltip("等待结束后，播放销毁动画时间")]
        public int destroyColorChipFrame = 15;

        [Tooltip("rainbow和其它bonus组合后激活bonus时间间隔")]
        public int triggerBonusDeltaFrame = 10;
    }
}
