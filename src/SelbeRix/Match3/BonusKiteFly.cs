using SelbeRix.Config;

namespace SelbeRix.Match3
{
    // 风筝飞行
    public delegate void BonusKiteFly(Position pos, ICell targetCell, EBonusType bonusType, int flyFrame);
}
