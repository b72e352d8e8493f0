namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 风筝，cell1 风筝
    public delegate void BonusKiteKiteCombine(ICell cell0, ICell cell1);
}
