namespace SelbeRix.Match3
{
    // 彩虹和道具组合生效
    public delegate void BonusRainbowEndEffectWithBonus(Position pos, ICellChip chip, ICell[] affectCells, int animFrame);
}
