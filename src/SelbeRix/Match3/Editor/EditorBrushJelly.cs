/*
 * Jelly brush that uses the block brush for painting and calls UtilLayer.SetJellySet after each
 * press, release and drag step.
 */
using Lib.Core;

namespace SelbeRix.Match3.Editor
{
	public class EditorBrushJelly : EditorBrusBlock
	{
		public override void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
            base.MouseDown(gridDrawer, evt, x, y, mousePosition);
            UtilLayer.SetJellySet();
        }

        public override void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
			base.MouseUp(gridDrawer, evt, x, y, mousePosition);
            UtilLayer.SetJellySet();
        }

		public override void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, UnityEngine.Vector2 mousePosition)
		{
			// When a drag stays on the same cell as currentmousePos, nothing is repainted or
			// recomputed.
			Pos a = new Pos(x, y);
			if (currentmousePos.Equal(a))
			{
				return;
			}
			base.MouseUpdate(gridDrawer, evt, x, y, mousePosition);
            UtilLayer.SetJellySet();
        }
    }
}
