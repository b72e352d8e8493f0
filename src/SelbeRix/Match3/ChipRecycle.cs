/*
 * Chip with no behaviour of its own; construction only forwards data and grade to ChipBase.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// recycle chip
    /// </summary>
    public class ChipRecycle : ChipBase
    {
        public ChipRecycle(PBChip data, int grade) : base(data, grade)
        {
        }
    }
}
