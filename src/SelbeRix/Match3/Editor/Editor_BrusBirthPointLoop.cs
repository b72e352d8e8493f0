/*
 * Places and removes the chip like the plain birth-point brush, but every edit is gated on
 * EditorBrithPointMgr having a selected group. While m_selectgroup is null or empty, presses and
 * drags do nothing at all. The hover preview still draws, and deselecting hides the gravity
 * display.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrusBirthPointLoop : EditorBrush
    {
        PBChip _chip;
        PBBirthPattern _curbirthpoint;
        public override void OnSelected()
        {
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            // Null is tested first, so Count is only read on an existing list. An empty list
            // (Count 0) also returns before any Place or Remove.
            if (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count<1)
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
            if (SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorBrithPointMgr>.GetInstance().m_selectgroup.Count < 1)
                return;
            // Repeats on each drag update with no cell-change check, as in MouseDown.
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
            // The preview is drawn even when no group is selected, since this path has no group
            // check.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer, _chip);
            }
        }

        public override void OnUnSelected()
        {
            // ShowGravity(false) resets the overlay that the gravity brush enables.
            SingletonBase<EditorLevelDataMgr>.GetInstance().ShowGravity(false);
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }
    }

}
