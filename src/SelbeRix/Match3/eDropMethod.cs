namespace SelbeRix.Match3
{
    /// <summary>How chips move into a cell.</summary>
    public enum eDropMethod
    {
        Fall,
    }
}
