/*
 * Building record whose payload BIManager.LogBuilding fills with the building, hero-finish and
 * hero ids, under the Building event name.
 */
namespace SelbeRix.BI
{
    /// <summary>
    /// 建筑记录
    /// </summary>
    public class BIBuildingInfo : BIBaseInfo
    {
        public BIBuildingData staData = new BIBuildingData();

        public BIBuildingInfo()
        {
            Event = eBIEventType.Building.ToString();
        }
    }
}
