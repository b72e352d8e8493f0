/*
 * Holds bomb timings in frames, the spread speed, and a BlastWave describing how surrounding
 * pieces are pushed.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class BombGroup
    {
        [Tooltip("爆炸的冲击波相关设置,目标是被波及的所有棋子")]
        public BlastWave blastWave;

        /// <summary>
        /// This field has no initializer, unlike its siblings, so a new instance starts at 0
        /// frames.
        /// </summary>
        [Tooltip("从爆炸（ExplodeDelayFrame之后）到伤害到第一个相邻棋子所需的时间")]
        public int HitDelayFrame;


        [Tooltip("bomb从触发，到爆炸的时间，即蓄力动画播放时间")]
        public int explodeDelayFrame = 20;

        [Tooltip("bomb爆炸扩散速度")]
        public int explosionSpreadSpeed = 600;

        [Tooltip("逻辑上棋子受爆炸影响的间隔时间")]
        public int waveIntervalFrame = 20;
    }
}
