/*
 * Pool contract that hands out and takes back instances as plain objects, and can be cleared.
 */
namespace JacobGames.SuperInvoke.Implementation.Pool
{
    internal interface ISingleTypePool
    {
        object GetPooledInstance();

        void ReturnPooledInstance(object instance);

        void Clear();
    }
}
