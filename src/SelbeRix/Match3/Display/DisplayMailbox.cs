using System;
using UnityEngine;
using DG.Tweening;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Match3.Data;
using Spine;


namespace SelbeRix.Match3.Display
{
    public class DisplayMailbox : DisplayChip
    {
        /// <summary>
        /// The arrays are indexed by grade from 0 to 3. The variants in idleAnim, openCapAnim and
        /// openAnim are used when hasGoodLetter is set, and the others when it is not.
        /// </summary>
        private static readonly string[] idleAnim = new string[] { "idle_1+0", "idle_1+1", "idle_2+1", "idle_3+1" };
        private static readonly string[] idleNoAnim = new string[] { "idle_1-0", "idle_2-1", "idle_3-1", "idle_4-1" };


        private static readonly string[] openCapAnim = new string[] { "open_1+0", "open_1+1", "open_2+1", "open_3+1" };
        private static readonly string[] openCapNoAnim = new string[] { "open_1", "open_2", "open_3", "open_4" };

        /// <summary>
        /// Index 0 is the final destroy animation, used by OnDestroyed. OnDamage reads these arrays
        /// at index Grade + 1.
        /// </summary>
        private static readonly string[] openAnim = new string[] { "shake_disappear2", "open_1+1_1", "open_2+1_1", "open_3+1_1" };
        private static readonly string[] openNoAnim = new string[] { "shake_disappear", "shake_2-1", "shake_3-1", "shake_4-1" };

        private ChipMailbox chipMailbox;
        /// <summary>
        /// The grade at OnStart; OnDamage compares the current grade against it to detect the cap
        /// opening.
        /// </summary>
        private int initGrade;

        private readonly string capAnim = "idle_1";

        /// <summary>
        /// Must run before OnDamage or OnDestroyed, because it sets chipMailbox.
        /// </summary>
        public override void OnStart()
        {
            chipMailbox = ChipOwner as ChipMailbox;
            initGrade = chipMailbox.Grade;
            string name = string.Empty;
            // A capped mailbox idles with "idle_1" whatever its grade. Otherwise, the grade
            // indexes the idle arrays.
            if (chipMailbox.hasCap)
                name = capAnim;
            else
                name = chipMailbox.hasGoodLetter ? idleAnim[chipMailbox.Grade] : idleNoAnim[chipMailbox.Grade];
            var actionQueue = AccquireActionQueue();
            actionQueue.RunAnim(name);

            base.OnStart();
        }

        protected override DisplayElement OnDamage()
        {
            string name = string.Empty;
            // The cap animation plays only while the cap is present and the grade is exactly one
            // below the starting grade.
            if(chipMailbox.hasCap && chipMailbox.Grade == initGrade - 1)
            {
                name = chipMailbox.hasGoodLetter ? openCapAnim[chipMailbox.Grade] : openCapNoAnim[chipMailbox.Grade];
            }
            else
            {
                // The post-damage grade plus one indexes the arrays. For example, grade 1 with a
                // good letter plays "open_2+1_1", and without one plays "shake_3-1". The grade
                // must stay between -1 and 2.
                name = chipMailbox.hasGoodLetter ? openAnim[chipMailbox.Grade + 1] : openNoAnim[chipMailbox.Grade + 1];
                var chip = ChipOwner;
                var id = chip.ChipId;

                string particle;
                // A destroy particle is shown only when the chip id has an entry in the
                // default-effect table. It is placed at the mailbox in the spawner root and handed
                // to the particle manager's cache with 2.0.
                if (Match3Config.DestroyChipDefaultEffect.TryGetValue(id, out particle))
                {
                    var particleInstance =
                        MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(particle,
                            EParticleType.ChipDestroy, DisplayLayerHelper.DisplayLayer);
                    particleInstance.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                    particleInstance.SetPostion(transform.position);
                    particleInstance.SetRotation(Quaternion.identity);
                    MonoBehaviourSingleton<ParticleManager>.GetInstance()
                        .AddCache(particleInstance, 2.0f, false);
                }
            }

            var actionQueue = AccquireActionQueue();
            actionQueue.RunAnim(name);

            return this;
        }

        protected override void OnDestroyed(float delay = 0f, ICellDestroyParam param = null)
        {
            // A zero delay removes the display at once. Any other delay plays the final animation
            // and the particle, and nothing here removes the display afterwards.
            if (delay == 0f)
            {
                SingletonDestroyOnLoad<Spawner>.Inst.DestroyChipImmediately(this);
            }
            else
            {
                string name = string.Empty;
                if (chipMailbox.hasGoodLetter)
                    name = openAnim[0];
                else
                    name = openNoAnim[0];
                PlaySpineAnimation(name, false);

                var chip = ChipOwner;
                var id = chip.ChipId;
                string particle;
                if (Match3Config.DestroyChipDefaultEffect.TryGetValue(id, out particle))
                {
                    var particleInstance =
                        MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(particle,
                            EParticleType.ChipDestroy, DisplayLayerHelper.DisplayLayer);
                    particleInstance.SetParent(SingletonDestroyOnLoad<Spawner>.Inst.Root);
                    particleInstance.SetPostion(transform.position);
                    particleInstance.SetRotation(Quaternion.identity);
                    MonoBehaviourSingleton<ParticleManager>.GetInstance()
                        .AddCache(particleInstance, 2.0f, false);
                }
            }
        }

        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            // The start position is captured now, before the mail prefab finishes loading.
            var from = transform.position;
            var mailInstance = SingletonDestroyOnLoad<Spawner>.Inst.SpawnToCanvas("mail", from, (int)this.ChipOwner.Data.show_layer);
            // Setup waits for the load callback, because the mail's display chip only exists after
            // the prefab has loaded.
            mailInstance.AddLoadedCallBack((gameInstance) =>
            {
                if (gameInstance.MyDisplayChip == null)
                {
                    SingletonDestroyOnLoad<Spawner>.Inst.BindDisplayChip(gameInstance);
                }
                // Plays the mail's default animation once, then starts the collect flight after it
                // completes. If the animation cannot play, the flight starts at once.
                var t = gameInstance.MyDisplayChip.PlaySpineAnimation(false);

                if (t != null)
                {
                    t.Complete += (TrackEntry trackEntry) =>
                    {

                        SingletonDestroyOnLoad<LevelDisplayController>.Inst.PlayCollectAnim(gameInstance, from, to, chipId);
                    };
                }
                else
                {
                    SingletonDestroyOnLoad<LevelDisplayController>.Inst.PlayCollectAnim(gameInstance, from, to, chipId);
                }
            });
        }
    }
}
