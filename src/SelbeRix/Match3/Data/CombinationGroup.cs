/*
 * Holds timings for combining pieces: a float delay before a matched bonus shows, and frame counts
 * from the start of each two-bonus combination to its explosion. It also holds the spread speed of
 * the double-rainbow explosion.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class CombinationGroup
    {
        [Tooltip("通过匹配合成bonus时，bonus延迟显示的时间")]
        public float spawnBonusDelayTime = 0.2f;

        [Tooltip("Bomb+Bomb 从开始组合到爆炸之前所需要的时间")]
        public int bombBombCombineFrame = 30;

        [Tooltip("Rocket+Rocket 从开始组合到爆炸之前所需要的时间")]
        public int rocketRocketCombineFrame = 50;

        [Tooltip("Bomb+Rocket 从开始组合到爆炸之前所需要的时间")]
        public int bombRocketCombineFrame = 35;

        [Tooltip("炸弹+直线横竖火箭中间间隔帧数,三条横和三条竖之间的时间间隔")]
        public int bombRocketHVIntervalFrame = 20;

        [Tooltip("飞机 + 火箭 第一次爆炸延迟时间")]
        public int kiteRocketEffectDelayFrame = 10;

        [Tooltip("彩球+彩球组合所需的时间，即从开始组合到开始发射闪电")]
        public int rainbowRainbowCombineFrame = 145;

        /// <summary>
        /// This is half of the 600 default for explosionSpreadSpeed in BombGroup.
        /// </summary>
        [Tooltip("彩球组合爆炸扩散速度")]
        public int rainbowRainbowExplosionSpreadSpeed = 300;
    }
}
