/*
 * Options struct carrying a single snapping flag, which defaults to false.
 */
namespace DG.Tweening.Plugins.Options
{
    public struct RectOptions
    {
        public bool snapping;
    }
}
