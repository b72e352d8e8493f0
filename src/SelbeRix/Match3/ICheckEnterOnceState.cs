/*
 * Exposes a single bool, Entered, which callers can both read and reset.
 */
namespace SelbeRix.Match3
{
    public interface ICheckEnterOnceState
    {
        bool Entered { get; set; }
    }
}
