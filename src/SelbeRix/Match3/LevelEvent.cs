/*
 * Callback that receives the Level an event concerns and returns nothing.
 */
namespace SelbeRix.Match3
{
    public delegate void LevelEvent(Level level);
}
