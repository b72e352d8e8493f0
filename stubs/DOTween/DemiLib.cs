// Stands in for DemiLib's GUIUtils (DG.DemiLib.Core), shipped with DOTween: no editor runs here, so the light skin.
namespace DG.DemiLib.Core
{
    public static class GUIUtils
    {
        public static bool isProSkin => false;
    }
}
