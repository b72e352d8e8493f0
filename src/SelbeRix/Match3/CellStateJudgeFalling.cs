/*
 * Holding state that counts down LockFrame ticks, optionally with DestroyProtect set. It then
 * moves the cell to Filled if it has default-layer chips, or to Wait if it has none.
 */
namespace SelbeRix.Match3
{
    public class CellStateJudgeFallingParam : ICellStateParam
    {
        public int LockFrame;
        public bool DestroyProtect;
    }

    /// <summary>
    /// 判断能否下落状态
    /// </summary>
    public class CellStateJudgeFalling : CellStateAction<CellStateJudgeFallingParam>
    {
        public CellStateJudgeFalling(Cell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.JudgeFalling;
            TickFrame += TickFrameJudgeFalling;
            Enter += EnterJudgeFalling;
            Exit += ExitJudgeFalling;
        }

        private int _frameCount;

        public int FrameCount
        {
            get { return _frameCount; }
            set { _frameCount = value; }
        }

        private void EnterJudgeFalling()
        {
            _frameCount = Param.LockFrame;

            if (Param.DestroyProtect)
                OwnerCell.SetFlag(eCellFlag.DestroyProtect);
        }

        private void TickFrameJudgeFalling()
        {
            // A negative LockFrame means no countdown: the cell stays here until another state is
            // entered from outside.
            if (Param.LockFrame < 0)
                return;

            // Example: LockFrame 3 leaves on the third tick, while 0 or 1 leave on the first.
            _frameCount--;
            if (_frameCount <= 0)
            {
                if (OwnerCell.HasDefaultLayerChips)
                    OwnerCell.EnterState(eCellState.Filled);
                else
                    OwnerCell.EnterState(eCellState.Wait);
            }
        }

        private void ExitJudgeFalling()
        {
            // Removes the flag only when this entry set it.
            if (Param.DestroyProtect)
                OwnerCell.RemoveFlag(eCellFlag.DestroyProtect);
        }
    }
}
