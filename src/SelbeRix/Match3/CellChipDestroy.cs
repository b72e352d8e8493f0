namespace SelbeRix.Match3
{
    // 消除
    public delegate void CellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param, ICell fromCell = null);
}
