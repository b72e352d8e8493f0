/*
 * Keeps a running count of each editor chip type placed in a level and turns it into target
 * updates and a summary string. Init must run first: it takes the chip list from
 * EditorChipResourceMgr, seeds one zero entry per distinct chip id, registers HandleChipsCount on
 * the client event whose id equals that chip id, and subscribes to birth-point placement and
 * removal. Clear undoes those registrations. Each count event adjusts the tally, and for target
 * chips UpdateCount pushes E_Editor_UpdateTarget with a two-element payload. ShowAllCount rebuilds
 * the summary and pushes updates for every target chip, and ContainsCollect searches the level's
 * birth patterns for placed birth-point cells.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Common;
using SelbeRix.Common.ClientEvents;
using NetManagertoLua;
using GameLogic.AI;
using System;

namespace SelbeRix.Match3.Editor
{
    public class EventCount : SingletonBase<EventCount>
    {
        /// <summary>
        /// Tally keyed by chip id; entries exist only for ids seen in Init, and counts are kept at
        /// zero or above.
        /// </summary>
        private Dictionary<uint ,int> m_chips_count = new Dictionary<uint ,int>();
        /// <summary>
        /// Assigned only in Init; Clear, Reset and ShowAllCount loop over it, so calling them
        /// before Init fails on null.
        /// </summary>
        private List<PBEditorChip> m_chips;
        private string m_str;
        /// <summary>
        /// Cells currently holding a birth point, added without duplicates by BrithPointChange and
        /// removed by BrithPointRemove.
        /// </summary>
        private List<Cell> m_placedCell = new List<Cell>();
        

        public string CountInfor
        {
            get { return m_str; }
            set
            {
                m_str = value;
               
            }
        }


        public void Init()
        {
            var editor_config = SingletonBase<EditorChipResourceMgr>.GetInstance().m_chip_editordefin;
            m_chips = editor_config.chips;
            for (int i = 0; i < m_chips.Count; i++)
            {
                // Skipping ids already in the tally stops a repeated id in the config from
                // registering the handler twice, including when Init runs again without Clear.
                if(m_chips_count.ContainsKey(m_chips[i].chip_id) == false)
                {
                    m_chips_count.Add(m_chips[i].chip_id, 0);
                    // The chip id doubles as the event id, so count events for each chip arrive on
                    // their own event id.
                    MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent((int)m_chips[i].chip_id, HandleChipsCount);
                }
            }

            SingletonBase<EditorLevelDataMgr>.GetInstance().OnBrithPointPlace += BrithPointChange;
            SingletonBase<EditorLevelDataMgr>.GetInstance().BrithPointRemove += BrithPointRemove;
        }

        /// <summary>
        /// This empties the tally, so every later count reads zero until Init runs again.
        /// </summary>
        public void Clear()
        {
            m_chips_count.Clear();
            for (int i = 0; i < m_chips.Count; i++)
            {
                MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent((int)m_chips[i].chip_id, HandleChipsCount, true);
            }
            // Removing these handlers pairs with the += in Init, so running Init after Clear
            // leaves a single subscription.
            SingletonBase<EditorLevelDataMgr>.GetInstance().OnBrithPointPlace -= BrithPointChange;
            SingletonBase<EditorLevelDataMgr>.GetInstance().BrithPointRemove -= BrithPointRemove;
        }

        /// <summary>
        /// Zeroes the counts but keeps the keys and all registrations, unlike Clear. It pushes no
        /// target update, so the UI keeps old values until ShowAllCount runs or a new event
        /// arrives.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < m_chips.Count; i++)
            {
                m_chips_count[m_chips[i].chip_id] = 0;
            }
        }

        private void HandleChipsCount(ClientEvent p_event)
        {
            // Parameter 0 is the chip id and parameter 1 is true to add one, false to remove one;
            // ids not in the tally are ignored entirely.
            uint p_chip_id = p_event.GetParameter<uint>(0);
            bool p_increase = p_event.GetParameter<bool>(1);
            if (m_chips_count.ContainsKey(p_chip_id))
            {
                if(p_increase)
                {
                    m_chips_count[p_chip_id]++;
                }
                else
                {
                    // A decrement happens only when the count is positive, so removing from
                    // zero keeps it at 0.
                    if (m_chips_count[p_chip_id] <= 0)
                    {
                        m_chips_count[p_chip_id] = 0;
                    }
                    else
                    {
                        m_chips_count[p_chip_id]--;
                    }
                }
                // Only chips flagged as targets push an update; other counts change silently and
                // appear in the summary the next time ShowAllCount runs.
                foreach (PBEditorChip chip in m_chips)
                {
                    if (chip.chip_id == p_chip_id)
                    {
                        if(chip.target == true)
                        {
                            UpdateCount(p_chip_id);
                        }
                    }
                }
               
            }
        }

        public int GetCountByChipID(uint p_chip_id)
        {
          
            // An id with no entry reads as 0, which is what every id returns after Clear.
            if(m_chips_count.TryGetValue(p_chip_id, out int k)==true)
            {
              
                return m_chips_count[p_chip_id];
            }
            return 0;
        }
        /// <summary>
        /// Sums the counts of every tallied chip whose collect id matches; a chip's collect id is
        /// its collapsed_chip_id when positive, otherwise its own id. Example: chips 10 and 11 both
        /// collapsing to 50 with counts 2 and 3 give GetCollectCount(50) = 5, while
        /// GetCollectCount(10) = 0 unless another chip collects to 10.
        /// </summary>
        public int GetCollectCount(uint p_chip_id)
        {
            int k = 0;
            foreach (KeyValuePair<uint , int> item in m_chips_count)
            {
                PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(item.Key);
                if (chip.chip_id == 45)
                {
                    DebugWrapper.GetInstance().Log("ctmor");
                }
                uint Result = GetCollectChipId(chip);
                if (p_chip_id ==Result)
                {
                    k += item.Value;
                }
            }

            return k;

        }
        private uint GetCollectChipId(PBChip chip)
        {
            if(chip.collapsed_chip_id > 0)
            { return chip.collapsed_chip_id; }
            return  chip.chip_id ;
        }

        /// <summary>
        /// Rebuilds CountInfor from scratch. It lists each chip whose count is above zero as its
        /// tip_info under the ChipID label, with its count and a three-space separator. It then
        /// pushes a target update for every target chip, even one whose count is zero.
        /// </summary>
        public void ShowAllCount()
        {
            CountInfor = string.Empty;         
            for (int i=0;i< m_chips.Count;i++)
            {
                int ins = GetCountByChipID(m_chips[i].chip_id);
                if (ins>0)
                {
                    string str = string.Format("ChipID:{0}  Count:{1}", m_chips[i].tip_info, ins);
                    CountInfor += str;
                    CountInfor += "   ";
                }
                
                if (m_chips[i].target == true)
                {
                    object[] objects = new object[2];
                    PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(m_chips[i].chip_id);
                    // The per-type values match UpdateCount. 2x2 cases report m_case2x2_number
                    // from EditorLevelDataMgr instead of the tally, keyed by the collapsed id.
                    if (chip.chip_type == EChipType.CT_Case2x2)
                    {
                        objects[0] = chip.collapsed_chip_id;
                        objects[1] = SingletonBase<EditorLevelDataMgr>.GetInstance().m_case2x2_number;
                    }
                    else if (chip.chip_type ==EChipType.CT_Case2x1 ||chip.chip_type == EChipType.CT_Case1x2)
                    {
                        // 2x1 and 1x2 cases share one collapsed target, so the value is the sum of
                        // both types' counts, for example 3 + 2 = 5.
                        PBChip chip1 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case2x1);
                        PBChip chip2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case1x2);
                        int num = GetCountByChipID(chip1.chip_id) + GetCountByChipID(chip2.chip_id);
                        objects[0] = chip.collapsed_chip_id;
                        objects[1] =  num;
                    }
                    else if(chip.chip_type == EChipType.CT_Gnomes)
                    {
                        objects[0] = chip.chip_id;
                        // Gnomes report the group count from EditorLevelDataMgr, but only once at
                        // least one gnome is counted; otherwise they report 0.
                        if (ins<=0)
                        {
                            objects[1] = 0;
                            
                        }
                        else
                        {
                            objects[1] = SingletonBase<EditorLevelDataMgr>.GetInstance().GetGnomesGroupCount();
                        }
                       
                    }
                    else if(chip.chip_type == EChipType.CT_Mailbox)
                    {
                        objects[0] = chip.collapsed_chip_id;
                        objects[1] = ins;
                    }
                    else if (chip.chip_type == EChipType.CT_Carpet)
                    {
                        // Carpet reports the level's CellsCount minus the carpet count, so 81
                        // cells with 5 counted give 76; zero carpets report 0, not 81.
                        objects[0] = m_chips[i].chip_id;
                        if (ins == 0)
                        {
                            objects[1] = 0;
                        }
                        else
                        {
                            int k = SingletonBase<EditorLevelDataMgr>.GetInstance().CellsCount;
                            objects[1] = k - ins;
                        }
                    }
                    else
                    {
                        objects[0] = m_chips[i].chip_id;
                        objects[1] = ins;
                    }
                  
                    // Payload is [target id, value], where the id is either the chip's own id or
                    // its collapsed id depending on the branch above.
                    MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Editor_UpdateTarget, 
                        true, 0, objects);
                }
            }
        }

        /// <summary>
        /// Pushes one target update for a single chip using the same per-type rules as
        /// ShowAllCount, and leaves CountInfor untouched.
        /// </summary>
        public void UpdateCount(uint chip_id)
        {
            int ins = GetCountByChipID(chip_id);
            object[] objects = new object[2];
            PBChip chip = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByID(chip_id);
            if (chip.chip_type == EChipType.CT_Case2x2)
            {
                objects[0] = chip.collapsed_chip_id;
                objects[1] = SingletonBase<EditorLevelDataMgr>.GetInstance().m_case2x2_number;
               

            }
            else if (chip.chip_type == EChipType.CT_Case2x1 || chip.chip_type == EChipType.CT_Case1x2)
            {
                PBChip chip1 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case2x1);
                PBChip chip2 = SingletonBase<EditorChipResourceMgr>.GetInstance().GetChipByType(EChipType.CT_Case1x2);
                int num = GetCountByChipID(chip1.chip_id) + GetCountByChipID(chip2.chip_id);
               
                objects[0] = chip.collapsed_chip_id;
                objects[1] = num;
               

            }
            else if (chip.chip_type == EChipType.CT_Gnomes)
            {
                objects[0] =chip.chip_id ;
                if (ins <= 0)
                {
                    objects[1] = 0;
                }
                else
                {
                    objects[1] = SingletonBase<EditorLevelDataMgr>.GetInstance().GetGnomesGroupCount();
                }
            }
            else if(chip.chip_type == EChipType.CT_Mailbox)
            {
                objects[0] = chip.collapsed_chip_id;
                objects[1] = ins;
            }
            else if (chip.chip_type == EChipType.CT_Carpet)
            {
                objects[0] = chip_id;
                if (ins == 0)
                {
                    objects[1] = 0;
                }
                else
                {
                    int k = SingletonBase<EditorLevelDataMgr>.GetInstance().CellsCount;
                     objects[1] = k-ins;
                }
            }
            else
            {
                objects[0] = chip_id;
                objects[1] = ins;
            }

            MonoBehaviourSingleton<ClientEventManager>.GetInstance().PushEvent(GameEventID.E_Editor_UpdateTarget,
                    true, 0, objects);
        }
        /// <summary>
        /// Records a birth-point cell and recreates the list if it is null; a repeated placement is
        /// ignored. Unlike removal, placement does not refresh any counts.
        /// </summary>
        private void BrithPointChange(Cell pcell)
        {
            if(m_placedCell == null)
            {
                m_placedCell = new List<Cell>();
            }
            if (m_placedCell.Contains(pcell) == true)
                return;
            m_placedCell.Add(pcell);
        }
        private void BrithPointRemove(Cell pcell)
        {
            if (m_placedCell.Contains(pcell) == true)
            {
                m_placedCell.Remove(pcell);
                // Only the removal of a recorded cell triggers the full refresh of the summary and
                // every target.
                ShowAllCount();
            }
        }

        /// <summary>
        /// Returns true as soon as chip_id appears in a birth pattern scanned for a placed
        /// birth-point cell; with no placed cells, or none with a birth_point, it returns false.
        /// </summary>
        public bool ContainsCollect(uint chip_id)
        {
            for (int i=0;i< m_placedCell.Count;i++)
            {
                if (m_placedCell[i].birth_point!=null)
                {
                    List<PBBirthPattern> bP = new List<PBBirthPattern>();
                    bP.Clear();
                    // The cell's pattern type only picks which level-wide list to scan: the
                    // ordered list for loop points, the weighted list for weight points, and
                    // otherwise the single level_bp wrapped in the fresh local list.
                    if(m_placedCell[i].birth_point.pattern_type == EChipType.CT_BirthPointLoop)
                    {
                        bP = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_order_bp;
                    }
                    else if(m_placedCell[i].birth_point.pattern_type == EChipType.CT_BirthPointWeight)
                    {
                        bP = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp;
                    }
                    else
                    {
                        bP.Add(SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_bp);
                    }
                    foreach (PBBirthPattern item in bP)
                    {
                        foreach (PBChipInfo item1 in item.chips)
                        {
                            if (item1.chip_id == chip_id)
                            {
                                return true;
                            }
                        }
                    }
                    // Pattern groups are scanned for every placed cell whatever its pattern type,
                    // so one placed birth point is enough for a chip in any group to match.
                    List<PBBirthPatternGroup> bPGroup = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.pattern_group;
                    
                    foreach (PBBirthPatternGroup item in bPGroup)
                    {
                        foreach (PBBirthPattern item1 in item.birth_pattern)
                        {
                            foreach (PBChipInfo item2 in item1.chips)
                            {
                                if (item2.chip_id == chip_id)
                                {
                                    return true;
                                }
                            }
                        }
                    }

                }
            }
            return false;
        }



    }
}
