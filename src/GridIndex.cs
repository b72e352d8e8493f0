/// <summary>
/// Column (X) and row (Y) of a tile; GridContainer maps it to list index Y*col+X.
/// </summary>
public struct GridIndex
{
    public int X;
    public int Y;

    public GridIndex(int x, int y)
    {
        this.X = x;
        this.Y = y;
    }
}
