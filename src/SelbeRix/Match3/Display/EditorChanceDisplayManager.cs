/*
 * Two callback shapes, each taking the ICell being selected or unselected.
 */
namespace SelbeRix.Match3.Display
{
    public delegate void DelegateSelectCell(ICell cell);

    public delegate void DelegateUnSelectCell(ICell cell);
}
