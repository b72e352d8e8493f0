/*
 * Runs the combination of two kites. It raises the second chip's destroy event, locks falling and
 * swapping in the 3x3 block around pos, and after KiteWaveHitDelayFrame damages that block and
 * unlocks it. After a further KiteFlyDelayFrame it ends the trigger, picks 3 plus the kite enhance
 * level of target cells, marks them all and launches one kite per target, with a flight time that
 * grows with distance. Lock and unlock use the same offsets and the same centre cell, so every
 * lock taken is released.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    /*
     * 飞碟 + 飞碟
    */
    public class BonusKiteKite : BonusCombine
    {
        public BonusKiteKite() {}

        public override void Combine(ICellContainer container, Position pos, ICellChip chip1, ICellChip chip2, ICell cell1, ICell cell2)
        {
            // The trigger list starts with a kite entry at pos and cell2's infection, and is
            // passed on to the damage and to every kite launched.
            var triggerList = BonusTriggerList.New();
            triggerList.Add(pos, eBonusTriggerType.Kite);
            BonusTrigger.CheckAddInfection(triggerList, cell2);
            
            ICell originalCell = container.GetCell(pos);

            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell2, chip2, new CellDestroyParam(eCellDestroyType.CombineToBonus));
            LockAroundCells(pos, originalCell);
            
            SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireWithBonus(pos, chip1, chip2);

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                DamageAroundCells(container, triggerList, pos);
                UnLockAroundCells(pos, originalCell);
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                {
                    // EndTrigger runs before the kites are launched, so the combination leaves the
                    // controller's list at this point.
                    EndTrigger();

                    SingletonDestroyOnLoad<BonusLogicDelegate>.Inst.RaiseBonusKiteFireEnd(pos, chip1, chip2);

                    var chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;

                    var enhance = container.GetEnhance(EBonusType.Bonus_Kite);
                    // With an enhance of 0 this asks for 3 targets.
                    var targetCells = chessBoard.GetKiteTarget(pos, 3 + enhance, triggerList);
                    // Every target is flagged before the first kite is launched.
                    for (var i = 0; i < targetCells.Count; i++)
                    {
                        targetCells[i].SetFlag(eCellFlag.KiteFlyTarget);
                    }
                    for (var i = 0; i < targetCells.Count; i++)
                    {
                        // With a 3 by 4 offset and FallingStraightLen L, dist is the integer
                        // square root of 25L², which is 5L; frame is 5L / KiteFlySpeed (integer
                        // division) but never below KiteFlyMinNeedFrame.
                        var xLen = (targetCells[i].Pos.X - pos.X) * Match3Config.FallingStraightLen;
                        var yLen = (targetCells[i].Pos.Y - pos.Y) * Match3Config.FallingStraightLen;
                        var dist = (int)Util.SqrtInt((uint)(xLen * xLen + yLen * yLen));
                        var frame = Mathf.Max(dist / Match3Config.KiteFlySpeed, Match3Config.KiteFlyMinNeedFrame);
                        BonusTriggerKite.FlyKite(container, pos, EBonusType.Bonus_Kite, frame, targetCells[i], triggerList);
                    }

                }, Match3Config.KiteFlyDelayFrame, -1);
            }, Match3Config.KiteWaveHitDelayFrame, -1);
            
        }

        /// <summary>
        /// Damages each cell of the 3x3 block with the wall mask at the same index; cells that are
        /// missing arrive as null and are skipped by EnterDestroyState.
        /// </summary>
        public static void DamageAroundCells(ICellContainer container, BonusTriggerList triggerList, Position pos)
        {
            for (var i = 0; i < _kiteKiteExplodeRange.Length; i++)
            {
                var cell = container.GetCell(pos + _kiteKiteExplodeRange[i]);
                BonusHelper.EnterDestroyState(container, cell, eCellDestroyType.DestroyByKite, pos, Match3Config.CellDestroyLockFrame, triggerList, _kiteKiteExplodeWallMask[i]);
            }
        }
        
        public static void LockAroundCells(Position pos, ICell kiteCell)
        {
            var chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            for (var i = 0; i < _kiteKiteExplodeRange.Length; i++)
            {
                var cell = chessBoard.GetCell(pos + _kiteKiteExplodeRange[i]);
                // The centre cell is never locked or unlocked here.
                if (cell != null && cell != kiteCell)
                {
                    cell.LockFallingBy(kiteCell);
                    cell.LockSwapBy(kiteCell);
                }
            }
        }

        public static void UnLockAroundCells(Position pos, ICell kiteCell)
        {
            var chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
            for (var i = 0; i < _kiteKiteExplodeRange.Length; i++)
            {
                var cell = chessBoard.GetCell(pos + _kiteKiteExplodeRange[i]);
                if (cell != null && cell != kiteCell)
                {
                    cell.UnLockFallingBy(kiteCell);
                    cell.UnLockSwapBy(kiteCell);
                }
            }
        }
        
        /// <summary>
        /// Offsets listed row by row from Y + 1 down to Y - 1, each row from left to right;
        /// _kiteKiteExplodeWallMask is indexed in parallel.
        /// </summary>
        public static Position[] _kiteKiteExplodeRange = 
        {
            new Position(-1,  1),
            new Position( 0,  1),
            new Position( 1,  1),
            new Position(-1,  0),
            new Position( 0,  0),
            new Position( 1,  0),
            new Position(-1, -1),
            new Position( 0, -1),
            new Position( 1, -1),
        };

        /// <summary>
        /// The mask for each offset leaves out the sides that face back toward the centre row or
        /// column: (0, 1) gets Left, Right and Up but not Down, and the centre gets all four sides.
        /// </summary>
        public static int[] _kiteKiteExplodeWallMask =
        {
            (int)EWallOrientation.Left | (int)EWallOrientation.Up,
            (int)EWallOrientation.Left | (int)EWallOrientation.Right | (int)EWallOrientation.Up,
            (int)EWallOrientation.Right | (int)EWallOrientation.Up,
            (int)EWallOrientation.Left | (int)EWallOrientation.Down | (int)EWallOrientation.Up,
            (int)EWallOrientation.Left | (int)EWallOrientation.Right | (int)EWallOrientation.Down | (int)EWallOrientation.Up,
            (int)EWallOrientation.Right | (int)EWallOrientation.Down | (int)EWallOrientation.Up,
            (int)EWallOrientation.Left | (int)EWallOrientation.Down,
            (int)EWallOrientation.Left | (int)EWallOrientation.Right | (int)EWallOrientation.Down,
            (int)EWallOrientation.Right | (int)EWallOrientation.Down,
        };
    }
}
