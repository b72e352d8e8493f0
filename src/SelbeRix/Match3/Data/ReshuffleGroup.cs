/*
 * Holds the scale curve, peak scale, duration and per-row stagger for the reshuffle animation.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class ReshuffleGroup
    {
        [Tooltip("Reshuffe时棋子缩放的曲线，Y轴的0是初始缩放,最后需要回到0")]
        public AnimationCurve reshuffleScaleCurve;

        [Tooltip("放大的最大值")]
        public float ScaleLimit = 2;

        [Tooltip("从放大到变会原大小所持续的时间")]
        public float ScaleDuring = .8f;

        /// <summary>
        /// Unlike the cell stagger in BackgroundGroup, this is a plain time, not a multiple of the
        /// duration.
        /// </summary>
        [Tooltip("每行之间的时间增量，即两行之间的间隔时间")]
        public float ScaleLineDeltaTime = .15f;
    }
}
