/*
 * State a cell enters when its chips finish one falling segment. On entry it records the frame and
 * lets the cell's collector, if there is one, collect. At each frame end it decides whether the
 * chips can keep falling into the next straight or portal cell. If they can't, and at least one
 * frame has passed since entry, it resets the falling process and settles the cell in Filled.
 */
namespace SelbeRix.Match3
{
    public class CellStateInFillEndParam : ICellStateParam
    {
    }

    /// <summary>
    /// 下落填充完毕状态
    /// </summary>
    public class CellStateInFillEnd : CellStateAction<CellStateInFillEndParam>
    {
        public CellStateInFillEnd(ICell ownerCell) : base(ownerCell)
        {
            State = eCellState.InFillEnd;
            Enter += EnterInFillEnd;
            BeginFrame += BeginFrameInFillEnd;
            EndFrame += EndFrameInFillEnd;
        }

        private int _enterInFillEndFrame;

        private void EnterInFillEnd()
        {
            _enterInFillEndFrame = FrameSchedule.Inst.FrameCount;

            if (OwnerCell.Collector != null)
                OwnerCell.Collector.Collect(OwnerCell);
        }

        private void BeginFrameInFillEnd()
        {
        }

        private void EndFrameInFillEnd()
        {
            var level = SingletonDestroyOnLoad<LevelController>.Inst.Level;
            var chessBoard = level.ChessBoard;

            // A straight next cell counts only if it names this cell as its pre-straight cell, is
            // neither stable nor unreachable, and has no wall in between. A portal next cell only
            // needs to be unstable and reachable.
            bool bContinueFalling =
                (OwnerCell.NextStraightCell != null
                 && ReferenceEquals(OwnerCell.NextStraightCell.PreStraightCell, OwnerCell)
                 && !OwnerCell.NextStraightCell.IsStable
                 && !OwnerCell.NextStraightCell.HasFlag(eCellFlag.UnReachable)
                 && !Cell.IsPreStraightCellBlockByWall(OwnerCell, OwnerCell.NextStraightCell))
                || (OwnerCell.NextStraightPortalCell != null && !OwnerCell.NextStraightPortalCell.IsStable
                                                             &&
                                                             !OwnerCell.NextStraightPortalCell.HasFlag(
                                                                 eCellFlag.UnReachable));
            // A cell marked as end of chain stops if either neighbour is stable, unreachable or a
            // birth point, or, for the straight neighbour, walled off. This holds even when the
            // other neighbour would take the chips.
            if (bContinueFalling && OwnerCell.HasFlag(eCellFlag.MarkAsEndOfChain))
            {
                //make sure into wall
                if ((OwnerCell.NextStraightPortalCell != null
                     && (OwnerCell.NextStraightPortalCell.IsStable
                         || OwnerCell.NextStraightPortalCell.HasFlag(eCellFlag.UnReachable)
                         || OwnerCell.NextStraightPortalCell.IsBirthPoint))
                    || (OwnerCell.NextStraightCell != null && (OwnerCell.NextStraightCell.IsStable
                                                               || OwnerCell.NextStraightCell.HasFlag(
                                                                   eCellFlag.UnReachable)
                                                               || OwnerCell.NextStraightCell.IsBirthPoint
                                                               ||
                                                               Cell.IsPreStraightCellBlockByWall(OwnerCell,
                                                                   OwnerCell.NextStraightCell))))
                {
                    bContinueFalling = false;
                }
            }


            // While falling can continue, the cell stays in this state. The frame test keeps it
            // here for at least one frame: a cell entered at frame 10 fails the check at frame
            // 10's end and settles at frame 11.
            if (!bContinueFalling)
            {
                //已经结束下落并且下落方向上没有后续格子
                if (FrameSchedule.Inst.FrameCount > _enterInFillEndFrame)
                {
                    OwnerCell.FallingProcess.ResetFallingState();
                    OwnerCell.EnterState(eCellState.Filled);
                }
            }
        }
    }
}
