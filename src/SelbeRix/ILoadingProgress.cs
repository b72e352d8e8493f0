/*
 * Progress source that reports completion and a float percentage, and offers an activation call.
 */
namespace SelbeRix
{
    public interface ILoadingProgress
    {
        bool IsFinished();

        float GetPercent();

        void Active();
    }
}
