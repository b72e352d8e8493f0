/*
 * Copies and pastes whole cells with the left button while a key is held: C copies the clicked
 * cell and V pastes into it, both through EditorLevelDataMgr. Dragging and the right button do
 * nothing. Each mouse release refreshes the edge and jelly layers via UtilLayer.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrushCopy : EditorBrush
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
                // The keys are tested independently, so holding C and V together copies the cell
                // and then pastes it back onto itself.
                if (Input.GetKey(KeyCode.C))
                {
                    SingletonBase<EditorLevelDataMgr>.GetInstance().CopyCell(x, y);
                }
                if (Input.GetKey(KeyCode.V))
                {
                    SingletonBase<EditorLevelDataMgr>.GetInstance().PasteCell(x, y);
                }
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
            }

        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {

        }

        public override void OnGUI(EditorGridPanel gridDrawer)
        {
            Vector2 mousePos = Input.mousePosition;
            int i, j;
            if (gridDrawer.GetGridIdx(mousePos, out i, out j) && gridDrawer.IsIndexValid(i, j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer, _chip);
            }
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
            // Runs on every release of any button, even when nothing was copied or pasted.
            UtilLayer.SetEdge();
            UtilLayer.SetJellySet();
        }
    }

}
