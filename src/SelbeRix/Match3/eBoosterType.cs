/*
 * Booster kinds from None = 0; COUNT is 6, one past the five real boosters.
 */
using BrivaTiaTool;
using SelbeRix.Utility;
using SelbeRix.Config;
using UnityEngine.Serialization;

namespace SelbeRix.Match3
{
    public enum eBoosterType
    {
        None,
        Hammer,
        HeavyHammer,
        Front_RocketBomb,
        Front_Rainbow,
        Front_Add3Steps,
        COUNT,
    }
}
