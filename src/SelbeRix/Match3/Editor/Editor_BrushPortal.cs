/*
 * Creates a portal pair by dragging with the left button. On release it places a portal-in chip at
 * the start cell, then a portal-out chip at the release cell, and registers the pair with
 * SetPortal only when both placements succeed. A red preview line follows the drag through
 * EditorGLDrawer, and a right click removes a portal at the clicked cell. No chip is captured on
 * selection; both chips are built from templates fetched from EditorChipResourceMgr.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrushPortal : EditorBrush
    {
        Vector2 _startPos;
        Vector2 _endPos;
        int _startX, _startY;

        public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                _startPos = mousePosition;
                _endPos = _startPos;
                _startX = x;
                _startY = y;
                // The preview stays registered until MouseUp or Cancel removes it.
                EditorGLDrawer.Inst.Add(DrawLine);

            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                PBCellPos temPoint = new PBCellPos();
                temPoint.x = x;
                temPoint.y = y;
                SingletonBase<EditorLevelDataMgr>.GetInstance().RemovePortal(temPoint);
            }
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                EditorGLDrawer.Inst.Remove(DrawLine);
            
                PBCellPos startPoint = new PBCellPos();
                PBCellPos endPoint = new PBCellPos();
                startPoint.x = _startX;
                startPoint.y = _startY;
                endPoint.x = x;
                endPoint.y = y;

                // If the start and end cells are the same, no portal is made and nothing is
                // placed.
                if (startPoint.x == endPoint.x && startPoint.y == endPoint.y)
                    return;
                // The template supplies group_index, which a fresh PBChip then carries together
                // with the chip type.
                PBChip chiptemp = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_PortalIn);

                PBChip temp = new PBChip();
                temp.chip_type = EChipType.CT_PortalIn;
                temp.group_index =chiptemp.group_index;
                // Passes true as the fourth argument, unlike the chip brushes, which pass false.
                bool success =SingletonBase<EditorLevelDataMgr>.GetInstance().Place(startPoint.x, startPoint.y, temp, true, -1,false);
                if(success)
                {
                    // The same temp object is retyped for the exit rather than building a second
                    // chip.
                    chiptemp = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_PortalOut);
                    temp.chip_type = EChipType.CT_PortalOut;
                    temp.group_index = chiptemp.group_index;
                    success = SingletonBase<EditorLevelDataMgr>.GetInstance().Place(endPoint.x, endPoint.y, temp, true, -1, false);
                    if(success)
                    {
                        // The pair is recorded only after both ends are on the board.
                        SingletonBase<EditorLevelDataMgr>.GetInstance().SetPortal(startPoint, endPoint);
                    }
                    else
                    {
                        // The exit failed, so the entrance placed above is removed again using a
                        // portal-in chip rebuilt from the template. This leaves no half pair on
                        // the board.
                        chiptemp = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_PortalIn);
                        temp.chip_type = EChipType.CT_PortalIn;
                        temp.group_index = chiptemp.group_index;
                        SingletonBase<EditorLevelDataMgr>.GetInstance().Remove(startPoint.x, startPoint.y, temp);
                    }
                }
            }


        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                _endPos = mousePosition;
            }

        }

        public override void Cancel()
        {
            EditorGLDrawer.Inst.Remove(DrawLine);
        }

        private void DrawLine()
        {
            EditorDrawUtils.DrawLine(_startPos, _endPos, Color.red);
        }
    }


}
