/*
 * Contract for removing an ABRefCounter from the implementing container.
 */
namespace SelbeRix
{
    public interface IABRefContainer
    {
        void RemoveAB(ABRefCounter ab);
    }
}
