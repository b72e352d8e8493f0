/*
 * Fires two merged rainbow chips by destroying every cell of the container in a wave spreading out
 * from the combine position. All cells are locked by the cell at pos and frozen against infection
 * at once; after RainbowRainbowAnimFrame each cell is scheduled for destruction with a delay
 * growing with its distance from pos, and is unlocked as it is destroyed.
 */
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class BonusRainbowRainbow : BonusCombine
    {
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            var originalCell = container.GetCell(pos);

            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRainbowRainbowCombine(pos, chip1, chip2, cell1, cell2);
            // The second chip is removed at once, the first only when the wave fires after the
            // animation delay.
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell2, chip2, new CellDestroyParam(eCellDestroyType.CombineToBonus), null);

            BonusTriggerList triggerList = BonusTriggerList.New();
            CheckAddInfection(triggerList, cell2);

            SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);

            var cells = container.Cells;
            var selectCells = new List<Cell>();
            for (int i = 0; i < cells.Length; i++)
            {
                var cell = cells[i];
                cell.LockFallingBy(originalCell);
                cell.LockSwapBy(originalCell);
                cell.SetFlag(eCellFlag.FreezeInfect);

                selectCells.Add(cell);
            }

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRainbowFireWithRainbow(pos, chip1);
                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell1, chip1, new CellDestroyParam(eCellDestroyType.CombineToBonus), null);

                for (int i = 0; i < selectCells.Count; i++)
                {
                    var selectCell = selectCells[i];
                    var dis = Distance.Between(pos, selectCell.Pos);

                    // Integer division by the spread speed makes cells in the same distance band
                    // go together; any cell closer than one speed unit is destroyed with no extra
                    // delay.
                    var needFrame = (int)dis / Match3Config.RainbowRainbowExplosionSpreadSpeed;

                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                    {
                        selectCell.RemoveFlag(eCellFlag.FreezeInfect);
                        BonusHelper.EnterDestroyState(container, selectCell, eCellDestroyType.DestroyByRainbow, pos, Match3Config.CellDestroyLockFrame, triggerList);
                        selectCell.UnLockSwapBy(originalCell);
                        selectCell.UnLockFallingBy(originalCell);

                    }, needFrame);
                }

                // EndTrigger runs right after scheduling, before the delayed per-cell destructions
                // have happened.
                EndTrigger();
            }, Match3Config.RainbowRainbowAnimFrame);
        }
    }
}
