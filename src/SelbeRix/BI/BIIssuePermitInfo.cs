/*
 * Permit-issue record with an empty payload; BIManager.LogIssuePermit writes only the base fields
 * plus the IssuePermit event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIIssuePermitData
    {

    }

    /// <summary>
    /// 许可证发行
    /// </summary>
    public class BIIssuePermitInfo : BIBaseInfo
    {
        public BIIssuePermitData staData = new BIIssuePermitData();
        public BIIssuePermitInfo()
        {
            Event = eBIEventType.IssuePermit.ToString();
        }
    }
}
