/*
 * Describes one board cell that holds its chips in a LinkedList and exposes its straight, diagonal
 * and portal neighbours. The cell moves through eCellState states, each with an ICellStateAction.
 * Falling goes through FallingProcess and can be blocked by other cells through the lock calls.
 * Swap, match, destroy and infection queries each return the first fitting chip node. Destroy and
 * DestoryWalls take an ICellDestroyParam and an optional BonusTriggerList, and the same two types
 * reach OnCellChipDestroyed together with the chip and an origin cell.
 */
using SelbeRix.Config;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    // Cell 中棋子的顺序为从上到下，从左到右，发现主要用于下落的时候生成 chip 脚本
    // 如果要定义范围性质的问题，x 向右变长， y 向上变长
    public interface ICell
    {
        /// <summary>
        /// SwapDir and SwapPriority, like IsDisableInput, have setters, so any holder of an ICell
        /// can change them.
        /// </summary>
        int SwapDir { get; set; }
        int SwapPriority { get; set; }
        ICellContainer Container { get; }
        Position Pos { get; }   // 格子位置
        int Area { get; } // 格子区域
        BirthPoint BirthPoint { get; } // 格子生成点
        Portal Portal { get; } // 传送门
        Collector Collector { get; } // 收集点
        ChipWall PipesLeft { get; } // 左墙
        ChipWall PipesDown { get; } // 底墙
        ChipWall PipesRight { get; } // 右墙
        ChipWall PipesUp { get; } // 天棚

        eCellState State { get; } // 当前状态
        eCellState PreState { get; } // 前一个状态

        bool IsEnableFalling { get; }   // 能接受下落
        bool LockFalling { get; } // 锁定状态不替换（拆分成不允许下落和允许下落但下落到此格时不允许替换，原因阉割，因为出生点的内容只能默认存放到最底层，不然会有很多兼容的问题）
        bool LockSwap { get; } // 锁定状态不替换
        bool IsPreparedFalling { get; }   // 是否完成更新准备下落
        bool IsPreparedMatch { get; } // 是否完成更新准备匹配
        bool HasFallingChips { get; } // 是否有下落中的元素
        bool HasDefaultLayerChips { get; } // 是否有默认层显示的元素
        bool IsUnReachable { get; } // 是否不可达（状态影响）
        bool IsUnReachableByBlock { get; } // 是否不可达（地块影响）
        bool IsStable { get; }  // 当前所属格子是否稳定（没有下落情况）
        bool IsBirthPoint { get; }  // 当前格子是否为生成点
        bool IsDisableInput { get; set; } // 禁止输入
        ICellChip[] Chips { get; } // 当前元素（显示为衣服，插入为内衣）
        ICellChip FirstChip { get; } // 第一个棋子
        /// <summary>
        /// Returning the LinkedListNode instead of the chip lets a caller walk on through Next to
        /// the chips after it, in the cell's chip order.
        /// </summary>
        LinkedListNode<ICellChip> FirstChipNode { get; }
        ICellFallingProcess FallingProcess { get; } // 处理下落
        ICellStateAction CurrentStateAction { get; } // 当前状态行为

        /// <summary>
        /// Each lock names the cell that imposes it. Pair every call with the UnLock call for the
        /// same srcCell, and read the result through LockFalling and LockSwap.
        /// </summary>
        void LockFallingBy(ICell srcCell);
        void UnLockFallingBy(ICell srcCell);
        void LockSwapBy(ICell srcCell);
        void UnLockSwapBy(ICell srcCell);

        bool HasSwapChips { get; } // 是否有可处理交换的元素
        LinkedListNode<ICellChip> FirstCouldSwapChipNode { get; } // 第一个可处理交换的元素
        LinkedListNode<ICellChip> FirstSwapChipNode { get; } // 第一个存在交换属性的元素

        bool HasMatchChip { get; } // 是否有可匹配的元素
        LinkedListNode<ICellChip> FirstCouldMatchChipNode { get; } // 第一个可匹配的元素
        LinkedListNode<ICellChip> FirstMatchChipNode { get; } // 第一个存在匹配属性的元素

        bool HasDestroyableChips { get; } // 是否有消除的
        ICellChip FirstDestroyableChip { get; } // 第一个消除的
        /// <summary>
        /// Like the other First*Node members, this gives a LinkedListNode, so iteration can
        /// continue from it instead of starting over from FirstChipNode.
        /// </summary>
        LinkedListNode<ICellChip> FirstDestroyableChipNode { get; }
        
        bool HasInfectionSrcChip { get; } // 是否有传染源
        LinkedListNode<ICellChip> FirstInfectionSrcChipNode { get; } // 第一个传染源
        
        bool HasInfectionCarrierChip { get; } // 是否有传染载体
        LinkedListNode<ICellChip> FirstInfectionCarrierChipNode { get; } // 第一个传染载体

        List<ICell> PreCells { get; }
        List<ICell> PreDiagonalCells { get; }

        ICell NextStraightPortalCell { get; } // 经过传送门之后的下一个格子
        ICell NextStraightCell { get; } // 直线下一个邻居节点
        ICell PreStraightPortalCell { get; } // 经过传送门之后的前一个格子
        ICell PreStraightCell { get; } // 直线前一个邻居节点
        ICell NextLeftCell { get; } // 左下格子
        ICell NextRightCell { get; } // 右下格子

        ESide Gravity { get; } // 重力
        
        /// <summary>
        /// triggerList may be left out of both DestoryWalls and Destroy, because it defaults to
        /// null. Destroy reports an int, while DestoryWalls returns nothing.
        /// </summary>
        void DestoryWalls(int wallMask, ICellDestroyParam param, BonusTriggerList triggerList = null);
        int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null);

        /// <summary>
        /// Flags are tested only through eCellFlag, but they can be set and removed either through
        /// eCellFlag or through a raw int.
        /// </summary>
        bool HasFlag(eCellFlag flag);
        void SetFlag(int flag);
        void RemoveFlag(int flag);
        void SetFlag(eCellFlag flag);
        void RemoveFlag(eCellFlag flag);

        /// <summary>
        /// With no extra arguments the chip is spawned at layer 0 with eSpawnType.Default, and the
        /// created chip is returned.
        /// </summary>
        ICellChip SpawnChip(PBChip data, int layer = 0, eSpawnType spawnType = eSpawnType.Default);
        void AddOccupiedChip(ICellChip chip); // 添加占位但并不立即显示元素
        void RemoveOccupiedChip(ICellChip chip);
        /// <summary>
        /// param defaults to null for both AddChip and RemoveChip, so a plain add or removal needs
        /// no falling or destroy data.
        /// </summary>
        void AddChip(ICellChip chip, ICellFallingParam param = null);
        void RemoveChip(ICellChip chip, ICellDestroyParam param = null);
        bool HasChipId(uint chipId);
        bool HasChipType(EChipType chipType);

        ICellChip GetChip(EChipType chipType);
        /// <summary>
        /// The layer overload takes a uint, so an int variable needs a cast to reach it.
        /// </summary>
        ICellChip GetChip(uint layer);
        EBonusType GetChipBonusType();
        EColor GetColor();

        // 切换状态，param 是改变状态携带的信息
        // 在状态切换的时候会执行 cell action 的执行和处理
        void EnterState(eCellState state, ICellStateParam param = null);
        ICellStateAction GetState(eCellState state);

        /// <summary>
        /// Takes the same ICellDestroyParam and BonusTriggerList as Destroy, plus the chip and an
        /// originCell, and returns an int as Destroy does. Here triggerList has no default and must
        /// be passed.
        /// </summary>
        int OnCellChipDestroyed(ICellDestroyParam param, ICellChip chip, BonusTriggerList triggerList, ICell originCell);
        /// <summary>
        /// side is a plain int while Gravity is an ESide, so a caller holding an ESide must cast
        /// it.
        /// </summary>
        void OnWallDestroyed(ICellChip chip, int side);
    }
}
