namespace SelbeRix.Match3
{
    // 彩虹闪电
    public delegate void BonusRainbowLightning(Position pos, ICellChip chip, ICell targetCell, int animFrame);
}
