/********************************************************
	// 我是个甜甜圈棋子，啊咿呀 ~~ 哈哈 ~~ ~~ ~~
 * ******************************************************/
using Spine.Unity;
using SelbeRix.Configs;
using DG.Tweening;
using Nirvana;
using LuaFramework;
using System;
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;
using SelbeRix.Match3.Display;
using SelbeRix.Match3;
using SelbeRix.Match3.UI;
using SelbeRix.Common;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// Donut chip display: a collected donut flies along a generated path to the collection target,
    /// then finishes collection and destroys itself; otherwise it behaves like a base chip.
    /// </summary>
    public class DisplayDonuts : DisplayChip
    {
        public override void OnLoadGameInstanceCompleted()
        {
            // Plays before the base applies the sorting layer; if "idle_1" cannot be resolved yet,
            // the request is cached.
            PlaySpineAnimation("idle_1", false);
            base.OnLoadGameInstanceCompleted();
        }

        protected override void OnPress(Vector2 pos, int? idx)
        {
            base.OnPress(pos,idx);
        }

        protected override  void OnDestroyed(float delay = 0, ICellDestroyParam param = null)
        {
            // Collected donuts are skipped here, because OnCollect destroys them after their
            // flight; base removal now would hand the chip back to the Spawner mid-flight.
            if (param == null || !param.Collected)
            {
                base.OnDestroyed(delay, param);                
            }
        }

        protected override void OnDrop(Vector2 from, Vector2 to)
        {
            base.OnDrop(from, to);
        }

        protected override void OnCollect(uint chipId, Vector3 to, Action<uint> onComplete)
        {
            var chipData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
            var image = chipData.grade_resource[0];
            PlaySpineAnimation("idle_1", false);
            // Switches to the Sprites/Default shader and the CameraCanvas sorting layer, keeping
            // the current Spine sorting order, for the flight.
            SetShader("Sprites/Default");
            SetSortLayer(SortingOrder, "CameraCanvas");
            var pathConfig = new FlyingPathAnim.FlyingPathConfig();
            pathConfig.FromPos = transform.position;
            pathConfig.TargetPos = to;
            // The duration is distance times initSpeed, but never below minimumDuring. For
            // example, distance 4 with initSpeed 0.1 gives 0.4, raised to 0.5 if the minimum is
            // 0.5.
            pathConfig.DuringTime = Mathf.Max(Vector2.Distance(transform.position, to) * Match3Config.donutsCollectPath.initSpeed
                 , Match3Config.donutsCollectPath.minimumDuring);
            pathConfig.InitAngle = GetAngle(ChipOwner.Cell.Gravity);
            pathConfig.OffsetAngle = Match3Config.donutsCollectPath.offsetAngle;
            pathConfig.FieldOfView = Match3Config.donutsCollectPath.targetAngleRange;
            pathConfig.PathAngleStep = Match3Config.donutsCollectPath.deltaRotation;
            pathConfig.PathPointStep = Match3Config.donutsCollectPath.deltaPoint;
            pathConfig.MaxPoint = Match3Config.donutsCollectPath.pointLimit;
            // Pausing the MoveController keeps board movement from fighting the flight animation
            // on the root transform.
            MoveController.Paused = true;
            FlyingPathAnim.FlyToTarget(GameInstanceOwner.RootTransform, pathConfig, false,
                 Match3Config.donutsCollectPath.speedCurve, null, null, () =>
                {
                    // 播放收集音频
                    LuaFramework.Util.PlayEffSound("level_collect_goal");
                    // After the sound, the base collect invokes onComplete, and the base destroy
                    // with default arguments removes the chip immediately, bypassing the collected
                    // check above.
                    base.OnCollect(chipId, to, onComplete);
                    base.OnDestroyed();
                });
        }

        /// <summary>
        /// Maps the cell's gravity side to the flight's start angle: bottom 180, left 90, right
        /// 360, top 0, and any other value 0.
        /// </summary>
        private int GetAngle(ESide gravity)
        {
            switch (gravity)
            {
                case ESide.Side_Bottom:
                    return 180;
                case ESide.Side_Left:
                    return 90;
                case ESide.Side_Right:
                    return 360;
                case ESide.Side_Top:
                    return 0;
                default :
                    return 0;
            }
        }
    }
}
