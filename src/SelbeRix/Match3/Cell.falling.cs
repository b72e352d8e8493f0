/*
 * Coordinates the cell's falling, match and swap phases. Other cells hold locks on this one
 * through sets; a lock lasts while any source remains in its set, and each source releases only
 * its own entry. Readiness and reachability queries used while chips fall read the current state
 * and the unreachable flags. The static Swap exchanges chips between two cells through RemoveChip
 * and AddChip, so groups and flags follow the chips.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    public partial class Cell
    {
        /// <summary>
        /// Writes FrameCount on the JudgeFalling state object even when that state is not current;
        /// Setup must have built the state actions.
        /// </summary>
        public void SetLockFrame(int frameCount)
        {
            var state = GetState(eCellState.JudgeFalling);
            if (state == null)
            {
                return;
            }

            CellStateJudgeFalling judgeFallingState = state as CellStateJudgeFalling;
            judgeFallingState.FrameCount = frameCount;
        }

        private HashSet<ICell> _fallingLocks = new HashSet<ICell>();

        /// <summary>
        /// 锁定下落，等着掉落下来的格子锁定住我
        /// </summary>
        public bool LockFalling
        {
            get
            {
                return _fallingLocks.Count > 0;
            }
        }

        /// <summary>
        /// Adding the same source twice keeps one entry, so a single UnLockFallingBy from that
        /// source releases it.
        /// </summary>
        public void LockFallingBy(ICell srcCell)
        {
            if (!_fallingLocks.Contains(srcCell))
            {
                _fallingLocks.Add(srcCell);
            }
        }

        public void UnLockFallingBy(ICell srcCell)
        {
            _fallingLocks.Remove(srcCell);
        }

        public bool HasFallingChips
        {
            get
            {
                return FallingProcess.HasChips;
            }
        }

        public ICellFallingProcess FallingProcess
        {
            get
            {
                return _fallingChips;
            }
        }

        /// <summary>
        /// 本格子是否可掉落
        /// </summary>
        public bool IsEnableFalling { get; set; }

        /// <summary>
        /// 是否已准备掉落 （已经填满，只会是生命点格子）
        /// </summary>
        public bool IsPreparedFalling
        {
            // Ready once the cell is in InFillEnd or Filled and no cell holds a falling lock;
            // _currentStateAction is read directly, so a state must have been entered first.
            get
            {
                return (_currentStateAction.State == eCellState.InFillEnd ||
                    _currentStateAction.State == eCellState.Filled)
                    && !LockFalling;
            }
        }

        public bool IsUnReachable
        {
            get
            {
                // Any of the three unreachable flags makes the cell unreachable;
                // IsUnReachableByBlock leaves out UnReachableDirectly, the flag inherited from
                // blocked predecessors.
                return HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf | eCellFlag.UnReachableDirectly);
            }
        }

        public bool IsUnReachableByBlock
        {
            get
            {
                return HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf);
            }
        }

        public bool IsStable
        {
            get
            {
                // Filled, Swap, SpawnBonus and JudgeFalling count as stable; every other state,
                // None included, does not.
                switch (this.State)
                {
                    case eCellState.Filled:
                    case eCellState.Swap:
                    case eCellState.SpawnBonus:
                    case eCellState.JudgeFalling:
                        {
                            return true;
                        }
                }

                return false;
            }
        }

        public bool IsPreparedMatch
        {
            get
            {
                return false;
            }
        }

        private HashSet<Cell> _matchLocks = new HashSet<Cell>();

        public bool LockMatch
        {
            get
            {
                return _matchLocks.Count > 0;
            }
        }

        public void LockMatchBy(Cell srcCell)
        {
            if (!_matchLocks.Contains(srcCell))
            {
                _matchLocks.Add(srcCell);
            }
        }

        public void UnLockMatchBy(Cell srcCell)
        {
            _matchLocks.Remove(srcCell);
        }

        /// <summary>
        /// Two cells match when both expose a match chip not hidden by BlockMatch and the first
        /// ones share a colour other than Color_None.
        /// </summary>
        public static bool IsMatch(Cell cell1, Cell cell2)
        {
            if (cell1 == null || cell2 == null)
            {
                return false;
            }

            if (!cell1.HasMatchChip || !cell2.HasMatchChip)
            {
                return false;
            }

            EColor color1 = cell1.FirstMatchChipNode.Value.Color;
            if (color1 == EColor.Color_None)
            {
                return false;
            }

            return color1 == cell2.FirstMatchChipNode.Value.Color;
        }

        // 交换的方向（用于交换回弹的方向判断)
        public int SwapDir { get; set; }

        public int SwapPriority { get; set; }

        private HashSet<ICell> _swapLocks = new HashSet<ICell>();

        public bool LockSwap
        {
            get
            {
                return _swapLocks.Count > 0;
            }
        }

        public void LockSwapBy(ICell srcCell)
        {
            if (!_swapLocks.Contains(srcCell))
            {
                _swapLocks.Add(srcCell);
            }
        }

        public void UnLockSwapBy(ICell srcCell)
        {
            _swapLocks.Remove(srcCell);
        }

        /// <summary>
        /// 可以发生交换
        /// </summary>
        public bool CouldBeSwap
        {
            // Swappable when the cell has a swap chip and nothing blocks movement; BlockSwap is
            // not read here. CouldBeSwapSource adds that the cell must be Filled.
            get
            {
                if (this._swapChips.First == null)
                {
                    return false;
                }

                if (HasFlag(eCellFlag.BlockMove))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 可以发生交换
        /// </summary>
        public bool CouldBeSwapSource
        {
            get
            {
                if (this._swapChips.First == null)
                {
                    return false;
                }

                if (HasFlag(eCellFlag.BlockMove))
                {
                    return false;
                }

                return State == eCellState.Filled;
            }
        }

        /// <summary>
        /// 可以发生交换
        /// </summary>
        public bool CouldBeSwapTarget
        {
            // A target is either a Filled cell with a swap chip, or a cell without one in Wait or
            // Pause, so a chip can be swapped into a cell that has none.
            get
            {
                if (HasFlag(eCellFlag.BlockMove))
                {
                    return false;
                }

                return (_swapChips.First != null && State == eCellState.Filled)
                    || (_swapChips.First == null && (State == eCellState.Wait || State == eCellState.Pause));
            }
        }

        /// <summary>
        /// Buffers shared by all cells; Swap clears them at the start and the end.
        /// </summary>
        private static readonly List<ICellChip> s_swapChipLst1 = new List<ICellChip>();
        private static readonly List<ICellChip> s_swapChipLst2 = new List<ICellChip>();

        /// <summary>
        /// Both cells' chip lists are captured before any chip moves, so chips moved into cell2 are
        /// not sent back and the live groups are not changed while they are walked. Each list runs
        /// from the first swappable node to the end of the swap group, and is empty when that cell
        /// blocks swapping. Every moved chip is then checked for infection from its old cell to its
        /// new one.
        /// </summary>
        public static void Swap(ICell cell1, ICell cell2)
        {
            s_swapChipLst1.Clear();
            s_swapChipLst2.Clear();

            var chip1 = cell1.FirstCouldSwapChipNode;
            var chip2 = cell2.FirstCouldSwapChipNode;
            GetChipToList(chip1, s_swapChipLst1);
            GetChipToList(chip2, s_swapChipLst2);

            for (int i = 0; i < s_swapChipLst1.Count; i++)
            {
                cell1.RemoveChip(s_swapChipLst1[i]);
                cell2.AddChip(s_swapChipLst1[i]);

                // 感染混杂 - 交换可触发感染、感染来源
                CellInfect.CheckInfectFromTo(cell1, cell2, s_swapChipLst1[i],
                    CellInfect.InfectType.Swap,
                    eCellDestroyType.Matching);
            }

            for (int i = 0; i < s_swapChipLst2.Count; i++)
            {
                cell2.RemoveChip(s_swapChipLst2[i]);
                cell1.AddChip(s_swapChipLst2[i]);

                // 感染混杂 - 交换可触发感染、感染来源
                CellInfect.CheckInfectFromTo(cell2, cell1, s_swapChipLst2[i],
                    CellInfect.InfectType.Swap,
                    eCellDestroyType.Matching);
            }

            s_swapChipLst1.Clear();
            s_swapChipLst2.Clear();
        }
    }
}
