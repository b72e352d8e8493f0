namespace SelbeRix.Match3
{
    // 彩虹效果生效
    public delegate void BonusRainbowEndEffect(Position pos, ICellChip chip, ICell[] affectCells, int animFrame);
}
