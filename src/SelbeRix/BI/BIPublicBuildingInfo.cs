/*
 * Public building record: BIManager.LogPublicBuilding copies its building id into Building and its
 * appearance choice into Select, under the PublicBuilding event name.
 */
using System;

namespace SelbeRix.BI
{
    /// <summary>
    /// 记录公会建筑升级点击
    /// </summary>
    [Serializable]
    public class BIPublicBuildingData
    {
        public int Building;
        public int Select;
    }

    /// <summary>
    /// 公会建筑记录
    /// </summary>
    public class BIPublicBuildingInfo : BIBaseInfo
    {
        public BIPublicBuildingData staData = new BIPublicBuildingData();
        public BIPublicBuildingInfo()
        {
            Event = eBIEventType.PublicBuilding.ToString();
        }
    }
}
