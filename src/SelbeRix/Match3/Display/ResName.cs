/*
 * Holds string constants that name display resources for walls and pipes, the mailbox, red carpet
 * pieces, gnomes, vines, shadows and cell highlights, so callers do not repeat the literals. Most
 * are complete names. Two are templates that a caller must finish before they can be used as a
 * name.
 */
namespace SelbeRix.Match3.Display {
    public class ResName {
        public const string Pipes_Corner = "wall_corner";
public const string Pipes_Corner_3 = "wall_corner_3";
public const string Pipes_Corner_4 = "wall_corner_4";
public const string Pipes_Joint = "wall_joint";
public const string Pipes_Switch = "wall_switch";
public const string Pipes_End = "wall_end";
public const string Mailbox = "mailbox";
public const string Cell_Select = "cell_select";
/// <summary>
/// Ends with an underscore, so it is a prefix that callers complete with a suffix.
/// </summary>
public const string RedCarpet_Side = "redcarpet_side_";
public const string RedCarpet_Line = "redcarpet_line_1";
public const string RedCarpet_Line_Half = "redcarpet_line_half";
public const string RedCarpet_Line_Corner = "redcarpet_line_corner";
public const string Gnomes2X1P1 = "gnomes2x1+1";
public const string Gnomes2X2 = "gnomes2x2";
public const string Gnomes2X2P1 = "gnomes2x2+1";
public const string Gnomes3X2M1 = "gnomes3x2-2";
public const string CellHighLight = "cell_high_light";
public const string CellMaskShadow = "cellmask_shadow";
public const string RedCarpetHighLight = "redcarpet_high_light";
/// <summary>
/// Composite format string with two placeholders; it must go through string.Format with two
/// arguments before it can be used as a name.
/// </summary>
public const string Vine = "vines_{0}_{1}";
public const string Vine_Corner = "vine_corner";
public const string Vine_Corner_1 = "vine_corner_1";
public const string Vine_End = "vines_end";
public const string Vine_End_Old = "vines_end_old";
public const string Vine_Flower = "vines_flower";
public const string Vine_Fruit = "vines_fruit";
public const string Vine_Leaf = "vines_leaf";
public const string Vine_Leaf_2 = "vines_leaf_2";
public const string Vine_Leaf_3 = "vines_leaf_3";
public const string Vine_Shadow_1 = "vine_shadow_1";
public const string Vine_Shadow_2 = "vine_shadow_2";
public const string Vine_Shadow_3 = "vine_shadow_3";
	}

}
