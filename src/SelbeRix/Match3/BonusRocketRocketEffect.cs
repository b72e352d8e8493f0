namespace SelbeRix.Match3
{
    // 火箭组合爆炸会触发位置
    public delegate void BonusRocketRocketEffect(Position pos, ICellChip chip1, ICellChip chip2, Position posLeft, Position posRight, Position posTop, Position posBottom);
}
