/*
 * A mailbox chip whose cap adds one grade at construction. hasGoodLetter is true when the chip
 * data holds a nonzero collapsed chip id.
 */
using Config;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 邮箱
    /// </summary>
    public class ChipMailbox : ChipBase
    {
        public ChipMailbox(PBChip data, int grade, bool hasCap) : base(data, grade)
        {
            this.hasCap = hasCap;
            if (this.hasCap)
            {
                Grade++;
            }
        }

        public bool hasCap { get; private set; }
        public bool hasGoodLetter { get { return Data.collapsed_chip_id != 0; } }
    }
}
