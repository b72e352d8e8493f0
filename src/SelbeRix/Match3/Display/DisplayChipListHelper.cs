/*
 * Keeps one shared static pool of DisplayChip lists, so callers can borrow a list with Get and
 * hand it back with Push for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3.Display
{
    public class DisplayChipListHelper
    {
        private static ObjectPool<List<DisplayChip>> _pool = new ObjectPool<List<DisplayChip>>();
        public static List<DisplayChip> Get()
        {
            return _pool.Get();
        }
        public static void Push(List<DisplayChip> lst)
        {
            _pool.Push(lst);
        }
    }
}
