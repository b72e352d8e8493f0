namespace SelbeRix.Match3
{
    // 风筝两两组合发射
    public delegate void BonusKiteFire(Position pos, ICellChip chip1, ICellChip chip2);
}
