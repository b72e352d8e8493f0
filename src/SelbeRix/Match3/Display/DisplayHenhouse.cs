/*
 * Draws a henhouse chip and the chips it produces. UpdateGrade rebuilds the henhouse's own display
 * from its current chip data, swapping the new display into the board content map in place of this
 * one. BirthChip spawns a display for a newly produced chip at the henhouse's cell and animates it
 * to the position of the chip it replaces.
 */
using SelbeRix.Config;
using UnityEngine;
using SelbeRix.Common;
using DG.Tweening;
using SelbeRix.Match3.Data;

namespace SelbeRix.Match3.Display
{
    public class DisplayHenhouse : DisplayChip
    {

        public void UpdateGrade()
        {
            // The old mapping is removed before the new display is spawned and registered, so the
            // content map never points at this instance once it has been destroyed.
            SingletonDestroyOnLoad<DisplayContent>.Inst.RemoveChipObj(ChipOwner);
            var displayChip = SingletonDestroyOnLoad<Spawner>.Inst.SpawnChip(ChipOwner, EBirthType.UnKnown, string.Empty);
            // The new display is snapped to the cell's position without animation.
            displayChip.MoveController.ImmediatelyMoveTo(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(ChipOwner.Cell));
            SingletonDestroyOnLoad<DisplayContent>.Inst.AddChipObj(ChipOwner, displayChip);
            // This instance is destroyed last, after its replacement has been fully set up.
            SingletonDestroyOnLoad<Spawner>.Inst.DestroyChipImmediately(this);
        }
        
        public void BirthChip(ICellChip newChip, ICellChip replaceChip, int beginFrame, int animFrame)
        {
            // Returns early if no display could be spawned for the new chip.
            var displayNewChip = SingletonDestroyOnLoad<Spawner>.Inst.SpawnChip(newChip, EBirthType.UnKnown, string.Empty);
            if (displayNewChip == null)
                return;
            // Also returns if the chip being replaced has no display, because its position is the
            // animation target.
            var displayReplaceChip = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(replaceChip);
            if (displayReplaceChip == null)
                return;
            SingletonDestroyOnLoad<DisplayContent>.Inst.AddChipObj(newChip, displayNewChip);
            // Starts at the henhouse's own cell, then moves over animFrame frames to the replaced
            // chip's current world position.
            displayNewChip.MoveController.ImmediatelyMoveTo(SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(ChipOwner.Cell));
            displayNewChip.MoveController.MoveTo(animFrame, displayReplaceChip.gameObject.transform.position);
        }
    }
}
