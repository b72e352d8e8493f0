/*
 * Shows the rainbow bonus's effects: the firing animation, lightning paths from the rainbow to
 * each target cell, and the final burst over the cells it clears. Particles spawned for a rainbow
 * chip are recorded in a per-scene cache keyed by that chip, so an end method can return them to
 * the particle pool together. OnFire or OnFireWithBonus starts the effect and the lightning
 * methods run once per target. One end method then pools the tracked particles and removes the
 * rainbow's display after animFrame frames.
 */
using System.Collections.Generic;
using SelbeRix.Chess;
using SelbeRix.Match3.Display;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Core;
using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    public class RainbowEffect
    {
        /// <summary>
        /// Per-scene registry of the live particles of each rainbow chip.
        /// </summary>
        class Cached : SingletonDestroyOnLoad<Cached>
        {
            private Dictionary<ICellChip, List<ParticleInstance>> _chipEffects = new Dictionary<ICellChip, List<ParticleInstance>>();
            /// <summary>
            /// Creates the chip's list on first use, so any method can add to it in any order.
            /// </summary>
            public void AddChipEffect(ICellChip chip, ParticleInstance effect)
            {
                List<ParticleInstance> effects;
                if (!_chipEffects.TryGetValue(chip, out effects))
                {
                    effects = new List<ParticleInstance>();
                    _chipEffects.Add(chip, effects);
                }


                effects.Add(effect);
            }

            /// <summary>
            /// Returns every tracked particle of the chip to the pool and forgets the chip; a chip
            /// with no entry is left alone.
            /// </summary>
            public void ClearChipEffect(ICellChip chip)
            {
                List<ParticleInstance> effects;
                if (_chipEffects.TryGetValue(chip, out effects))
                {
                    for (int i = 0; i < effects.Count; i++)
                    {
                        MonoBehaviourSingleton<ParticleManager>.Instance.AddCache(effects[i]);
                    }

                    _chipEffects.Remove(chip);
                }
            }
        }

        public RainbowEffect()
        {

        }
        
        /// <summary>
        /// Hands the firing to the display itself, which must be a DisplayChipBonus.
        /// </summary>
        public static void OnFire(Position pos, ICellChip chip)
        {
            var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            if(chipScript != null)
            {
                (chipScript as DisplayChipBonus).Fire(pos);
            }
        }

        public static void OnFireWithBonus(Position pos, ICellChip chip)
        {
            var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            if(chipScript == null)
                return;
            // Queued steps run in order: the fire animation plays once, then the looping bullet
            // animation, then the rainbow particle spawns, and after a delay of 10 the lightning
            // particle spawns; both are tracked so an end method can pool them.
            DisplayObjectActionQueue queue = chipScript.AccquireActionQueue(false);
            queue.RunAnim("fire", false);
            queue.PushAnim("bullet", true);
            queue.PushAction(() =>
            {
                var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowEffect, EParticleType.RainbowEffect, DisplayLayerHelper.DisplayLayer);
                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                // The position is read when the step runs, not when it is queued.
                p.SetPostion(chipScript.transform.position);
                p.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, p);
            });
            queue.PushDelayAction(10, () =>
            {
                var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowLightningEffect, EParticleType.RainbowLightningEffect, DisplayLayerHelper.DisplayLayer);
                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                p.SetPostion(chipScript.transform.position);
                p.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, p);
            });
        }

        /// <summary>
        /// Does nothing when the target cell has no colour chip or that chip has no display.
        /// </summary>
        public static void OnLightning(Position pos, ICellChip chip, ICell targetCell, int animFrame)
        {
            var targetChip = targetCell.GetChip(EChipType.CT_Color);
            if(targetChip != null)
            {
                var targetChipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(targetChip);
                if (targetChipScript != null)
                {
                    Vector3 startPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
                    Vector3 targetPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(targetCell);
                    var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowLightPathEffect, EParticleType.RainbowLightPathEffect, DisplayLayerHelper.DisplayLayer);
                    p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                    p.SetPostion(startPos);
                    p.SetRotation(Quaternion.identity);
                    // Travel time grows with distance at 0.05 s per unit, e.g. 4 units take 0.2 s.
                    float time = Vector2.Distance(startPos, targetPos) * 0.05f;
                    p.transform.DOMove(targetPos, time).OnComplete(() =>
                    {
                        string lockEffect;
                        // On arrival, a target chip listed in LockByRainbowEffect gets its own hit
                        // effect at the chip's current position, tracked under the rainbow chip.
                        if(Match3Config.LockByRainbowEffect.TryGetValue(targetChip.ChipId, out lockEffect))
                        {
                            var le = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(lockEffect, EParticleType.HitChipEffect, DisplayLayerHelper.DisplayLayer);
                            le.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                            le.SetPostion(targetChipScript.transform.position);
                            le.SetRotation(Quaternion.identity);
                            Cached.Inst.AddChipEffect(chip, le);
                        }
                        
                    });
                    Cached.Inst.AddChipEffect(chip, p);
                }
            }
        }

        /// <summary>
        /// Same path particle as OnLightning, but no hit effect is spawned on arrival.
        /// </summary>
        public static void OnLightningWithBonus(Position pos, ICellChip chip, ICell targetCell, int animFrame, EBonusType bonusType)
        {
            var targetChip = targetCell.GetChip(EChipType.CT_Color);
            if(targetChip != null)
            {
                var targetChipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(targetChip);
                if (targetChipScript != null)
                {
                    Vector3 startPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
                    Vector3 targetPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(targetCell);
                    var p = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowLightPathEffect, EParticleType.RainbowLightPathEffect, DisplayLayerHelper.DisplayLayer);
                    p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                    p.SetPostion(startPos);
                    p.SetRotation(Quaternion.identity);
                    Cached.Inst.AddChipEffect(chip, p);

                    float time = Vector2.Distance(startPos, targetPos) * 0.05f;
                    p.transform.DOMove(targetPos, time);
                }
            }
        }

        public static void OnEndEffect(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
        {
            // Pools the firing and lightning particles first, so only the end effects spawned
            // below stay tracked.
            Cached.Inst.ClearChipEffect(chip);
            var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            if(chipScript != null)
            {
                var p = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowEndEffect, EParticleType.RainbowEndEffect, DisplayLayerHelper.DisplayLayer);
                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                p.SetPostion(chipScript.transform.position);
                p.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, p);
            }
            
            // Each affected cell with a displayed destroyable chip gets a rainbow flash and a
            // destroy burst on its first destroyable chip; other cells are skipped.
            for(int i = 0; i < affectCells.Length; i++)
            {
                if(!affectCells[i].HasDestroyableChips)
                    continue;
                ICellChip targetChip = affectCells[i].FirstDestroyableChip;
                DisplayChip display = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(targetChip);
                if(display == null)
                    continue;
                var c = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowChipFlash, EParticleType.DestroyChipEffect, DisplayLayerHelper.DisplayLayer);
                c.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                c.SetPostion(display.transform.position);
                c.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, c);

                var d = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.DestroyChipEffect, EParticleType.DestroyChipEffect, DisplayLayerHelper.DisplayLayer);
                d.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                d.SetPostion(display.transform.position);
                d.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, d);
            }
            // After animFrame frames the rainbow's display is destroyed, while its end particles
            // stay visible for 2 more seconds before pooling.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                vp_Timer.In(2f, (x) => {
                    Cached.Inst.ClearChipEffect(chip);
                });
                if(chipScript != null)
                    chipScript.Destroy(0);
                SingletonDestroyOnLoad<DisplayContent>.Inst.RemoveChipObj(chip);
            }, animFrame);
        }
    

        /// <summary>
        /// Unlike OnEndEffect, the firing particles are not pooled first and no cell bursts are
        /// spawned. After animFrame frames all tracked particles are pooled at once, with no extra
        /// 2-second wait.
        /// </summary>
        public static void OnEndEffectWithBonus(Position pos, ICellChip chip, ICell[] affectCells, int animFrame)
        {
            var chipScript = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip);
            if(chipScript != null)
            {
                var p = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowEndEffect, EParticleType.RainbowEndEffect, DisplayLayerHelper.DisplayLayer);
                p.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                p.SetPostion(chipScript.transform.position);
                p.SetRotation(Quaternion.identity);
                Cached.Inst.AddChipEffect(chip, p);
            }
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                Cached.Inst.ClearChipEffect(chip);
                if(chipScript != null)
                    chipScript.Destroy(0);
                SingletonDestroyOnLoad<DisplayContent>.Inst.RemoveChipObj(chip);
            }, animFrame);
        }
    

        /// <summary>
        /// Plays the rainbow-plus-rainbow start on the first chip's display, choosing the
        /// horizontal or vertical animation by how the two swapped cells touch; nothing happens
        /// when that chip has no display.
        /// </summary>
        public static void OnFireWithRainbow(Position pos, ICellChip chip1, ICellChip chip2, ICell cell0, ICell cell1)
        {
            var chip1Script = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(chip1);
            if(chip1Script == null)
            {
                return;
            }
            Vector3 startPos = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);

            string spineName = null;
            if(cell0.Pos.IsLeftOrRightNeighborOf(cell1.Pos))
            {
                // 水平
                spineName = "claws+claws_right";
            }
            else 
            {
                // 垂直
                spineName = "claws+claws_down";
            }
            chip1Script.PlaySpineAnimation(spineName, false);
            // Moves the display into the MatchEffect layer at order 0 for the combined animation.
            chip1Script.SetSortLayer(0, "MatchEffect");

            var p = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.RainbowRainbowFireEffect, EParticleType.RainbowEffect, DisplayLayerHelper.DisplayLayer, startPos, SingletonDestroyOnLoad<Spawner>.Inst.Root);
            // This particle is not tracked in Cached; it goes back to the pool by itself after 5
            // seconds.
            MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(p, 5f);
        }
    }
}
