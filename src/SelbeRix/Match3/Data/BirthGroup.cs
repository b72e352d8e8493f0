/*
 * Holds frame counts for spawn-point pacing and for how long newborn pieces stay protected.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class BirthGroup
    {
        [Tooltip("出生口隔多少帧产生一个棋子")]
        public int birthPointSpawnDeltaFrame = 1;
        [Tooltip("新出生棋子的保护时间，保护时间内棋子不会受到伤害")]
        public int protectFrame = 35;
    }
}
