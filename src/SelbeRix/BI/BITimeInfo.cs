/*
 * Timing record: BIManager.LogTime stores a caller-chosen key and a duration in milliseconds in
 * the payload, and the constructor sets the Time event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BITimeData
    {
        /// <summary>
        /// 唯一标记
        /// </summary>
        public string key;
        /// <summary>
        /// 消耗时间-毫秒
        /// </summary>
        public int milliseconds;
    }

    /// <summary>
    /// 时间记录
    /// </summary>
    public class BITimeInfo : BIBaseInfo
    {
        public BITimeData staData = new BITimeData();
        public BITimeInfo()
        {
            Event = eBIEventType.Time.ToString();
        }
    }
}
