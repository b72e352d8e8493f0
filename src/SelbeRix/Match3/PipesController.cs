/*
 * Keeps the board's pipe visuals in lazily created lookup tables: joint pieces by board point,
 * bend and water-source pieces by JointData, and water particles and flowerbed displays by their
 * chip. The unused-corner and unused-water-source queries let a caller find pieces whose pipes
 * feed no flowerbed, collect their keys and then drop them with RemoveCorner or RemoveWaterSource.
 * InitPipes places the pipe chips themselves, and Clear hands the stored instances back to their
 * pools.
 */
using SelbeRix.Common;
using System.Collections.Generic;
using SelbeRix.Match3.Display;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class PipesController
    {
        Dictionary<Vector2, GameInstance> dictJoints;//管枝接头（数据：ChipPipesBranch）
        Dictionary<JointData, GameInstance> dictCorners;//管道弯折（数据：ChipPipes）
        Dictionary<JointData, GameInstance> dictWaterSources;//水管末端（数据：ChipPipesWaterSources）
        /// <summary>
        /// Water particle per pipe chip; AddWater keeps the first one registered.
        /// </summary>
        Dictionary<ICellChip, ParticleInstance> dictWater;
        Dictionary<ICellChip, DisplayFlowerbed> dictFlowerbed;

        public PipesController()
        {

        }

        /// <summary>
        /// Like every Add method here except AddWater, a repeated key makes Dictionary.Add throw.
        /// </summary>
        public void AddFlowerbed(ICellChip data, DisplayFlowerbed display)
        {
            if (dictFlowerbed == null)
                dictFlowerbed = new Dictionary<ICellChip, DisplayFlowerbed>();
            dictFlowerbed.Add(data, display);
        }

        public void AddJoint(Vector2 point, GameInstance display)
        {
            if (dictJoints == null)
            {
                dictJoints = new Dictionary<Vector2, GameInstance>();
            }
            dictJoints.Add(point, display);
        }

        public GameInstance GetJoint(Vector2 point)
        {
            // dictJoints is created lazily, so it stays null until a joint is added.
            if (dictJoints == null)
                return null;
            GameInstance result = null;
            dictJoints.TryGetValue(point, out result);
            return result;
        }

        public void AddCorners(JointData joints, GameInstance display)
        {
            if (dictCorners == null)
            {
                dictCorners = new Dictionary<JointData, GameInstance>();
            }
            dictCorners.Add(joints, display);
        }

        /// <summary>
        /// A chip that already has a particle is logged and ignored, keeping the first particle.
        /// </summary>
        public void AddWater(ICellChip data, ParticleInstance display)
        {
            if (dictWater == null)
            {
                dictWater = new Dictionary<ICellChip, ParticleInstance>();
            }
            if (dictWater.ContainsKey(data))
            {
                DebugWrapper.GetInstance().Log(string.Format("The pipes {0} was exist!", data));
                return;
            }
            dictWater.Add(data, display);
        }

        public ParticleInstance GetWater(ICellChip data)
        {
            if (dictWater == null)
                return null;
            ParticleInstance result = null;
            dictWater.TryGetValue(data, out result);
            return result;
        }

        /// <summary>
        /// A null chip or one with no registered particle is a no-op.
        /// </summary>
        public void RemoveWater(ICellChip data)
        {
            if (dictWater == null || data == null)
                return;
            if (!dictWater.ContainsKey(data))
                return;
            dictWater.Remove(data);
        }

        /// <summary>
        /// A corner is unused when none of the pipes in its JointData has a flowerbed. Returns null
        /// rather than an empty list if no corner was ever added. When keys is given, the matching
        /// JointData are appended in the same order as the returned pieces, ready for RemoveCorner.
        /// </summary>
        public List<GameInstance> GetUnusedCorners(List<JointData> keys)
        {
            if (dictCorners == null)
                return null;
            var list = new List<GameInstance>();
            foreach (var pair in dictCorners)
            {
                var isUnused = true;
                foreach (var v in pair.Key.pipesList)
                {
                    if(v.flowerbeds.Count>0)
                    {
                        isUnused = false;
                        break;
                    }
                }
                if (isUnused)
                {
                    list.Add(pair.Value);
                    if (keys != null)
                        keys.Add(pair.Key);
                }
            }
            return list;
        }

        public void AddWaterSources(JointData jointData, GameInstance display)
        {
            if (dictWaterSources == null)
            {
                dictWaterSources = new Dictionary<JointData, GameInstance>();
            }
            dictWaterSources.Add(jointData, display);
        }

        /// <summary>
        /// Uses the same unused test as GetUnusedCorners, applied to the water sources, and has the
        /// same null and keys behaviour.
        /// </summary>
        public List<GameInstance> GetUnusedWaterSources(ICellChip flowerbed, List<JointData> keys)
        {
            if (dictWaterSources == null)
                return null;
            var list = new List<GameInstance>();
            //队列中可用的水源
            foreach (var pair in dictWaterSources)
            {
                var isUnused = true;
                foreach (var v in pair.Key.pipesList)
                {
                    if (v.flowerbeds.Count > 0)
                    {
                        isUnused = false;
                        break;
                    }
                }
                if (isUnused)
                {
                    list.Add(pair.Value);
                    if (keys != null)
                        keys.Add(pair.Key);
                }
            }
            return list;
        }

        /// <summary>
        /// Only forgets the entry; the piece is not returned to the cache here.
        /// </summary>
        public void RemoveCorner(JointData jointData)
        {
            if (dictCorners == null)
                return;
            dictCorners.Remove(jointData);
        }

        public void RemoveWaterSource(JointData jointData)
        {
            if (dictWaterSources == null)
                return;
            dictWaterSources.Remove(jointData);
        }

        /// <summary>
        /// For each pipe chip, spawns its display, registers it in DisplayContent, moves it to the
        /// display position of pipe.Point and rotates it by pipe.Euler degrees about z. A pipe
        /// whose spawn returns null is skipped.
        /// </summary>
        public void InitPipes(ChipPipes[] pipes)
        {
            foreach(var pipe in pipes)
            {
                var cell = pipe.Cell as Cell;
                var screenPos = LevelDisplayController.Inst.GetPos(cell);
                var chip = Spawner.Inst.SpawnChip(pipe,EBirthType.FromInitialFilling);
                if (chip != null)
                {
                    chip.Spawn();
                    var localPos = pipe.Point;
                    localPos = LevelDisplayController.Inst.GetPos(localPos.x, localPos.y);
                    DisplayContent.Inst.AddChipObj(pipe, chip);
                    chip.MoveController.ImmediatelyMoveTo(localPos);
                    chip.transform.localRotation = Quaternion.Euler(0, 0,pipe.Euler);
                }
            }
        }

        /// <summary>
        /// Returns every joint, corner and water-source instance to GameInstanceManager's cache and
        /// every water particle to ParticleManager's. The dictionary entries stay, and flowerbed
        /// displays are not touched.
        /// </summary>
        public void Clear()
        {
            if (dictJoints != null)
            {
                foreach (var pair in dictJoints)
                {
                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(pair.Value);
                }
            }
            if(dictCorners!=null)
            {
                foreach(var pair in dictCorners)
                {
                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(pair.Value);
                }
            }
            if (dictWaterSources != null)
            {
                foreach (var pair in dictWaterSources)
                {
                    MonoBehaviourSingleton<GameInstanceManager>.GetInstance().AddCache(pair.Value);
                }
            }
            if(dictWater!=null)
            {
                foreach(var pair in dictWater)
                {
                    MonoBehaviourSingleton<ParticleManager>.instance.AddCache(pair.Value);
                }
            }
        }
    }

}
