/*
 * Returns the integer straight-line distance between two grid positions, scaling each cell step by
 * Match3Config.FallingStraightLen before squaring.
 */
using UnityEngine;
using SelbeRix;

namespace SelbeRix.Match3
{
    public class Distance
    {
        public static uint Between(Position pos0, Position pos1)
        {
            int dx = (pos1.X - pos0.X)*Match3Config.FallingStraightLen;
            int dy = (pos1.Y - pos0.Y)*Match3Config.FallingStraightLen;
            return Util.SqrtInt((uint)dx*(uint)dx + (uint)dy*(uint)dy);
        }
    }
}
