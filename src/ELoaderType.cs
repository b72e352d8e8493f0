/// <summary>
/// Enumerates three loader kinds (local, asset bundle and www), whose implicit values are 0, 1 and
/// 2.
/// </summary>
public enum ELoaderType
{
    LoaderType_Local,
    LoaderType_AssetBundle,
    LoaderType_www
}
