using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
	/// <summary>
	/// Brush of the cases that cover more than one cell (1x2, 2x1, 2x2): a click places the case
	/// with the clicked cell as its first, a right click removes the case covering the cell.
	/// </summary>
	public class EditorBrushCase : EditorBrusBlock
	{
		public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
		{
			currentmousePos = new Pos(x, y);
			int width = Chip_Tool.chip_type == EChipType.CT_Case1x2 ? 1 : 2;
			int height = Chip_Tool.chip_type == EChipType.CT_Case2x1 ? 1 : 2;
			if (evt == eEditorSimulateMouseButton.Left)
			{
				SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceCase(x, y, width, height, Chip_Tool);
			}
			else if (evt == eEditorSimulateMouseButton.Right)
			{
				SingletonBase<EditorLevelDataMgr>.GetInstance().RemoveCase(x, y, width, height, Chip_Tool);
			}
		}

		public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
		{
		}
	}
}
