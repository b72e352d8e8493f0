/*
 * Has one member, Remove, which takes no arguments and returns nothing.
 */
namespace SelbeRix.Match3
{
    public interface IFrameActionIndex
    {
        void Remove();
    }
}
