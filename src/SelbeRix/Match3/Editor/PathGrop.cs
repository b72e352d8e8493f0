/*
 * Groups the cells of one path chip under a group number, ordered by the index each cell's layer
 * for that chip holds in group_info. CompareTo lets a list of groups be sorted by group number,
 * and SortCell orders the cells inside a group by their layer index for the given chip.
 * RemoveFirst and RemoveLast shorten the group from either end, and only RemoveFirst touches the
 * stored indices.
 */
using SelbeRix.Config;
using System;
using System.Collections.Generic;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// 组的数据 和组的排序
    /// </summary>
    public class PathGrop: IComparable
    {
        public int group;
        public List<Cell> cells;
        
        public PathGrop()
        {
            cells = new List<Cell>();
        }

        public int CompareTo(object obj)
        {
            // obj is expected to be a PathGrop; groups compare by their group number alone.
            PathGrop p = obj as PathGrop;

            return group.CompareTo(p.group);
        }

        /// <summary>
        /// Index of the chip's layer in the cell, or 0 when the cell has no layer of that chip.
        /// </summary>
        int GetGroupIndex(Cell cell, PBChip chip)
        {
            foreach(PBCellLayer p in cell.cell_layers)
            {
                if(p.chip_id == chip.chip_id)
                {
                    return p.group_info.index;
                }
            }
            return 0;
        }

        /// <summary>
        /// 排序Cell根据其g
        /// </summary>
        public void SortCell(PBChip chip)
        {
            // List.Sort is not stable, so cells whose layers share an index may swap places.
            cells.Sort(delegate (Cell p1, Cell p2) {
                int p1i = GetGroupIndex(p1,chip);
                int p2i = GetGroupIndex(p2,chip);
                return p1i.CompareTo(p2i);
                });
        }
        /// <summary>
        /// 删除该组第一个Cell，其余Cell的index减一
        /// </summary>
        /// <param name="chip"></param>
        public void RemoveFirst(PBChip chip)
        {
            if (cells.Count == 0)
            {
                return;
            }
            // With indices 0,1,2, the head is dropped and the remaining layers go from 1,2 to 0,1.
            cells.RemoveAt(0);
            foreach (Cell cell in cells)
            {
                foreach (PBCellLayer p in cell.cell_layers)
                {
                    if (p.chip_id == chip.chip_id)
                    {
                        p.group_info.index--;
                    }
                }
            }
        }
        public void RemoveLast(PBChip chip)
        {
            if (cells.Count == 0)
            {
                return;
            }

            // Dropping the tail needs no renumbering, since the indices of the cells before it are
            // unchanged.
            cells.RemoveAt(cells.Count-1);
        }
    }
}
