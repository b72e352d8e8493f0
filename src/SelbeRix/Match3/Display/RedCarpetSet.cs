/*
 * Builds a carpet from numbered sprite fragments laid along chains of path cells, with one chain
 * per group. Spawn walks every chain, and SpawnPath passes each cell to SpawnFragment together
 * with its neighbours. SpawnFragment picks fragment indices from the lookup tables by comparing
 * the directions of the previous, current and next cell. Every fragment is filed under its cell's
 * groupIdx in dictDisplay, which GetCarpetGroup reads and Clear uses to remove them from the
 * scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class RedCarpetSet : SingletonDestroyOnLoad<RedCarpetSet>
    {
        /// 地毯角落
        private int[,] mapOutCorner = new int[,]
        {
            {0,3},
            {12,15}
        };

        /// <summary>
        /// Fragments for a cell where the path turns, keyed by the turn angle computed in
        /// SpawnFragment; float keys must match exactly, so only these four values are found.
        /// </summary>
        private Dictionary<float, int[]> dictInnerCorner = new Dictionary<float, int[]>
        {
            {45, new[] {9, 12, 8, 13}},
            {135, new[] {10, 15, 11, 14}},
            {225, new[] {6, 3, 2, 7}},
            {315, new[] {5, 0, 4, 1}},
        };

        /// <summary>
        /// Fragments for either end of a chain, keyed by direction; Vector2 keys compare by value,
        /// so a direction must equal one of these four axes exactly.
        /// </summary>
        private Dictionary<Vector2, int[]> dictOutCorner = new Dictionary<Vector2, int[]>
        {
            {Vector2.left, new[] {3, 15}},
            {Vector2.up, new[] {12, 15}},
            {Vector2.right, new[] {0, 12}},
            {Vector2.down, new[] {0, 3}},
        };

        /// 地毯的边
        private Dictionary<Vector2, int[]> dictBorner = new Dictionary<Vector2, int[]>
        {
            {Vector2.left, new[] {2, 14}},
            {Vector2.up, new[] {8, 11}},
            {Vector2.right, new[] {1, 13}},
            {Vector2.down, new[] {4, 7}},
        };

        /// 每个组生成的对象
        private Dictionary<int, List<GameInstance>> dictDisplay = new Dictionary<int, List<GameInstance>>();


        public void Spawn(Dictionary<int, Dictionary<int, ChipRedCarpetPath>> dictChips)
        {
            foreach (var item in dictChips)
            {
                SpawnPath(item.Value);
            }
        }

        /// <summary>
        /// Reads the dictionary like a list, so its keys must run from 0 to Count - 1; a gap throws
        /// KeyNotFoundException.
        /// </summary>
        public void SpawnPath(Dictionary<int, ChipRedCarpetPath> list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                var cur = list[i];
                var next = i + 1 < list.Count ? list[i + 1] : null;
                var pre = i - 1 >= 0 ? list[i - 1] : null;
                SpawnFragment(cur, next, pre);
            }
        }
        /// <summary>
        /// A cell that keeps the previous direction but differs from the next gets nothing here. A
        /// turn gets an inner corner on the cell whose direction differs from its predecessor.
        /// </summary>
        public void SpawnFragment(ChipRedCarpetPath cur, ChipRedCarpetPath next, ChipRedCarpetPath pre)
        {
            if (pre == null && next != null)
            {
                InstantiateFragment(dictOutCorner[cur.Direction], cur);
                if (cur.Direction == next.Direction)
                {
                    InstantiateFragment(dictBorner[cur.Direction], cur);
                }
            }
            else if (pre != null && next != null)
            {
                if (cur.Direction == pre.Direction)
                {
                    if (cur.Direction == next.Direction)
                    {
                        InstantiateFragment(dictBorner[cur.Direction], cur);
                    }
                }
                else
                {
                    // Adding 360 maps the angle between the incoming and current directions onto a
                    // dictInnerCorner key; any other result throws on the lookup.
                    var angle = DG.Tweening.Core.Utils.Angle2D(pre.Direction, cur.Direction) + 360;
                    InstantiateFragment(dictInnerCorner[angle], cur);
                }
            }
            else if (pre != null && next == null)
            {
                // Uses the negated incoming direction, e.g. a chain arriving with Vector2.right
                // uses the Vector2.left entry, fragments 3 and 15.
                InstantiateFragment(dictOutCorner[-pre.Direction], cur);
            }
            else if (pre == null && next == null)
            {
                // foreach over a two-dimensional array visits every element, so a one-cell chain
                // gets all of 0, 3, 12 and 15.
                foreach (var idx in mapOutCorner)
                {
                    InstantiateFragment(idx, cur);
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a group that never spawned a fragment.
        /// </summary>
        public List<GameInstance> GetCarpetGroup(int groupIdx)
        {
            return this.dictDisplay[groupIdx];
        }

        public void Clear()
        {
            foreach (var item in dictDisplay)
            {
                foreach (var display in item.Value)
                {
                    Spawner.Inst.Destroy(display,0);
                }
            }
        }

        private void InstantiateFragment(int[] fragmentIdxs, ChipRedCarpetPath cur)
        {
            foreach (var fragmentIdx in fragmentIdxs)
            {
                InstantiateFragment(fragmentIdx, cur);
            }
        }

        /// <summary>
        /// Spawns prefab snail_path_ plus the index at the cell's position and layer, creating the
        /// group's list on its first fragment.
        /// </summary>
        private GameInstance InstantiateFragment(int fragmentIdx, ChipRedCarpetPath cur)
        {
            var pos = LevelDisplayController.Inst.GetPos(cur.Cell.Pos);
            var display = Spawner.Inst.SpawnToChessBoard($"snail_path_{fragmentIdx}", pos, (int) cur.Data.show_layer, Spawner.Inst.Root);

            List<GameInstance> groupList = null;
            if (!dictDisplay.ContainsKey(cur.groupIdx))
            {
                groupList = new List<GameInstance>();
                dictDisplay.Add(cur.groupIdx, groupList);
            }
            else
            {
                groupList = dictDisplay[cur.groupIdx];
            }
            
            groupList.Add(display);
            return display;
        }

        private Quaternion GetRotation(Vector2 cellDirection, Vector2 side)
        {
            var lookAt = side;
            var res = Quaternion.LookRotation(Vector3.forward, lookAt);
            return res;
        }
    } // Class end
}
