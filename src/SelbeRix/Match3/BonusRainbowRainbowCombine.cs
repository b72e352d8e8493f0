namespace SelbeRix.Match3
{
    // 彩虹合成
    public delegate void BonusRainbowRainbowCombine(Position pos, ICellChip chip1, ICellChip chip2, ICell cell0, ICell cell1);
}
