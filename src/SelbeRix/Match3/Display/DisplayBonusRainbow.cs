/*
 * Display for the rainbow bonus chip. Firing places a combine burst at the target board cell and
 * plays the fire animation, then the looping bullet animation. After fire completes, the chip's
 * action queue schedules two particle effects at the chip's position. Those two effects are kept
 * in fields so that OnDestroyed can return them to ParticleManager's cache before the base
 * destruction runs.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using SelbeRix.Common;

namespace SelbeRix.Match3.Display {
    public class DisplayBonusRainbow : DisplayChipBonus
    {
        ParticleInstance fireEffect;
        ParticleInstance bulletEffect;
        protected override void OnFire(Position pos)
        {
            var c = this.ChipOwner;
            
            // pos is a board Position, so the burst appears at that cell's display position, not
            // at this chip.
            Vector3 posEffect = SingletonDestroyOnLoad<LevelDisplayController>.Inst.GetPos(pos);
            ParticleInstance pi =
                Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(
                    Match3Config.RainbowRainbowCombineEffect, EParticleType.RainbowEffect, DisplayLayerHelper.DisplayLayer, posEffect, Spawner.Inst.Root);
            Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(pi, 2);

            // The idle effect is cached with 0 as soon as firing begins, while the burst is cached
            // with 2.
            Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(effectIdle, 0); 
            
            TrackEntry tk = PlaySpineAnimation("fire", false);
            {
                DelayPlaySpineAnimation(0, "bullet", 0f, true);
            }
            if (tk != null)
            {
                tk.Complete += x =>
                {
                    var queue = AccquireActionQueue(false);
                    // The two queued actions use 2 and 10 as their delays. Each creates its effect
                    // at the chip's position at the moment it runs, parented under Spawner's root
                    // instead of this chip.
                    queue.PushDelayAction(2, () =>
                    {
                        fireEffect = Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(
                            Match3Config.RainbowEffect,
                            EParticleType.RainbowEffect, DisplayLayerHelper.DisplayLayer);
                        fireEffect.SetParent(Spawner.Inst.Root); //挂在Spawner.Root上
                        fireEffect.SetPostion(this.transform.position);
                        fireEffect.SetRotation(Quaternion.identity);
                    });
                    
                    queue.PushDelayAction(10, () => {
                        bulletEffect = Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(
                            Match3Config.RainbowLightningEffect, EParticleType.RainbowLightningEffect, DisplayLayerHelper.DisplayLayer);
                        bulletEffect.SetParent(Spawner.Inst.Root); //挂在Spawner.Root上
                        bulletEffect.SetPostion(this.transform.position);
                        bulletEffect.SetRotation(Quaternion.identity);
                    });
                };
            }
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null) {
            // Both stored effects are cached with 0 and an extra true argument, unlike the
            // AddCache calls in OnFire.
            Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(fireEffect, 0,true);
            Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(bulletEffect, 0,true);
            base.OnDestroyed(delay, param);
        }
    }
}
