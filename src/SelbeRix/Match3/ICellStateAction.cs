/*
 * Per-state cell behaviour: OnEnter receives the state param and OnExit ends the state.
 */
namespace SelbeRix.Match3
{
    public interface ICellStateAction
    {
        eCellState State { get; }
        ICell OwnerCell { get; }
        ICellStateParam Param { get; }
        void OnEnter(ICellStateParam param);
        void OnExit();
    }
}
