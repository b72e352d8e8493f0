/*
 * Birth origins counted from UnKnown = 0, so an unset value reads as UnKnown.
 */
namespace SelbeRix.Match3.Display
{
    public enum EBirthType
    {
        UnKnown,
        FromBirthPoint,
        FromMatch,
        FromChangeTo,
        FromBooster,
        FromDamage,
        FromInitialFilling,
    }
}
