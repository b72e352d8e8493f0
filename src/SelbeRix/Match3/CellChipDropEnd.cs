namespace SelbeRix.Match3
{
    // 掉落
    public delegate void CellChipDropEnd(ICell cell, ICellChip[] chips, int endFrame);
}
