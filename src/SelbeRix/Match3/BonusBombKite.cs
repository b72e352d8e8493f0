/*
 * Fires a kite-plus-bomb swap in two delayed steps. First the bomb chip is destroyed and the cells
 * round pos are locked. After KiteWaveHitDelayFrame those cells are damaged and unlocked, and
 * after KiteFlyDelayFrame more the combine ends and the kites are launched. The one triggerList
 * made here is shared by the damage, the target choice and every kite's flight.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /*
     * 飞碟 + 炸弹
    */
    public class BonusBombKite : BonusCombine
    {
        public BonusBombKite() {}

        /// <summary>
        /// The kite takes the bomb along: the cells around pos are hit as for two kites, then the
        /// kites fly, and the first one lands as a bomb.
        /// </summary>
        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            // Any chip1 that is not a kite is taken as the bomb, and chip2 is then taken as the
            // kite.
            bool kiteFirst = chip1.Data.bonus_type == EBonusType.Bonus_Kite;
            ICellChip kiteChip = kiteFirst ? chip1 : chip2, bombChip = kiteFirst ? chip2 : chip1;
            ICell kiteCell = kiteFirst ? cell1 : cell2, bombCell = kiteFirst ? cell2 : cell1;

            var triggerList = BonusTriggerList.New();
            triggerList.Add(pos, eBonusTriggerType.Kite);
            BonusTrigger.CheckAddInfection(triggerList, cell2);
            // Kept so that the later unlock names the same owner the lock used.
            ICell originalCell = container.GetCell(pos);

            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(bombCell, bombChip, new CellDestroyParam(eCellDestroyType.CombineToBonus));
            BonusKiteKite.LockAroundCells(pos, originalCell);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteBombCombine(kiteCell, bombCell);
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireWithBonus(pos, kiteChip, bombChip);

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                BonusKiteKite.DamageAroundCells(container, triggerList, pos);
                BonusKiteKite.UnLockAroundCells(pos, originalCell);
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                {
                    EndTrigger();
                    SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireEnd(pos, kiteChip, bombChip);

                    var enhance = container.GetEnhance(EBonusType.Bonus_Kite);
                    // The kite count is 1 + enhance; for example, enhance 0 gives a single kite,
                    // and that kite carries the bomb.
                    var targetCells = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetKiteTarget(pos, 1 + enhance, triggerList);
                    for (var i = 0; i < targetCells.Count; i++)
                    {
                        targetCells[i].SetFlag(eCellFlag.KiteFlyTarget);
                        var xLen = (targetCells[i].Pos.X - pos.X) * Match3Config.FallingStraightLen;
                        var yLen = (targetCells[i].Pos.Y - pos.Y) * Match3Config.FallingStraightLen;
                        // A target 3 columns and 4 rows off gives xLen 3L and yLen 4L, with L =
                        // FallingStraightLen, and an integer root of 25L² is 5L. The frame count
                        // is that length divided by KiteFlySpeed in whole frames, never under
                        // KiteFlyMinNeedFrame.
                        var dist = (int)Util.SqrtInt((uint)(xLen * xLen + yLen * yLen));
                        var frame = Mathf.Max(dist / Match3Config.KiteFlySpeed, Match3Config.KiteFlyMinNeedFrame);
                        // Only the first target gets the bomb; the rest fly as plain kites.
                        BonusTriggerKite.FlyKite(container, pos, i == 0 ? EBonusType.Bonus_Bomb : EBonusType.Bonus_None, frame, targetCells[i], triggerList);
                    }
                }, Match3Config.KiteFlyDelayFrame, -1);
            }, Match3Config.KiteWaveHitDelayFrame, -1);
        }
    }
}
