/*
 * Idle state for a cell with nothing to do, which it leaves as soon as work appears. Each tick, a
 * reachable cell holding default-layer chips goes to Filled. An empty reachable cell goes to Wait
 * once any cell that can feed it is in a state other than None. An unreachable cell stays paused.
 */
namespace SelbeRix.Match3
{
    public class CellStatePauseParam : ICellStateParam
    {
    }

    /// <summary>
    /// 格子开始暂停 Tick
    /// </summary>
    public class CellStatePause : CellStateAction<CellStatePauseParam>
    {
        public CellStatePause(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.Pause;
            Enter += EnterPause;
            TickFrame += TickFramePause;
        }

        private void EnterPause()
        {
        }

        private void TickFramePause()
        {
            if (OwnerCell.HasDefaultLayerChips)
            {
                //@trick : chip inserted by sparse cell in pause, update by tick
                if (!OwnerCell.HasFlag(eCellFlag.UnReachable))
                    OwnerCell.EnterState(eCellState.Filled);
            }
            else if (!OwnerCell.HasFlag(eCellFlag.UnReachable))
            {
                //判断是否有来自上方的填充或者来自上方的下落
                bool hasStatePreparedFalling = false;
                // Feeders are checked in this order: the portal cell, with no wall test; then the
                // straight cell, any other upper cell and any diagonal upper cell, each of these
                // only when no wall blocks it. One active feeder is enough.
                if (OwnerCell.PreStraightPortalCell != null && OwnerCell.PreStraightPortalCell.State != eCellState.None)
                {
                    hasStatePreparedFalling = true;
                }
                else if (OwnerCell.PreStraightCell != null && OwnerCell.PreStraightCell.State != eCellState.None &&
                         !Cell.IsPreStraightCellBlockByWall(OwnerCell.PreStraightCell, OwnerCell))
                {
                    hasStatePreparedFalling = true;
                }
                else
                {
                    foreach (var preCell in OwnerCell.PreCells)
                    {
                        if (preCell.State != eCellState.None && !Cell.IsPreStraightCellBlockByWall(preCell, OwnerCell))
                        {
                            hasStatePreparedFalling = true;
                            break;
                        }
                    }

                    if (!hasStatePreparedFalling)
                    {
                        foreach (var preDialCell in OwnerCell.PreDiagonalCells)
                        {
                            if (preDialCell.State != eCellState.None &&
                                !Cell.IsPreDiagonalCellBlockByWall(preDialCell, OwnerCell))
                            {
                                hasStatePreparedFalling = true;
                                break;
                            }
                        }
                    }
                }

                if (hasStatePreparedFalling)
                {
                    // Wait is where chips are actually pulled from the feeders; Pause only detects
                    // that a pull may be possible.
                    OwnerCell.EnterState(eCellState.Wait);
                }
            }
        }
    }
}
