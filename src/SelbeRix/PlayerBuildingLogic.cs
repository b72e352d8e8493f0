/*
 * Tracks per-building records (build time, state, current and unlocked appearances) keyed by
 * building id. OnLoadData fills the dictionary from the player data's list, and OnSaveData
 * rebuilds that list from it, skipping null entries, so added or removed buildings reach the saved
 * list only when OnSaveData runs. Lookups on an unknown id return defaults (null, appearance 0,
 * BS_New, locked), and setters on an unknown id do nothing.
 */
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;

namespace SelbeRix
{
    public class PlayerBuildingLogic : PlayerLogicBase
    {
        private Dictionary<int, PBBuildingData> _buildingData = new Dictionary<int, PBBuildingData>();
        protected override void OnLoadData()
        {
            for (int i = 0; i < m_PlayerData.building_datas.Count; i++)
            {
                // Dictionary.Add throws if two saved records share a building_id.
                _buildingData.Add(m_PlayerData.building_datas[i].building_id, m_PlayerData.building_datas[i]);
            }
        }

        protected override void RegisterMessages()
        {
        }

        protected override void OnSaveData()
        {
            m_PlayerData.building_datas.Clear();
            // Dictionary enumeration gives no promised order for the rebuilt list.
            foreach (var one in _buildingData)
            {
                if (one.Value != null)
                    m_PlayerData.building_datas.Add(one.Value);
            }
        }

        public void AddBuildingData(int buildingId, int buildTime)
        {
            // An existing record is kept as is, including its old build time.
            if (_buildingData.ContainsKey(buildingId))
            {
                return;
            }
            PBBuildingData pb = new PBBuildingData();
            pb.building_id = buildingId;
            pb.building_time = buildTime;
            // Appearance 0 is also what GetBuildingAppearenceId returns for unknown buildings.
            pb.cur_appearance_id = 0;
            _buildingData.Add(buildingId, pb);
        }

        public void RemoveBuildingData(int buildingId)
        {
            if (_buildingData.ContainsKey(buildingId))
            {
                _buildingData.Remove(buildingId);
            }
        }

        public PBBuildingData GetBuildingData(int buildingId)
        {
            PBBuildingData data;
            // Returns the stored object itself, so edits made through it land in the next save.
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                return data;
            }
            return null;
        }

        public int GetBuildingAppearenceId(int buildingId)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                return data.cur_appearance_id;
            }
            return 0;
        }

        public EBuildingState GetBuildingState(int buildingId)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                return data.building_state;
            }
            return EBuildingState.BS_New;
        }
        /// <summary>
        /// Does not create a record, so the state change is dropped for an unknown id.
        /// </summary>
        public void SetBuildingState(int buildingId, EBuildingState state)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                data.building_state = state;
            }
        }

        /// <summary>
        /// Selecting an appearance also unlocks it: the id is appended to unlock_appearance_ids
        /// unless it is already there.
        /// </summary>
        public void SelectBuildingAppearanceId(int buildingId, int appearanceId)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                data.cur_appearance_id = appearanceId;
                for (int i = 0; i < data.unlock_appearance_ids.Count; i++)
                {
                    if (appearanceId == data.unlock_appearance_ids[i])
                    {
                        return;
                    }
                }
                data.unlock_appearance_ids.Add(appearanceId);
            }
        }

        /// <summary>
        /// True means locked. An unknown building reports every appearance as locked.
        /// </summary>
        public bool IsLockBuildingAppearanceId(int buildingId, int appearanceId)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                for (int i = 0; i < data.unlock_appearance_ids.Count; i++)
                {
                    if (appearanceId == data.unlock_appearance_ids[i])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same unlock step as SelectBuildingAppearanceId, but the current appearance stays
        /// unchanged; a repeated id is not added twice.
        /// </summary>
        public void UnLockBuildingAppearanceId(int buildingId, int appearanceId)
        {
            PBBuildingData data;
            if (_buildingData.TryGetValue(buildingId, out data))
            {
                for (int i = 0; i < data.unlock_appearance_ids.Count; i++)
                {
                    if (appearanceId == data.unlock_appearance_ids[i])
                    {
                        return;
                    }
                }
                data.unlock_appearance_ids.Add(appearanceId);
            }
        }
    }
}
