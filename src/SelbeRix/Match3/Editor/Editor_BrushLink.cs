/*
 * Creates links between two cells by dragging with the left button. The press records the start
 * cell and screen point, a red preview line follows the pointer, and the release hands the start
 * and end cells to PlaceLink. A right click removes a link at the clicked cell. The line callback
 * is registered with EditorGLDrawer on press and removed on release or Cancel.
 */
using UnityEngine;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class Editor_BrushLink : EditorBrush
    {
        /// <summary>
        /// Screen points of the preview line; _startX and _startY keep the grid cell of the press.
        /// </summary>
        Vector2 _startPos;
        Vector2 _endPos;
        int _startX, _startY;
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
                _startPos = mousePosition;
                _endPos = _startPos;
                _startX = x;
                _startY = y;
                // Registered here and removed in MouseUp or Cancel, so the preview only shows
                // during a left drag.
                EditorGLDrawer.Inst.Add(DrawLine);
                
            }
            else if (evt == eEditorSimulateMouseButton.Right)
            {
                PBCellPos temPoint = new PBCellPos();
                temPoint.x = x;
                temPoint.y = y;
                SingletonBase<EditorLevelDataMgr>.GetInstance().RemoveLink(x,y,_chip);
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

                // Releasing on the start cell places nothing. For example, a press at (2,3) and
                // release at (5,3) calls PlaceLink((2,3),(5,3)), while a release at (2,3) returns
                // here.
                if (startPoint.x == endPoint.x && startPoint.y == endPoint.y)
                    return;

                SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceLink(startPoint, endPoint,_chip);
            }


        }

        public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt,
            int x, int y, Vector2 mousePosition)
        {
            if (evt == eEditorSimulateMouseButton.Left)
            {
                // Only moves the preview end; no level data changes until release.
                _endPos = mousePosition;
            }
        }

        public override void Cancel()
        {
            // Removes the preview callback when the drag is abandoned before release.
            EditorGLDrawer.Inst.Remove(DrawLine);
        }

        private void DrawLine()
        {
            EditorDrawUtils.DrawLine(_startPos, _endPos, Color.red);
        }
    }


}
