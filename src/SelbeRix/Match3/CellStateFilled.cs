/*
 * Settled state for a cell holding its chips. Entering it asks FSMManager to recheck pending
 * matches. When the cell arrives straight from InFillEnd, it raises the drop-end event for the
 * falling chips and clears each chip's LastCell. An unreachable cell is moved to Pause; this is
 * checked on entry and again at every frame start.
 */
namespace SelbeRix.Match3
{
    /// <summary>
    /// 格子 入场填充 状态
    /// </summary>
    public class CellStateFilledParam : ICellStateParam
    {
    }

    public class CellStateFilled : CellStateAction<CellStateFilledParam>
    {
        public CellStateFilled(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.Filled;
            Enter += EnterFilled;
            BeginFrame += BeginFrameFilled;
        }

        private void EnterFilled()
        {
            SingletonDestroyOnLoad<FSMManager>.Inst.NeedCheckWaitToExecuteMatch = true;

            if (OwnerCell.PreState == eCellState.InFillEnd)
            {
                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDropEnd(OwnerCell, OwnerCell.FallingProcess.Chips, FrameSchedule.Inst.FrameCount);

                var chips = OwnerCell.FallingProcess.Chips;
                for (int i = 0; i < chips.Length; ++i)
                    chips[i].LastCell = null;
            }

            if (OwnerCell.HasFlag(eCellFlag.UnReachable))
                OwnerCell.EnterState(eCellState.Pause);
        }

        private void BeginFrameFilled()
        {
            if (OwnerCell.HasFlag(eCellFlag.UnReachable))
                OwnerCell.EnterState(eCellState.Pause);
        }
    }
}
