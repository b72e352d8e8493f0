using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3.Editor
{
	/// <summary>
	/// Conveyor belt and gnome brush: a drag lays one chain cell by cell from the pressed cell, and
	/// the release numbers the chains and orders their cells. A right click removes the chain under
	/// it.
	/// </summary>
	public class EditorBrushChain : EditorBrusBlock
	{
		private bool IsBelt
		{
			get { return Chip_Tool.chip_type == EChipType.CT_ConveyorBelt; }
		}

		public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
		{
			currentmousePos = new Pos(x, y);
			EditorLevelDataMgr mgr = SingletonBase<EditorLevelDataMgr>.GetInstance();
			if (evt == eEditorSimulateMouseButton.Left)
			{
				if (IsBelt) mgr.PlaceConveyorBelt(x, y, Chip_Tool, true);
				else mgr.PlaceGnomes(x, y, Chip_Tool, true);
			}
			else if (evt == eEditorSimulateMouseButton.Right)
			{
				if (IsBelt) mgr.RemoveConveyorBelt(x, y, Chip_Tool);
				else mgr.RemoveGnomes(x, y, Chip_Tool);
			}
		}

		public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
		{
			// Each cell joins the chain once, however long the cursor stays on it.
			Pos p = new Pos(x, y);
			if (currentmousePos.Equal(p) || evt != eEditorSimulateMouseButton.Left)
			{
				return;
			}
			currentmousePos = p;
			if (IsBelt) SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceConveyorBelt(x, y, Chip_Tool, false);
			else SingletonBase<EditorLevelDataMgr>.GetInstance().PlaceGnomes(x, y, Chip_Tool, false);
		}

		public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition)
		{
			if (evt != eEditorSimulateMouseButton.Left)
			{
				return;
			}
			if (IsBelt) SingletonBase<EditorLevelDataMgr>.GetInstance().UpdateConveyorBelt(Chip_Tool);
			else SingletonBase<EditorLevelDataMgr>.GetInstance().EndPlaceGnomes(Chip_Tool);
		}
	}
}
