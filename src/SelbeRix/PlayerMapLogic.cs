/*
 * Keeps the player's map progress in memory: grid statuses in three layers (saved, unsaved and a
 * pending "virtual" layer), plus public areas, blueprints, permits and roads, each keyed by id.
 * OnLoadData copies these from m_PlayerData into dictionaries, and OnSaveData rebuilds the player
 * data lists from them. A grid change moves through the layers in order. SetMapStatusStepIdx
 * stages it as pending and raises the simulate event. ConfirmMapStatus moves pending entries into
 * the unsaved layer, raising the real-change and confirmed events. ClearUnSavedMapStatusData
 * merges unsaved entries into saved. Reads through GetMapStatusData prefer the newest layer.
 * Public areas gain milestones from trigger configs and unlock further areas when they reach 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LuaFramework;
using PT.PBWhiteBoardCommon;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Currency;

namespace SelbeRix
{
    public class PlayerMapLogic : PlayerLogicBase
    {
        public event HandlePlayerMapStatusStepIdxSimulateChange OnMapStatusStepIdxSimulateChange;
        public event HandlePlayerMapStatusStepIdxRealChange OnMapStatusStepIdxRealChange;
        public event HandlePlayerMapStatusConfirmed OnPlayerMapStatusConfirmed;

        public PlayerMapLogic()
        {

        }

        /// <summary>
        /// Saved grid statuses keyed by grid_idx; the bottom layer of the lookup.
        /// </summary>
        private Dictionary<int, PBMapGridStatusData> _mapStatusData = new Dictionary<int, PBMapGridStatusData>();
        /// <summary>
        /// Grid statuses confirmed by ConfirmMapStatus but not yet merged into _mapStatusData;
        /// saved to the player data separately as unsaved_map_status.
        /// </summary>
        private Dictionary<int, PBMapGridStatusData> _unsavedMapStatusData = new Dictionary<int, PBMapGridStatusData>();
        /// <summary>
        /// Pending, unconfirmed grid changes. OnSaveData never writes this layer, so its entries
        /// exist only in memory until ConfirmMapStatus moves them.
        /// </summary>
        private Dictionary<int, PBMapGridStatusData> _virtualMapStatusData = new Dictionary<int, PBMapGridStatusData>();
        private Dictionary<int, PBPublicAreaData> _publicAreaDic = new Dictionary<int, PBPublicAreaData>();
        private Dictionary<int, PBBluePrintData> _bluePrintDic = new Dictionary<int, PBBluePrintData>();
        private Dictionary<int, PBPermitData> _permitDataDic = new Dictionary<int, PBPermitData>();
        private Dictionary<int, PBRoadData> _roadDataDic = new Dictionary<int, PBRoadData>();

        public string MapId
        {
            get
            {
                return m_PlayerData.cur_map_id;
            }
        }

        public Dictionary<int, PBMapGridStatusData> MapStatusData
        {
            get
            {
                return _mapStatusData;
            }
        }

        public Dictionary<int, PBMapGridStatusData> UnSavedMapStatusData
        {
            get
            {
                return _unsavedMapStatusData;
            }
        }

        /// <summary>
        /// For both grid arrays, only the first entry seen for each grid_idx is kept.
        /// </summary>
        protected override void OnLoadData()
        {
            //Map Status
            _mapStatusData.Clear();
            var mapStatusArray = m_PlayerData.map_status;
            for (var i = 0; i < mapStatusArray.Count; i++)
            {
                if (!_mapStatusData.ContainsKey(mapStatusArray[i].grid_idx))
                    _mapStatusData.Add(mapStatusArray[i].grid_idx, mapStatusArray[i]);
            }
            var unSavedMapStatusArray = m_PlayerData.unsaved_map_status;
            for (var i = 0; i < unSavedMapStatusArray.Count; i++)
            {
                if (!_unsavedMapStatusData.ContainsKey(unSavedMapStatusArray[i].grid_idx))
                    _unsavedMapStatusData.Add(unSavedMapStatusArray[i].grid_idx, unSavedMapStatusArray[i]);
            }

            //Public Area Data
            for (var i = 0; i < m_PlayerData.public_datas.Count; i++)
            {
                _publicAreaDic.Add(m_PlayerData.public_datas[i].id, m_PlayerData.public_datas[i]);
            }

            //Permit Data
            for (var i = 0; i < m_PlayerData.permit_datas.Count; i++)
            {
                _permitDataDic.Add(m_PlayerData.permit_datas[i].id, m_PlayerData.permit_datas[i]);
            }

            //Blue Print Data
            for (var i = 0; i < m_PlayerData.bluePrint_datas.Count; i++)
            {
                _bluePrintDic.Add(m_PlayerData.bluePrint_datas[i].id, m_PlayerData.bluePrint_datas[i]);
            }

            //Road Data
            for (var i = 0; i < m_PlayerData.road_datas.Count; i++)
            {
                _roadDataDic.Add(m_PlayerData.road_datas[i].roadId, m_PlayerData.road_datas[i]);
            }
        }

        protected override void RegisterMessages()
        {

        }

        /// <summary>
        /// Each list is cleared and rebuilt from its dictionary in the dictionary's enumeration
        /// order. Null values are dropped. Pending virtual entries are not included.
        /// </summary>
        protected override void OnSaveData()
        {

            //Public Area
            m_PlayerData.public_datas.Clear();
            foreach (var item in _publicAreaDic)
            {
                if (item.Value != null)
                {
                    m_PlayerData.public_datas.Add(item.Value);
                }
            }

            //Blueprint
            m_PlayerData.bluePrint_datas.Clear();
            foreach (var item in _bluePrintDic)
            {
                if (item.Value != null)
                {
                    m_PlayerData.bluePrint_datas.Add(item.Value);
                }
            }

            //Permit
            m_PlayerData.permit_datas.Clear();
            foreach (var item in _permitDataDic)
            {
                if (item.Value != null)
                {
                    m_PlayerData.permit_datas.Add(item.Value);
                }
            }

            //Road
            m_PlayerData.road_datas.Clear();
            foreach (var item in _roadDataDic)
            {
                if (item.Value != null)
                {
                    m_PlayerData.road_datas.Add(item.Value);
                }
            }

            //Map Data
            m_PlayerData.map_status.Clear();
            foreach (var item in _mapStatusData)
            {
                if (item.Value != null)
                {
                    m_PlayerData.map_status.Add(item.Value);
                }
            }

            //Unsaved Map Data
            m_PlayerData.unsaved_map_status.Clear();
            foreach (var item in _unsavedMapStatusData)
            {
                if (item.Value != null)
                {
                    m_PlayerData.unsaved_map_status.Add(item.Value);
                }
            }
        }

        /// <summary>
        /// Looks in the layers from newest to oldest. Example: grid 5 saved at step 2 and unsaved
        /// at step 3 returns the unsaved entry (step 3), unless a pending entry exists, which wins.
        /// Returns null if no layer has the grid.
        /// </summary>
        public PBMapGridStatusData GetMapStatusData(int gridIdx)
        {
            PBMapGridStatusData gridStatusData;
            //check virtual map status
            if (_virtualMapStatusData.TryGetValue(gridIdx, out gridStatusData))
            {
                return gridStatusData;
            }

            //check unsaved status
            if (_unsavedMapStatusData.TryGetValue(gridIdx, out gridStatusData))
            {
                return gridStatusData;
            }

            //check saved status
            if (_mapStatusData.TryGetValue(gridIdx, out gridStatusData))
            {
                return gridStatusData;
            }

            return null;
        }

        /// <summary>
        /// True only while the grid has a pending entry, that is, between SetMapStatusStepIdx and
        /// ConfirmMapStatus.
        /// </summary>
        public bool JudgeHasUnconfirmElement(int index)
        {
            return _virtualMapStatusData.ContainsKey(index);
        }

        /// <summary>
        /// After this call the virtual layer is empty, every pending grid has an unsaved entry, and
        /// listeners have seen one real-change event per grid followed by a single confirmed event.
        /// </summary>
        public void ConfirmMapStatus()
        {
            //change real status
            foreach (var item in _virtualMapStatusData)
            {
                PBMapGridStatusData gridStatusData;
                // A new unsaved entry is seeded with the saved status and step. This way a pending
                // entry that only changed availability, with an empty status_id, keeps the saved
                // status instead of losing it.
                if (!_unsavedMapStatusData.TryGetValue(item.Key, out gridStatusData))
                {
                    gridStatusData = new PBMapGridStatusData();
                    PBMapGridStatusData savedData;
                    if (_mapStatusData.TryGetValue(item.Key, out savedData))
                    {
                        gridStatusData.status_id = savedData.status_id;
                        gridStatusData.step_idx = savedData.step_idx;
                    }
                    _unsavedMapStatusData.Add(item.Key, gridStatusData);
                }

                gridStatusData.grid_idx = item.Value.grid_idx;
                // An empty pending status leaves the unsaved status and step unchanged.
                if (!string.IsNullOrEmpty(item.Value.status_id))
                {
                    gridStatusData.status_id = item.Value.status_id;
                    gridStatusData.step_idx = item.Value.step_idx;
                }

                // Availability is always taken from the pending entry. The real-change event that
                // follows carries the pending values, so its status id may be empty.
                gridStatusData.available = item.Value.available;

                //事件通知
                RaiseOnMapStatusStepIdxRealChange(item.Key, item.Value.status_id, item.Value.step_idx);
            }

            // Cleared only after the loop, because the dictionary cannot be changed while it is
            // being enumerated.
            _virtualMapStatusData.Clear();

            if (OnPlayerMapStatusConfirmed != null)
            {
                OnPlayerMapStatusConfirmed.Invoke();
            }

            MapManager.GetInstance().SaveMapCache(string.Empty);
        }

        /// <summary>
        /// Merges the unsaved layer into saved, then empties it. For an existing saved entry, a
        /// non-empty status and its step overwrite the saved ones, and availability is ANDed.
        /// Example: saved available true with unsaved false gives false, and it stays false. For a
        /// grid with no saved entry, the unsaved object itself is added to _mapStatusData.
        /// </summary>
        public void ClearUnSavedMapStatusData()
        {
            foreach (var item in _unsavedMapStatusData)
            {
                PBMapGridStatusData originData;
                if (_mapStatusData.TryGetValue(item.Key, out originData))
                {
                    if (!string.IsNullOrEmpty(item.Value.status_id))
                    {
                        originData.status_id = item.Value.status_id;
                        originData.step_idx = item.Value.step_idx;
                    }
                    originData.available &= item.Value.available;
                }
                else
                    _mapStatusData.Add(item.Key, item.Value);
            }

            _unsavedMapStatusData.Clear();
        }

        /// <summary>
        /// Stages a change in the pending layer. When the request equals the confirmed state
        /// (unsaved if present, else saved) exactly,
        /// any pending entry is dropped instead, which undoes an earlier change. The simulate event
        /// is raised in both cases.
        /// </summary>
        public void SetMapStatusStepIdx(int gridIdx, string statusId, int stepIdx, bool available, bool justAvailable, MapManager.ChangeStatusFlag ChangeFlag)
        {
            PBMapGridStatusData realMapData;
            // Compares against the unsaved entry when one exists and falls back to saved only when
            // it doesn't. string.Equals treats null and "" as different. Example: saved "A", step
            // 2, available true, no unsaved entry; a call with "A", 2, true drops any pending
            // entry for that grid.
            if ((_unsavedMapStatusData.TryGetValue(gridIdx, out realMapData) || _mapStatusData.TryGetValue(gridIdx, out realMapData)) &&
                string.Equals(realMapData.status_id, statusId) &&
                realMapData.step_idx == stepIdx &&
                realMapData.available == available)
            {
                if (_virtualMapStatusData.ContainsKey(gridIdx))
                    _virtualMapStatusData.Remove(gridIdx);
                RaiseOnMapStatusStepIdxSimulateChange(gridIdx, statusId, stepIdx, ChangeFlag);
                return;
            }

            PBMapGridStatusData gridStatusData;
            // The pending entry is created on first use and reused by later calls for the same
            // grid, so successive calls overwrite one object.
            if (!_virtualMapStatusData.TryGetValue(gridIdx, out gridStatusData))
            {
                gridStatusData = new PBMapGridStatusData();
                gridStatusData.available = true;
                _virtualMapStatusData.Add(gridIdx, gridStatusData);
            }

            // A grid_idx of 0 counts as not yet set. A mismatch is only logged, and the index is
            // overwritten right after.
            if (gridStatusData.grid_idx != 0 && gridStatusData.grid_idx != gridIdx)
                Util.LogError(string.Format("different grid index {0} : {1}", gridStatusData.grid_idx, gridIdx));

            gridStatusData.grid_idx = gridIdx;
            // An empty statusId changes only availability. On a fresh pending entry, status_id
            // stays unset, so ConfirmMapStatus keeps the earlier status.
            if (!string.IsNullOrEmpty(statusId))
            {
                gridStatusData.status_id = statusId;
                gridStatusData.step_idx = stepIdx;
            }
            gridStatusData.available = available;
            RaiseOnMapStatusStepIdxSimulateChange(gridIdx, statusId, stepIdx, ChangeFlag);
        }

        //通过事件的方式通知，避免逻辑代码相互依赖
        public void RaiseOnMapStatusStepIdxSimulateChange(int gridIdx,string statusId, int stepIdx,MapManager.ChangeStatusFlag ChangeFlag)
        {
            // With no subscribers the event is null, and nothing is invoked.
            if (OnMapStatusStepIdxSimulateChange != null)
            {
                OnMapStatusStepIdxSimulateChange(gridIdx, statusId, stepIdx, ChangeFlag);
            }
        }
        //通过事件的方式通知，避免逻辑代码相互依赖
        public void RaiseOnMapStatusStepIdxRealChange(int gridIdx, string statusId, int stepIdx)
        {
            if (OnMapStatusStepIdxRealChange != null)
            {
                OnMapStatusStepIdxRealChange(gridIdx,statusId,stepIdx);
            }
        }

        #region PublicArea

        /// <summary>
        /// 判断有无可解锁的公共区域
        /// </summary>
        /// <returns></returns>
        public bool HasPublicArea()
        {
            // Returns true as soon as one area is not done; false when there are no areas.
            foreach (var item in _publicAreaDic)
            {
                if (!item.Value.done)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 解锁新的公共区域
        /// </summary>
        /// <param name="id"></param>
        public void AddNewPublicArea(int id)
        {
            // An area that already exists is left as it is, so unlocking it again does not reset
            // its milestone or triggers.
            if (_publicAreaDic.ContainsKey(id))
                return;

            // The area config must exist for this id. Its initialTrigger ids become the area's
            // first unlocked triggers.
            var areaConfig = GameConfigManager.instance.GetISheetById<PBPublicAreaConfig>(id);
            PBPublicAreaData areaData = new PBPublicAreaData();
            areaData.id = id;
            areaData.milestone = 0;
            areaData.done = false;
            areaData.unlockedTriggers.AddRange(areaConfig.initialTrigger);
            _publicAreaDic.Add(id, areaData);
        }

        /// <summary>
        /// 获取area的进度
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetPublicAreaMilestone(int id)
        {
            PBPublicAreaData areaData;
            // An unknown area returns 0, the same as a newly unlocked one.
            if (_publicAreaDic.TryGetValue(id, out areaData))
            {
                return areaData.milestone;
            }
            return 0;
        }

        /// <summary>
        /// Walks every area, done or not, then its unlocked triggers, then each trigger's building
        /// appearances. Missing configs and buildings without appearance are skipped. Returns true
        /// at the first appearance whose cost the Currency_Public balance covers. Example: balance
        /// 50 with costs 80 then 40 returns true at 40.
        /// </summary>
        public bool HasEnoughDye()
        {
            foreach (PBPublicAreaData areaData in _publicAreaDic.Values)
            {
                foreach (int triggerId in areaData.unlockedTriggers)
                {
                    var triggerConfig = GameConfigManager.GetInstance().GetISheetById<PBPublicTrigger>(triggerId);
                    if (triggerConfig != null)
                    {
                        var buildingConfig = GameConfigManager.GetInstance().GetISheetById<PBBuildingConfig>(triggerConfig.buildingId);
                        if (buildingConfig != null && buildingConfig.has_appearance)
                        {
                            var appearanceConfig = GameConfigManager.GetInstance().GetISheetById<PBAppearanceConfig>(buildingConfig.appearance_config_id);
                            if (appearanceConfig != null)
                            {
                                foreach (PBBuildingAppearance buildingAppearance in appearanceConfig.appearances)
                                {
                                    if (LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public) >= buildingAppearance.cost)
                                        return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取未解锁的areaId
        /// </summary>
        /// <returns></returns>
        public List<int> GetUnreadyPublicAreas()
        {
            // Collects the ids of areas whose done flag is false, in dictionary order.
            List<int> ids = new List<int>();
            foreach (var item in _publicAreaDic)
            {
                if (!item.Value.done)
                    ids.Add(item.Key);
            }
            return ids;
        }
        /// <summary>
        /// 获取当前的所有area data
        /// </summary>
        /// <returns></returns>
        public List<PBPublicAreaData> GetPublicAreaDatas()
        {
            return _publicAreaDic.Values.ToList();
        }
        /// <summary>
        /// 获取areas下正激活的unlockedTriggers
        /// </summary>
        /// <returns></returns>
        public List<int> GetUnlockTriggerIds()
        {
            // Concatenates the unlocked triggers of every area that is not done; a trigger id
            // listed in two areas appears twice.
            var unreadyIds = GetUnreadyPublicAreas();
            List<int> unlockedTriggers = new List<int>();
            foreach (var item in unreadyIds)
            {
                PBPublicAreaData dataTemp;
                if (_publicAreaDic.TryGetValue(item, out dataTemp))
                {
                    unlockedTriggers.AddRange(dataTemp.unlockedTriggers);
                }
            }
            return unlockedTriggers;
        }

        /// <summary>
        /// Returns null for an unknown area, whereas GetAreaTriggers returns a new empty list.
        /// </summary>
        public List<int> GetAreaTriggerIds(int id)
        {
            if (_publicAreaDic.ContainsKey(id))
                return _publicAreaDic[id].unlockedTriggers;

            return null;
        }

        /// <summary>
        /// Returns the first area in enumeration order whose unlocked triggers contain the id, or 0
        /// when none does.
        /// </summary>
        public int GetTriggerArea(int triggerId)
        {
            int id = 0;
            foreach (var item in _publicAreaDic)
            {
                if (item.Value.unlockedTriggers.Contains(triggerId))
                {
                    id = item.Key;
                    return id;
                }
            }
            return id;
        }
        /// <summary>
        /// 获取areaId中可用的Trigger
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public List<int> GetAreaTriggers(int areaId)
        {
            PBPublicAreaData areaData;
            if (_publicAreaDic.TryGetValue(areaId, out areaData))
            {
                return areaData.unlockedTriggers;
            }
            return new List<int>();
        }
        /// <summary>
        /// 完成公共区域触发器
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="triggerId"></param>
        /// <returns></returns>
        public bool CompletePublicAreaTrigger(int areaId, int triggerId)
        {
            // Removes the trigger, adds its configured milestone and appends the triggers it
            // unlocks. The milestone is added whether or not triggerId was in the list. Example:
            // milestone 70 plus a trigger worth 30 reaches 100, so the area is marked done, every
            // area in unlockAreaIds is added (existing ones are skipped), and the call returns
            // true. Any later completion on that area, still at 100 or more, also returns true.
            PBPublicAreaData areaData;
            if (_publicAreaDic.TryGetValue(areaId, out areaData))
            {
                areaData.unlockedTriggers.Remove(triggerId);
                
                var triggerConfig = GameConfigManager.instance.GetISheetById<PBPublicTrigger>(triggerId);
                areaData.milestone += triggerConfig.milestone;
                areaData.unlockedTriggers.AddRange(triggerConfig.unlockTriggerIds);

                if (areaData.milestone >= 100)
                {
                    //解锁下一个区域
                    _publicAreaDic[areaId].done = true;
                    var areaConfig = GameConfigManager.instance.GetISheetById<PBPublicAreaConfig>(areaId);
                    foreach (var id in areaConfig.unlockAreaIds)
                    {
                        AddNewPublicArea(id);
                    }
                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True once the area has been unlocked, whether or not it is done.
        /// </summary>
        public bool JudgePublicAreaState(int areaId)
        {
            return _publicAreaDic.ContainsKey(areaId);
        }

        #endregion
        #region BluePrint

        /// <summary>
        /// True when at least one blueprint exists, finished or not.
        /// </summary>
        public bool HasBluePrint()
        {
            return _bluePrintDic.Count != 0;
        }

        /// <summary>
        /// An id that already exists is ignored, so its done flag and fill items are kept.
        /// </summary>
        public void AddNewBluePrintData(int id)
        {
            if (!_bluePrintDic.ContainsKey(id))
            {
                PBBluePrintData data = new PBBluePrintData();
                data.id = id;
                data.done = false;
                _bluePrintDic.Add(id, data);
            }
        }

        public void CompleteBluePrintDesign(int id)
        {
            if (_bluePrintDic.ContainsKey(id))
            {
                _bluePrintDic[id].done = true;
            }
        }

        public PBBluePrintData GetBluePrintData(int id)
        {
            if (_bluePrintDic.ContainsKey(id))
            {
                return _bluePrintDic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns null for an unknown blueprint.
        /// </summary>
        public List<string> GetBluePrintFillItems(int bpId)
        {
            if (_bluePrintDic.ContainsKey(bpId))
            {
                return _bluePrintDic[bpId].fillItems;
            }
            return null;
        }

        /// <summary>
        /// Unknown blueprint ids are ignored, and an item already in the list is added again.
        /// </summary>
        public void AddBluePrintFillItem(int bpId, string itemId)
        {
            if (_bluePrintDic.ContainsKey(bpId))
            {
                _bluePrintDic[bpId].fillItems.Add(itemId);
            }
        }

        /// <summary>
        /// 临时方案，下一叠黄纸放这里了
        /// </summary>
        /// <param name="itemId"></param>
        public void AddBluePrintFillItem(string itemId)
        {
            // Targets the last blueprint in the dictionary's enumeration order and skips items
            // already present. Last() throws InvalidOperationException when there are no
            // blueprints.
            if (!_bluePrintDic.Last().Value.fillItems.Contains(itemId))
            {
                _bluePrintDic.Last().Value.fillItems.Add(itemId);
            }
        }

        public int[] GetBluePrintAreasId()
        {
            return _bluePrintDic.Keys.ToArray();
        }
        #endregion

        #region Permit

        public bool HasPermitData()
        {
            return _permitDataDic.Count != 0;
        }

        /// <summary>
        /// Each call builds a new record. An existing id has its record replaced rather than
        /// updated.
        /// </summary>
        public void AddPermitData(int id, string date)
        {
            PBPermitData data = new PBPermitData();
            data.id = id;
            data.date = date;
            if (_permitDataDic.ContainsKey(id))
            {
                _permitDataDic[id] = data;
            }
            else
            {
                _permitDataDic.Add(id, data);
            }
        }

        public PBPermitData GetPermitData(int id)
        {
            PBPermitData data;
            if (_permitDataDic.TryGetValue(id, out data))
            {
                return data;
            }
            return null;
        }

        public List<PBPermitData> GetPermitDatas()
        {
            return _permitDataDic.Values.ToList();
        }
        #endregion

        #region Road

        public void AddNewRoadData(int id, string name)
        {
            PBRoadData data = new PBRoadData();
            // A new road gets a fresh record. For an existing id the error is only logged, and the
            // name on the existing record is still overwritten.
            if(!_roadDataDic.TryGetValue(id, out data))
            {
                data = new PBRoadData();
                _roadDataDic.Add(id, data);
            }
            else
            {
                DebugWrapper.GetInstance().LogError(string.Format("id{0} road is already here", id), null);
            }
            data.roadId = id;
            data.roadName = name;
        }

        public string GetRoadName(int id)
        {
            PBRoadData data;
            if (_roadDataDic.TryGetValue(id, out data))
            {
                return data.roadName;
            }
            return null;
        }

        /// <summary>
        /// A name is available only if no road has exactly that name (ordinal, case-sensitive
        /// comparison).
        /// </summary>
        public bool JudgeAvailableName(string name)
        {
            foreach (var data in _roadDataDic.Values)
            {
                if (data.roadName == name)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
