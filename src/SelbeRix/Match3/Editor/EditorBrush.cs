/*
 * Keeps the one current editor brush and swaps it when a palette chip is picked. Selected
 * unselects the old brush, builds a new one from the chip type, fills its fields and raises
 * OnBrushChange with the old and new brushes; ClearSelect does the same with no new brush. The
 * grid panel then drives the current brush through the mouse and OnGUI hooks, whose base bodies do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// The brush the grid panel paints with. Selecting a palette chip makes a new brush of the kind
    /// its chip type needs; the old one is unselected first and OnBrushChange reports both.
    /// </summary>
    public class EditorBrush
    {
        /// <summary>
        /// Null until a brush is selected, and again after ClearSelect.
        /// </summary>
        public static EditorBrush Current { get; private set; }

        /// <summary>
        /// Listeners get (old, new), and either one can be null.
        /// </summary>
        public static event DelegateOnBrushChange OnBrushChange;

        public PBChip Chip_Tool;
        public EChipType BrushType;
        public Image brush_icon;

        /// <summary>
        /// Picking any chip, even one of the current brush's own type, makes a fresh brush, so a
        /// brush's state lasts only while it stays selected.
        /// </summary>
        public static void Selected(EChipType type, PBChip chip, Image icon)
        {
            EditorBrush old = Current;
            if (old != null)
            {
                old.OnUnSelected();
            }
            EditorBrush brush = Create(type);
            brush.BrushType = type;
            brush.Chip_Tool = chip;
            brush.brush_icon = icon;
            Current = brush;
            // The fields are set first so that OnSelected can read the chip and the icon.
            brush.OnSelected();
            if (OnBrushChange != null)
            {
                OnBrushChange(old, brush);
            }
        }

        /// <summary>
        /// Does nothing, and raises no event, when no brush is selected.
        /// </summary>
        public static void ClearSelect()
        {
            EditorBrush old = Current;
            if (old == null)
            {
                return;
            }
            old.OnUnSelected();
            Current = null;
            if (OnBrushChange != null)
            {
                OnBrushChange(old, null);
            }
        }

        /// <summary>
        /// The copy tool is the palette entry without a chip type; chips with no brush of their own
        /// are painted as a block.
        /// </summary>
        static EditorBrush Create(EChipType type)
        {
            // Several chip types share one brush class, and that brush tells them apart by
            // Chip_Tool, as the case and chain brushes do with chip_type.
            switch (type)
            {
                case EChipType.CT_None: return new Editor_BrushCopy();
                case EChipType.CT_Jelly: return new EditorBrushJelly();
                case EChipType.CT_BirthPoint: return new Editor_BrusBirthPoint();
                case EChipType.CT_BirthPointWeight: return new Editor_BrusBirthPointWeight();
                case EChipType.CT_BirthPointLoop:
                case EChipType.CT_Henhouse: return new Editor_BrusBirthPointLoop();
                case EChipType.CT_InitRandom:
                case EChipType.CT_InitGroup: return new Editor_BrusRandomChip();
                case EChipType.CT_Gravity: return new Editor_BrusGravity();
                case EChipType.CT_Wall: return new Editor_BrushWall();
                case EChipType.CT_Portal:
                case EChipType.CT_PortalIn:
                case EChipType.CT_PortalOut: return new Editor_BrushPortal();
                case EChipType.CT_ConveyorBeltLink: return new Editor_BrushLink();
                case EChipType.CT_RedCarpetPath: return new EditorBrushRedCarpetPath();
                case EChipType.CT_ConveyorBelt:
                case EChipType.CT_Gnomes: return new EditorBrushChain();
                case EChipType.CT_Case1x2:
                case EChipType.CT_Case2x1:
                case EChipType.CT_Case2x2: return new EditorBrushCase();
                default: return new EditorBrusBlock();
            }
        }

        public virtual void OnSelected() { }

        public virtual void OnUnSelected() { }

        /// <summary>
        /// x and y are the grid cell under the cursor, as the case and chain brushes use them.
        /// </summary>
        public virtual void MouseDown(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition) { }

        public virtual void MouseUpdate(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition) { }

        public virtual void MouseUp(EditorGridPanel gridDrawer, eEditorSimulateMouseButton evt, int x, int y, Vector2 mousePosition) { }

        public virtual void OnGUI(EditorGridPanel gridDrawer) { }

        /// <summary>
        /// A new press arrived before this stroke ended.
        /// </summary>
        public virtual void Cancel() { }
    }
}
