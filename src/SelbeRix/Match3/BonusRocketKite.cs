/*
 * Fires a kite merged with a rocket in two timed phases. Kite and rocket are told apart by chip1's
 * bonus type; the rocket chip is destroyed at once and pos plus its surrounding cells are locked
 * by the cell at pos. After KiteWaveHitDelayFrame plus KiteRocketRocketEffectDelayFrame the
 * surrounding cells are damaged and the locks released. Separately, after KiteWaveHitDelayFrame
 * plus KiteFlyDelayFrame, enhance + 1 kite targets are requested and a kite flown to each, the
 * first carrying the rocket's orientation. Each phase builds its own trigger list with infection
 * taken from cell2.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class BonusRocketKite: BonusCombine
    {
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            var originalCell = container.GetCell(pos);

            ICellChip kiteChip = null, rocketChip = null;
            ICell rocketCell = null;
            if (chip1.Data.bonus_type == EBonusType.Bonus_Kite)
            {
                kiteChip = chip1;
                rocketChip = chip2;
                rocketCell = cell2;
            }
            else
            {
                kiteChip = chip2;
                rocketChip = chip1;
                rocketCell = cell1;
            }

            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(rocketCell, rocketChip, new CellDestroyParam(eCellDestroyType.CombineToBonus), null);

            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireWithBonus(pos, kiteChip, rocketChip);
            // Only Bonus_HRocket maps to HRocket; any other rocket type is treated as vertical.
            var rocketType = rocketChip.Data.bonus_type == EBonusType.Bonus_HRocket ? eBonusTriggerType.HRocket : eBonusTriggerType.VRocket;

            originalCell.LockFallingBy(originalCell);
            originalCell.LockSwapBy(originalCell);
            BonusKiteKite.LockAroundCells(pos, originalCell);
            
            // 先打击周围
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                var triggerList = BonusTriggerList.New();
                CheckAddInfection(triggerList, cell2);
                BonusKiteKite.DamageAroundCells(container, triggerList, pos);

                originalCell.UnLockFallingBy(originalCell);
                originalCell.UnLockSwapBy(originalCell);
                BonusKiteKite.UnLockAroundCells(pos, originalCell);
            }, Match3Config.KiteWaveHitDelayFrame + Match3Config.KiteRocketRocketEffectDelayFrame);



            // An outer delay of KiteWaveHitDelayFrame registers an inner one of KiteFlyDelayFrame,
            // so the fly phase starts after their sum, independent of the damage phase.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                {
                    // EndTrigger is called as soon as the fly phase begins, before any kite is
                    // launched.
                    EndTrigger();
                    var triggerList = BonusTriggerList.New();
                    CheckAddInfection(triggerList, cell2);
                    triggerList.RocketIncludeSelf = true;
                    SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireEnd(pos, kiteChip, rocketChip);
                    var enhance = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetEnhance(EBonusType.Bonus_Kite);

                    // The kite's enhance level is added to one target, e.g. enhance 2 asks for
                    // three targets.
                    var kiteTargetCells = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetKiteTarget(pos, enhance + 1, triggerList);
                    for (int i = 0; i < kiteTargetCells.Count; i++)
                    {
                        var target = kiteTargetCells[i];

                        // 增加固定标识
                        target.SetFlag(eCellFlag.KiteFlyTarget);

                        var dx = (target.Pos.X - pos.X) * Match3Config.FallingStraightLen;
                        var dy = (target.Pos.Y - pos.Y) * Match3Config.FallingStraightLen;
                        var dis = (int)Util.SqrtInt((uint)(dx * dx + dy * dy));

                        // A target 3 columns and 4 rows away gives dis = 5 × FallingStraightLen,
                        // divided by KiteFlySpeed and never below KiteFlyMinNeedFrame.
                        var needFrame =  UnityEngine.Mathf.Max(dis / Match3Config.KiteFlySpeed, Match3Config.KiteFlyMinNeedFrame);
                        // 击中的第一个目标表现为火箭的效果
                        if (i == 0)
                        {
                            var bonusType = rocketType == eBonusTriggerType.HRocket ? EBonusType.Bonus_HRocket : EBonusType.Bonus_VRocket;
                            BonusTriggerKite.FlyKite(container, pos, bonusType, needFrame, target, triggerList);
                        }
                        else
                        {
                            BonusTriggerKite.FlyKite(container, pos, EBonusType.Bonus_None, needFrame, target, triggerList);
                        }
                    }
                }, Match3Config.KiteFlyDelayFrame);

            }, Match3Config.KiteWaveHitDelayFrame);
        }
    }
}
