/*
 * A leaves chip that, when destroyed, asks any gnome on the same cell to try collecting its group.
 * That collection goes ahead only once no live leaves remain on any of the group's cells.
 */
using Config;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 树叶
    /// </summary>
    public class ChipLeaves : ChipBase
    {
        public ChipLeaves(PBChip data, int grade) : base(data, grade)
        {

        }

        public override void OnDestroyed(ICellDestroyParam param)
        {
            ICellChip other = this.Cell.GetChip(EChipType.CT_Gnomes);
            if (other != null)
            {
                ((other as ChipGnomes)).Collect();
            }
        }
    }
}
