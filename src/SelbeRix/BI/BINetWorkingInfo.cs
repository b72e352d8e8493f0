/*
 * Network-state record: BIManager.LogNetworking stores its stat argument unchanged in Stat, and
 * the constructor sets the NetWorking event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BINetWorkingData
    {
        /// <summary>
        /// 1网络异常-2网络恢复
        /// </summary>
        public int Stat;
    }

    /// <summary>
    /// 网络状态
    /// </summary>
    public class BINetWorkingInfo : BIBaseInfo
    {
        public BINetWorkingData staData = new BINetWorkingData();
        public BINetWorkingInfo()
        {
            Event = eBIEventType.NetWorking.ToString();
        }
    }
}
