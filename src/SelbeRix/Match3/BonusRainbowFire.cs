namespace SelbeRix.Match3
{
    // 发射
    public delegate void BonusRainbowFire(Position pos, ICellChip chip);
}
