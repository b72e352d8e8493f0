/*
 * Empty abstract base type with only a protected parameterless constructor.
 */
namespace SelbeRix.Match3.UI
{
    public abstract class Controller
    {
        protected Controller()
        {
        }
    }
}
