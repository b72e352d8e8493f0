/*
 * Display for a graded chip that is worn down one step per collect. Each collect plays a
 * grade-specific hurt animation on its own Spine track, then flies a goal icon from a spawned bone
 * to the target before the base collect runs. initGrade is read from the chip in OnStart and fixes
 * the track numbering from then on. At grade zero, a disappear animation removes the display;
 * OnDamage and OnDestroyed add no behaviour of their own.
 */
using DG.Tweening;
using UnityEngine;

namespace SelbeRix.Match3.Display {
    public class DisplayAppleStove : DisplayChip {
        public int initGrade = 7;

        public override void OnStart() {
            initGrade = this.ChipOwner.Grade;
            base.OnStart();
        }

        public override void OnLoadGameInstanceCompleted() {
            PlaySpineAnimation(false);
            base.OnLoadGameInstanceCompleted();
        }

        protected override DisplayElement OnDamage() {
            return this;
        }

        /// <summary>
        /// Left empty because this display is removed by DestroyChipImmediately when disappear
        /// completes in OnCollect.
        /// </summary>
        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null) {
        }
        
        protected override void OnCollect(uint chipId, Vector3 to, System.Action<uint> onComplete)
        {
            int grade = ChipOwner.Grade;
            // The track index grows with hits taken. With initGrade 7 and the grade now 5, track 2
            // plays "hurt_6", so earlier hurt animations stay on lower tracks.
            var track = PlaySpineAnimation(initGrade - grade, $"hurt_{grade + 1}", false);
            LeanTween.delayedCall(track.Animation.Duration, x =>
            {
                var spineTrack = x as Spine.TrackEntry;
                if (SpineObject != null)
                {
                    var over = SpineObject.GetComponent<BoneOverride>();
                    if (over != null)
                    {
                        // The bone index is read back from the track entry: track 2 with initGrade
                        // 7 spawns bone 5.
                        var pivot = over.SpawnBone(initGrade - spineTrack.TrackIndex);
                        pivot.transform.localScale=Vector3.zero;
                        var data = Common.MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
                        var res =  data.grade_resource[0];
                        
                        Vector3 from = pivot.transform.position + new Vector3(-0.0455f, 0.6041f, 0);
                        float gap = Vector2.Distance(from, to);
                        // Flight time grows with distance at 0.1 per unit, so 8 units takes 0.8.
                        float time = gap * 0.1f;
                        var go = Spawner.Inst.SpawnToCanvas(res, from, (int)ChipOwner.Data.show_layer );
                        go.transform.DOMove(to, time).OnComplete(() => {
                            LuaFramework.Util.PlayEffSound("level_collect_goal");
                            Spawner.Inst.Destroy(go);
                            // base.OnCollect, and with it onComplete, runs only after the flight,
                            // and only when SpineObject and its BoneOverride exist.
                            base.OnCollect(chipId, to, onComplete);
                        });
                    }
                }
            }).setOnCompleteParam(track);
            
            if (ChipOwner.Grade <= 0)
            {
                var disa = PlaySpineAnimation(track.TrackIndex + 1, "disappear", false);
                if (disa != null)
                {
                    // Disappear is queued on the track above the hurt animation and starts half a
                    // hurt_1 length later, so it overlaps the final hurt.
                    disa.Delay = GetAnimationByName("hurt_1").Duration / 2;
                    disa.Complete += t =>
                    {
                        Spawner.Inst.DestroyChipImmediately(this);
                    };
                }
            }
        }
    }
}
