/*
 * Milestone record: BIManager.LogMilestone copies its id argument into m_MstId, and the
 * constructor sets the Milestone event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIMilestoneData
    {
        public int m_MstId;
    }

    /// <summary>
    /// 里程碑记录
    /// </summary>
    public class BIMilestoneInfo : BIBaseInfo
    {
        public BIMilestoneData staData= new BIMilestoneData();
        public BIMilestoneInfo()
        {
            Event = eBIEventType.Milestone.ToString();
        }
    }
}
