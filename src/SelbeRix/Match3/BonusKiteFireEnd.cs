namespace SelbeRix.Match3
{
    // 风筝两两组合飞行结束后
    public delegate void BonusKiteFireEnd(Position pos, ICellChip chip1, ICellChip chip2);
}
