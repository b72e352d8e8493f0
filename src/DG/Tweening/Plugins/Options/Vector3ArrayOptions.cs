/*
 * Options struct pairing an axis constraint and a snapping flag with an internal float array of
 * durations, which is null by default.
 */
namespace DG.Tweening.Plugins.Options
{
    public struct Vector3ArrayOptions
    {
        public AxisConstraint axisConstraint;
        public bool snapping;

        internal float[] durations;
    }
}
