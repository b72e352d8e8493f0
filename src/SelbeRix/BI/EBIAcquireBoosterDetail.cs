/*
 * Three booster acquisition details starting at 1, so zero has no name.
 */
namespace SelbeRix.BI
{
    public enum EBIAcquireBoosterDetail
    {
        BuyInLevel = 1,
        FinishLevel = 2,
        FinishTask = 3,
    }
}
