/*
 * Gives access to the Cell array and a settable ActiveRect. Both GetCell overloads default
 * inActiveRect to true, and RuntimePos turns a PBCellPos into a Position.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public interface ICellContainer
    {
        Cell[] Cells { get; }
        RectInt ActiveRect { get; set; }
        bool IsInActiveRect(Position pos);
        Cell GetCell(Position pos, bool inActiveRect = true);
        Cell GetCell(int x, int y, bool inActiveRect = true);
        Position RuntimePos(PBCellPos pos);
        int GetEnhance(EBonusType type);
    }
}
