namespace SelbeRix.Match3
{
    /// <summary>The wall sides as bits, the same bits as eWallMask.</summary>
    public enum EWallOrientation
    {
        Up = eWallMask.Top,
        Right = eWallMask.Right,
        Down = eWallMask.Bottom,
        Left = eWallMask.Left,
    }
}
