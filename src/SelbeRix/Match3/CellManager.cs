using System.Diagnostics;
using BrivaTiaTool;
using SelbeRix.MatchFramework;
using SelbeRix.Utility;
using SelbeRix.Config;
using UnityEngine.Profiling;

namespace SelbeRix.Match3
{
    /// <summary>
    /// None is -1 and Pause is 0, so COUNT (10) counts only Pause through SpawnBonus.
    /// </summary>
    public enum eCellState
    {
        None = -1,
        // 暂停当前操作
        Pause = 0,
        // 待命
        Wait,
        // 图块进入生成填充流程
        InFilling,
        // 图块结束生成填充流程
        InFillEnd,
        // 非填充状态
        Filled,
        // 下落计算
        JudgeFalling,
        // 交换
        Swap,
        Lock,
        FixedLock,
        SpawnBonus,
        /// <summary>
        /// COUNT must stay last, or it no longer equals the number of states.
        /// </summary>
        COUNT
    }

    /// <summary>
    /// Swap is zero, so an unset lock type reads as Swap.
    /// </summary>
    public enum eCellLockType
    {
        Swap,
        Matching,
        Bonus,
    }

    /// <summary>
    /// Each value is a single bit, so flags can be OR'ed per cell. The enum lacks [Flags], so
    /// ToString does not name combined values.
    /// </summary>
    public enum eCellFlag
    {
        // 墙面不能被重力影响
        UnReachableByGravity = 0X01,
        UnReachableBySelf = 0X02,
        UnReachable = 0X04,
        UnReachableDirectly = 0X08,
        // 标记为一个链末端，用于计算3连方块
        MarkAsEndOfChain = 0X10,
        // 标记无法交换
        BlockSwap = 0X20,
        // 标记为无法移动
        BlockMove = 0X40,
        // 标记为无法匹配
        BlockMatch = 0X80,
        // 标记为不能被锤子敲掉
        BlockHammer = 0X100,
        // 标记为消除保护，不像销毁
        DestroyProtect = 0X200,
        NoReshuffe = 0X400,
        // 标记为，不能匹配
        NoMatch = 0X800,
        // 标记为, 不能在这生成技能
        NoBoosters = 0X1000,

        Area = 0X2000,
        AnimationLock = 0X4000,

        // 上有墙
        UpWall = 0X8000,
        // 右有墙
        RightWall = 0X10000,
        // 下有墙
        DownWall = 0X20000,
        // 左有墙
        LeftWall = 0X40000,

        // 风筝飞行被瞄准的目标点，该点被瞄准时，不能再次成为瞄准目标
        KiteFlyTargetCandidate = 0X80000,
        // 风筝飞行瞄准的目标点
        KiteFlyTarget = 0X100000,
        // 彩虹闪电不会选中该点
        BlockRainbowSelect = 0X200000,
        // 有初始方块的格子
        HaveInitFixedChip = 0X400000,
        // 不能触发传播的格子
        BlockInfect = 0X2000000,
        InSwiping = 0X800000,
        IsBirthPoint = 0X1000000,
        HasInteractChip = 0X4000000,
        FreezeInfect = 0X8000000,
    }
}
