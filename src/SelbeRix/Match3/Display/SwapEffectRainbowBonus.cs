/*
 * Defines a rainbow-bonus swap effect that slides the chips of two cells into each other's places
 * by a given frame. It also defines a rainbow-rainbow effect that adds nothing to SwapEffect.
 */
using UnityEngine;
using SelbeRix.Match3;
using System.Collections.Generic;

namespace SelbeRix.Match3.Display
{
    public class SwapEffectRainbowBonus : SwapEffect
    {
        const float _distFactor = 0.85f;
        const float _scaleFactor = 1.3f;

        public SwapEffectRainbowBonus()
        {
        }

        /// <summary>
        /// Both cell positions are read before any move is queued. Chips from cell0 get a move to
        /// cell1's position and chips from cell1 a move to cell0's, each finishing at dueFrame.
        /// </summary>
        public override void DoSwap(ICell cell0, List<ICellChip> chips0, ICell cell1, List<ICellChip> chips1, int beginFrame, int dueFrame)
        {
            Vector3 pos0 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cell0);
            Vector3 pos1 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cell1);
            for (int i = 0; i < chips0.Count; i++)
            {
                DisplayChip dc = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chips0[i]);
                DisplayObjectActionQueue d = dc.AccquireActionQueue(true, false);
                d.PushMove(dueFrame, pos1);
            }
            for (int j = 0; j < chips1.Count; j++)
            {
                DisplayChip dc = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chips1[j]);
                DisplayObjectActionQueue d =  dc.AccquireActionQueue(true, false);
                d.PushMove(dueFrame, pos0);
            }
        }
    }

    public class SwapEffectRainbowRainbow : SwapEffect
    {
        public SwapEffectRainbowRainbow()
        {
        }
    }
}
