namespace SelbeRix.Match3
{
    /// <summary>
    /// A state that runs at most once per machine; the machine marks it Entered.
    /// </summary>
    public interface IEnterOnceState<T> : IState<T>, ICheckEnterOnceState where T : struct
    {
    }
}
