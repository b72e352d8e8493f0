/*
 * Static helpers that show bomb explosions with particles. OnFire and OnBombBombEffect run a
 * "fire" animation on the bomb chip's action queue, then queue a callback that spawns particles
 * and removes and destroys the chip object. OnFireEffect only spawns an effect at a board
 * position. Every particle is parented to the spawner root and passed to ParticleManager.AddCache
 * with a time value.
 */
namespace SelbeRix.Match3.Display {
    using UnityEngine;
    using DG.Tweening;
    using SelbeRix;
    using SelbeRix.Common;

    public class BombEffect {

        public static void OnFire(Position pos, ICellChip chip, ICell[] affectCells, eBombExplodeType explodeType) {
            var chipScript = DisplayContent.Inst.GetChipObj(chip);
            // With no display object for the chip, nothing is shown and nothing is removed.
            if (chipScript == null)
                return;

            var queue = chipScript.AccquireActionQueue(false, true);

            queue.RunAnim("fire", false);
            // Pushed after RunAnim on the same queue, so it runs after whatever RunAnim queued
            // there.
            queue.PushAction(() => {

                var particle = ParticleManager.GetInstance().GetParticleInstance(
                      explodeType == eBombExplodeType.Big ? Match3Config.BombBombEffect : Match3Config.BombEffect, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
                particle.SetParent(Spawner.Inst.Root);
                particle.SetPostion(chipScript.transform.position);
                ParticleManager.GetInstance().AddCache(particle, 1f);
                // The chip object is taken out of DisplayContent before it is destroyed, so later
                // lookups no longer return it.
                DisplayContent.Inst.RemoveChipObj(chip);
                chipScript.Destroy();
            });
        }

        public static void OnFireEffect(Position pos, ICell[] affectCells, eBombExplodeType explodeType) {

            var realPos = LevelDisplayController.Inst.GetPos(pos);
            // 炸弹效果
            var particle = ParticleManager.GetInstance().GetParticleInstance(
                explodeType == eBombExplodeType.Big ? Match3Config.BombBombEffect : Match3Config.BombEffect, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
            particle.SetParent(Spawner.Inst.Root);
            particle.SetPostion(realPos);
            ParticleManager.GetInstance().AddCache(particle, 1f);
        }

        public static void OnBombBombEffect(Position pos, ICellChip chip1, ICellChip chip2) {
            // Only chip1 is looked up and destroyed here; chip2 is left untouched.
            var chipScript = DisplayContent.Inst.GetChipObj(chip1);
            if (chipScript == null) return;

            var particle = ParticleManager.GetInstance().GetParticleInstance(
                Match3Config.BombRocketCombineEffect, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
            particle.SetParent(Spawner.Inst.Root);
            particle.SetPostion(LevelDisplayController.Inst.GetPos(pos));
            ParticleManager.GetInstance().AddCache(particle, 2f);

            var queue = chipScript.AccquireActionQueue(false, true);

            queue.RunAnim("fire", false);
            queue.PushAction(() => {
                DisplayContent.Inst.RemoveChipObj(chip1);
                chipScript.Destroy();

                var particleI = ParticleManager.GetInstance().GetParticleInstance(
                Match3Config.BombImprint, EParticleType.BombEffect, DisplayLayerHelper.DisplayLayer);
                particleI.SetParent(Spawner.Inst.Root);
                particleI.SetPostion(LevelDisplayController.Inst.GetPos(pos));
                ParticleManager.GetInstance().AddCache(particleI, 2f);

                // Converts a frame count into seconds using the fixed time step; for example, 10
                // frames at 0.02 s each gives a 0.2 s delay.
                float sec = Match3Config.BombBombFireFrame * Time.fixedDeltaTime;
                LeanTween.delayedCall(sec, (x) => {
                    var rocketParticle = ParticleManager.GetInstance().GetParticleInstance(
                       Match3Config.RocketExplodeEffect, EParticleType.HRocketEffect, DisplayLayerHelper.DisplayLayer);
                    rocketParticle.SetParent(Spawner.Inst.Root);
                    // The delayed callback reads pos back from the completion parameter x, with a
                    // cast.
                    rocketParticle.SetPostion(LevelDisplayController.Inst.GetPos((Position)x));
                    rocketParticle.SetRotation(Quaternion.identity);
                    ParticleManager.GetInstance().AddCache(rocketParticle, 2f);
                }).setOnCompleteParam(pos);
            });
        }
    }
}
