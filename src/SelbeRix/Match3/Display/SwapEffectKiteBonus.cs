/*
 * Animates a cell swap by queueing frame-timed moves on each chip's display object. Chips from the
 * first cell move straight to the second cell's position over dueFrame frames. Chips from the
 * second cell first travel to a point along the line between the cells, then finish at the second
 * position, so both groups arrive together. A per-update action runs for the same duration.
 */
using System;
using System.Collections.Generic;
using LevelObject;
using SelbeRix.Match3.Display;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class SwapEffectKiteBonus : SwapEffect
    {
        private const float _distFactor = 0.85f;
        private const float _scaleFactor = 1.3f;
        public SwapEffectKiteBonus()
        {
        }

        public override void DoSwap(ICell cell0, List<ICellChip> chips0, ICell cell1, List<ICellChip> chips1, int beginFrame, int dueFrame)
        {
            Vector3 pos0 = LevelDisplayController.Inst.GetPos(cell0);
            Vector3 pos1 = LevelDisplayController.Inst.GetPos(cell1);
            // With _distFactor 0.85, this point lies 85% of the way from pos0 toward pos1.
            Vector3 midPos = Vector3.Lerp(pos0, pos1, _distFactor);
            List<DisplayChip> orgDisplayChips = new List<DisplayChip>(chips0.Count);
            for (int i = 0; i < chips0.Count; ++i)
            {
                DisplayChip displayChip = DisplayContent.Inst.GetChipObj(chips0[i]);
                
                DisplayObjectActionQueue queue = displayChip.AccquireActionQueue(true, false);
                queue.PushMove(dueFrame, pos1);

                orgDisplayChips.Add(displayChip);
            }
            List<DisplayChip> backDisplayChips = new List<DisplayChip>(chips1.Count);
            // For example, dueFrame 20 gives 17 frames for the first leg and 3 for the second, so
            // the two legs add up to dueFrame.
            int midDueFrame = Mathf.FloorToInt(_distFactor * dueFrame); 
            for (int i = 0; i < chips1.Count; ++i)
            {
                DisplayChip displayChip = DisplayContent.Inst.GetChipObj(chips1[i]);
                
                DisplayObjectActionQueue queue = displayChip.AccquireActionQueue(true, false);
                queue.PushMove(midDueFrame, midPos);
                queue.PushMove(dueFrame - midDueFrame, pos1);
                
                backDisplayChips.Add(displayChip);
            }

            ActionController.PushActionRunInUpdate(dueFrame, (pastTime, dueTime) =>
            {
                // Clamping keeps orgT between 1 and 1.3; at the halfway point it is 1.15.
                float _t = Mathf.Min(pastTime / dueTime, 1);
                float orgT = Mathf.Lerp(1, _scaleFactor, _t);
            });
        }
    }
}
