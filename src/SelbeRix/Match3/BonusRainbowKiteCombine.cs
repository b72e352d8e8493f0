namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 彩虹，cell1 风筝
    public delegate void BonusRainbowKiteCombine(ICell cell0, ICell cell1);
}
