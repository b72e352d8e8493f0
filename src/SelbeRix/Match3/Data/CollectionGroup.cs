/*
 * Groups the flight-path settings for collecting donuts and ordinary pieces, plus the Ladybug
 * settings; MovePath and Ladybug are declared in Geometry.cs.
 */
using System;
using UnityEngine;

namespace SelbeRix.Match3.Data
{
    [Serializable]
    public class CollectionGroup
    {
        [Tooltip("Donuts被收集时的收集动画")]
        public MovePath donutsPath;

        [Tooltip("普通棋子被收集的移动动画")]
        public MovePath chipPath;

        [Tooltip("Ladybug config params")]
        public Ladybug ladybug;
    }
}
