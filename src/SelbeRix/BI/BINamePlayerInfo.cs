/*
 * Rename-click record with an empty payload, written by BIManager.LogNamePlayer under the
 * NamePlayer event name.
 */
using System;

namespace SelbeRix.BI
{
    [Serializable]
    public class BINamePlayerData
    {

    }

    public class BINamePlayerInfo : BIBaseInfo
    {
        public BINamePlayerData staData = new BINamePlayerData();
        public BINamePlayerInfo()
        {
            Event = eBIEventType.NamePlayer.ToString();
        }
    }
}
