/*
 * Animates a swap in which both chip groups end on cell1's position while growing. Chips from
 * cell0 move straight to pos1 over dueFrame frames. Chips from cell1 first move over most of the
 * frames to a point 85% of the way from pos0 to pos1, then move back to pos1 over the remaining
 * frames. A per-update action grows every chip from its starting scale to 1.3 times that scale
 * over the same duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class SwapEffectBonusBonus : SwapEffect {
        const float _distFactor = 0.85f;
        const float _scaleFactor = 1.3f;

        public override void DoSwap(ICell cell0, List<ICellChip> chips0, ICell cell1, List<ICellChip> chips1, int beginFrame, int dueFrame) {
            var pos0 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cell0);
            var pos1 = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(cell1);
            // Example: pos0 (0,0) and pos1 (1,0) give posM (0.85,0), just short of cell1 toward
            // cell0.
            var posM = Vector3.Lerp(pos0, pos1, _distFactor);
            List<Vector3> scaleLst0 = new List<Vector3>();
            List<DisplayChip> chipScriptsLst0 = new List<DisplayChip>(chips0.Count);
            for(var i = 0; i < chips0.Count;++i) {
                var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chips0[i]);
                var actionQueue = chipScript.AccquireActionQueue(true);
                actionQueue.PushMove(dueFrame, pos1);
                // Starting scales are recorded so each update multiplies the original scale
                // instead of compounding the previous one.
                scaleLst0.Add(chipScript.transform.localScale);
                chipScriptsLst0.Add(chipScript);
            }
            List<Vector3> scaleLst1 = new List<Vector3>();
            List<DisplayChip> chipScriptsLst1 = new List<DisplayChip>(chips1.Count);
            // Example: dueFrame 10 gives midFrame 8 and a second leg of 2, so both groups still
            // finish at frame 10.
            var midFrame = Mathf.FloorToInt(_distFactor * dueFrame);
            for(var i = 0; i < chips1.Count; ++i) {
                var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chips1[i]);
                var actionQueue = chipScript.AccquireActionQueue(true);
                actionQueue.PushMove(midFrame, posM);
                actionQueue.PushMove(dueFrame - midFrame, pos1);
                scaleLst1.Add(chipScript.transform.localScale);
                chipScriptsLst1.Add(chipScript);
            }
            ActionController.PushActionRunInUpdate(dueFrame, (pastTime, dueTime)=> {
                // p is clamped at 1, so the final scale is exactly 1.3 times; p 0.5 gives 1.15
                // times.
                var p = Mathf.Min(pastTime / dueTime, 1);
                var scale = Mathf.Lerp(1, _scaleFactor, p);
                UpdateScale(chipScriptsLst0, scaleLst0, scale);
                UpdateScale(chipScriptsLst1, scaleLst1, scale);
            });
        }

        /// <summary>
        /// Both lists are index-aligned: entry i of scaleLst is the starting scale of entry i of
        /// chipScriptsLst.
        /// </summary>
        void UpdateScale(List<DisplayChip> chipScriptsLst, List<Vector3> scaleLst, float f) {
            for(var i = 0; i < chipScriptsLst.Count; ++i) {
                chipScriptsLst[i].transform.localScale = scaleLst[i] * f;
            }
        }


    }
}
