/*
 * Swap state whose per-frame behaviour comes entirely from the parameter: each tick runs the
 * TickFrame action passed in on entry, or does nothing if that action is null.
 */
using System;

namespace SelbeRix.Match3
{
    public class CellStateSwapParam : ICellStateParam
    {
        public Action TickFrame = null;
    }

    /// <summary>
    /// 交换状态
    /// </summary>
    public class CellStateSwap : CellStateAction<CellStateSwapParam>
    {
        public CellStateSwap(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.Swap;
            TickFrame += TickFrameSwap;
        }

        private void TickFrameSwap()
        {
            if (Param.TickFrame != null)
                Param.TickFrame();
        }
    }
}
