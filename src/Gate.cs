/// <summary>
/// A gate on the map (bind type MBT_Gate): a normal building kept in its own pool.
/// </summary>
public class Gate : NormalBuilding
{
}
