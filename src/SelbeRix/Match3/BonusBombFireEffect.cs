namespace SelbeRix.Match3
{
    // 发射
    public delegate void BonusBombFireEffect(Position pos, ICell[] affectCells, eBombExplodeType explodeType);
}
