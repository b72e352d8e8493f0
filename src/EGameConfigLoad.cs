/// <summary>
/// Declares two enums: one names asset path kinds, and the other chooses between the XML and Dat
/// config loader types.
/// </summary>
public enum AssetPathType
{
    Type_Default,
    Type_StreamingAssets,
    Type_StreamingAssetsBundle,
    Type_Local,
    Type_LocalBundle,
    Type_RunAssets
}
public enum EGameConfigLoaderType
{
    FromXml,
    FromDat
}
