/*
 * Red carpet path brush. A left press asks to start a path at the cell, and only if that succeeds
 * do dragged cells extend it and a left release finish it with UpdateRedPath. A right release
 * removes the path at the cell. OnGUI highlights the valid cell under the mouse.
 */
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
	public class EditorBrushRedCarpetPath : EditorBrush
	{
		private PBChip _chip;

		/// <summary>
		/// Set again on every left press. A start that is refused stops both the drag and the final
		/// update until the next press.
		/// </summary>
		private bool isPlaced;

		public override void OnSelected()
		{
			// The chip is captured when the brush is selected, and every path call uses it.
			_chip = Chip_Tool;
		}

		public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
			if (evt == eEditorSimulateMouseButton.Left)
			{
				// true is passed on the press and false for each dragged cell.
				isPlaced = SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceRedPath(x, y, _chip, true);
			}
		}

		public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
			if (evt == eEditorSimulateMouseButton.Left && isPlaced)
			{
				SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceRedPath(x, y, _chip, false);
			}
		}

		public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
			if (evt == eEditorSimulateMouseButton.Left)
			{
				if (isPlaced)
				{
					SingletonBase<EditorLevelDataMgr>.GetInstance().UpdateRedPath(_chip);
				}
			}
			else if (evt == eEditorSimulateMouseButton.Right)
			{
				SingletonBase<EditorLevelDataMgr>.GetInstance().RemoveRedPath(x, y, _chip);
			}
		}

		public override void OnGUI(EditorGridPanel gridDrawer)
		{
			UnityEngine.Vector2 mousePosition = Input.mousePosition;
			// Nothing is drawn when the mouse is outside the grid or over an index that is not
			// valid.
			if (gridDrawer.GetGridIdx(mousePosition, out int x, out int y) && gridDrawer.IsIndexValid(x, y))
			{
				SingletonBase<EditorLevelDataMgr>.GetInstance().DrawRect(x, y, gridDrawer, _chip);
			}
		}
	}
}
