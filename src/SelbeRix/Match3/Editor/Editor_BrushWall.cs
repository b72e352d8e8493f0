/*
 * Places and removes walls on a single edge of a cell per click. EditorLevelDataMgr.GetDir turns
 * the pointer position inside the cell into a side; the left button places the current chip's wall
 * there and the right removes it. Clicks where there is no board cell or no side (-1) are ignored,
 * and dragging does nothing. The GUI preview draws a red line on the side a click would edit.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrushWall : EditorBrush
    {
        PBChip _chip;
        public override void OnSelected()
        {
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            Cell cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(x, y);
            if (cell == null)
                return;
            // -1 means GetDir found no side for this point, so the click is ignored.
            int right = SingletonBase<EditorLevelDataMgr>.GetInstance().GetDir(gridDrawer, mousePosition, x, y, 0);
            if (right == -1)
                return;
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceWall(_chip, x, y, right);
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().RemoveWall(_chip, x, y, right);
            }

        }

        /// <summary>
        /// Empty, so holding and dragging never adds walls; each edge needs its own click.
        /// </summary>
        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {

        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }

        public override void OnGUI(EditorGridPanel gridDrawer)
        {
            Vector2 mousePos = Input.mousePosition;
            int i, j;
            if (gridDrawer.GetGridIdx(mousePos, out i, out j))
            {
                Cell cell = SingletonBase<EditorLevelDataMgr>.GetInstance().GetBoardCell(i,j);
                if (cell == null)
                    return;
                Rect rect = gridDrawer.GetGridRect(i, j);
                // Uses the same GetDir call as MouseDown, so the red preview marks the edge a
                // click there would edit.
                int right = SingletonBase<EditorLevelDataMgr>.GetInstance().GetDir(gridDrawer, mousePos, i, j, 0);
                if (right == -1)
                    return ;
                EditorDrawUtils.DrawLineInView(gridDrawer.ViewRect, rect, right, Color.red);
            }
            
        }
    }


}
