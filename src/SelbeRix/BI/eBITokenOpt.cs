/*
 * Two token operations, Add = 1 and Cost = 2, so zero has no name.
 */
namespace SelbeRix.BI
{
    public enum eBITokenOpt
    {
        Add = 1,
        Cost = 2,
    }
}
