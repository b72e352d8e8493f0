/*
 * Records a swap: its origin cell, its target cell and a further list of cells.
 */
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 交换结果
    /// </summary>
    public class SwapResult
    {
        public ICell OriginCell;
        public ICell SwapTargetCell;
        public List<ICell> RotCells = new List<ICell>();
    }
}
