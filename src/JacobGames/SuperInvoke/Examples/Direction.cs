/*
 * Four directions numbered 0 to 3, with UP as the zero default.
 */
namespace JacobGames.SuperInvoke.Examples
{
    public enum Direction
    {
        UP = 0,
        LEFT = 1,
        DOWN = 2,
        RIGHT = 3,
    }
}
