using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// The editor's side of UtilLayer: which birth points feed each cell, and the board outline and
    /// jelly borders drawn on the editor grid.
    /// </summary>
    public partial class UtilLayer
    {
        /// <summary>
        /// Fills each cell's drop_point / drop_pos with the birth points whose chips fall into it,
        /// following each cell's gravity and teleporter, stopped by walls and blocks.
        /// Unless strict, a cell no birth point reaches gets the level's default pattern.
        /// </summary>
        public void SetCellsFromBirthPoint(List<Cell> cells, PBBirthPattern defaultPattern, bool strict)
        {
            if (cells == null)
                return;
            Dictionary<Position, Cell> map = new Dictionary<Position, Cell>();
            foreach (Cell cell in cells)
            {
                cell.drop_point = new List<PBBirthPattern>();
                cell.drop_pos = new List<PBCellPos>();
                if (cell.cell_pos != null)
                    map[new Position(cell.cell_pos.x, cell.cell_pos.y)] = cell;
            }
            foreach (Cell birth in cells)
            {
                if (birth.birth_point == null || birth.cell_pos == null)
                    continue;
                HashSet<Cell> visited = new HashSet<Cell>();
                for (Cell cell = birth; cell != null && visited.Add(cell); cell = NextCell(cell, map))
                {
                    cell.drop_point.Add(birth.birth_point);
                    cell.drop_pos.Add(birth.cell_pos);
                }
            }
            if (!strict && defaultPattern != null)
                foreach (Cell cell in cells)
                    if (cell.drop_point.Count == 0)
                        cell.drop_point.Add(defaultPattern);
        }

        private static Cell NextCell(Cell cell, Dictionary<Position, Cell> map)
        {
            if (cell.IsBlock())
                return null;
            Position pos = new Position(cell.cell_pos.x, cell.cell_pos.y);
            Position next;
            Cell nextCell;
            if (cell.teleporter != null)
                next = new Position(cell.teleporter.x, cell.teleporter.y);
            else if (!GravityHelper.GetStraightFlowNext(pos, cell.gravity_side, out next) || IsWallBetween(cell, pos, next, map))
                return null;
            if (!map.TryGetValue(next, out nextCell) || nextCell.IsBlock())
                return null;
            return GravityHelper.IsStraightFlowEnabled(cell.gravity_side, nextCell.gravity_side) ? nextCell : null;
        }

        /// <summary>A cell keeps the walls on its right and bottom sides.</summary>
        private static bool IsWallBetween(Cell cell, Position pos, Position next, Dictionary<Position, Cell> map)
        {
            Cell other;
            map.TryGetValue(next, out other);
            if (next == pos.Right) return cell.right_wall;
            if (next == pos.Down) return cell.bottom_wall;
            if (next == pos.Left) return other != null && other.right_wall;
            return other != null && other.bottom_wall;
        }

        /// <summary>Redraws the board outline on the editor's chip grid.</summary>
        public static void SetEdge()
        {
            EditorGridChipPanel panel = Object.FindObjectOfType<EditorGridChipPanel>();
            if (panel != null)
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetEdges(panel.GetComponent<RectTransform>());
        }

        /// <summary>Redraws the jelly borders with the pieces the level shows them with (jelly_set_).</summary>
        public static void SetJellySet()
        {
            EditorGridChipPanel panel = Object.FindObjectOfType<EditorGridChipPanel>();
            PBChip jelly = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Jelly);
            if (panel != null && jelly != null)
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetChipSets(panel.GetComponent<RectTransform>(), jelly.chip_id,
                    "jelly_set_", GameInstance.EType.JellySet, (int)jelly.show_layer);
        }
    }
}
