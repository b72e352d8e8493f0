/*
 * Fires a rainbow chip merged with another bonus: lightning strikes a set of board cells plus the
 * bonus's own cell, and each struck colour chip becomes a copy of that bonus (a random horizontal
 * or vertical rocket when the bonus is a rocket). The remaining plain chips are then destroyed and
 * the collected bonuses fired one at a time from a repeating action. All of this runs through
 * FrameSchedule callbacks that share the captured locals cached, selectCells, finalBonusCells,
 * triggerIdx and the two lightning counters. Active cells stay locked against falling and swapping
 * by the rainbow's cell until the firing action has worked through every collected bonus.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using SelbeRix.Common;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class BonusRainbowBonus : BonusCombine
    {
        public override void Combine(ICellContainer container, Position pos, ICellChip rainbowChip, ICellChip bonusChip, ICell rainbowCell, ICell bonusCell)
        {
            var originalCell = rainbowCell;

            SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddScore(pos, Match3Config.BonusScore);

            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRainbowFireWithBonus(pos, rainbowChip);

            // The rainbow cell locks itself and is frozen against infection; the freeze is lifted
            // only in the end action, just before the cell is destroyed.
            originalCell.LockFallingBy(originalCell);
            originalCell.LockSwapBy(originalCell);
            originalCell.SetFlag(eCellFlag.FreezeInfect);


            // The bonus cell is appended so lightning strikes it too; cached is a copy from which
            // targets are drawn and removed, while selectCells keeps every target for the firing
            // phase and the end effect.
            var selectCells = BonusTriggerRainbow.GetRainbowSelectCells(container);
            selectCells.Add(bonusCell);
            var cached = new List<ICell>(selectCells);

            // 设flag，锁，冻结传染
            for (int i = 0; i < selectCells.Count; i++)
            {
                var selectCell = selectCells[i];
                selectCell.SetFlag(eCellFlag.FreezeInfect);
            }

            // Every position in the active rectangle is locked, not only the targets, so nothing
            // falls or swaps while lightning is in flight; all are released together in the
            // bonus-firing action.
            foreach (var item in container.ActiveRect.allPositionsWithin)
            {
                var selectCell = container.GetCell(item.x, item.y);
                if (selectCell != null)
                {
                    selectCell.LockFallingBy(originalCell);
                    selectCell.LockSwapBy(originalCell);
                }
            }

            // Orders by descending Y, then ascending X, e.g. (2,5), (1,5), (0,3) becomes (1,5),
            // (2,5), (0,3); this sets the order of destruction and firing, while lightning order
            // stays random because cached was copied before sorting.
            selectCells.Sort((ICell rhs, ICell lhs) =>
            {
                if (rhs.Pos.Y > lhs.Pos.Y)
                    return -1;
                else if (rhs.Pos.Y < lhs.Pos.Y)
                    return 1;
                else if (rhs.Pos.X > lhs.Pos.X)
                    return 1;
                else if (rhs.Pos.X < lhs.Pos.X)
                    return -1;
                else
                    return 0;
            });

            var bonusType = bonusCell.GetChipBonusType();
            var data = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(bonusType);
            // Both rocket variants are fetched up front so a rocket combine can place either
            // orientation on each struck cell.
            var hRocketData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(EBonusType.Bonus_HRocket);
            var vRocketData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(EBonusType.Bonus_VRocket);

            // The shared trigger list starts with a Rainbow entry at pos plus infection data from
            // the rainbow cell, and is passed to the end action's destruction and to every fired
            // bonus.
            var triggerList = BonusTriggerList.New();
            triggerList.Add(pos, eBonusTriggerType.Rainbow);
            CheckAddInfection(triggerList, rainbowCell);

            int triggerIdx = 0;
            List<ICell> finalBonusCells = new List<ICell>();

            IFrameActionIndex action = null;
            // emitLightningDelta counts frames until the next lightning and starts from a random
            // draw bounded by the interval; emitLightningNeedFrame counts frames until the latest
            // lightning has landed plus its wait.
            int emitLightningDelta = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)Match3Config.RainbowLightningIntervalFrame);
            int emitLightningNeedFrame = 0;
            action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () => 
            {
                // Decremented every frame, so it reaches zero only once the slowest outstanding
                // lightning and its wait have elapsed.
                emitLightningNeedFrame--;

                // Once every target has been struck and the countdown has run out, the action
                // removes itself and schedules the end and firing actions, both after
                // RainbowDestroyColorChipFrame.
                if (cached.Count == 0)
                {
                    if (emitLightningNeedFrame <= 0)
                    {
                        action.Remove();

                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => 
                        {
                            // The rainbow cell's walls are destroyed with type TriggerBonus, then
                            // the same param is switched to MatchingCascade for the cell itself,
                            // followed by neighbour matches and EndTrigger.
                            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRainbowEndEffectWithBonus(pos, rainbowChip, selectCells.ToArray(), Match3Config.RainbowDestroyColorChipFrame);

                            originalCell.RemoveFlag(eCellFlag.FreezeInfect);
                            CellDestroyParam param = new CellDestroyParam(eCellDestroyType.TriggerBonus, Match3Config.CellDestroyLockFrame, pos);
                            originalCell.DestoryWalls(0b1111, param, triggerList);
                            param.DestroyType = eCellDestroyType.MatchingCascade;
                            originalCell.Destroy(param, triggerList);

                            rainbowChip.DestroyNeighbourCellsMatch(triggerList, originalCell);
                            EndTrigger();
                        }, Match3Config.RainbowDestroyColorChipFrame);

                        // 开始发射
                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => 
                        {
                            // Cells with no destroyable chip, or with a non-bonus chip, are
                            // unfrozen (the latter also destroyed); bonus chips, including those
                            // placed by lightning, stay frozen and are queued in sorted order.
                            for (int i = 0; i < selectCells.Count; i++)
                            {
                                var selectCell = selectCells[i];
                                var chip = selectCell.FirstDestroyableChip;
                                if (chip == null)
                                {
                                    selectCell.RemoveFlag(eCellFlag.FreezeInfect);
                                    continue;
                                }
                                if ( chip.ChipType != EChipType.CT_Bonus)
                                {
                                    selectCell.RemoveFlag(eCellFlag.FreezeInfect);
                                    selectCell.Destroy(new CellDestroyParam(eCellDestroyType.DestroyByRainbow), null);
                                }
                                else
                                {
                                    finalBonusCells.Add(selectCell);
                                }
                            }

                            // 触发bonus
                            FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
                            {
                                // Each run fires at most one queued bonus: its chip is removed,
                                // the cell enters Wait and BonusTriggerController starts it with
                                // the shared list; a cell whose chip is gone is skipped but still
                                // counted.
                                if (triggerIdx < finalBonusCells.Count)
                                {
                                    var finalBonusCell = finalBonusCells[triggerIdx];
                                    finalBonusCell.RemoveFlag(eCellFlag.FreezeInfect);
                                    var chip = finalBonusCell.FirstDestroyableChip;
                                    if (chip != null)
                                    {
                                        finalBonusCell.RemoveChip(chip, null);
                                        finalBonusCell.EnterState(eCellState.Wait, null);
                                        SingletonDestroyOnLoad<BonusTriggerController>.Inst.StartBonus(finalBonusCell.Pos, chip, null, triggerList);
                                    }
                                    triggerIdx++;
                                }

                                // Once the index passes the last queued bonus, every active cell
                                // is released from the locks taken at the start.
                                if (triggerIdx >= finalBonusCells.Count)
                                {
                                    foreach (var item in container.ActiveRect.allPositionsWithin)
                                    {
                                        var selectCell = container.GetCell(item.x, item.y);
                                        if (selectCell != null)
                                        {
                                            selectCell.UnLockFallingBy(originalCell);
                                            selectCell.UnLockSwapBy(originalCell);
                                        }
                                    }
                                }
                            }, finalBonusCells.Count, Match3Config.RainbowFireBonusDeltaFrame);

                        }, Match3Config.RainbowDestroyColorChipFrame);
                    }
                }
                else
                {
                    // Counts down between lightnings; at zero one random remaining target is drawn
                    // and removed from cached.
                    emitLightningDelta--;
                    if (emitLightningDelta <= 0)
                    {
                        // 按照某个策略选出发射目标点
                        var targetIndex = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)cached.Count);
                        var targetCell = cached[(int)targetIndex];
                        cached.RemoveAt((int)targetIndex);

                        // 闪电需要的时间
                        var dx = (targetCell.Pos.X - pos.X) * Match3Config.FallingStraightLen;
                        var dy = (targetCell.Pos.Y - pos.Y) * Match3Config.FallingStraightLen;
                        // With dx and dy in FallingStraightLen units, a target 3 columns and 4
                        // rows away gives dis = 5 × FallingStraightLen; needFrame is that divided
                        // by RainbowLightningSpeed, never below RainbowLightningMinNeedFrame.
                        var dis = (int)Util.SqrtInt((uint)(dx * dx + dy * dy));

                        var needFrame = Mathf.Max(dis / Match3Config.RainbowLightningSpeed, Match3Config.RainbowLightningMinNeedFrame);

                        // Each later gap adds 3 frames to the random draw.
                        emitLightningDelta = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)Match3Config.RainbowLightningIntervalFrame) + 3;
                        SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusRainbowLightningWithBonus(pos, rainbowChip, targetCell, needFrame, bonusType);

                        // The bonus cell already holds the bonus, so lightning there only plays
                        // the effect; any other target has its chip replaced when the lightning
                        // lands after needFrame.
                        if (bonusCell != targetCell)
                        {
                            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                            {
                                targetCell.RemoveFlag(eCellFlag.FreezeInfect);
                                var chip = targetCell.FirstDestroyableChip;
                                // Only a colour chip is swapped for a bonus; the cell is then
                                // frozen again so the new bonus waits for the firing phase, which
                                // lifts the flag.
                                if (chip.ChipType == EChipType.CT_Color)
                                {
                                    targetCell.RemoveChip(chip, null);
                                    SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(targetCell, chip, new CellDestroyParam(eCellDestroyType.ReplaceByRainbow), null);

                                    // 闪电击中之后放置bonus特效
                                    if (bonusType == EBonusType.Bonus_VRocket || bonusType == EBonusType.Bonus_HRocket)
                                    {
                                        // 50%概率放横向
                                        var dir = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(2);
                                        if (dir == 0)
                                            targetCell.SpawnChip(hRocketData, 0, eSpawnType.Default);
                                        else
                                            targetCell.SpawnChip(vRocketData, 0, eSpawnType.Default);

                                    }
                                    else
                                    {
                                        targetCell.SpawnChip(data, 0, eSpawnType.Default);
                                    }

                                    // When the rainbow carries infection, it spreads from the
                                    // rainbow cell to the newly placed bonus.
                                    if (rainbowChip.IsInfectionCarrier)
                                    {
                                        CellInfect.CheckInfectFromTo(rainbowCell, targetCell, null,
                                            CellInfect.InfectType.Explode, eCellDestroyType.DestroyByRainbow);
                                    }
                                }
                                targetCell.SetFlag(eCellFlag.FreezeInfect);
                                
                            }, needFrame);
                        }

                        // Landing time plus RainbowWaitAfterLightningFrame extends the finish
                        // countdown only when it ends later than the one already pending.
                        needFrame += Match3Config.RainbowWaitAfterLightningFrame;

                        if (emitLightningNeedFrame < needFrame)
                            emitLightningNeedFrame = needFrame;
                    }
                }

                
            });
        }
    }
}
