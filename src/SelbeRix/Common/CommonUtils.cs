using System.Collections.Generic;

namespace SelbeRix.Common
{
    public static class CommonUtils
    {
        /// <summary>
        /// Appends src to dst, emptying dst first with clear. A null src adds nothing.
        /// </summary>
        public static void CopyFrom<T>(this List<T> dst, List<T> src, bool clear = false)
        {
            if (clear)
            {
                dst.Clear();
            }
            if (src != null)
            {
                dst.AddRange(src);
            }
        }
    }
}
