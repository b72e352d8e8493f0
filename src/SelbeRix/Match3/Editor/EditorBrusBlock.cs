/*
 * Paints the chip chosen in the editor's tool onto level cells through the EditorLevelDataMgr
 * singleton. The left button places the chip and the right button removes it. Each action happens
 * on the press and again on each drag step that reaches a new cell. The chip is captured from
 * Chip_Tool when the brush is selected, and a mailbox chip also opens and closes the mailbox UI
 * panel around that selection.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class EditorBrusBlock : EditorBrush
    {
        PBChip _chip;

        /// <summary>
        /// Last cell the brush acted on. MouseDown sets it so that MouseUpdate skips repeated calls
        /// while the pointer stays inside that cell.
        /// </summary>
        protected Pos currentmousePos;

        public override void OnSelected()
        {
            _chip = Chip_Tool;
            // A mailbox brush shows its door choice; OnUnSelected hides it.
            if(_chip.chip_type==EChipType.CT_Mailbox)
            {
                SelbeRix.Common.MonoBehaviourSingleton<EditorUIMgr>.GetInstance().ShowUI("UIMailBoxPanel");
            }
        }

        public override void OnUnSelected()
        {
            if(_chip.chip_type==EChipType.CT_Mailbox)
            {
                SelbeRix.Common.MonoBehaviourSingleton<EditorUIMgr>.GetInstance().HideUI("UIMailBoxPanel", false, false);
            }
            // _chip is refreshed from Chip_Tool after the panel check, so the next OnUnSelected's
            // mailbox test reads the chip current at this point.
            _chip = Chip_Tool;
        }

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
                   int x, int y, Vector2 mousePosition)
        {
            currentmousePos = new Pos(x, y);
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
            Pos p=new Pos(x, y);
            // MouseUpdate runs repeatedly while dragging. For example, after a press at (3,4),
            // updates still at (3,4) return here, while reaching (3,5) places or removes once
            // there and records (3,5).
            if (currentmousePos.Equal(p))
                return;
            currentmousePos = p;

            if (evt == eEditorSimulateMouseButton.Left)
            {
                // Same call as MouseDown except that the last argument is true during a drag.
                SingletonBase<EditorLevelDataMgr>.GetInstance().Place(x, y, _chip,false,-1,true);
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().Remove(x, y, _chip);
            }
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
        {
        }

        public override void OnGUI(EditorGridPanel gridDrawer)
        {
            Vector2 mousePos = Input.mousePosition;
            int i, j;
            // The hover preview is drawn only for a cell index the panel reports as valid.
            if (gridDrawer.GetGridIdx(mousePos, out i, out j) && gridDrawer.IsIndexValid(i, j))
            {
                SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(i, j, gridDrawer,_chip);
            }
        }
    }

}
