/*
 * Asset load results; Cancelled is 5, which leaves 2 to 4 without names.
 */
namespace SelbeRix
{
    public enum EAssetLoadCode
    {
        Success = 0,
        NotFound = 1,
        Cancelled = 5,
    }
}
