/*
 * Places and removes the current chip through EditorLevelDataMgr, but only while
 * EditorRandomChipManager has a non-empty selected group. The left button places and the right
 * removes, on the press and again on every drag update. The hover preview draws regardless of that
 * group.
 */
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;
namespace SelbeRix.Match3.Editor
{
    public class Editor_BrusRandomChip : EditorBrush
    {
        PBChip _chip;

        public override void OnSelected()
        {
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            // A null list or a Count below 1 means no random group is selected, so the click
            // changes nothing.
            if (SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup.Count < 1)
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
            // Checked again on each update, so edits stop as soon as the group selection is
            // cleared.
            if (SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup == null ||
                SingletonBase<EditorRandomChipManager>.GetInstance().m_selectgroup.Count < 1)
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
            // There is no IsIndexValid check here, unlike the block brush.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer,_chip);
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
