namespace BrivaTiaTool
{
    /// <summary>
    /// Marks a struct that carries the parameters of one call, such as ParamSpawnChip.
    /// </summary>
    public interface IParameters
    {
    }
}
