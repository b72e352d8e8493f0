/*
 * Places and removes the selected birth-point chip on cells through EditorLevelDataMgr, with the
 * left button to place and the right to remove. Unlike the block brush, every drag update repeats
 * the call even while the pointer stays in one cell. Deselecting turns the gravity display off.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrusBirthPoint : EditorBrush
    {
        PBChip _chip;

        public override void OnSelected()
        {
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Place(x, y, _chip,false,-1,false);
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Remove(x, y, _chip);
            }

        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            // There is no cell-change check, so each update with the button held calls Place or
            // Remove again with the same arguments as MouseDown.
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Place(x, y, _chip,false,-1,false);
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
            // Only GetGridIdx is checked here, without the IsIndexValid test the block brush adds.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer, _chip);
            }
        }

        public override void OnUnSelected()
        {
            // Turns off the gravity overlay that Editor_BrusGravity turns on when it is selected.
            SingletonBase<EditorLevelDataMgr>.GetInstance().ShowGravity(false);
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }
    }

}
