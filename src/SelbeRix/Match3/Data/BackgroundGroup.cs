/*
 * Holds the tunable timings and DOTween easing types for a level's opening camera push-in, the
 * camera's downward move and the row-by-row appearance of the board's cells. Unity serializes the
 * public fields, so the initializers are only defaults for new instances.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class BackgroundGroup
    {
        [Tooltip("进入关卡后，首先镜头向前推进的动画，即从相机的OrthoSize初始值变小多少倍后向原初始值变化的过程")]
        public float cameraSizeScale = 0.7f;

        [Tooltip("镜头向前推进的动画的持续时间")]
        public float cameraSizeDuring = 0.5f;

        [Tooltip("镜头向前推进的动画的速度曲线类型")]
        public DG.Tweening.Ease cameraSizeEaseType = DG.Tweening.Ease.OutQuad;

        [Tooltip("先镜头向前推进，然后镜头定格的时间")]
        public float cameraMoveDownDelay = 1.0f;

        [Tooltip("镜头向下加速移动后，减速停止的持续时间")]
        public float cameraMoveDownDuring = 1.0f;

        [Tooltip("镜头向下加速移动后，减速停止的动画的速度曲线类型")]
        public DG.Tweening.Ease cameraMoveEaseType = DG.Tweening.Ease.OutQuad;

        [Tooltip("棋盘出现动画中的每个cell缩放动画的持续时间")]
        public float cellScaleDuring = 0.5f;

        [Tooltip("棋盘出现动画中的每行之间的时间增量，即两行之间的间隔时间,此值是cellScaleDuring的倍数")]
        public float cellScaleLineDeltaTimeScaleOfDuring = 0.15f;

        [Tooltip("棋盘出现动画中的每个cell缩放的ease类型")]
        public DG.Tweening.Ease cellScaleEaseType = DG.Tweening.Ease.OutBack;
    }
}
