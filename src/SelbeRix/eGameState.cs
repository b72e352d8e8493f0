/*
 * Game states numbered 0 to 3, with Initialize as the zero default.
 */
namespace SelbeRix
{
    public enum eGameState
    {
        Initialize = 0,
        UpdateRes = 1,
        Login = 2,
        GameLogic = 3,
    }
}
