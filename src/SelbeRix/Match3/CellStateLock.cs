/*
 * Lock state that carries a lock type and the bonus cell that caused the lock. It hooks no
 * handlers, so entering it registers no frame work, and the cell stays in it until something else
 * changes its state.
 */
namespace SelbeRix.Match3
{
    #region
    /*
     * 格子只能 ／横消／竖消
     */
    public class CellStateLockParam : ICellStateParam
    {
        public eCellLockType LockType;
        public ICell LockByBonusCell;

        public CellStateLockParam(eCellLockType lockType, ICell lockByBonusCell)
        {
            LockType = lockType;
            LockByBonusCell = lockByBonusCell;
        }
    }

    public class CellStateLock : CellStateAction<CellStateLockParam>
    {
        public CellStateLock(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.Lock;
        }
    }
    #endregion
}
