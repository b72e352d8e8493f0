/*
 * Runs the combination of a bomb with a rocket as six rocket sweeps: three horizontal ones along
 * the rows above, through and below pos, and three vertical ones along the columns left of,
 * through and right of pos. Combine first locks falling in every cell the sweeps will reach, then
 * schedules the horizontal sweeps, and after a further BombRocketHVIntervalFrame the vertical
 * ones. Each sweep goes through TriggerHRocketEffect or TriggerVRocketEffect into TriggerRocket,
 * which hits one cell per side per tick and sets its own slot in a shared bool array when done. A
 * polling action waits for all six slots, then unlocks every cell and calls EndTrigger.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /*
     * 炸弹 + 火箭
    */
    public class BonusBombRocket : BonusCombine
    {
        public BonusBombRocket() {}

        /// <summary>
        /// Both chips stay in place until the first delayed action raises their destroy events;
        /// every cell lock is taken against originalCell, the cell at pos, and is released against
        /// that same cell.
        /// </summary>
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            ICell originalCell = container.GetCell(pos);
            SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);

            // One flag per sweep: slots 0-2 are the horizontal sweeps (Up, pos, Down) and 3-5 the
            // vertical ones (Left, pos, Right); only TriggerRocket sets them.
            bool[] finished = new bool[6];
            // Cells are locked now, before any delay, so nothing falls into a sweep's path while
            // it waits; the cell lists fixed here are the ones later hit and unlocked.
            LockHRocket(container, originalCell, out var leftCells1, out var rightCells1, pos.Up);
            LockHRocket(container, originalCell, out var leftCells2, out var rightCells2, pos);
            LockHRocket(container, originalCell, out var leftCells3, out var rightCells3, pos.Down);

            LockVRocket(container, originalCell, out var topCells1, out var bottomCells1, pos.Left);
            LockVRocket(container, originalCell, out var topCells2, out var bottomCells2, pos);
            LockVRocket(container, originalCell, out var topCells3, out var bottomCells3, pos.Right);

            // One trigger list is shared by all six sweeps, and only cell2's infection is added to
            // it.
            var triggerList = BonusTriggerList.New();
            BonusTrigger.CheckAddInfection(triggerList, cell2);
            
            // Horizontal sweeps start BombRocketCombineFrame frames after Combine, and the two
            // chip destroy events are raised in the same action, after those sweeps start.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                TriggerHRocketEffect(container, originalCell, leftCells1, rightCells1, triggerList, pos.Up, finished, 0);
                TriggerHRocketEffect(container, originalCell, leftCells2, rightCells2, triggerList, pos, finished, 1);
                TriggerHRocketEffect(container, originalCell, leftCells3, rightCells3, triggerList, pos.Down, finished, 2);

                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell1, chip1, new CellDestroyParam(eCellDestroyType.CombineToBonus));
                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell2, chip2, new CellDestroyParam(eCellDestroyType.CombineToBonus));

            }, Match3Config.BombRocketCombineFrame, -1);
            
            // Vertical sweeps start BombRocketHVIntervalFrame frames after the horizontal ones.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                TriggerVRocketEffect(container, originalCell, topCells1, bottomCells1, triggerList, pos.Left, finished, 3);
                TriggerVRocketEffect(container, originalCell, topCells2, bottomCells2, triggerList, pos, finished, 4);
                TriggerVRocketEffect(container, originalCell, topCells3, bottomCells3, triggerList, pos.Right, finished, 5);
            }, (Match3Config.BombRocketCombineFrame + Match3Config.BombRocketHVIntervalFrame), -1);

            
            // Declared before the assignment so the lambda can capture the variable and remove its
            // own action once it has run to the end.
            IFrameActionIndex action = null;
            action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
            {
                // Returns early while any sweep is unfinished, so the unlock and EndTrigger below
                // run only once, after all six sweeps have finished.
                for (int i = 0; i < finished.Length; i++)
                {
                    if (!finished[i])
                        return;
                }

                UnLockCells(originalCell, leftCells1, rightCells1);
                UnLockCells(originalCell, leftCells2, rightCells2);
                UnLockCells(originalCell, leftCells3, rightCells3);
                
                UnLockCells(originalCell, topCells1, bottomCells1);
                UnLockCells(originalCell, topCells2, bottomCells2);
                UnLockCells(originalCell, topCells3, bottomCells3);
                
                // EndTrigger comes after every unlock, so this combination stays in the
                // controller's list until its cells are released.
                EndTrigger();
                action.Remove();
            }, 1);

            // Raised at once, before any scheduled action has run.
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRocketBombCombine(pos, chip1, chip2);
        }

        /// <summary>
        /// Fills two lists so that the same index in each is the same distance from pos.
        /// leftCells[0] is the centre cell, or null when includeSelf is false, and rightCells[0] is
        /// always null. With pos.X = 4, leftCells is [c4, c3, c2, ...] and rightCells is [null, c5,
        /// c6, ...]. The centre cell is added but not locked here.
        /// </summary>
        private void LockHRocket(ICellContainer container, ICell originalCell, out List<ICell> leftCells, out List<ICell> rightCells, Position pos, bool includeSelf = true)
        {
            leftCells = new List<ICell>();
            rightCells = new List<ICell>();
            if (includeSelf)
            {
                Cell cell = container.GetCell(pos);
                leftCells.Add(cell);
            }
            else
            {
                leftCells.Add(null);
            }
            rightCells.Add(null);
            
            // Scans from xMin inclusive to xMax exclusive of the active rect, never past it.
            for (var x = pos.X - 1; x >= container.ActiveRect.xMin; x--)
            {
                Cell cell = container.GetCell(new Position(x, pos.Y));
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    
                    leftCells.Add(cell);
                    // A cell whose first destroyable chip blocks damage is locked and kept as the
                    // last entry, and the scan on that side stops there.
                    if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                    {
                        break;
                    }
                }
                else
                {
                    // Missing cells get a null entry, so a list index still matches a distance and
                    // a gap still costs one hit tick.
                    leftCells.Add(null);
                }
            }
            for (var x = pos.X + 1; x < container.ActiveRect.xMax; x++)
            {
                Cell cell = container.GetCell(new Position(x, pos.Y));
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    rightCells.Add(cell);
                    if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                    {
                        break;
                    }
                }
                else
                {
                    rightCells.Add(null);
                }
            }
        }

        /// <summary>
        /// Both lists start with two nulls, so the centre cell is never in a vertical list and the
        /// cell one step away sits at index 2, one tick later than in the horizontal lists. Lower Y
        /// values go to bottomCells and higher ones to topCells; the scan and its stop at a
        /// blocking chip work as in LockHRocket.
        /// </summary>
        private void LockVRocket(ICellContainer container, ICell originalCell, out List<ICell> topCells, out List<ICell> bottomCells, Position pos)
        {
            topCells = new List<ICell>();
            bottomCells = new List<ICell>();
            topCells.Add(null);
            topCells.Add(null);
            bottomCells.Add(null);
            bottomCells.Add(null);
            
            for (var y = pos.Y - 1; y >= container.ActiveRect.yMin; y--)
            {
                Cell cell = container.GetCell(new Position(pos.X, y));
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    bottomCells.Add(cell);
                    if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                    {
                        break;
                    }
                }
                else
                {
                    bottomCells.Add(null);
                }
            }
            for (var y = pos.Y + 1; y < container.ActiveRect.yMax; y++)
            {
                Cell cell = container.GetCell(new Position(pos.X, y));
                if (cell != null)
                {
                    cell.LockFallingBy(originalCell);
                    topCells.Add(cell);
                    if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.CouldBlockDamageThrough)
                    {
                        break;
                    }
                }
                else
                {
                    topCells.Add(null);
                }
            }
        }

        /// <summary>
        /// Null placeholders are skipped; every other entry is unlocked against originalCell, the
        /// same cell used for locking.
        /// </summary>
        private void UnLockCells(ICell originalCell, List<ICell> cells1, List<ICell> cells2)
        {
            for (var i = 0; i < cells1.Count; i++)
            {
                if (cells1[i] != null)
                {
                    cells1[i].UnLockFallingBy(originalCell);
                }
            }
            for (var i = 0; i < cells2.Count; i++)
            {
                if (cells2[i] != null)
                {
                    cells2[i].UnLockFallingBy(originalCell);
                }
            }
        }

        private void TriggerHRocketEffect(ICellContainer container, ICell originalCell, List<ICell> leftCells, List<ICell> rightCells, BonusTriggerList triggerList, Position pos, bool[] finished, int finishIdx)
        {
            triggerList.Add(pos, eBonusTriggerType.HRocket);
            
            // Count - 1 of leftCells is the number of positions scanned to the left. With pos.X =
            // 4 and a scan down to x = 0, Count is 5 and leftX is 0; rightX uses that same count
            // mirrored to the right.
            var leftX = pos.X - (leftCells.Count - 1);
            var rightX = pos.X + (leftCells.Count - 1);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusHRoketEffect(pos,
                new Position(leftX, pos.Y), new Position(rightX, pos.Y));
            
            // Cells are hit only RocketHitDelayFrame frames after the effect event is raised.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                TriggerRocket(container, originalCell, leftCells, rightCells, triggerList, pos, finished, finishIdx, true);
            }, Match3Config.RocketHitDelayFrame);
        }

        private void TriggerVRocketEffect(ICellContainer container, ICell originalCell, List<ICell> topCells, List<ICell> bottomCells, BonusTriggerList triggerList, Position pos, bool[] finished, int finishIdx)
        {
            triggerList.Add(pos, eBonusTriggerType.VRocket);
            
            // topCells.Count includes its two leading nulls, so with pos.Y = 3 and two cells
            // scanned above, Count is 4 and topY is 6.
            var topY = pos.Y + (topCells.Count - 1);
            var bottomY = pos.Y - (topCells.Count - 1);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusVRoketEffect(pos,
                new Position(pos.X, topY), new Position(pos.X, bottomY));
            
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                TriggerRocket(container, originalCell, topCells, bottomCells, triggerList, pos, finished, finishIdx, false);
            }, Match3Config.RocketHitDelayFrame);
        }

        /// <summary>
        /// Walks both lists in step, taking one entry from each every RocketHitIntervalFrame frames
        /// until both are used up; a null entry uses a tick without hitting anything.
        /// </summary>
        private void TriggerRocket(ICellContainer container, ICell originalCell, List<ICell> cells1, List<ICell> cells2, BonusTriggerList triggerList, Position pos, bool[] finished, int finishIdx, bool isHRocket)
        {
            IFrameActionIndex action = null;
            int idx1 = 0, idx2 = 0;
            // Destroy protection lasts BombRocketHVIntervalFrame frames for vertical sweeps and
            // twice that for horizontal ones.
            int detroyProtectFrame = Match3Config.BombRocketHVIntervalFrame;
            if (isHRocket)
            {
                detroyProtectFrame *= 2;
            }

            // One infection list per side, taken from the CellInfect cache and released when the
            // sweep ends; each starts with the explode infections of the cell at pos, when that
            // cell exists.
            var lst1 = CellInfect.GetCahchedList();
            var lst2 = CellInfect.GetCahchedList();

            var bonusCell = container.GetCell(pos);
            if (bonusCell != null)
            {
                CellInfect.GetInfection(bonusCell, CellInfect.InfectType.Explode, lst1);
                CellInfect.GetInfection(bonusCell, CellInfect.InfectType.Explode, lst2);
            }

            action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
            {
                // Completion: marks this sweep's slot, stops the action and returns both cached
                // lists.
                if (idx1 >= cells1.Count && idx2 >= cells2.Count)
                {
                    finished[finishIdx] = true;
                    action.Remove();
                    CellInfect.ReleaseCachedList(lst1);
                    CellInfect.ReleaseCachedList(lst2);
                    return;
                }

                if (idx1 < cells1.Count)
                {
                    var cell = cells1[idx1++];
                    if (cell != null)
                    {
                        var wallDestoryMask = BonusTriggerRocket.JudgeRocketDestroyWallMask(container, pos, cell, isHRocket);
                        
                        // The side's infection list is set as temporary infections on the shared
                        // trigger list only for this one EnterDestroyState call and cleared right
                        // after it.
                        CellInfect.GetInfection(cell, CellInfect.InfectType.Explode, lst1);
                        triggerList.SetTempInfections(lst1);
                        
                        BonusHelper.EnterDestroyState(container, cell, isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket, pos, detroyProtectFrame, triggerList, wallDestoryMask);
                        triggerList.ClearTempInfections();
                    }
                }
                if (idx2 < cells2.Count)
                {
                    var cell = cells2[idx2++];
                    if (cell != null)
                    {
                        var wallDestoryMask = BonusTriggerRocket.JudgeRocketDestroyWallMask(container, pos, cell, isHRocket);
                        
                        CellInfect.GetInfection(cell, CellInfect.InfectType.Explode, lst2);
                        triggerList.SetTempInfections(lst2);
                        
                        BonusHelper.EnterDestroyState(container, cell, isHRocket ? eCellDestroyType.DestroyByHRocket : eCellDestroyType.DestroyByVRocket, pos, detroyProtectFrame, triggerList, wallDestoryMask);
                        triggerList.ClearTempInfections();
                    }
                }
            }, Match3Config.RocketHitIntervalFrame);
        }
    }
}
