namespace SelbeRix.Match3
{
    // 下蛋
    public delegate void CellHenhouseBirthChip(ICellChip henhouseChip, ICellChip newChip, ICellChip replaceChip, int beginFrame, int animFrame);
}
