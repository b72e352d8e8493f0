/*
 * Edits the gravity setting of board cells through EditorLevelDataMgr. Selecting the brush turns
 * the gravity display on. The left button sets Side_None and the right button sets Side_Bottom, on
 * the press and on every drag update. The hovered cell is outlined with a white quad.
 */
using UnityEngine;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrusGravity : EditorBrush
    {

        public override void OnSelected()
        {
            // The display stays on after deselection because OnUnSelected here is empty; the chip
            // brushes' OnUnSelected turn it off.
            SingletonBase<EditorLevelDataMgr>.GetInstance().ShowGravity(true);
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                // The press passes false as the third argument, while a left drag passes true for
                // the same Side_None.
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetGravity(x, y, false, ESide.Side_None);

            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetGravity(x, y, false, ESide.Side_Bottom);
            }

        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetGravity(x, y, true, ESide.Side_None);

            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                // A right-button drag uses the same arguments as the right press.
                SingletonBase<EditorLevelDataMgr>.GetInstance().SetGravity(x, y, false, ESide.Side_Bottom);
            }
        }

        public override void OnGUI(EditorGridPanel gridDrawer)
        {
            Vector2 mousePos = Input.mousePosition;
            int i, j;
            // The highlight is drawn only when the hovered index is valid.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j) && gridDrawer.IsIndexValid(i, j))
            {
                Rect rect = gridDrawer.GetGridRect(i, j);
                EditorDrawUtils.DrawQuadInView(gridDrawer.ViewRect, rect, Color.white);
            }
        }

        public override void OnUnSelected()
        {
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }
    }

}
