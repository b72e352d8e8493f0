/*
 * Pool sizing settings: a size and a count of preloaded instances.
 */
namespace JacobGames.SuperInvoke.Implementation.Pool
{
    public struct PoolParams
    {
        public int Size;
        public int PreloadedInstances;
    }
}
