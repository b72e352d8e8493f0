namespace SelbeRix.Match3
{
    // 发射
    public delegate void BonusBombFire(Position pos, ICellChip chip, ICell[] affectCells, eBombExplodeType explodeType);
}
