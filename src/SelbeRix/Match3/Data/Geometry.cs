/*
 * Declares three serializable settings types shared by the other groups. BlastWave describes how
 * pieces are pushed by an explosion, MovePath a flight path built from key points, and Ladybug the
 * ladybug's motion and idle animations. MovePath is reused by CollectionGroup and by Ladybug's
 * per-area array. BlastWave is reused by the bomb, kite and rocket groups.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class BlastWave
    {
        [Tooltip("棋子受t爆炸波及时的移动的位置曲线，Y轴的0是初始位置，1是移动的最大位置，最后需要回到0")]
        public AnimationCurve waveCurve;

        [Tooltip("每个棋子受到Rocket爆炸波及影响的持续时间")]
        public float affectSecond = 0.6f;

        [Tooltip("Rocket爆炸波的威力，威力越大，周围受到波及的棋子被推动的距离越远")]
        public float strength = 0.3f;
    }

    [Serializable]
    public class MovePath
    {
        /// <summary>
        /// Angles count from up as 0 with left at 90, so they grow counter-clockwise.
        /// </summary>
        [Tooltip("初始角度，向上是0度，向左90度 开始移动时会在这个方向上移动")]
        public float initAngle;

        [Tooltip("偏移角度，向上是0度，向左90度 每次寻点移动时会有一个这个方向上的角度偏移")]
        public float offsetAngle;

        [Tooltip("速度在整个移动过程中的变化曲线")]
        public AnimationCurve speedCurve;

        [Tooltip("初始速度")]
        public float initSpeed = 0.1f;

        [Tooltip("整个移动过程最短时间限制")]
        public float minimumDuring = 0.5f;

        [Tooltip("路径上相邻关键点的间离")]
        public float deltaPoint = 0.5f;

        /// <summary>
        /// With the default spacing of 0.5 and 50 points, a path has at most 49 gaps, spanning 24.5
        /// units from first to last point.
        /// </summary>
        [Tooltip("路径上关键点的最大数量")]
        public int pointLimit = 50;

        /// <summary>
        /// The value is negative by default, so under the up-is-0, left-is-90 convention each step
        /// turns 30 degrees clockwise.
        /// </summary>
        [Tooltip("从当前关键点到下一个关键点后旋转的角度，然后会在这个方向上搜索目标点")]
        public float deltaRotation = -30f;

        [Tooltip("目标的角度范围，当前移动物体的朝向在这个角度范围内，就可以停止搜索目标")]
        public float targetAngleRange = 30;

        [Tooltip("When the chips are in the same column, calculate a value based on the angle and this value")]
        public float factorBasedOnHeight = 1;
    }

    [Serializable]
    public class Ladybug
    {
        [Tooltip("The DoTween curve of ladybug movement")]
        public AnimationCurve swapMoveCurve;

        [Tooltip("The path configs When you collect the ladybugs (Area.0: left top, Area.1: right top, Area.2: right bottom, Area.3: left bottom)")]
        public MovePath[] ladybugPathAreas;

        /// <summary>
        /// By default the offset is -0.19 on x and +0.28 on y from the target.
        /// </summary>
        [Tooltip("The offset from the target")]
        public Vector2 initPositionOffset = new Vector2(-0.19f, 0.28f);

        [Tooltip("Duration When there is no operation on the board")]
        public float noOperatingTime = 3.0f;

        [Tooltip("Interval between animations of each chip")]
        public float intervalBetweenAnimations = 2.0f;

        [Tooltip("The start time of the animation will be random within this range")]
        public float randomRange = 3f;

        [Tooltip("The interval time of press quickly when chessboard is stable")]
        public float intervalOfPressQuickly = 0.5f;

        [Tooltip("Height of playing fly_start animation")]
        public float heightOfStartFlying = 1.0f;

        [Tooltip("Duration of stay after the fly_start animation")]
        public float durationOfStay = 0.5f;

        [Tooltip("The scale factor when ladybug start flying")]
        public float scaleOfStartFly = 1.2f;
    }
}
