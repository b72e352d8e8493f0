namespace SelbeRix.Match3
{
    // 发射横向火箭
    public delegate void BonusHRoketFire(Position pos, ICellChip chip, Position left, Position right);
}
