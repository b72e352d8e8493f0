namespace SelbeRix.Match3
{
    // 发射
    public delegate void BonusRainbowFireWithBonus(Position pos, ICellChip chip);
}
