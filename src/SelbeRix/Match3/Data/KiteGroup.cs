/*
 * Holds kite settings: a flight curve, a BlastWave, path-search step sizes and angles, a field of
 * view, speed and minimum flight time. It also holds frame delays for take-off damage, take-off,
 * the landing trigger and target protection.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class KiteGroup
    {
        [Tooltip("kite 触发后飞行的速度曲线，Y轴的0是初始位置，1是移动到的目标位置")]
        public AnimationCurve flyingCurve;

        [Tooltip("爆炸的冲击波相关设置")]
        public BlastWave blastWave;

        [Tooltip("计算飞行路线所用的数据，搜索目标时每次在当前方向上向前移动的距离，距离的单位可以参考Cell的单位")]
        public float flyingPathPointStep = 0.5f;

        [Tooltip("计算飞行路线所用的数据，搜索目标时每次旋转的角度值")]
        public float flyingPathAngleStep = 20;

        [Tooltip("计算飞行路线所用的数据，kite 的初始角度，Up为0")]
        public float initAngle = 26;

        [Tooltip("计算飞行路线所用的数据，kite 的偏移角度，Up为0")]
        public float offsetAngle = 26;

        [Tooltip("kite的视野，如果目标在视野范围内，则不需要再寻找，直接飞向目标")]
        public float fieldOfView = 60;

        [Tooltip("飞机飞行速度")]
        public int flySpeed = 160;

        [Tooltip("飞机飞行动画持续最小时间")]
        public int flyMinNeedFrame = 50;

        [Tooltip("触发kite后延迟多长时间会伤害到周围的棋子")]
        public int takeOffWaveHitDelayFrame = 22;

        /// <summary>
        /// With the defaults, surrounding pieces are hit 22 frames after the trigger, and take-off
        /// follows 20 frames later, at frame 42.
        /// </summary>
        [Tooltip("kiteWaveHitDelayFrame的延迟结束后，还需要延迟多少帧数才能起飞")]
        public int flyDelayFrame = 20;

        [Tooltip("飞机落地完成后，触发携带bonus的延迟时间")]
        public int flyEndTriggerDelayFrame = 5;

        [Tooltip("目标棋子受到kite伤害后的保护时间，即这段时间内不会再受到其它的伤害")]
        public int targetHurtProtectFrame = 35;
    }
}
