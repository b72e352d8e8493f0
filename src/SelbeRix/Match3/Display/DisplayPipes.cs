/*
 * Animates water particles moving through a chain of pipe chips. Water starts when a water-source
 * pipe spawns broken, or when a filled pipe is damaged. A particle is spawned one cell behind the
 * pipe and tweened onto it with LeanTween. After a scheduled delay, the shared PipesController
 * records which particle sits on which pipe, and RecusiveNextPipes keeps pushing water forward
 * through linked, filled pipes: straight runs hand the same particle along, while a change of
 * direction spawns a new one. A damaged pipe that is not a source first looks upstream for the
 * nearest corner or source, then RecusivePrePipes restarts flow from upstream pipes that already
 * hold water.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;
using DG.Tweening;

namespace SelbeRix.Match3.Display
{
    /// <summary>
    /// 水管显示
    /// </summary>
    public class DisplayPipes : DisplayChip
    {
        /// <summary>
        /// Seconds a water particle takes to cross one cell; OnSpawn replaces the 0.6 default
        /// before any flow starts.
        /// </summary>
        float duringPerPipes = 0.6f;
        protected override void OnSpawn()
        {
            // Converts the configured frame count plus one into seconds, e.g. 5 frames at a 0.02 s
            // fixed step gives 0.12 s per cell.
            duringPerPipes = (Match3Config.PipesWaterFlowFrame + 1) * Time.fixedDeltaTime;//每格的流动时间
            var thisPipes = ChipOwner as ChipPipes;
            if (thisPipes.IsBreak && thisPipes.IsWaterSource)//原来就是水源头并且损坏
            {
                Flow(thisPipes);
            }
            base.OnSpawn();
        }

        protected override DisplayElement OnDamage()
        {
            var thisPipes = ChipOwner as ChipPipes;
            if (thisPipes.Filled)//填入管道
            {
                if (thisPipes.IsWaterSource)//是水源头
                {
                    Flow(thisPipes);
                }
                else
                {
                    ChipPipes cornerPipes = null;//有拐角
                    // The callback records a corner at the first pair whose directions differ,
                    // keeping the upstream pipe, or at the source itself, returning false at that
                    // point and true otherwise; if neither is met, cornerPipes stays null.
                    thisPipes.FindAllPre((curPipes, prePipes) =>
                    {
                        if (curPipes.Direction != prePipes.Direction)
                        {
                            cornerPipes = prePipes;
                            return false;
                        }
                        if (curPipes.IsWaterSource)//找到水源
                        {
                            cornerPipes = curPipes;
                            return false;
                        }
                        return true;
                    });
                    // Restarts flow from upstream pipes that already hold water, passing the found
                    // corner as the place where fresh water may be spawned.
                    RecusivePrePipes(thisPipes, cornerPipes);
                }
            }
            return base.OnDamage();
        }

        /// <summary>
        /// The source pipe's particle is tweened onto it, then after PipesWaterFlowFrame it is
        /// registered with the controller and pushed onward, with the source acting as its own
        /// corner.
        /// </summary>
        private void Flow(ChipPipes thisPipes)
        {
            var p = thisPipes.Point;
            Vector3 endPos = LevelDisplayController.Inst.GetPos(p.x, p.y);
            ParticleInstance water = SpawnWater(endPos, thisPipes.Direction);
            // Clears any LeanTween tween still attached to the particle object so it cannot fight
            // the new move.
            LeanTween.cancel(water.gameObject);
            LTDescr tween = LeanTween.move(water.gameObject, endPos, duringPerPipes);
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                PipesController pipesController = LevelDisplayController.Inst.PipesController;
                pipesController.AddWater(thisPipes, water);
                LeanTween.cancel(water.gameObject);
                
                RecusiveNextPipes(thisPipes, thisPipes, water);
            }, Match3Config.PipesWaterFlowFrame);
        }

        /// <summary>
        /// Water moves into each linked pipe that lists curPipes as a predecessor, is filled and
        /// has no particle yet; skipping pipes with water keeps a pipe from getting a second
        /// particle. Recursion stops at null or at a flowerbed pipe, and cornerPipes is carried
        /// unchanged along a straight run.
        /// </summary>
        private void RecusiveNextPipes(ChipPipes curPipes, ChipPipes cornerPipes, ParticleInstance water)
        {
            if (curPipes == null)
            {
                return;
            }
            PipesController pipesController = LevelDisplayController.Inst.PipesController;
            if (curPipes.IsFlowerbed)//管道口碰到花盆
            {
                return;
            }
            List<ChipPipes> nextPipes = curPipes.GetLinkedPipes();
            foreach (ChipPipes nextPipe in nextPipes)
            {
                if (!nextPipe.prePipes.Contains(curPipes))
                    continue;
                if (!nextPipe.Filled)
                    continue;
                ParticleInstance existingWater = pipesController.GetWater(nextPipe);
                if (existingWater != null)
                    continue;
                float dur = duringPerPipes;
                if (nextPipe.Direction == curPipes.Direction)
                {
                    // Same direction: the particle itself moves on, so the controller's mapping
                    // shifts from curPipes to nextPipe.
                    pipesController.RemoveWater(curPipes);//水转移
                    pipesController.AddWater(nextPipe, water);

                    var p = nextPipe.Point;
                    Vector3 endPos = LevelDisplayController.Inst.GetPos(p.x, p.y);
                    LTDescr tween = LeanTween.move(water.gameObject, endPos, dur);
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                    {
                        RecusiveNextPipes(nextPipe, cornerPipes, water);
                    }, Match3Config.PipesWaterFlowFrame);
                    // Once water has just left the corner pipe, the corner is empty, so a new
                    // particle is spawned there to keep the stream continuous; the GetWater check
                    // stops a second spawn.
                    if (curPipes == cornerPipes || curPipes == null)
                    {
                        if (pipesController.GetWater(cornerPipes) == null)//防止潜在的多出水
                        {
                            var cornerPoint = cornerPipes.Point;
                            Vector3 cornerEndPos = LevelDisplayController.Inst.GetPos(cornerPoint.x, cornerPoint.y);
                            ParticleInstance newWater = SpawnWater(cornerEndPos, cornerPipes.Direction);
                            pipesController.AddWater(cornerPipes, newWater);
                            LTDescr cornerTween = LeanTween.move(newWater.gameObject, cornerEndPos, dur);
                            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                            {
                                RecusiveNextPipes(cornerPipes, cornerPipes, newWater);
                            }, Match3Config.PipesWaterFlowFrame);
                        }
                    }
                }
                else
                {
                    //拐角
                    var p = nextPipe.Point;
                    // Direction change: a new particle faces the new direction and nextPipe
                    // becomes the corner for the following run, while the old particle stays
                    // mapped to curPipes.
                    Vector3 endPos = LevelDisplayController.Inst.GetPos(p.x, p.y);
                    ParticleInstance newWater = SpawnWater(endPos, nextPipe.Direction);
                    pipesController.AddWater(nextPipe, newWater);
                    LTDescr tween = LeanTween.move(newWater.gameObject, endPos, dur);
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                    {
                        RecusiveNextPipes(nextPipe, nextPipe, newWater);
                    }, Match3Config.PipesWaterFlowFrame);
                }
            }
        }

        /// <summary>
        /// 水管被修复，需要向前回溯
        /// </summary>
        /// <param name="curPipes"></param>
        /// <param name="cornerPipes">最近的可转弯位置（以水流过去的管道作判断）</param>
        private void RecusivePrePipes(ChipPipes curPipes, ChipPipes cornerPipes)
        {
            // Resumes forward flow from each filled predecessor that already holds water, and
            // walks further upstream only while the predecessor points the same way as curPipes,
            // so the walk halts at a bend.
            if (curPipes == null)
            {
                return;
            }
            PipesController pipes = LevelDisplayController.Inst.PipesController;
            foreach (var item in curPipes.prePipes)
            {
                if (!item.Filled)
                {
                    continue;
                }
                ParticleInstance water = pipes.GetWater(item);
                if (water == null)
                {
                    continue;
                }
                RecusiveNextPipes(item, cornerPipes, water);
                if (curPipes.Direction == item.Direction)
                {
                    RecusivePrePipes(item, cornerPipes);
                }
            }
        }

        /// <summary>
        /// Places the particle one cell size against the flow so its move onto point is visible,
        /// e.g. point (3,2), direction (1,0), CellSize 1 spawns at (2,2). The rotation points the
        /// particle's up axis opposite the flow, and its sort layer is 100 below the chip's root.
        /// </summary>
        private ParticleInstance SpawnWater(Vector2 point, Vector2 direction)
        {
            //确保水流喷头位置与目标位置不重叠
            Vector2 pos = point - direction * LevelDisplayController.Inst.CellSize;
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward, new Vector3(-direction.x, -direction.y));
            var particle = SelbeRix.Common.MonoBehaviourSingleton<ParticleManager>.GetInstance().GetParticleInstance(Match3Config.WaterEffect, EParticleType.Other, DisplayLayerHelper.DisplayLayer, pos, Spawner.Inst.Root);
            particle.SetSortLayer(RootSortLayer - 100);
            particle.SetRotation(rotation);
            return particle;
        }
    }
}
