/*
 * Enumerations shared by match-3 cell logic: swap flags, the causes a cell can be destroyed by,
 * the kinds of bonus trigger, and the swap pairings. Only eSwapFlag uses bit values. The others
 * count up in order, and eCellDestroyType starts at None = -1, so Matching is 0.
 */
using BrivaTiaTool;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// BeSwap and Swap occupy separate bits, so one value can hold both when OR'ed; no member is
    /// zero, so a cleared value has no name.
    /// </summary>
    public enum eSwapFlag
    {
        /// <summary>
        /// 被交换中
        /// </summary>
        BeSwap = 0X01,
        Swap = 0X02,
    }
    public enum eCellDestroyType
    {
        None = -1,
        Matching,
        MatchingCascade,
        MatchingCascadeKiteFly,
        MatchingSpread,

        DestroyByKite,
        DestroyByKiteFly,
        DestroyByBomb,
        DestroyByHRocket,
        DestroyByVRocket,
        DestroyByRainbow,
        DestroyByBonusSpread,

        SpawnBonus,
        DevoteToSpawnBonus,

        ReplaceByRainbow,

        CombineToBonus,
        TriggerBonus,

        Settlement,

        Slient,
        Collect,

        //BOOSTERS
        DestroyByHammer,
        DestroyByFrontBooster,
        OnlyDamage,
        Other
    }

    public enum eBonusTriggerType
    {
        None,
        Swap,
        Kite,

        Bomb,
        HRocket,
        VRocket,

        Rainbow,
        KiteFly,
        KiteFlyTake,

        Settlement,
    }

    /// <summary>
    /// The 21 pair values cover each unordered pair of Rainbow, Bomb, HRocket, VRocket, Kite and
    /// Normal once, always with the earlier kind first, so there is no Bomb_Rainbow;
    /// Bonus_DoubleClick follows as 21.
    /// </summary>
    public enum eSwapType
    {
        /// <summary>
        /// order by BinaryOrder
        /// </summary>
        Rainbow_Rainbow,
        Rainbow_Bomb,
        Rainbow_HRocket,
        Rainbow_VRocket,
        Rainbow_Kite,
        Rainbow_Normal,

        Bomb_Bomb,
        Bomb_HRocket,
        Bomb_VRocket,
        Bomb_Kite,
        Bomb_Normal,

        HRocket_HRocket,
        HRocket_VRocket,
        HRocket_Kite,
        HRocket_Normal,

        VRocket_VRocket,
        VRocket_Kite,
        VRocket_Normal,

        Kite_Kite,
        Kite_Normal,

        Normal_Normal,

        /// <summary>
        /// 双击触发
        /// </summary>
        Bonus_DoubleClick,

    }
}
