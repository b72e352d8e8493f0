namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 彩虹，cell1 炸弹
    public delegate void BonusRainbowBombCombine(ICell cell0, ICell cell1);
}
