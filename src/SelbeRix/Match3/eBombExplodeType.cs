
/*
 * Three explosion kinds numbered 0 to 2, with Normal as the default.
 */
namespace SelbeRix.Match3
{
    public enum eBombExplodeType
    {
        Normal, // 普通爆炸消除
        Square, // 连锁爆炸，不包含另一种的被召唤出来的爆炸
        Big, // 3X3的爆炸,一般被特殊方块召唤出来
    }
}
