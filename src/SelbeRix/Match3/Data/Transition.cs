/*
 * Holds level-start and level-end transition timings: panel display frames, booster, tutorial and
 * board-show delays, and the conversion of leftover steps into bonuses. It also holds the board
 * show and hide curves.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class Transition
    {
        [Tooltip("关卡开始时的目标提示面板显示持续的时间")]
        public int levelTargetPanelShowFrame = 170;

        [Tooltip("关卡开始后，延迟多长时间触发战前道具的使用")]
        public int UseFrontBoosterDelayFrame = 60;

        /// <summary>
        /// With the defaults, one step is removed every 13 frames, so 5 leftover steps take 65
        /// frames to count down.
        /// </summary>
        [Tooltip("过关后结算剩余步数的间隔帧数，即隔多少帧减少1步")]
        public int stepsToBonusIntervalFrame = 13;

        [Tooltip("剩余步数转bonus的时间（每步）,即从剩余步数文本的位置飞到目标Chip位置所需的时间")]
        public int stepToBonusDuringFrame = 60;

        [Tooltip("当剩余步数都转化成Bonus后，bonus激活的时间间隔，即每隔多少帧激活一个Bonus")]
        public int triggerBonusIntervalFrame = 13;

        [Tooltip("过关提示面板显示时间")]
        public int levelCompletedPanelShowFrame = 170;

        [Tooltip("关卡开始预览结束后延迟多长时间显示引导")]
        public float tutorialShowNextDelay = 0.5f;
        
        /// <summary>
        /// AnimationCurve.Linear(0, 0, 1, 1) gives a straight ramp from 0 to 1 over unit time.
        /// </summary>
        [Tooltip("棋盘显示动画的曲线")]
        public AnimationCurve chessboardShowCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Tooltip("棋盘显示动画持续的时间")]
        public float chessboardShowDelay = 1.0f;

        [Tooltip("棋盘显示动画持续的时间")]
        public float chessboardShowDuring = 1.5f;

        [Tooltip("棋盘隐藏动画的曲线")]
        public AnimationCurve chessboardHideCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [Tooltip("棋盘隐藏动画持续的时间")]
        public float chessboardHideDuring = 1.5f;
    }
}
