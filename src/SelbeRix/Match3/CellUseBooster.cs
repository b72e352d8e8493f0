namespace SelbeRix.Match3
{
    // 使用道具
    public delegate void CellUseBooster(eBoosterType boosterType, ICell cell1, ICell cell2, bool isSuccess);
}
