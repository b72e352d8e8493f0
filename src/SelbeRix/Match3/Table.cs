/*
 * Shared match-3 types: a rainbow lightning callback that carries the bonus type, a spawn
 * parameter struct, frame action priorities and spawn kinds.
 */
using BrivaTiaTool;

namespace SelbeRix.Match3
{
    public delegate void RainbowLightningWithBonus(Position pos, ICellChip chip, ICell targetCell, int animFrame,
        SelbeRix.Config.EBonusType bonusType);

    /// <summary>
    /// A new ParamSpawnChip has type Default, value 0, because it is a struct.
    /// </summary>
    public struct ParamSpawnChip : IParameters
    {
        public eSpawnType type;
    }

    /// <summary>
    /// COUNT is 6, one past Replay.
    /// </summary>
    public enum eFrameActionPriority
    {
        BirthPoint,
        CellBeginFrame,
        CellTickFrame,
        CellEndFrame,
        Other,
        Replay,
        COUNT
    }

    public enum eSpawnType
    {
        Default,
        CombineToBonus,
        TurnIntoBonus,
        StepToBonus,
    }
}
