/*
 * Two cleanup calls, ClearBinder and OnDestroy, both without arguments or results.
 */
namespace SelbeRix.Match3
{
    public interface ISingletonDestroyOnLoad
    {
        void ClearBinder();
        void OnDestroy();
    }
}
