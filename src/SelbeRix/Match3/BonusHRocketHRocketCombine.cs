namespace SelbeRix.Match3
{
    // 合成会触发位置 cell0 横向火箭，cell1 横向火箭
    public delegate void BonusHRocketHRocketCombine(ICell cell0, ICell cell1);
}
