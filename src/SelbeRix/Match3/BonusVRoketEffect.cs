namespace SelbeRix.Match3
{
    // 纵向火箭爆炸会触发位置
    public delegate void BonusVRoketEffect(Position pos, Position posTop, Position posBottom);
}
