using System.Collections.Generic;

namespace SelbeRix.Match3
{
    // 一组传送带开始移动
    public delegate void CellConveyorBeltBeginMove(List<ICell> fromCells, List<ICell> toCells, List<List<ICellChip>> moveChips, int beginFrame, int animFrame);
}
