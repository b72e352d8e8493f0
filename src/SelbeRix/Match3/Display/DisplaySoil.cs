/*
 * Shows a soil chip; on destruction, it passes the chip to the level's VineSet.Hide and does not
 * call the base destroy.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplaySoil : DisplayChip
    {


        public override void OnLoadGameInstanceCompleted()
        {
            base.OnLoadGameInstanceCompleted();
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            ChipSoil chip = ChipOwner as ChipSoil;
            LevelDisplayController.Inst.VineSet.Hide(chip);
        }
    }
}
