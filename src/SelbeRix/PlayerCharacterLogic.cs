/*
 * Tracks completed action ids, player flag bits and unlocked characters. Completed actions live in
 * a HashSet and character records in a dictionary keyed by character or group id; OnLoadData fills
 * both from the player data and OnSaveData writes them back, while flags are read and written on
 * the player data directly. A record holds one unlock entry per contained character. Entries
 * locked behind a quest are rechecked against TaskLogic and set unlocked when GetUnlockCharacter
 * or HasCharacterData finds the quest complete, so both queries can change stored data.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;
using System.Linq;

namespace SelbeRix
{
    public class PlayerCharacterLogic : PlayerLogicBase
    {
        /// <summary>
        /// A set, so repeated action ids collapse on load and are saved back once each.
        /// </summary>
        private HashSet<Int32> _actionIdData = new HashSet<int>();
        private Dictionary<Int32, PBCharacterData> _characterData = new Dictionary<int, PBCharacterData>();

        protected override void OnLoadData()
        {
            for (int i = 0; i < m_PlayerData.completed_actions.Count; i++)
            {
                _actionIdData.Add(m_PlayerData.completed_actions[i]);
            }
            for (int i = 0; i < m_PlayerData.character_datas.Count; i++)
            {
                // Dictionary.Add throws if two saved records share a character_id.
                _characterData.Add(m_PlayerData.character_datas[i].character_id, m_PlayerData.character_datas[i]);
            }
        }

        protected override void RegisterMessages()
        {
        }

        /// <summary>
        /// Both lists are cleared and refilled; the set and the dictionary give no promised order.
        /// </summary>
        protected override void OnSaveData()
        {
            m_PlayerData.completed_actions.Clear();
            foreach (int actionId in _actionIdData)
            {
                m_PlayerData.completed_actions.Add(actionId);
            }
            m_PlayerData.character_datas.Clear();
            foreach (var ite in _characterData)
            {
                if (ite.Value != null)
                    m_PlayerData.character_datas.Add(ite.Value);
            }
        }

        public bool HasFlag(EPlayerFlag flag)
        {
            // True if any bit of flag is set, so a multi-bit value passes when just one of its
            // bits is on.
            return (m_PlayerData.flag & (Int32)flag) != 0;
        }

        public void SetFlag(EPlayerFlag flag)
        {
            m_PlayerData.flag |= (Int32)flag;
        }

        public void RemoveFlag(EPlayerFlag flag)
        {
            // Clears only the bits in flag and leaves the rest.
            m_PlayerData.flag &= ~(Int32)flag;
        }

        public void AddActionIdData(Int32 actionId)
        {
            if (!_actionIdData.Contains(actionId))
            {
                _actionIdData.Add(actionId);
            }
        }

        public bool HasActionIdData(Int32 actionId)
        {
            return _actionIdData.Contains(actionId);
        }

        /// <summary>
        /// Adds a record from a character node and does nothing if its id is already stored. A
        /// single character gets one unlocked entry. A group lists each member in
        /// contain_character_id and gets a member entry that is unlocked when its quest is 0 or
        /// already complete; otherwise the entry is locked and keeps unlock_quest_id for later
        /// checks. Any other node type gets a record with no entries.
        /// </summary>
        public void AddCharacterData(TaskLogic.CharDataNodeBase character)
        {
            if (_characterData.ContainsKey(character.m_TmpCharId))
            {
                return;
            }
            PBCharacterData pb = new PBCharacterData();
            pb.character_id = character.m_TmpCharId;
            // The unlock date is stored as local-time text in year, month, day order.
            pb.unlock_date = System.DateTime.Now.ToString("yyyy/MM/dd");
            if (character is TaskLogic.CharacterNode)
            {
                PBCharacterUnlockData d = new PBCharacterUnlockData();
                d.character_id = character.m_TmpCharId;
                d.unlock = true;
                pb.contain_character.Add(d);
            }
            else if (character is TaskLogic.CharacterGroupNode)
            {
                foreach (TaskLogic.CharacterGroupNode.CharacterUnlockData one in (character as TaskLogic.CharacterGroupNode).m_Characters)
                {
                    pb.contain_character_id.Add(one._character.m_TmpCharId);
                    PBCharacterUnlockData d = new PBCharacterUnlockData();
                    d.character_id = one._character.m_TmpCharId;
                    if (one._unlockQuest == 0)
                    {
                        d.unlock = true;
                    }
                    else
                    {
                        // Checked once here; GetUnlockCharacter and HasCharacterData recheck
                        // locked entries later.
                        if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.JudgeTaskComplete(one._unlockQuest))
                        {
                            d.unlock = true;
                        }
                        else
                        {
                            d.unlock = false;
                            d.unlock_quest_id = one._unlockQuest;
                        }
                    }
                    pb.contain_character.Add(d);

                }
            }

            _characterData.Add(character.m_TmpCharId, pb);
            // The new resident stays "new" (town hall tip, resident list) until its page is seen.
            LogicSingleton<PlayerLogic>.GetInstance().EventLogic.AddPlayerEvent(new PBPlayerEventData { evt_type = EPlayerEventType.PE_NewCharacter, int_param1 = character.m_TmpCharId });
        }

        /// <summary>
        /// Builds the same record from an id alone. Ids from 20000000 up are looked up as groups
        /// through CharacterManager, and other ids become a single unlocked entry. Unlike the node
        /// overload, it leaves contain_character_id empty and adds no new-character event; an
        /// unknown group id still stores a record with no entries.
        /// </summary>
        public void AddCharacterData(int characterId)
        {
            if (_characterData.ContainsKey(characterId))
            {
                return;
            }
            PBCharacterData pb = new PBCharacterData();
            pb.character_id = characterId;
            pb.unlock_date = System.DateTime.Now.ToString("yyyy/MM/dd");
            if (characterId >= 20000000)//角色组id是从20000000开始的
            {
                TaskLogic.CharacterGroupNode group = MonoBehaviourSingleton<CharacterManager>.instance.GetCharacterGroupNode(characterId);
                if (group != null)
                {
                    foreach (TaskLogic.CharacterGroupNode.CharacterUnlockData one in group.m_Characters)
                    {
                        PBCharacterUnlockData d = new PBCharacterUnlockData();
                        d.character_id = one._character.m_TmpCharId;
                        if (one._unlockQuest == 0)
                        {
                            d.unlock = true;
                        }
                        else
                        {
                            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.JudgeTaskComplete(one._unlockQuest))
                            {
                                d.unlock = true;
                            }
                            else
                            {
                                d.unlock = false;
                                d.unlock_quest_id = one._unlockQuest;
                            }
                        }
                        pb.contain_character.Add(d);
                    }
                }
            }
            else
            {
                PBCharacterUnlockData d = new PBCharacterUnlockData();
                d.character_id = characterId;
                d.unlock = true;
                pb.contain_character.Add(d);
            }

            _characterData.Add(characterId, pb);
        }

        /// <summary>
        /// Appends a pivotal entry only when both the character record and the PBPivotal config row
        /// exist. A missing row logs an error, a missing record does nothing, and an id already
        /// present is appended again.
        /// </summary>
        public void AddCharacterPivotalData(Int32 characterId, Int32 pivotalId)
        {
            PBCharacterData data;
            if (_characterData.TryGetValue(characterId, out data))
            {
                PBPivotal pivotal = MonoBehaviourSingleton<GameConfigManager>.instance.GetISheetById<PBPivotal>(pivotalId);
                if (pivotal != null)
                {
                    PBCharacterPivotalData d = new PBCharacterPivotalData();
                    d.pivotal_id = pivotalId;
                    data.pivotal_datas.Add(d);
                }
                else
                {
                    DebugWrapper.GetInstance().LogError(pivotalId.ToString() + "未找到");
                }
            }
        }

        public void RemoveCharacterData(Int32 characterId)
        {
            if (_characterData.ContainsKey(characterId))
            {
                _characterData.Remove(characterId);
            }
        }

        /// <summary>
        /// Returns the ids of unlocked members and, on the way, unlocks any entry whose quest is 0
        /// or now complete. Example: a group with member A unlocked and member B locked on quest 7
        /// returns [A], or [A, B] once quest 7 is complete, and B stays unlocked afterwards. An id
        /// listed in two records appears twice.
        /// </summary>
        public List<int> GetUnlockCharacter()
        {
            List<int> charIds = new List<int>();
            foreach (var ite in _characterData)
            {
                foreach (PBCharacterUnlockData d in ite.Value.contain_character)
                {
                    if (d.unlock)
                    {
                        charIds.Add(d.character_id);
                    }
                    else
                    {
                        if (d.unlock_quest_id == 0)
                        {
                            d.unlock = true;
                            charIds.Add(d.character_id);
                        }
                        else
                        {
                            if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.JudgeTaskComplete(d.unlock_quest_id))
                            {
                                d.unlock = true;
                                charIds.Add(d.character_id);
                            }
                        }
                    }
                }
            }
            return charIds;
        }

        /// <summary>
        /// True if characterId is a record key or an unlocked member id. The first member entry
        /// with that id decides the answer, and that entry is unlocked on the way when its quest is
        /// 0 or complete.
        /// </summary>
        public bool HasCharacterData(Int32 characterId)
        {
            foreach (var ite in _characterData)
            {
                if(ite.Key == characterId)
                {
                    return true;
                }
                foreach (PBCharacterUnlockData d in ite.Value.contain_character)
                {
                    if (characterId == d.character_id)
                    {
                        if (d.unlock)
                        {
                            return true;
                        }
                        else
                        {
                            if (d.unlock_quest_id == 0)
                            {
                                d.unlock = true;
                                return true;
                            }
                            else
                            {
                                if (LogicSingleton<PlayerLogic>.GetInstance().TaskLogic.JudgeTaskComplete(d.unlock_quest_id))
                                {
                                    d.unlock = true;
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        public PBCharacterData GetCharacterData(Int32 characterId)
        {
            PBCharacterData data;
            // Returns the stored object, so edits made through it are saved with the rest.
            if (_characterData.TryGetValue(characterId, out data))
            {
                return data;
            }
            return null;
        }

        public List<PBCharacterData> GetCharacterDatas()
        {
            // Returns a new list on each call, holding the stored record objects.
            return _characterData.Values.ToList<PBCharacterData>();
        }
    }
}
