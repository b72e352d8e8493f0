namespace SelbeRix.Match3
{
    // 风筝飞到目标点爆炸会触发
    public delegate void BonusKiteEndEffect(Position pos, ICell targetCell);
}
