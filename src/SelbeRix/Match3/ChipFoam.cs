/*
 * Registers each foam chip in the board's FoamSet, which is created on first need, and removes the
 * chip from that set when it is destroyed.
 */
using Config;
using SelbeRix.Config;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 泡沫
    /// </summary>
    public class ChipFoam : ChipBase
    {
        public ChipFoam(PBChip data, int grade) : base(data, grade)
        {
            if (LevelController.Inst.Level.ChessBoard.FoamSet == null)
            {
                LevelController.Inst.Level.ChessBoard.FoamSet = new FoamSet();
            }
            LevelController.Inst.Level.ChessBoard.FoamSet.Add(this);
        }
        public override void OnDestroyed(ICellDestroyParam param)
        {
            LevelController.Inst.Level.ChessBoard.FoamSet.Remove(this);
        }
    }
}
