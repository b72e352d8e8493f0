/*
 * Holds the editor's list of cells for one level together with the board's bounding box.
 * AutoCaculatio scans the cells' positions for the minimum and maximum x and y, then derives
 * width, height and offsets from them, and LevelData copies these fields into and out of the saved
 * board. Clear empties each cell's contents but keeps the cells themselves and the computed sizes.
 */
using SelbeRix.Config;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelbeRix.Match3.Editor
{
    public class LevelChessBoard
    {
        public int width;
        public int height;
        public int offset_x;
        public int offset_y;
        public int max_x;
        public int max_y;
        public int min_x;
        public int min_y;

        public ESide level_defaultgravityside = ESide.Side_Bottom;
        public bool falling_init = true;

        public List<Cell> level_cells =new List<Cell>();

        public LevelChessBoard()
        {
            // Field initializers run before the constructor body, so a new board starts with
            // falling_init false despite its declared default.
            falling_init = false;
            level_cells = new List<Cell>();
        }

        /// <summary>
        /// 关卡棋盘的数据
        /// </summary>
        public void AutoCaculatio()
        {

            // Needs at least one cell and a non-null cell_pos on each, since the scan seeds from
            // the first cell. For cells with x from -2 to 3 and y from 0 to 4, width is 6, height
            // 5, offset_x -2 and offset_y 0.
            HandleCellList();
            width = max_x - min_x + 1;
            height = max_y - min_y + 1;
            offset_x = min_x;
            offset_y = min_y;
        }

        // 得到cell list的最大最小值
        private void HandleCellList()
        {
            // Seeding the extremes from the first cell avoids sentinel values; the loop then
            // revisits that cell without effect.
            min_x = max_x = level_cells[0].cell_pos.x;
            min_y = max_y = level_cells[0].cell_pos.y;

            for (int i = 0; i < level_cells.Count; i++)
            {
                if (min_x > level_cells[i].cell_pos.x)
                {
                    min_x = level_cells[i].cell_pos.x;
                }
                if (max_x < level_cells[i].cell_pos.x)
                {
                    max_x = level_cells[i].cell_pos.x;
                }
                if (min_y > level_cells[i].cell_pos.y)
                {
                    min_y = level_cells[i].cell_pos.y;
                }
                if (max_y < level_cells[i].cell_pos.y)
                {
                    max_y = level_cells[i].cell_pos.y;
                }
            }
        }
        
        // 打印出cell的坐标
        private void PrintCell()
        {
            string info = string.Empty;
            for (int i = 0; i < level_cells.Count; i++)
            {
                // Coordinates are printed relative to the offsets, so they are zero-based only
                // after AutoCaculatio has run.
                info += string.Format("cell{0} x:{1}, y:{2}", i, level_cells[i].cell_pos.x - offset_x, level_cells[i].cell_pos.y - offset_y);
                info += "    ";
            }
            DebugWrapper.GetInstance().Log(info);
        }

        // 清除当前棋盘上cell中添加的物件 drop point , teleporter...
        public void Clear()
        {
            for (int i = 0; i < level_cells.Count; i++)
            {
                level_cells[i].Clear();
            }
        }
    }

}
