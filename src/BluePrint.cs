using SelbeRix.Config;

/// <summary>
/// Map proxy of a blueprint area; BuildingManager registers it under its id with that id's config.
/// </summary>
public class BluePrint : BuildingBase
{
    public PBBluePrintItemConfig config;
}
