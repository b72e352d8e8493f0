/*
 * Stores player events as records in the player data's evt_datas list and answers queries on them.
 * Nothing is kept locally, so load and save do nothing and every change is at once part of the
 * player data. Each query comes in three overloads that match the event type alone, the type plus
 * int_param1, or the type plus both int params; within one overload, a match needs every given
 * value to be equal. Other logic, such as character unlocking, adds events that stay until they
 * are removed here.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix
{
    public class PlayerEventLogic : PlayerLogicBase
    {
        public PlayerEventLogic()
        {
        }

        protected override void OnLoadData()
        {
        }

        protected override void RegisterMessages()
        {
        }

        protected override void OnSaveData()
        {
        }

        /// <summary>
        /// Null is ignored, but duplicates are not, so adding the same event twice stores two
        /// records that must each be removed.
        /// </summary>
        public void AddPlayerEvent(PBPlayerEventData data)
        {
            if (data != null)
                this.m_PlayerData.evt_datas.Add(data);
        }

        // -------------------------player event--------------------------
        public bool HasPlayerEventType(EPlayerEventType evtType)
        {
            // Scans the list in insertion order and returns true at the first match.
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// int_param1 must match as well; the type-only overload ignores both params.
        /// </summary>
        public bool HasPlayerEventType(EPlayerEventType evtType, int refVal1)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Type, int_param1 and int_param2 must all match.
        /// </summary>
        public bool HasPlayerEventType(EPlayerEventType evtType, int refVal1, int refVal2)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1
                    && list[i].int_param2 == refVal2)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes only the earliest matching record and leaves later ones.
        /// </summary>
        public void RemovePlayerFirstEventByType(EPlayerEventType evtType)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType)
                {
                    list.RemoveAt(i);
                    // Stops after one removal, so the loop never reads the shifted list.
                    break;
                }
            }
        }
        /// <summary>
        /// The earliest record with this type and int_param1 is removed; others stay.
        /// </summary>
        public void RemovePlayerFirstEventByType(EPlayerEventType evtType, int refVal1)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
        }
        public void RemovePlayerFirstEventByType(EPlayerEventType evtType, int refVal1, int refVal2)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1
                    && list[i].int_param2 == refVal2)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes every matching record. The index advances only past kept records, because
        /// RemoveAt shifts the next record into place: removing A from [A, A, B] keeps i at 0
        /// twice, leaving [B], then i steps to 1 and the loop stops.
        /// </summary>
        public void RemovePlayerEventByType(EPlayerEventType evtType)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; )
            {
                if (list[i].evt_type == evtType)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Same removal rule as the type-only overload, with int_param1 also required to match.
        /// </summary>
        public void RemovePlayerEventByType(EPlayerEventType evtType, int refVal1)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; )
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
        /// <summary>
        /// Removes every record matching all three values, with the same index handling.
        /// </summary>
        public void RemovePlayerEventByType(EPlayerEventType evtType, int refVal1, int refVal2)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; )
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1
                    && list[i].int_param2 == refVal2)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the earliest match, or null. With remove set, the match is also taken out of the
        /// list, so a record can be consumed in one call.
        /// </summary>
        public PBPlayerEventData GetPlayerFirstEventByType(EPlayerEventType evtType, bool remove = false)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType)
                {
                    var tmp = list[i];
                    if (remove)
                        list.RemoveAt(i);
                    return tmp;
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on type and int_param1; remove works as in the type-only overload.
        /// </summary>
        public PBPlayerEventData GetPlayerFirstEventByType(EPlayerEventType evtType, int refVal1, bool remove = false)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1)
                {
                    var tmp = list[i];
                    if (remove)
                        list.RemoveAt(i);
                    return tmp;
                }
            }
            return null;
        }
        /// <summary>
        /// Same as the other first-match lookups, with both int params required to match.
        /// </summary>
        public PBPlayerEventData GetPlayerFirstEventByType(EPlayerEventType evtType, int refVal1, int refVal2, bool remove = false)
        {
            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1
                    && list[i].int_param2 == refVal2)
                {
                    var tmp = list[i];
                    if (remove)
                        list.RemoveAt(i);
                    return tmp;
                }
            }
            return null;
        }

        /// <summary>
        /// The array is new, but its elements are the stored records, so changing one changes the
        /// player data; removing from the list later does not shrink the array.
        /// </summary>
        public PBPlayerEventData[] GetPlayerEventByType(EPlayerEventType evtType)
        {
            List<PBPlayerEventData> ret = new List<PBPlayerEventData>();

            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType)
                    ret.Add(list[i]);
            }
            return ret.ToArray();
        }
        /// <summary>
        /// Collects records matching type and int_param1, in list order.
        /// </summary>
        public PBPlayerEventData[] GetPlayerEventByType(EPlayerEventType evtType, int refVal1)
        {
            List<PBPlayerEventData> ret = new List<PBPlayerEventData>();

            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1)
                    ret.Add(list[i]);
            }
            return ret.ToArray();
        }
        /// <summary>
        /// Collects records matching type and both int params, in list order.
        /// </summary>
        public PBPlayerEventData[] GetPlayerEventByType(EPlayerEventType evtType, int refVal1, int refVal2)
        {
            List<PBPlayerEventData> ret = new List<PBPlayerEventData>();

            var list = this.m_PlayerData.evt_datas;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].evt_type == evtType
                    && list[i].int_param1 == refVal1
                    && list[i].int_param2 == refVal2)
                    ret.Add(list[i]);
            }
            return ret.ToArray();
        }
    }
}
