namespace SelbeRix
{
    /// <summary>
    /// The int code an asset load callback receives.
    /// </summary>
    public enum EAssetRespone
    {
        Success,
        Error,
        Cancel,
    }
}
