/*
 * Chest-opening record with an empty payload, so BIManager.LogChest writes only the base fields
 * and the Chest event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BIChestData
    {

    }

    public class BIChestInfo : BIBaseInfo
    {
        public BIChestData staData = new BIChestData();
        public BIChestInfo()
        {
            Event = eBIEventType.Chest.ToString();
        }
    }
}
