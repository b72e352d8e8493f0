/*
 * Unload modes, with Auto as the zero default and Custom as 1.
 */
namespace SelbeRix
{
    public enum EAssetUnloadType
    {
        Auto = 0,
        Custom = 1,
    }
}
