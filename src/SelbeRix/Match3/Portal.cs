/*
 * Holds a destination position set at construction and an assignable cell for a level listener;
 * Setup does nothing.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class Portal : LevelListener
    {
        public ICell Cell { get; set; }

        public Position DestPos { get; private set; }

        public Portal(Position pos)
        {
            DestPos = pos;
        }

        public override void Setup()
        {
        }
    }
}
