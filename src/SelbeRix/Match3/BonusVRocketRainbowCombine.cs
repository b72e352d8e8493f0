namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 纵向火箭，cell1 彩虹
    public delegate void BonusVRocketRainbowCombine(ICell cell0, ICell cell1);
}
