/*
 * Applies bonus damage to one cell. It first passes the trigger list's carried and temporary
 * infections on to the cell, then hits the cell's walls with the given mask. After that the cell's
 * first destroyable chip is either set off as a bonus, which chains through the same trigger list,
 * or destroyed and scored.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public static class BonusHelper
    {
        public static void EnterDestroyState(ICellContainer container, ICell destroyCell, eCellDestroyType dt, Position bonusPos, int protectFrame, BonusTriggerList triggerList = null, int wallDestoryMask = 0, bool isPreKiteFlyHit = false, int destoryPriority = 0)
        {
            // A null cell is ignored, so callers may pass cells from outside the board.
            if (destroyCell == null)
                return;

            var bonusCell = container.GetCell(bonusPos);
            
            var infections = triggerList.CarryInfection;
            if (infections != null && infections.Count > 0)
            {
                for (var i = 0; i < infections.Count; i++)
                {
                    CellInfect.CheckInfectTo(infections[i], bonusCell, destroyCell, dt, destoryPriority);
                }
            }

            infections = triggerList.TmpCarryInfection;
            if (infections != null && infections.Count > 0)
            {
                for (var i = 0; i < infections.Count; i++)
                {
                    CellInfect.CheckInfectTo(infections[i], bonusCell, destroyCell, dt, destoryPriority);
                }
            }
            
            // protectFrame and the two protect flags from the trigger list go into the destroy
            // parameters used for both walls and the cell.
            var param = new CellDestroyParam(dt, protectFrame, bonusPos);
            param.ChipDestroyProtect = triggerList.UseChipDestroyProtect;
            param.CellDestroyProtect = triggerList.UseCellDestroyProtect;
            
            // Walls are hit before the DestroyProtect check, so a protected cell can still lose
            // walls.
            destroyCell.DestoryWalls(wallDestoryMask, param, triggerList);
            
            if (destroyCell.HasFlag(eCellFlag.DestroyProtect))
            {
                return;
            }

            var chip = destroyCell.FirstDestroyableChip;

            if (chip == null || !chip.CouldDestroyByBonus)
                return;

            // Bonus chips are set off rather than destroyed, unless they are protected from this
            // trigger list; container is used as a ChessBoard here.
            if (chip.ChipType == EChipType.CT_Bonus)
            {
                if (chip.DamageProtectedFor(destroyCell, triggerList, false))
                {
                    return;
                }
                (container as ChessBoard).TriggerBonus(destroyCell.Pos, triggerList);
            }
            else
            {
                // Score is what Destroy returns plus BonusScore.
                var score = destroyCell.Destroy(param, triggerList);
                score += Match3Config.BonusScore;
                SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.AddScore(destroyCell.Pos, score);
            }
        }
    }
}
