namespace SelbeRix.Match3
{
    /// <summary>
    /// Marks the parameter object a cell state receives on entry.
    /// </summary>
    public interface ICellStateParam
    {
    }
}
