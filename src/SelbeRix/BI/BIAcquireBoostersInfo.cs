/*
 * Holds the booster-acquisition BI event: BIManager.LogAcquireBoosters fills the payload in
 * staData, and the constructor tags the record with the AcquireBoosters event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIAcquireBoostersData
    {
        /// <summary>
        /// 道具能获得原因
        /// </summary>
        public int Action;
        /// <summary>
        /// Stores the EBIAcquireBoosterDetail value as its int, as set by
        /// BIManager.LogAcquireBoosters.
        /// </summary>
        public int ActionDetail;
        /// <summary>
        /// 道具ID
        /// </summary>
        public uint BoosterId;
        /// <summary>
        /// 道具数量
        /// </summary>
        public uint Count;
    }

    /// <summary>
    /// 玩家获得道具信息
    /// </summary>
    public class BIAcquireBoostersInfo : BIBaseInfo
    {
        public BIAcquireBoostersData staData = new BIAcquireBoostersData();
        public BIAcquireBoostersInfo()
        {
            Event = eBIEventType.AcquireBoosters.ToString();
        }
    }
}
