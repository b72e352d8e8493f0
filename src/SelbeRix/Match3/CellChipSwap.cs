namespace SelbeRix.Match3
{
    // 交换动作执行
    public delegate void CellChipSwap(ICell cell1, ICell cell2, bool isSuccess, int beginFrame, int animFrame, bool isSwapBlocked);
}
