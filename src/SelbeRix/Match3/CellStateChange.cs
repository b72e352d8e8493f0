namespace SelbeRix.Match3
{
    // 状态改变
    public delegate void CellStateChange(ICell cell);
}
