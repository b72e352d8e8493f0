/*
 * Holds the geometry shared by edge chips: which side of its cell the chip lies on, its flow
 * direction, and the points derived from them. It also holds Filled and Flowing flags that only
 * subclasses can set.
 */
using Coffee.UIEffects;
using UnityEngine;
using DG.Tweening;
using SelbeRix.Common;
using SelbeRix.Config;
using Object = UnityEngine.Object;

namespace SelbeRix.Match3
{
    public class ChipWall : ChipBase
    {
        public int Side { get; set; }
        public Vector2 Direction;
        public bool Filled { get; protected set; }
        public bool Flowing { get; protected set; }
        public bool IsHorizontal => Side == 0 || Side == 2;

        public int Euler
        {
            get
            {
                if (Direction == Vector2.right) return 0;
                if (Direction == Vector2.up) return 90;
                if (Direction == Vector2.left) return 180;
                if (Direction == Vector2.down) return 270;
                return 0;
            }
        }

        public Vector2 Offset
        {
            get
            {
                switch (Side)
                {
                    case 0: return Vector2.up * 0.5f;
                    case 1: return Vector2.right * 0.5f;
                    case 2: return Vector2.down * 0.5f;
                    case 3: return Vector2.left * 0.5f;
                    default: return Vector2.zero;
                }
            }
        }

        /// <summary>
        /// Sides 0 to 3 map to top, right, bottom and left, so Point is the edge's midpoint. A
        /// right-side chip in cell (2,3) with Direction up has Point (2.5,3), StartPoint (2.5,2.5)
        /// and EndPoint (2.5,3.5).
        /// </summary>
        public Vector2 Point => Cell.Pos + Offset;

        public Vector2 EndPoint => Point + Direction * 0.5f;

        public Vector2 StartPoint => Point - Direction * 0.5f;

        public bool IsInitialized { get; set; }

        public ChipWall(PBChip data, int grade) : base(data, grade)
        {
        }
    }
}
