/*
 * Holds frame delays for the two hammer boosters: when each one hits, when its hit effect spawns,
 * and, for the heavy hammer, how its layered destruction is paced.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class BoostersGroup
    {
        [Tooltip("关卡内道具LightHammer从触发到击中目标所需要的时间")]
        public int hammerHitDelayFrame = 30;

        [Tooltip("关卡内道具LightHammer从触发到生成击中目标特效所需要的时间")]
        public int hammerHitEffectDelayFrame = 30;

        [Tooltip("关卡内道具HeavyHammer从触发到击中目标所需要的时间")]
        public int heavyHammerHitDelayFrame = 30;

        [Tooltip("关卡内道具HeavyHammer从触发到生成击中目标特效所需要的时间")]
        public int heavyHammerHitEffectDelayFrame = 28;

        [Tooltip("关卡内道具HeavyHammer击中目标后从击中到开始销毁第二层所需的帧数")]
        public int heavyHammerDestroyIntervalDelayFrame = 20;

        [Tooltip("关卡内道具HeavyHammer击中目标后从第二层开始销毁每一层的间隔帧数")]
        [FormerlySerializedAs("heavyhammerDestroyIntervalFrame")]
        public int heavyHammerDestroyIntervalFrame = 10;
    }
}
