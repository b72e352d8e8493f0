/*
 * A settable completion percentage and a settable done flag for a movement.
 */
namespace SelbeRix.Match3
{
    public interface IMoveProgress
    {
        float CompletedPercent { get; set; }
        bool IsCompleted { get; set; }
    }
}
