namespace SelbeRix.Match3
{
    /// <summary>
    /// Why a step was used; sent with OnUseStep (0 is a plain swap).
    /// </summary>
    public enum SwapConditionType
    {
        Normal = 0,
    }
}
