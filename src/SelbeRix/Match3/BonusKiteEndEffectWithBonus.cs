using SelbeRix.Config;

namespace SelbeRix.Match3
{
    // 风筝飞到目标点爆炸会触发（和道具组合）
    public delegate void BonusKiteEndEffectWithBonus(Position pos, ICell targetCell, EBonusType bonusType);
}
