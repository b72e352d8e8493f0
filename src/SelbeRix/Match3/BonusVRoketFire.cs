namespace SelbeRix.Match3
{
    // 发射纵向火箭
    public delegate void BonusVRoketFire(Position pos, ICellChip chip, Position posTop, Position posBottom);
}
