/*
 * Groups red carpet path chips by group index and then by index within the group, and derives each
 * path's direction once all the paths are added.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class RedCarpetSet
    {
        private Dictionary<int, Dictionary<int, ChipRedCarpetPath>> dictCarpet = new Dictionary<int, Dictionary<int, ChipRedCarpetPath>>();

        public RedCarpetSet()
        {
        }

        public Dictionary<int, Dictionary<int, ChipRedCarpetPath>> DictChips
        {
            get { return dictCarpet; }
        }

        public void Add(ChipRedCarpetPath pathData)
        {
            Dictionary<int, ChipRedCarpetPath> group = null;
            if (!DictChips.TryGetValue(pathData.groupIdx, out group))
            {
                group = new Dictionary<int, ChipRedCarpetPath>();
                DictChips.Add(pathData.groupIdx, group);
            }

            // Dictionary.Add throws on a repeated index within a group.
            group.Add(pathData.index, pathData);
        }

        public void InitElementInSet()
        {
            //初始化红毯，先求出所有红毯的转发方向
            foreach (var item in DictChips)
            {
                var group = item.Value;
                // group[i] looks up by key, so each group's indices must run 0 to Count-1 without
                // gaps. Each path points toward the next path's cell, the last path copies the
                // direction already set on the one before it, and a lone path gets zero. Cells
                // (1,1), (1,2), (2,2) give (0,1), (1,0), (1,0).
                for (int i = 0; i < group.Count; i++)
                {
                    ChipRedCarpetPath path = group[i];
                    if (i + 1 < group.Count)
                    {
                        ChipRedCarpetPath next = group[i + 1];
                        var offset = next.Cell.Pos - path.Cell.Pos;
                        path.Direction = new Vector2(offset.X, offset.Y);
                    }
                    else if (i - 1 >= 0)
                    {
                        path.Direction = group[i - 1].Direction;
                    }
                    else
                    {
                        path.Direction = Vector2.zero;
                    }
                }
            }
        }
    }
}
