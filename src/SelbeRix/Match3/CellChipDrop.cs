namespace SelbeRix.Match3
{
    // 掉落
    public delegate void CellChipDrop(ICell cell, ICellChip[] chips, int beginFrame, int animFrame, IMoveProgress moveProgress);
}
