/*
 * Finishes a falling cell's collection chip. When the falling process holds exactly one chip and
 * it is a collection chip, that chip is destroyed as collected; otherwise nothing happens.
 */
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;

namespace SelbeRix.Match3
{
    public class Collector
    {
        public Collector()
        {
        }

        public void Collect(ICell cell)
        {
            var chips = cell.FallingProcess.Chips;
            if (chips.Length == 1 && chips[0].ChipType == EChipType.CT_Collection)
            {
                chips[0].Destroy(new CellDestroyParam(eCellDestroyType.Collect));
            }
        }
    }
}
