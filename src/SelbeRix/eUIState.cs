/*
 * UI lifecycle states numbered 0 to 5; None is the zero default and is distinct from Closed.
 */
namespace SelbeRix
{
    public enum eUIState
    {
        None = 0,
        Closed = 1,
        Opening = 2,
        Opened = 3,
        Closing = 4,
        WaitForClose = 5,
    }
}
