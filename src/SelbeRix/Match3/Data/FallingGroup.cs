/*
 * Holds the falling-piece speed model as integers (start speed, per-frame acceleration and limit),
 * two hidden path lengths, the lock on a cell a piece has just left, and the landing bounce
 * settings.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
	public class FallingGroup
    {
        [Tooltip("棋子掉落的初始速度")]
        public int fallingStartSpeed = 50;

        [Tooltip("棋子每帧加速度")]
        public int fallingAcceleratedSpeed = 30;

        /// <summary>
        /// With the defaults, speed goes 50, 80, 110 and so on, and first passes the 400 limit
        /// after 12 increments (50 + 12 × 30 = 410).
        /// </summary>
        [Tooltip("棋子最大速度")]
        public int fallingLimitSpeed = 400;

        [Tooltip("直向距离")]
        [HideInInspector]
        public int FallingStraightLen = 2000;

        [Tooltip("斜向距离")]
        [HideInInspector]
        public int FallingDiagonalLen = 2700;

        [Tooltip("cell 从filled向wait转换时锁帧,即一个稳定状态chip从一个cell A开始掉落到另一个cell B, cell A 会锁定多少帧其它chip才可以调入cell A中")]
        public int fallingDeltaFrame = 5;

        [Tooltip("棋子落地回弹距离")]
        public float landPunchDistance = .15f;

        [Tooltip("棋子落地回弹次数")]
        public int landPunchVibrato = 4;

        [Tooltip("棋子落地回弹时间")]
        public float landPunchTime = .87f;
	}
}
