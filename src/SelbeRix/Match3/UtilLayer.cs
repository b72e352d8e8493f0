using System.Collections.Generic;

namespace SelbeRix.Match3.Editor
{
    /// <summary>
    /// Layer rules for the chips of one cell: chips of the same group index take the same layer
    /// slot, so a cell holds at most one of them. Also remembers the level the editor works on.
    /// </summary>
    public partial class UtilLayer : SingletonBase<UtilLayer>
    {
        public static string g_level_path = string.Empty;
        public static string g_level_name = string.Empty;

        public bool IsMutex(uint groupIndex, uint otherGroupIndex)
        {
            return groupIndex == otherGroupIndex;
        }

        /// <summary>True when a chip of groupIndex can still go into a cell with these layers filled.</summary>
        public bool IsFill(List<int> filledLayers, int groupIndex)
        {
            foreach (int layer in filledLayers)
                if (IsMutex((uint)layer, (uint)groupIndex))
                    return false;
            return true;
        }
    }
}
