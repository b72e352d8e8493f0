/*
 * Permanent-lock state with no handlers. Entering it only stores the lock type and the locking
 * bonus cell inherited from CellStateLockParam, and registers no frame work.
 */
namespace SelbeRix.Match3
{
    /*
     * 格子永久冻结
     */
    #region
    public class CellStateFixedLockParam : CellStateLockParam
    {
        public CellStateFixedLockParam(eCellLockType lockType, ICell lockByBonusCell)
            : base(lockType, lockByBonusCell)
        { }
    }

    public class CellStateFixedLock : CellStateAction<CellStateFixedLockParam>
    {
        public CellStateFixedLock(ICell ownerCell)
            : base(ownerCell)
        {
            State = eCellState.FixedLock;
        }
    }
    #endregion
}
