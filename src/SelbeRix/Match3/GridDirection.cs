namespace SelbeRix.Match3
{
    /// <summary>
    /// The four sides of a cell as Cell.GetWall numbers them, in turn around the cell, so side + 2
    /// is the opposite one.
    /// </summary>
    public static class GridDirection
    {
        public const int Up = 0;
        public const int Right = 1;
        public const int Down = 2;
        public const int Left = 3;
    }
}
