using System.Collections.Generic;

namespace SelbeRix.Match3
{
    // 一组传送带结束移动
    public delegate void CellConveyorBeltEndMove(List<ICell> fromCells, List<ICell> toCells);
}
