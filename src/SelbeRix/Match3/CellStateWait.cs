/*
 * Ready-to-receive state. Each tick looks for a feeding cell whose chips are prepared to fall and
 * pulls them in, by priority: portal, then the straight cell above, then other upper cells, then
 * diagonal upper cells. Pulling moves the chips, sends the source to Wait and this cell to
 * InFilling, and raises a drop event. With no active feeder at all, the cell goes to Pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelbeRix.Match3
{
    public class CellStateWaitParam : ICellStateParam
    {
    }

    /// <summary>
    /// 下落就绪等待状态
    /// </summary>
    public class CellStateWait : CellStateAction<CellStateWaitParam>
    {
        public CellStateWait(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.Wait;
            Enter += EnterWait;
            BeginFrame += BeginFrameWait;
            TickFrame += TickFrameWait;

            _lockFrame = 0;
        }

        /// <summary>
        /// Number of ticks to hold off pulling after entering from Filled; zero after any other
        /// state.
        /// </summary>
        private int _lockFrame;

        private void EnterWait()
        {
            if (OwnerCell.PreState == eCellState.Filled)
                _lockFrame = Match3Config.CellStateFilledToWaitLockFrame;
            else
                _lockFrame = 0;
        }

        private void BeginFrameWait()
        {
            if (OwnerCell.HasFlag(eCellFlag.UnReachable))
                OwnerCell.EnterState(eCellState.Pause);
        }

        private void TickFrameWait()
        {
            // Guarded ticks also skip the lock countdown, so the delay counts only ticks where
            // pulling is allowed.
            if (OwnerCell.IsBirthPoint || OwnerCell.HasFlag(eCellFlag.UnReachable) || !OwnerCell.IsEnableFalling ||
                OwnerCell.LockFalling)
                return;

            // Example: a lock of 3 pulls on the third allowed tick, and a lock of 1 behaves like
            // 0.
            if (_lockFrame > 0)
            {
                _lockFrame--;
                if (_lockFrame > 0)
                    return;
            }

            var level = SingletonDestroyOnLoad<LevelController>.Inst.Level;
            var chessBoard = level.ChessBoard;

            //穿越优先级最高，其次是直接下落的格子，再次是斜方向上的格子
            if (OwnerCell.PreStraightPortalCell != null && OwnerCell.PreStraightPortalCell.State != eCellState.None)
            {
                // An active portal source wins outright. The method returns even when that source
                // is not yet prepared, so lower-priority sources wait for it; the straight source
                // below works the same way.
                if (OwnerCell.PreStraightPortalCell.IsPreparedFalling)
                    FallingFromTo(OwnerCell.PreStraightPortalCell, OwnerCell, false);
                return;
            }

            if (OwnerCell.PreStraightCell != null && OwnerCell.PreStraightCell.State != eCellState.None &&
                !Cell.IsPreStraightCellBlockByWall(OwnerCell.PreStraightCell, OwnerCell))
            {
                if (OwnerCell.PreStraightCell.IsPreparedFalling)
                    FallingFromTo(OwnerCell.PreStraightCell, OwnerCell, false);
                return;
            }


            bool hasStatePreparedFalling = false;
            // Other upper cells count when they are active and not walled off. If any is prepared,
            // one is picked at random with the level's Random. If some are active but none is
            // prepared, the cell keeps waiting without looking at diagonals.
            var verticalCells = OwnerCell.PreCells.Where(c => c.State != eCellState.None &&
                                                              !Cell.IsPreStraightCellBlockByWall(c, OwnerCell))
                .ToArray();
            if (verticalCells.Length > 0)
            {
                var filteredVerticalCells = verticalCells.Where(c => c.IsPreparedFalling).ToArray();
                if (filteredVerticalCells.Length > 0)
                {
                    //在这里应该生成一个随机数
                    uint dialIndex = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint) filteredVerticalCells.Length);
                    var dialCell = filteredVerticalCells[dialIndex];
                    FallingFromTo(dialCell, OwnerCell, false);
                    return;
                }

                hasStatePreparedFalling = true;
            }

            if (hasStatePreparedFalling)
                return;

            if (OwnerCell.PreDiagonalCells.Count > 0)
            {
                // Diagonal sources are taken only when they are prepared and can't fall straight
                // themselves. That means they have no straight next cell, or it is stable,
                // unreachable or walled, and they have no usable portal next cell.
                var dialCells = OwnerCell.PreDiagonalCells
                    .Where(c => c.State != eCellState.None &&
                                !Cell.IsPreDiagonalCellBlockByWall(c, OwnerCell)).ToArray();
                if (dialCells.Length > 0)
                {
                    //在这里应该生成一个随机数
                    _couldFallingDialognalCells.Clear();
                    for (int i = 0; i < dialCells.Length; ++i)
                    {
                        var dialCell = dialCells[i];
                        if (dialCell.IsPreparedFalling &&
                            (dialCell.NextStraightCell == null || dialCell.NextStraightCell.IsStable || //！=注意这个判断
                             dialCell.NextStraightCell.HasFlag(eCellFlag.UnReachable) ||
                             Cell.IsPreStraightCellBlockByWall(dialCell, dialCell.NextStraightCell)) &&
                            (dialCell.NextStraightPortalCell == null || dialCell.NextStraightPortalCell.IsStable ||
                             //！=注意这个判断
                             dialCell.NextStraightPortalCell.HasFlag(eCellFlag.UnReachable)))
                        {
                            _couldFallingDialognalCells.Add(dialCell);
                        }
                    }

                    // With active diagonals but none eligible, the cell stays in Wait. With no
                    // active diagonal, or no diagonals at all, it goes to Pause.
                    if (_couldFallingDialognalCells.Count > 0)
                    {
                        uint dialIndex = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)_couldFallingDialognalCells.Count);
                        var dialCell = _couldFallingDialognalCells[(int) dialIndex];
                        FallingFromTo(dialCell, OwnerCell, true);
                    }
                }
                else
                    OwnerCell.EnterState(eCellState.Pause);
            }
            else
                OwnerCell.EnterState(eCellState.Pause);
        }

        /// <summary>
        /// Hands the source's falling chips to toCell: each chip is removed from the source and
        /// added here, then this cell's falling process takes over from the source's through
        /// FallingFrom. Nothing happens when the source has no falling chips.
        /// </summary>
        private void FallingFromTo(ICell fromCell, ICell toCell, bool diagonal)
        {
            if (fromCell.FallingProcess == null || !fromCell.FallingProcess.HasChips)
                return;

            //从上格中移动chip到此格子中
            var chips = fromCell.FallingProcess.Chips;
            for (int i = 0; i < chips.Length; ++i)
            {
                fromCell.RemoveChip(chips[i]);

                toCell.AddChip(chips[i]);
            }
            toCell.FallingProcess.FallingFrom(fromCell.FallingProcess, diagonal);

            // A source resting in Filled means the chips start from rest, so the speed resets to
            // ChipFallingSpeed. Otherwise the speed left by FallingFrom is kept.
            if (fromCell.State == eCellState.Filled)
                toCell.FallingProcess.Speed = Match3Config.ChipFallingSpeed;

            //驱动格子状态，先驱动源格子状态优先，再驱动自身状态
            fromCell.EnterState(eCellState.Wait);
            // The segment length depends on direction, FallingDiagonalLen or FallingStraightLen,
            // and CellStateInFilling then advances through it.
            toCell.EnterState(eCellState.InFilling,
                new CellStateInFillingParam {Length = diagonal ? Match3Config.FallingDiagonalLen : Match3Config.FallingStraightLen});

            //event raise 
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDrop(toCell, toCell.FallingProcess.Chips,
                FrameSchedule.Inst.FrameCount, (int)eDropMethod.Fall, toCell.FallingProcess);
        }

        /// <summary>
        /// Scratch list, cleared and refilled on each diagonal pass.
        /// </summary>
        List<ICell> _couldFallingDialognalCells = new List<ICell>();
    }
}
