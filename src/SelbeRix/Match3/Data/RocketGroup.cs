/*
 * Holds rocket settings: one BlastWave for pieces around those destroyed, one for the destroyed
 * pieces themselves, and frame delays for the explosion, the first hit and later hits.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class RocketGroup
    {
        [Tooltip("爆炸的冲击波相关设置，目标是被销毁棋子周围的棋子")]
        public BlastWave blastWave;

        [Tooltip("爆炸的冲击波相关设置,目标是被rocket销毁的棋子")]
        public BlastWave blastWaveForDestroy;

        [Tooltip("从触发rocket，到rocket开始爆炸所需的时间")]
        public int explodeDelayFrame = 14;

        [Tooltip("从爆炸（ExplodeDelayFrame之后）到伤害到第一个相邻棋子所需的时间")]
        public int hitDelayFrame = 2;
        
        [Tooltip("火箭触发棋子销毁间隔帧数")]
        public int hitIntervalFrame = 1;
    }
}
