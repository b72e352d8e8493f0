namespace SelbeRix.Match3
{
    // 被消除
    public delegate void CellChipMinusGrade(ICell cell, ICell fromCell, ICellChip chip, ICellDestroyParam param);
}
