/*
 * Places and removes the current chip through EditorLevelDataMgr, but only while
 * EditorBrithPointMgr has a non-empty selected group. Edits happen on the press and on each drag
 * update. It behaves like the looping birth-point brush except that deselecting leaves the gravity
 * display unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrusBirthPointWeight : EditorBrush
    {
        PBChip _chip;

        public override void OnSelected()
        {
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            // With m_selectgroup null or empty, both buttons are ignored.
            if (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count < 1)
                return;
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Place(x, y, _chip, false, -1, false);
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Remove(x, y, _chip);
            }

        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            // The same group guard as MouseDown is checked on every update, so a group cleared
            // mid-drag stops further edits.
            if (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count < 1)
                return;
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Place(x, y, _chip, false, -1, false);
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Remove(x, y, _chip);
            }
        }

        public override void OnGUI(EditorGridPanel gridDrawer)
        {
            Vector2 mousePos = Input.mousePosition;
            int i, j;
            // The preview draws for any index GetGridIdx returns, regardless of the group guard.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer, _chip);
            }
        }

        /// <summary>
        /// Empty, unlike the looping brush, so the gravity display is left as it is.
        /// </summary>
        public override void OnUnSelected()
        {
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }
    }

}
