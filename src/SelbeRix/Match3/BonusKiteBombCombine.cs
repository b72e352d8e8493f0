namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 风筝，cell1 炸弹
    public delegate void BonusKiteBombCombine(ICell cell0, ICell cell1);
}
