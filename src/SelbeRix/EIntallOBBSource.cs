/*
 * OBB install sources: None is zero, followed by Origin and CDN.
 */
namespace SelbeRix
{
    public enum EIntallOBBSource
    {
        None = 0,
        Origin = 1,
        CDN = 2,
    }
}
