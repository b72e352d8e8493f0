/*
 * Match shapes run from Match3 = 0 up to Match5WithExtra2 = 8. Count is 9, the number of real
 * formations, which suits sizing per-formation arrays.
 */
using BrivaTiaTool;
using SelbeRix.Match3.Display;
using SelbeRix.MatchFramework;
using UnityEngine.Profiling;
using SelbeRix.Utility;

namespace SelbeRix.Match3
{
    // 当前游戏玩法的一些约定
    public enum eBonusFormationType
    {
        Match3 = 0,
        Match4Square,
        Match4SquareWithExtra1,
        Match4,

        Match5T,
        Match5L,
        Match5LWithExtra1,
        Match5,
        Match5WithExtra2,

        Count
    }
}
