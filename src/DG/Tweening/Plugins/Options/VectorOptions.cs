/*
 * Options struct holding an axis constraint and a snapping flag, which default to the zero enum
 * value and false.
 */
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;
    }
}
