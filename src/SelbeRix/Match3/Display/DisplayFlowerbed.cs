/*
 * Draws a flowerbed chip together with the pipe pieces around it, and plays its watering sequence
 * when it is destroyed. When the level's visuals are loaded, it picks a facing from its first
 * connected pipe, plays the idle animation for that facing, and registers itself with the level's
 * pipes controller. It then spawns a corner, joint or switch object for each piece the chip data
 * reports, placing each on the board and handing it to the controller. On destruction it plays the
 * open and disappear animations for that facing. After opening it asks the controller which
 * corners, switches, pipe chips, joints and water particles are no longer needed and removes them.
 * The base destroy only runs once the disappear animation finishes.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Common;
using UnityEngine;
using SelbeRix.Config;
using Spine;

namespace SelbeRix.Match3.Display
{
    public class DisplayFlowerbed : DisplayChip
    {
        /// <summary>
        /// Facing suffix for the animation names ("up", "down", "left" or "right"). It stays null
        /// when the chip has no first pipes.
        /// </summary>
        private string direction;
        public override void OnLoadGameInstanceCompleted()
        {
            var levelDisplayController = SingletonDestroyOnLoad<LevelDisplayController>.Inst;
            var pipesController = levelDisplayController.PipesController;
            var chipFlowerbed = ChipOwner as ChipFlowerbed ;
            var firstPipesList = chipFlowerbed.GetFirstPipes();
            // Only the first pipe decides the facing. A horizontal bed faces "down" when that
            // pipe's cell Y is greater than the bed's, otherwise "up". A vertical bed compares X
            // values in the same way: for example, pipe X 5 against bed X 3 gives "right".
            if (firstPipesList.Count > 0)
            {
                var firstPipes = firstPipesList[0];
                if (chipFlowerbed.IsHorizontal)
                    direction = firstPipes.Cell.Pos.Y > chipFlowerbed.Cell.Pos.Y ?   "down":"up";
                else
                    direction = firstPipes.Cell.Pos.X > chipFlowerbed.Cell.Pos.X ? "right":"left"; 
            }
            // If no facing was set, string.Format turns the null into an empty string, and the
            // name becomes "idle_".
            PlaySpineAnimation(string.Format("idle_{0}", direction), false);
            pipesController.AddFlowerbed(ChipOwner ,this);

            // These two lists start empty and are passed into GetAllCorner; the joint and switch
            // loops below spawn one object for each entry they hold afterwards.
            var jointDatas = new List<JointData>();
            var switchDatas = new List<JointData>();
            var corners = chipFlowerbed.GetAllCorner(jointDatas, switchDatas);
            foreach (var corner in corners)
            {
                var position = corner.position;
                // The corner's z component picks the prefab: 3 selects "wall_corner_3", 4 selects
                // "wall_corner_4", and any other value selects "wall_corner".
                var res = position.z == 3? "wall_corner_3" :( position.z == 4? "wall_corner_4":"wall_corner");
                // Corners and switches sort 250 above the chip's layer at that board position,
                // while joints sort 200 below it.
                var layer = levelDisplayController.GetSortLayer(chipFlowerbed,position.x, position.y) + 250;
                var gameInstance =  SingletonDestroyOnLoad<Spawner>.Inst.SpawnToChessBoard(res, 
                    levelDisplayController.GetPos(position.x, position.y), layer);
                // The w component holds the rotation in degrees about the screen's z axis.
                gameInstance.SetRotation(Quaternion.Euler(0f, 0f, position.w));
                // Each spawned piece is parented under the display cell of the first pipe in its
                // list, so that list must not be empty.
                gameInstance.SetParent(SingletonDestroyOnLoad<DisplayCell>.Inst.GetCell(corner.pipesList[0].Cell.Pos).transform);
                pipesController.AddCorners(corner,gameInstance);
            }
            foreach (var joint in jointDatas)
            {
                var layer = levelDisplayController.GetSortLayer(chipFlowerbed, joint.position.x, joint.position.y) - 200;
                var gameInstance =  SingletonDestroyOnLoad<Spawner>.Inst.SpawnToChessBoard("wall_joint",
                    levelDisplayController.GetPos(joint.position.x, joint.position.y), layer);
                gameInstance.SetRotation(Quaternion.Euler(0f, 0f, joint.position.w));
                gameInstance.SetParent(SingletonDestroyOnLoad<DisplayCell>.Inst.GetCell(joint.pipesList[0].Cell.Pos).transform);
                // Joints are registered by the point of their first pipe; Watering later looks
                // them up again by pipe point.
                pipesController.AddJoint(joint.pipesList[0].Point, gameInstance);
            }
            foreach (var switchData in switchDatas)
            {
                var position = switchData.position;
                var layer = levelDisplayController.GetSortLayer(chipFlowerbed, position.x, position.y) + 250;
                var gameInstance =  SingletonDestroyOnLoad<Spawner>.Inst.SpawnToChessBoard("wall_switch",
                    levelDisplayController.GetPos(position.x, position.y), layer);
                gameInstance.SetRotation(Quaternion.Euler(0f, 0f, position.w));
                gameInstance.SetParent(SingletonDestroyOnLoad<DisplayCell>.Inst.GetCell(switchData.pipesList[0].Cell.Pos).transform);
                pipesController.AddWaterSources(switchData,gameInstance);
            }
            // The base completion runs only after all pipe pieces have been spawned and
            // registered.
            base.OnLoadGameInstanceCompleted();
        }

        /// <summary>
        /// The delay and param arguments are ignored; destruction always goes through the watering
        /// sequence.
        /// </summary>
        protected override void OnDestroyed(float delay = 0,ICellDestroyParam param = null)
        {
            Watering();
        }

        internal void Watering()
        {
            // If the open animation cannot play, the method returns at once: no cleanup is
            // registered and the base destroy never runs.
            var trackEntry = PlaySpineAnimation(string.Format("open_{0}",direction), false);
            if (trackEntry == null)
            {
                return;
            }

            // Queues the disappear animation on track 1, delayed by the open animation's length,
            // so it starts as opening ends.
            var entry = DelayPlaySpineAnimation(1,string.Format("disappear_{0}",direction), trackEntry.Animation.Duration, false);
            
            // The pipe cleanup is deferred until the open animation completes, so the pieces stay
            // visible while the bed opens.
            trackEntry.Complete += (TrackEntry t) =>
            {
                // Both lists start empty and are passed to the controller queries; the removal
                // loops below iterate whatever they hold afterwards.
                var uncheckedPipesList = new List<JointData>();
                var unusedSwitches = new List<JointData>();
                var pipesController = SingletonDestroyOnLoad<LevelDisplayController>.Inst.PipesController;
                var flowerbed = ChipOwner as ChipFlowerbed;
                //销毁多余的corner
                var unusedCorners = pipesController.GetUnusedCorners(uncheckedPipesList);// 没有使用过的corner
                var unusedWaterSources = pipesController.GetUnusedWaterSources(ChipOwner, unusedSwitches);
                var pipesList = flowerbed.pipesList;
                // A null result from the controller skips both the destroy loop and the record
                // removal for that kind of piece.
                if (unusedCorners != null)
                {
                    foreach (var corner in unusedCorners)
                    {
                        SingletonDestroyOnLoad<Spawner>.Inst.Destroy(corner);
                    }

                    foreach (var uncheckedCorner in uncheckedPipesList)
                    {
                        pipesController.RemoveCorner(uncheckedCorner);
                    }
                }

                if (unusedWaterSources != null)
                {
                    foreach (var waterSource in unusedWaterSources)
                    {
                        SingletonDestroyOnLoad<Spawner>.Inst.Destroy(waterSource);
                    }

                    foreach (var unusedSwitch in unusedSwitches)
                    {
                        pipesController.RemoveWaterSource(unusedSwitch);
                    }
                }

                // 如果某个水管没有花坛连接,则销毁相应的joint和pipe
                var firstPipesList = flowerbed.GetFirstPipes();
                foreach (var first in firstPipesList)
                {
                    if (!first.flowerbeds.Contains(flowerbed))
                    {
                        continue;
                    }
                }

                // Only pipes that no flowerbed references any more are torn down. For each one,
                // its chip display, its joint object and its water particle are removed when they
                // exist.
                foreach (var pipes in pipesList)
                {
                    if (pipes.flowerbeds.Count != 0)
                        continue;

                    var chipObj = SingletonDestroyOnLoad<DisplayContent>.Inst.GetChipObj(pipes);
                    if (chipObj != null)
                    {                        
                        chipObj.Destroy();
                    }

                    var gameInstance = pipesController.GetJoint(pipes.Point);
                    if (gameInstance != null)
                    {
                        SingletonDestroyOnLoad<Spawner>.Inst.Destroy(gameInstance);
                    }

                    var particleInstance = SingletonDestroyOnLoad<LevelDisplayController>.Inst.PipesController.GetWater(pipes);
                    if (particleInstance != null)
                    {
                        // The water particle is handed back to the particle manager's cache rather
                        // than destroyed.
                        MonoBehaviourSingleton<ParticleManager>.instance.AddCache(particleInstance);
                    }
                }
            };
            // If the disappear animation could not be queued, the pipe cleanup above still runs,
            // but the base destroy is never reached.
            if (entry == null)
            {
                return;
            }

            entry.Complete += (TrackEntry t) =>
            {
                // The base destroy runs with a fixed delay of 1, after the disappear animation has
                // finished.
                base.OnDestroyed(1f, null);
            };
        }
    }
}
