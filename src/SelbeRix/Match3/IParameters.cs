namespace SelbeRix.Match3
{
    /// <summary>
    /// Marks a struct that carries a call's extra parameters (ParamSpawnChip).
    /// </summary>
    public interface IParameters
    {
    }
}
