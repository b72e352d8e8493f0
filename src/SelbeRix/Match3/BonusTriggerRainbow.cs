/*
 * Runs the rainbow bonus. Trigger records the rainbow on a trigger list and picks target cells.
 * When the swapped chip is a colour chip, targets are every cell holding its chip id; otherwise
 * one colour group is chosen by GetRainbowSelectCells. The targets and the rainbow's own cell are
 * locked and flagged. Twenty frames later a per-frame action fires lightning at the targets in
 * random order with random gaps. Once every target has been hit and the last lightning's wait has
 * run out, the action removes itself. After RainbowDestroyColorChipFrame the targets are unlocked
 * and destroyed, the rainbow's walls and cell are destroyed, and the trigger ends.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3 {
    public class BonusTriggerRainbow : BonusTrigger {
        public override void Trigger(ICellContainer container, Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList) {
            // Same list handling as the kite: new when null, cloned when it already has entries.
            if (triggerList == null) {
                triggerList = BonusTriggerList.New();
            }
            else if (triggerList.LastTriggerType != eBonusTriggerType.None) {
                triggerList = triggerList.Clone();
            }

            triggerList.Add(pos, eBonusTriggerType.Rainbow);

            CheckAddInfection(triggerList, container.GetCell(pos, false));

            List<ICell> selectCells = null;
            if (swapChip != null && swapChip.Data.chip_type == EChipType.CT_Color) {
                selectCells = GetRainbowSelectCells(container, swapChip.ChipId);
            } else {
                selectCells = GetRainbowSelectCells(container);
            }

            ICell originalCell = container.GetCell(pos);
            // Both selectors skip cells carrying this flag, so a second rainbow running at the
            // same time cannot pick cells already claimed here.
            eCellFlag op = eCellFlag.BlockRainbowSelect;
            originalCell.LockFallingBy(originalCell);
            originalCell.LockSwapBy(originalCell);
            originalCell.SetFlag(op);
            for (int i = 0; i < selectCells.Count; i++) {
                selectCells[i].LockFallingBy(originalCell);
                selectCells[i].LockSwapBy(originalCell);
                selectCells[i].SetFlag(op);
            }

            // The array keeps the full target set for the final destroy, while the copy made
            // inside the delay is emptied one by one by the lightning loop.
            ICell[] selectCellAry = selectCells.ToArray();
            BonusLogicDelegate.Inst.RaiseBonusRainbowFire(pos, chip);

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other,
                () => {
                    List<ICell> cached = new List<ICell>(selectCells);

                    IFrameActionIndex action = null;
                    int emitLightningDelta = (int)LevelController.Inst.Random.NextInt((uint)Match3Config.RainbowLightningIntervalFrame);
                    int emitLightningNeedFrame = 0;
                    action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () => {
                        // Counts down every frame, including while lightning is still being fired.
                        // It holds the longest remaining flight plus wait.
                        emitLightningNeedFrame--;
                        // With no targets, cached is empty on the first tick and the counter drops
                        // to -1, so the end phase is scheduled right away.
                        if (cached.Count == 0) {
                            if (emitLightningNeedFrame <= 0) {
                                action.Remove();
                                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => {
                                    BonusLogicDelegate.Inst.RaiseBonusRainbowEndEffect(pos, chip, selectCellAry, Match3Config.RainbowDestroyColorChipFrame);
                                    for (int i = 0; i < selectCellAry.Length; i++) {
                                        selectCellAry[i].UnLockFallingBy(originalCell);
                                        selectCellAry[i].UnLockSwapBy(originalCell);
                                        selectCellAry[i].RemoveFlag(op);

                                        // With a colour swap chip, cells whose chip id changed during the
                                        // lightning are unlocked but not destroyed.
                                        if (swapChip != null && swapChip.Data.chip_type == EChipType.CT_Color && !selectCellAry[i].HasChipId(swapChip.ChipId)) {
                                            continue;
                                        }

                                        // Flags stay 0 unless the first destroyable chip is a
                                        // colour or recycle chip, in which case they become 15.
                                        int destroyFlags = 0;
                                        if (selectCellAry[i].FirstDestroyableChip != null) {
                                            if (selectCellAry[i].FirstDestroyableChip.Data.chip_type ==
                                                EChipType.CT_Color ||
                                                selectCellAry[i].FirstDestroyableChip.Data.chip_type ==
                                                EChipType.CT_Recycle) {
                                                destroyFlags = 15;
                                            }
                                        }

                                        BonusHelper.EnterDestroyState(container as ChessBoard, selectCellAry[i],
                                            eCellDestroyType.DestroyByRainbow, pos,
                                            Match3Config.CellDestroyLockFrame, triggerList, destroyFlags);
                                    }

                                    // One param object serves both steps: TriggerBonus for the
                                    // walls, then switched to MatchingCascade for the cell's own
                                    // destroy.
                                    CellDestroyParam param = new CellDestroyParam(eCellDestroyType.TriggerBonus,
                                        Match3Config.CellDestroyLockFrame, pos);
                                    originalCell.RemoveFlag(op);
                                    originalCell.DestoryWalls((int)(eWallMask.Hor | eWallMask.Vel), param, triggerList);

                                    param.DestroyType = eCellDestroyType.MatchingCascade;
                                    originalCell.Destroy(param, triggerList);
                                    // The rainbow cell is unlocked only after its Destroy call, so
                                    // it stays locked against falling and swapping until then.
                                    originalCell.UnLockFallingBy(originalCell);
                                    originalCell.UnLockSwapBy(originalCell);
                                    chip.DestroyNeighbourCellsMatch(triggerList, originalCell);

                                    EndTrigger();
                                }, Match3Config.RainbowDestroyColorChipFrame);
                            }
                        }
                        else {
                            emitLightningDelta--;
                            if (emitLightningDelta <= 0) {
                                // The picked cell is removed from cached, so each target receives
                                // exactly one lightning.
                                int rIndex = (int)LevelController.Inst.Random.NextInt((uint)cached.Count);
                                ICell c = cached[rIndex];
                                cached.RemoveAt(rIndex);

                                // Example: a cell 6 columns left and 8 rows down gives x = -6L and
                                // y = -8L, where L is FallingStraightLen. The squares sum to
                                // 100L², so dis = 10L. needFrame is the larger of 10L /
                                // RainbowLightningSpeed and RainbowLightningMinNeedFrame.
                                int x = (c.Pos.X - pos.X)*Match3Config.FallingStraightLen;
                                int y = (c.Pos.Y - pos.Y)*Match3Config.FallingStraightLen;
                                int dis = (int)Util.SqrtInt((uint)(x * x + y * y));
                                int needFrame = Math.Max(dis / Match3Config.RainbowLightningSpeed, Match3Config.RainbowLightningMinNeedFrame);
                                // 下次触发的时间
                                emitLightningDelta = (int)LevelController.Inst.Random.NextInt((uint)Match3Config.RainbowLightningIntervalFrame) + 3;
                                BonusLogicDelegate.Inst.RaiseBonusRainbowLightning(pos, chip, c, needFrame);

                                // The end counter is only raised, never lowered, so the end phase
                                // waits for the slowest lightning still in flight. Example: a
                                // lightning needing 30 frames at tick 0, then one needing 15 at
                                // tick 10, leaves the counter at 20.
                                needFrame += Match3Config.RainbowWaitAfterLightningFrame;
                                // 如果当前等待帧数不足发射闪电所需的帧数, 需要调整
                                if (emitLightningNeedFrame < needFrame) {
                                    emitLightningNeedFrame = needFrame;
                                }
                            }
                        }
                    }, -1);
                }, 20);
        }

        public override void TriggerEffect(ICellContainer container, Position pos, EBonusType bonusType, BonusTriggerList triggerList) {
        }

        /// <summary>
        /// Considers only Pause or Filled cells that are unflagged and hold a colour chip, grouped
        /// by colour. Groups are compared pairwise in dictionary order. A group whose chip the
        /// level goal cannot collect replaces one it can. Between two non-collectable groups the
        /// larger wins, and between two collectable groups the smaller wins. Ties keep the earlier
        /// group.
        /// </summary>
        public static List<ICell> GetRainbowSelectCells(ICellContainer container) {
            ICell[] container_cells = container.Cells;
            Dictionary<EColor, List<ICell>> colorCells = new Dictionary<EColor, List<ICell>>();
            for (int i = 0; i < container_cells.Length; i++) {
                ICell c = container_cells[i];
                switch (c.State) {
                    case eCellState.Pause:
                    case eCellState.Filled:
                        break;
                    default: continue;
                }

                if (c.HasFlag(eCellFlag.BlockRainbowSelect) || c.HasFlag(eCellFlag.DestroyProtect)) {
                    continue;
                }

                ICellChip colorChip = c.GetChip(EChipType.CT_Color);
                if (colorChip == null) {
                    continue;
                }
                
                List<ICell> lst;
                if (!colorCells.TryGetValue(colorChip.Color, out lst)) {
                    lst = new List<ICell>();
                    colorCells.Add(colorChip.Color, lst);
                }
                lst.Add(c);
            }
            
            // An empty list, not null, so Trigger can loop over it.
            if (colorCells.Count < 1) {
                return new List<ICell>();
            }

            List<ICell> ret = null;
            foreach (KeyValuePair<EColor, List<ICell>> kv in colorCells) {
                if (ret == null) {
                    ret = kv.Value;
                    continue;
                }
                
                // Each group is judged by the chip in its first cell.
                ICellChip curChip = ret[0].GetChip(EChipType.CT_Color);
                ICellChip newChip = kv.Value[0].GetChip(EChipType.CT_Color);
                bool curCanGoal = LevelController.Inst.Level.LevelGoal.IsCanCollect(curChip);
                bool newCanGoal = LevelController.Inst.Level.LevelGoal.IsCanCollect(newChip);
                if (curCanGoal && !newCanGoal) {
                    ret = kv.Value;
                    continue;
                }

                if (!curCanGoal && !newCanGoal) {
                    if (ret.Count < kv.Value.Count) {
                        ret = kv.Value;
                        continue;
                    }
                }

                if (curCanGoal && newCanGoal) {
                    if (ret.Count > kv.Value.Count) {
                        ret = kv.Value;
                        continue;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Uses the same state and flag filters as the other overload, but matches cells by chip id
        /// and returns every match instead of choosing a group.
        /// </summary>
        public static List<ICell> GetRainbowSelectCells(ICellContainer container, uint chipId) {
            Cell[] container_cells = container.Cells;
            List<ICell> ret = new List<ICell>();
            for (int i = 0; i < container_cells.Length; i++) {
                Cell c = container_cells[i];
                switch (c.State) {
                    case eCellState.Pause:
                    case eCellState.Filled:
                        break;
                    default:
                        continue;
                }

                if (c.HasFlag(eCellFlag.BlockRainbowSelect) || c.HasFlag(eCellFlag.DestroyProtect)) {
                    continue;
                }

                if (c.HasChipId(chipId)) {
                    ret.Add(c);
                }
            }
            return ret;
        }
    }
}
