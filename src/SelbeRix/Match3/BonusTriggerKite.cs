/*
 * Runs the kite bonus as a chain of frame-delayed steps. Trigger records the kite on a trigger
 * list and locks the centre cell and its four neighbours. After KiteWaveHitDelayFrame those five
 * cells enter destroy state, and CellDestroyLockFrame later they are unlocked and the trigger
 * ends. Separately, KiteFlyDelayFrame after the hit, it picks flight targets: an assigned one
 * popped from the board, or otherwise ones from GetKiteTarget. It flags them and calls FlyKite for
 * each. FlyKite waits the flight time, then either destroys the target or starts a carried bonus's
 * effect there through BonusTriggerController.
 */
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3 {
    public class BonusTriggerKite : BonusTrigger {
        public override void Trigger(ICellContainer container, Position pos, ICellChip chip, ICellChip swapChip, BonusTriggerList triggerList) {
            // With no list, a new root list is started. A list that already has entries is cloned,
            // so this kite's additions stay off the caller's chain. An existing list with no
            // entries is used as is.
            if (triggerList == null) {
                triggerList = BonusTriggerList.New();
            }
            else if (triggerList.LastTriggerType != eBonusTriggerType.None) {
                triggerList = triggerList.Clone();
            }

            triggerList.Add(pos, eBonusTriggerType.Kite);

            CheckAddInfection(triggerList, container.GetCell(pos, false));

            // Captured now so the later target search uses this cell's position.
            Cell bonusCell = container.GetCell(pos);

            LockCrossCells(container, pos, triggerList);

            BonusLogicDelegate.Inst.RaiseBonusKiteFire(pos, chip, swapChip);

            FrameSchedule.Inst.RegisterDelayAction(
                eFrameActionPriority.Other,
                () => {
                    // Set on the list before the hits below, so every EnterDestroyState call in
                    // KiteHitCrossCells receives it.
                    triggerList.AdditionalDamageProtectFrame = 10;
                    KiteHitCrossCells(container, pos, triggerList);
                    // The unlock waits CellDestroyLockFrame, the same lock length given to each
                    // EnterDestroyState. This keeps the five cells locked until their destruction
                    // has run.
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => {
                            UnLockCrossCells(container, pos, triggerList);
                            EndTrigger();
                        }, Match3Config.CellDestroyLockFrame);

                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => {
                        BonusLogicDelegate.Inst.RaiseBonusKiteFireEnd(pos, chip, swapChip);
#region 获取飞行目标
                        List<ICell> kiteTargets = null;
                        int tx, ty;
                        // An assigned target takes precedence and yields at most one cell. If no
                        // cell exists at that position the list stays empty and no kite flies.
                        if ((container as ChessBoard).PopAssignedKiteFlyTarget(pos, out tx, out ty)) {
                            kiteTargets = new List<ICell>();
                            Cell c = container.GetCell(new Position(tx, ty));
                            if (c != null) {
                                kiteTargets.Add(c);
                            }
                        } else {
                            // The kite's enhance level plus one is passed on, for example 1 when
                            // the kite has no enhancement.
                            int enhance = LevelController.Inst.Level.ChessBoard.GetEnhance(EBonusType.Bonus_Kite);
                            kiteTargets = (container as ChessBoard).GetKiteTarget(bonusCell.Pos, enhance + 1, triggerList);
                        }

                        int needFrame = 0;
                        if (kiteTargets != null && kiteTargets.Count > 0) {
                            // Every target is flagged before any flight starts. FlyKite clears
                            // each flag only when its own kite lands.
                            for (int i = 0; i < kiteTargets.Count; i++) {
                                // 先设置标记, 走完飞行段之后才会从格子头上的风筝传到飞行段
                                kiteTargets[i].SetFlag(eCellFlag.KiteFlyTarget);
                            }

                            for (int i = 0; i < kiteTargets.Count; i++) {
                                // Each target gets its own flight time. Example: a target 3
                                // columns right and 4 rows up gives xx = 3L and yy = 4L, where L
                                // is FallingStraightLen, so dis = 5L. needFrame is then the larger
                                // of 5L / KiteFlySpeed and KiteFlyMinNeedFrame.
                                int xx = (kiteTargets[i].Pos.X - pos.X) * Match3Config.FallingStraightLen;
                                int yy = (kiteTargets[i].Pos.Y - pos.Y) * Match3Config.FallingStraightLen;
                                int dis = (int)Util.SqrtInt((uint)(xx * xx + yy * yy));
                                needFrame = Mathf.Max(dis / Match3Config.KiteFlySpeed, Match3Config.KiteFlyMinNeedFrame);
                                FlyKite(container, pos, EBonusType.Bonus_None, needFrame, kiteTargets[i], triggerList);
                            }
                        }
#endregion
                    },
                    Match3Config.KiteFlyDelayFrame);
                },
                Match3Config.KiteWaveHitDelayFrame
            );
        }

        public override void TriggerEffect(ICellContainer container, Position pos, EBonusType bonusType, BonusTriggerList triggerList) {
        }

        /// <summary>飞行风筝中间的阶段涉及五个格子, 将他们临时设置成不受任何影响的状态</summary>
        public static void LockCrossCells(ICellContainer container, Position pos, BonusTriggerList triggerList) {
            // 处理中心点
            ICell my = container.GetCell(pos);
            if (my != null) {
                // All five cells are locked with the centre cell as owner. UnLockCrossCells must
                // therefore be called with the same pos to release them.
                my.LockFallingBy(my);
                my.LockSwapBy(my);
            }

            // 处理左边
            Cell left = container.GetCell(pos.Left);
            if (left != null) {
                left.LockFallingBy(my);
                left.LockSwapBy(my);
            }

            // 处理上面
            Cell up = container.GetCell(pos.Up);
            if (up != null) {
                up.LockFallingBy(my);
                up.LockSwapBy(my);
            }

            // 处理右边
            Cell right = container.GetCell(pos.Right);
            if (right != null) {
                right.LockFallingBy(my);
                right.LockSwapBy(my);
            }

            // 处理下面
            Cell down = container.GetCell(pos.Down);
            if (down != null) {
                down.LockFallingBy(my);
                down.LockSwapBy(my);
            }
        }

        public static void UnLockCrossCells(ICellContainer container, Position pos, BonusTriggerList triggerList) {
            // 处理中心点
            ICell my = container.GetCell(pos);
            if (my != null) {
                // Mirrors LockCrossCells one to one; each unlock here releases one lock taken
                // there with the same owner.
                my.UnLockFallingBy(my);
                my.UnLockSwapBy(my);
            }

            // 处理左边
            Cell left = container.GetCell(pos.Left);
            if (left != null) {
                left.UnLockFallingBy(my);
                left.UnLockSwapBy(my);
            }

            // 处理上面
            Cell up = container.GetCell(pos.Up);
            if (up != null) {
                up.UnLockFallingBy(my);
                up.UnLockSwapBy(my);
            }

            // 处理右边
            Cell right = container.GetCell(pos.Right);
            if (right != null) {
                right.UnLockFallingBy(my);
                right.UnLockSwapBy(my);
            }

            // 处理下面
            Cell down = container.GetCell(pos.Down);
            if (down != null) {
                down.UnLockFallingBy(my);
                down.UnLockSwapBy(my);
            }
        }

        public static void KiteHitCrossCells(ICellContainer container, Position pos, BonusTriggerList triggerList) {
            // 处理中心点
            Cell my = container.GetCell(pos);
            // The last argument differs per cell: left 2, up 4, right 8, down 1, each a separate
            // bit. The centre gets 15, the OR of all four.
            if (my != null) {
                // 中心点这里是为了保证风筝的逆流传播
                BonusHelper.EnterDestroyState(container as ChessBoard, my, eCellDestroyType.DestroyByKite,
                    pos, Match3Config.CellDestroyLockFrame, triggerList, 15);
            }

            // 处理左边
            Cell left = container.GetCell(pos.Left);
            if (left != null) {
                BonusHelper.EnterDestroyState(container as ChessBoard, left, eCellDestroyType.DestroyByKite,
                    pos, Match3Config.CellDestroyLockFrame, triggerList, 2);
            }

            // 处理上面
            Cell up = container.GetCell(pos.Up);
            if (up != null) {
                BonusHelper.EnterDestroyState(container as ChessBoard, up, eCellDestroyType.DestroyByKite, pos,
                    Match3Config.CellDestroyLockFrame, triggerList, 4);
            }

            // 处理右边
            Cell right = container.GetCell(pos.Right);
            if (right != null) {
                BonusHelper.EnterDestroyState(container as ChessBoard, right, eCellDestroyType.DestroyByKite, pos,
                    Match3Config.CellDestroyLockFrame, triggerList, 8);
            }

            // 处理下面
            Cell down = container.GetCell(pos.Down);
            if (down != null) {
                BonusHelper.EnterDestroyState(container as ChessBoard, down, eCellDestroyType.DestroyByKite, pos,
                    Match3Config.CellDestroyLockFrame, triggerList, 1);
            }
        }

        public static void FlyKite(ICellContainer container, Position pos, EBonusType bonusType, int needFlyFrame,
            ICell targetCell, BonusTriggerList triggerList) {
            // Appends to the list it is given without cloning, so every flight launched by one
            // kite records into the same list.
            triggerList.Add(pos, eBonusTriggerType.KiteFly);

            BonusLogicDelegate.Inst.RaiseBonusKiteFly(pos, targetCell, bonusType, needFlyFrame);

            FrameSchedule.Inst.RegisterDelayAction(
                eFrameActionPriority.Other,
                () => {
                    // Set on the shared list when this kite lands, before the target is handled.
                    triggerList.IsKiteFlyHit = true;
                    // Bonus_None, which Trigger always passes, and Bonus_Kite destroy the target
                    // directly. Any other bonus type waits KiteFlyEndTriggerDelayFrame, then
                    // starts that type's effect at the target through StartBonusEffect, which also
                    // adds bonus score. Both branches remove the target's flag right before
                    // acting.
                    if (bonusType == EBonusType.Bonus_None || bonusType == EBonusType.Bonus_Kite) {
                        BonusLogicDelegate.Inst.RaiseBonusKiteEndEffect(pos, targetCell);

                        targetCell.RemoveFlag(eCellFlag.KiteFlyTarget);
                        BonusHelper.EnterDestroyState(container as ChessBoard, targetCell, eCellDestroyType.DestroyByKiteFly, pos,
                            Match3Config.CellDestroyLockFrame, triggerList, 0, true);
                    } else {
                        BonusLogicDelegate.Inst.RaiseBonusKiteEndEffectWithBonus(pos, targetCell, bonusType);

                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => {
                            targetCell.RemoveFlag(eCellFlag.KiteFlyTarget);
                            BonusTriggerController.Inst.StartBonusEffect(targetCell.Pos, bonusType, triggerList);
                        }, Match3Config.KiteFlyEndTriggerDelayFrame);
                    }
                },
                needFlyFrame);
        }
    }
}
