using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
    public static class Utils
    {
        /// <summary>
        /// The cell at pos, or null when the list has none there.
        /// </summary>
        public static Cell GetCell(List<Cell> cells, PBCellPos pos)
        {
            foreach (Cell cell in cells)
            {
                if (cell.cell_pos != null && cell.cell_pos.x == pos.x && cell.cell_pos.y == pos.y)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Z rotation of an arrow drawn pointing down so it points to the side: Bottom 0, Right 90,
        /// Top 180, Left -90, the diagonals between. Side_None gives 0.
        /// </summary>
        public static float GetAngleBySide(ESide side)
        {
            if (side == ESide.Side_None)
            {
                return 0;
            }
            return 180 - 45 * (int)side;
        }

        /// <summary>
        /// The default (Bottom) is white so the other gravity sides stand out on the board.
        /// </summary>
        public static Color GetColorBySide(ESide side)
        {
            switch (side)
            {
                case ESide.Side_Bottom: return Color.white;
                case ESide.Side_Top: return Color.red;
                case ESide.Side_Left: return Color.green;
                case ESide.Side_Right: return Color.cyan;
                case ESide.Side_None: return Color.clear;
                default: return Color.yellow;
            }
        }
    }
}
