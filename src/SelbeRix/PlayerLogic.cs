/*
 * Owns the player's profile and the eight per-feature logic objects built on it. InitLogic creates
 * them and loads the stored profile, or seeds one from the newbie config. It then hands the
 * profile to each logic in list order and activates the newbie tasks once per profile. Saving asks
 * each logic to write its state back into the profile before the profile is persisted. UpdateLogic
 * only advances the balance logic's lives.
 */
using SelbeRix.Config;

using System;
using System.Collections.Generic;

using SelbeRix.Common;


namespace SelbeRix
{
    public class PlayerLogic : LogicSingleton<PlayerLogic>
    {
        /// <summary>
        /// 新手数据已初始化标记
        /// </summary>
        private const int NewbiesFlag = 4;

        /// <summary>
        /// 玩家进度数据
        /// </summary>
        private PBPlayerProfile m_PlayerData;

        /// <summary>
        /// 代币逻辑
        /// </summary>
        private PlayerBalanceLogic m_BalanceLogic;

        /// <summary>
        /// 道具管理
        /// </summary>
        private PlayerItemLogic m_ItemLogic;

        private PlayerTaskLogic m_TaskLogic;

        private PlayerMapLogic m_MapLogic;

        private PlayerCharacterLogic m_CharacterLogic;

        private PlayerBuildingLogic m_BuildingLogic;

        private PlayerEventLogic m_EventLogic;

        private PlayerMailLogic m_playerMailLogic;

        /// <summary>
        /// The order of this list is the order of every LoadData and SaveData pass.
        /// </summary>
        private List<PlayerLogicBase> m_LogicList;

        public PBPlayerProfile PlayerData
        {
            get { return this.m_PlayerData; }
        }

        public PlayerBalanceLogic BalanceLogic
        {
            get { return this.m_BalanceLogic; }
        }

        public PlayerItemLogic ItemLogic
        {
            get { return this.m_ItemLogic; }
        }

        public PlayerTaskLogic TaskLogic
        {
            get { return this.m_TaskLogic; }
        }

        public PlayerMapLogic MapLogic
        {
            get { return this.m_MapLogic; }
        }

        public PlayerCharacterLogic CharacterLogic
        {
            get {return this.m_CharacterLogic; }
        }

        public PlayerBuildingLogic BuildingLogic
        {
            get { return this.m_BuildingLogic; }
        }

        public PlayerEventLogic EventLogic
        {
            get { return this.m_EventLogic; }
        }

        public PlayerMailLogic MailLogic
        {
            get { return this.m_playerMailLogic; }
        }

        public override void InitLogic()
        {
            DebugWrapper.GetInstance().Log(">>>>>>>>>>> Init Game Logic");

            this.m_BalanceLogic = new PlayerBalanceLogic();

            this.m_ItemLogic = new PlayerItemLogic();

            this.m_TaskLogic = new PlayerTaskLogic();

            this.m_MapLogic = new PlayerMapLogic();

            this.m_CharacterLogic = new PlayerCharacterLogic();

            this.m_BuildingLogic = new PlayerBuildingLogic();

            this.m_EventLogic = new PlayerEventLogic();

            this.m_playerMailLogic = new PlayerMailLogic();

            this.m_LogicList = new List<PlayerLogicBase>();
            this.m_LogicList.Add(this.m_BalanceLogic);
            this.m_LogicList.Add(this.m_ItemLogic);
            this.m_LogicList.Add(this.m_TaskLogic);
            this.m_LogicList.Add(this.m_MapLogic);
            this.m_LogicList.Add(this.m_CharacterLogic);
            this.m_LogicList.Add(this.m_BuildingLogic);
            this.m_LogicList.Add(this.m_EventLogic);
            this.m_LogicList.Add(this.m_playerMailLogic);

            this.m_PlayerData = PlayerDataManager.GetPlayerProfile();

            // 初始化新手数据
            PBNewbiesConfig newbiesConfig = PlayerDataManager.GetInstance().GetNewbiesConfig();
            // DeepClone gives an independent copy, so changes to the profile do not alter
            // newbie_profile in the config; the new profile is saved right away.
            if (newbiesConfig != null && this.m_PlayerData == null)
            {
                this.m_PlayerData = ProtoBuf.Serializer.DeepClone(newbiesConfig.newbie_profile);
                PlayerDataManager.SavePlayerProfile(this.m_PlayerData);
            }

            foreach (var lgc in this.m_LogicList)
            {
                // Each logic loads its data and then registers its message handlers; the mail
                // logic's first ask is attempted here.
                lgc.LoadData(this.m_PlayerData);
            }

            // Runs after loading so the task logic has its data. Example: flag 1 gives 1 & 4 = 0,
            // so the tasks are activated and flag becomes 5; on later runs 5 & 4 = 4 skips this.
            if (newbiesConfig!=null && this.m_PlayerData!=null && (this.m_PlayerData.flag & NewbiesFlag) == 0)
            {
                this.m_PlayerData.flag |= NewbiesFlag;
                foreach (int taskId in newbiesConfig.newbie_task_id)
                {
                    this.TaskLogic.AvtiveTask(taskId, 0, true, false);
                }
            }
        }

        public override void ReleaseLogic()
        {
            // Lets each logic copy its in-memory state into the profile before the profile is
            // written.
            foreach (var lgc in this.m_LogicList)
            {
                lgc.SaveData();
            }
            PlayerDataManager.SavePlayerProfile(this.m_PlayerData);
        }

        public void SavePlayerData()
        {
            foreach (var lgc in this.m_LogicList)
            {
                lgc.SaveData();
            }

            // The same stamp string goes into the profile and to SaveMapCache, so the saved
            // profile names the map cache saved with it.
            var timestamp = DateTime.Now.ToString("yyyy/MM/dd/hh/mm/ss");
            // 把当前的map cache时间戳记录下来
            this.m_PlayerData.map_cache_timestamp = timestamp;
            MonoBehaviourSingleton<MapManager>.GetInstance().SaveMapCache(timestamp);

            PlayerDataManager.SavePlayerProfile(this.m_PlayerData);
        }

        public void SetCurrentLevel(int curLevelIdx)
        {
            // current_level_no also gates PlayerMailLogic's server requests, which are skipped at
            // 2 or below.
            this.m_PlayerData.current_level_no = curLevelIdx;
        }

        public override void UpdateLogic()
        {
            this.m_BalanceLogic.UpdateLives();
        }
    }
}
