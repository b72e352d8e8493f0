/*
 * Bonus chips, once loaded, play "appear" once, queue a looping "idle" behind it, and attach a
 * configured idle particle that follows the chip. For some spawn types they also fire a one-off
 * spawn burst. The idle particle is held in effectIdle so that OnDestroyed and Clear can return it
 * to the ParticleManager before the base class disposes of the chip. Fire forwards to OnFire, an
 * empty hook for subclasses.
 */
using UnityEngine;
using SelbeRix.Match3.Display;
using Nirvana;
using SelbeRix.Config;
using SelbeRix.Common;
using LuaFramework;
using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    public class DisplayChipBonus : DisplayChip
    {
        protected ParticleInstance effectIdle = null;
        /// <summary>
        /// Value driven by the DOTween fade; its getter reads this field, so the tween starts from
        /// whatever value the field currently holds.
        /// </summary>
        private float tempTo;
        public override void OnLoadGameInstanceCompleted()
        {
            base.OnLoadGameInstanceCompleted();

            // The base call has already applied the sorting layer. Without a first transform,
            // there is nothing to animate.
            if(FirstTransform == null)
                return;
            // 出现
            var e = PlaySpineAnimation("appear", false);

            // Queued on track 0 with no delay, so "idle" loops as soon as "appear" ends.
            DelayPlaySpineAnimation(0, "idle" , 0f, true);
            string strEffect;
            // The idle particle is created only when "appear" played, because its duration times
            // the fade below, and only when the config has an entry for this chip id.
            if (e != null && Match3Config.BonusIdleEffect.TryGetValue(ChipOwner.ChipId, out strEffect))
            {
                var particleIdle = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(strEffect, EParticleType.ChipIdleEffect, DisplayLayerHelper.DisplayLayer);
                particleIdle.AddLoadedCallBack(x =>
                {
                    // Runs once the particle has loaded. It sorts 10 above the chip on ChessBoard;
                    // for example, show_layer 3 gives 13.
                    particleIdle.SetSortLayer(RootSortLayer + 10, "ChessBoard");
                    particleIdle.SetPostion(transform.position);
                    particleIdle.SetRotation(Quaternion.identity);
                    // Chip id 9 attaches to a named bone path under the first transform and stays
                    // unparented if that path is missing. Every other id attaches to the chip's
                    // transform, so the particle follows the chip.
                    switch (ChipOwner.ChipId)
                    {
                        case 9:
                            {
                                Transform parent = FirstTransform.Find("SkeletonUtility-Root/root/bone/bone3");
                                if( parent != null )
                                    particleIdle.SetParent(parent);
                            }
                            break;
                        default:
                            {
                                particleIdle.SetParent(transform);
                            }
                            break;
                    }

                    // For chips not born by initial filling or at a birth point, each particle's
                    // start alpha is set to 0. The tween then lerps each one toward its stored
                    // start colour as the value goes to 1 over the "appear" duration.
                    if (SpawnType != EBirthType.FromInitialFilling &&
                        SpawnType != EBirthType.FromBirthPoint)
                    {
                        ParticleCache[] particleCaches = x.transform.GetComponentsInChildren<ParticleCache>();
                        foreach(var particle in particleCaches)
                        {
                            var tempColor = particle.startColor;
                            tempColor.a = 0;
                            particle.particle.startColor = tempColor;
                        }
                        DOTween.To(
                            () => {
                                return tempTo;
                            },
                            (value) =>
                            {
                                tempTo = value;
                                foreach(var particle in particleCaches)
                                {
                                    particle.particle.startColor = Color.Lerp(particle.particle.main.startColor.color, particle.startColor, value);
                                }
                            },
                            1f, e.Animation.Duration);
                    }
                });
                // Stored at once, before the load callback runs, so the release paths can find it
                // even if the particle never finishes loading.
                effectIdle = particleIdle;
            }
            
            //spawn effect
            {
                // Only births from a booster, a change-to or a match get the burst. It is parented
                // to the chip and handed to AddCache with 2f and true.
                if (SpawnType == EBirthType.FromBooster || SpawnType == EBirthType.FromChangeTo
                    || SpawnType == EBirthType.FromMatch)
                {
                    string strBonusSpawnEffect = Match3Config.BonusSpawnEffect;
                    var pinst = MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(strBonusSpawnEffect,
                        EParticleType.Other, DisplayLayerHelper.DisplayLayer);
                    pinst.SetParent(transform);
                    pinst.SetPostion(transform.position);
                    MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(pinst, 2f, true);
                }
            }
        }

        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            // Returns the idle particle and clears the field before the base plays "disappear", so
            // the particle cannot be released twice.
            if(effectIdle != null)
            {
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(effectIdle,0f,true);
                effectIdle = null;
            }
            
            base.OnDestroyed(delay, param);
        }

        public override void Clear()
        {
            if (effectIdle != null)
            {
                MonoBehaviourSingleton<ParticleManager>.GetInstance().AddCache(effectIdle, 0f, true);
                effectIdle = null;
            }
            base.Clear();
        }

        protected virtual void OnFire(Position pos)
        {
        }

        public void Fire(Position pos)
        {
            OnFire(pos);
        }
    }
}
