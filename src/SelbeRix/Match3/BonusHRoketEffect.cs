namespace SelbeRix.Match3
{
    // 横向火箭爆炸会触发位置
    public delegate void BonusHRoketEffect(Position pos, Position posLeft, Position posRight);
}
