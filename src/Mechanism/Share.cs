namespace Mechanism
{
    /// <summary>
    /// Side helpers: the eight sides form a clockwise ring, so a straight side and its next two
    /// rotations reach the three other cells of a 2x2 square.
    /// </summary>
    public static class Share
    {
        public static readonly Side[] straightSides = { Side.Top, Side.Right, Side.Bottom, Side.Left };

        private static readonly Side[] ring =
        {
            Side.Top, Side.TopRight, Side.Right, Side.BottomRight,
            Side.Bottom, Side.BottomLeft, Side.Left, Side.TopLeft,
        };

        /// <summary>Turns the side clockwise by steps of 45 degrees.</summary>
        public static Side RotateSide(Side side, int steps)
        {
            int i = System.Array.IndexOf(ring, side);
            if (i < 0)
                return side;
            return ring[((i + steps) % 8 + 8) % 8];
        }

        public static int2 SideOffset(Side side)
        {
            switch (side)
            {
                case Side.Top: return int2.up;
                case Side.Bottom: return int2.down;
                case Side.Right: return int2.right;
                case Side.Left: return int2.left;
                case Side.TopRight: return new int2(1, 1);
                case Side.TopLeft: return new int2(-1, 1);
                case Side.BottomRight: return new int2(1, -1);
                case Side.BottomLeft: return new int2(-1, -1);
                default: return new int2(0, 0);
            }
        }
    }
}
