/*
 * Holds settings for board elements: carpet blanket curves, durations, size, offset and sorting
 * layers; lock times for flowerbeds, snails and vines; pipe fill time; and snail movement. Integer
 * fields count frames, while float fields hold times, sizes or offsets.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class ElementGroup
    {
        [Tooltip("The speed curve for carpet move animation")]
        public AnimationCurve CarpetBlanketMoveCurve;

        [Tooltip("The speed curve for carpet scale animation")]
        public AnimationCurve CarpetBlanketScaleCurve;

        [Tooltip("花盆被销毁时Cell被锁定的帧数")]
        public int flowerbedBloomDuringFrame = 100;

        [Tooltip("水流满一个水管所需的帧数")]
        public int pipesWaterFlowFrame = 30;

        [Tooltip("Vine开花结果的所需的帧数")]
        public int vineFruitFrame = 100;

        [Tooltip("The speed curve for moving of snail")]
        public AnimationCurve snailMoveCurve = new AnimationCurve(new Keyframe[]
                                            { new Keyframe(0, 0.0f), new Keyframe(1, 1.0f) });

        [Tooltip("移动一个格子所需的距离所需的帧数")]
        public int snailMoveDuringFramePerCell = 25;

        [Tooltip("Snail吃水滴持续的帧数，即这段时间内格子被锁定的时间")]
        public int snailEatDuringFrame = 150;

        [Tooltip("Snail吃水滴持续的帧数，即这段时间内格子被锁定的时间")]
        public float snailRotateDuringAtCorner = .5f;

        [Tooltip("传送带每次移动的时间")]
        [HideInInspector]
        public int conveyorBeltMoveFrame = 30;

        [Tooltip("鸡窝生成棋子移动时间")]
        [HideInInspector]
        public int henhouseSpawnFrame = 30;

        [Tooltip("The min interval of blanket of carpet")]
        public float CarpetMinInterval = 0.1f;

        [Tooltip("The min interval of blanket of carpet for bomb")]
        public float CarpetMinIntervalForBomb = 0.2f;

        [Tooltip("The duration for carpet to blanket")]
        public float CarpetBlanketDuration = 0.3f;

        [Tooltip("The duration for carpet to blanket for bomb")]
        public float CarpetBlanketDurationForBomb = 0.1f;

        [Tooltip("The init size factor of carpet")]
        public float CarpetInitSizeFactor = 1.3f;

        [Tooltip("The offset from the target cell")]
        public float CarpetInitPosOffset = 0.7f;

        [Tooltip("The init layer of carpet anim sprite")]
        public int CarpetAnimInitLayer = 50;

        /// <summary>
        /// By default, layer values start at 50 and may rise to at most 100.
        /// </summary>
        [Tooltip("The max layer of carpet anim sprite")]
        public int CarpetAnimMaxLayer = 100;
    }
}
