/*
 * Level outcomes numbered 0 to 2; an uninitialized value reads as Cancel.
 */
namespace SelbeRix.BI
{
    public enum eLevelState
    {
        Cancel = 0,
        Failed = 1,
        Succeed = 2,
    }
}
