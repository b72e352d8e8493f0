namespace SelbeRix.Match3
{
    // 合成会触发位置
    public delegate void BonusVRocketBombCombine(Position pos, ICellChip chip1, ICellChip chip2);
}
