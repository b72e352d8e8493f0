namespace SelbeRix.Match3
{
    // 风筝和道具组合发射
    public delegate void BonusKiteFireWithBonus(Position pos, ICellChip chip1, ICellChip chip);
}
