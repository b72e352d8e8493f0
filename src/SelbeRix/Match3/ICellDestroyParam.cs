/*
 * Carries the settings for one destroy call. DestroyType, the two protect flags, Collected and
 * MatchDamage have setters, so any code holding the same object can change them.
 */
namespace SelbeRix.Match3
{
    public interface ICellDestroyParam
    {
        int LockFrame { get; } // 锁定帧数
        eCellDestroyType DestroyType { get; set; } // 消除类型
        Position BonusPos { get; } // 道具位置
        int DestroyEndLayer { get; } // 消除到的层
        bool Collect { get; } // 最后的收集，仅为 BombCollect 类型需要
        // 保护不被摧毁
        bool CellDestroyProtect { get; set; }
        bool ChipDestroyProtect { get; set; }
        bool Collected { get; set; }
        bool MatchDamage { get; set; }
    }
}
