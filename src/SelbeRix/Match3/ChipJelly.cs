/*
 * A jelly chip with no behaviour of its own; construction and destruction defer to ChipBase.
 */
using Config;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 果冻
    /// </summary>
    public class ChipJelly : ChipBase
    {
        public ChipJelly(PBChip data, int grade) : base(data, grade)
        {

        }

        public override void OnDestroyed(ICellDestroyParam param)
        {
            base.OnDestroyed(param);
        }
    }
}
