/*
 * Shows a recycle-bin chip with Spine animations. Drops and swaps play a "left" or "right"
 * animation chosen from the move direction. On collection, a copy of the chip's art is spawned on
 * the canvas, lifted above the chip and made to play a grab animation. It then flies to the
 * target, and when the DOTween sequence completes, the copy is destroyed, a sound plays and the
 * base collect logic runs with the original callback.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// 回收站
    /// </summary>
    public class DisplayRecycle : DisplayChipColor
    {
        /// <summary>
        /// Forces the Spine renderer onto the Custom/WorldClip/Fade shader before base setup; the
        /// name check skips Shader.Find when the shader is already set.
        /// </summary>
        public override void OnLoadGameInstanceCompleted()
        {
            if (SpineObject.GetComponent<Renderer>().material.shader.name != "Custom/WorldClip/Fade")
            {
                SpineObject.GetComponent<Renderer>().material.shader = Shader.Find("Custom/WorldClip/Fade");
            }
            base.OnLoadGameInstanceCompleted();
        }
        
        protected override void OnDrop(Vector2 from, Vector2 to)
        {
            string side = GetSide(from, to);
            PlaySpineAnimation(side, false);
        }

        protected override void OnSwap(Vector2 from, Vector2 to, bool successful)
        {
            string side = GetSide(from, to);
            PlaySpineAnimation(side, false);
        }

        /// <summary>
        /// Moving toward a smaller x or y gives "left", toward a larger one "right", and no change
        /// gives an empty name; x decides first, so (2,0) to (1,5) is "left".
        /// </summary>
        private string GetSide(Vector2 from, Vector2 to)
        {
            string side = string.Empty;
            if (from.x > to.x || from.y > to.y)
            {
                side = "left";
            }
            else if (from.x < to.x || from.y < to.y)
            {
                side = "right";
            }
            return side;
        }
        
        protected override void OnCollect(uint chipId, Vector3 to, System.Action<uint> onComplete)
        {
            // 复制格子表现
            SelbeRix.Config.PBChip chipData = SelbeRix.Common.MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
            // The first grade resource names the spawned copy, and the chip data's show_layer
            // gives its layer.
            string spineObjName = ChipOwner.Data.grade_resource[0];
            GameInstance fallingGo = Spawner.Inst.SpawnToCanvas(spineObjName, transform.position, (int)chipData.show_layer);
            if (fallingGo == null)
            {
                return;
            }
            if (fallingGo.MyDisplayChip == null)//Display总不能没有，有了才能下落啊
            {
                // 给这个go对应的chip加ui display
                Spawner.Inst.BindDisplayChip(fallingGo);
            }

            fallingGo.MyDisplayChip.PlaySpineAnimation("left", false);

            // 停止表现移动
            fallingGo.transform.DOKill();
            // The Spine child's tweens are killed separately, because killing the parent
            // transform's tweens does not reach them.
            fallingGo.MyDisplayChip.SpineObject.transform.DOKill();

            // 飞到上方
            Tweener tweenerStart = fallingGo.transform.DOMove(transform.position + Vector3.up, 0.4f);
            tweenerStart.SetEase(Ease.OutBack);

            // Flight time grows with distance at 0.12 s per unit, e.g. 5 units takes 0.6 s.
            float dis = Vector2.Distance(transform.position, to);
            float dur = dis * 0.12f;

            // Appended to the sequence below, so this move starts only after the lift and the grab
            // callback.
            Tweener tweenerSp = fallingGo.transform.DOMove(to, dur);
            tweenerSp.SetEase(Ease.InBack);

            Sequence seq = DOTween.Sequence();
            // 到上方后执行抓取动画
            seq.Append(tweenerStart);
            seq.AppendCallback(() =>
            {
                TrackEntry te = fallingGo.MyDisplayChip.PlaySpineAnimation("right", false);
                if (te != null)
                {
                    te.Complete += (trackEntry) =>
                    {
                        fallingGo.MyDisplayChip.PlaySpineAnimation("left", false);
                    };
                }
            });
            seq.Append(tweenerSp);
            // Switches the copy to Sprites/Default on an update where the shader differs, then
            // removes this handler after making the change.
            seq.onUpdate = () =>
            {
                if (fallingGo.MyDisplayChip.SpineObject.GetComponent<Renderer>().material.shader.name != "Sprites/Default")
                {
                    fallingGo.MyDisplayChip.SpineObject.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
                    seq.onUpdate = null;
                }
            };
            seq.onComplete = () =>
            {
                Spawner.Inst.Destroy(fallingGo, 0);
                LuaFramework.Util.PlayEffSound("level_collect_goal");
                base.OnCollect(chipId, to, onComplete);
            };
        }
        
        protected override void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            base.OnDestroyed(delay, param);//不小心销毁，需要直接回收掉
        }
    }
}
