/*
 * Edits the level's birth patterns, which are random-fill and group-fill chip pools, for the
 * editor. When the brush switches to CT_InitRandom or CT_InitGroup, it records that type and
 * fetches the matching pattern list from EditorLevelDataMgr. m_selectgroup and _select_index route
 * to separate list and index pairs by the current brush type, so each kind keeps its own
 * selection. Each public method changes the active list or the selected pattern and then raises an
 * event for listeners. Init must run before brush changes are seen, and a pattern must be selected
 * before chips are added or removed.
 */
using Games.M3.Consts;
using SelbeRix.Config;
using Puzzle.Match3.Element;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Match3.Editor
{
    public class EditorRandomChipManager : SingletonBase<EditorRandomChipManager>
    {
        public delegate void SelectChanegeDelegate(int p_index);
        public delegate void CreatRandomChipDelegate(PBBirthPattern point, bool iscreate);
        public delegate void DeleteRandomChipDelegate(int index, EChipType type);
        public delegate void AddChipDelegate(int index, uint chip_id);
        public delegate void RemovechipDelegate(int index, uint chip_id);
        /// <summary>
        /// 随机元素组表
        /// </summary>
        private List<PBBirthPattern> m_Random_select = null;
        /// <summary>
        /// 组元素组表
        /// </summary>
        private List<PBBirthPattern> m_Group_select = null;

        /// <summary>
        /// Returns null for any other brush type, and the setter then drops the value.
        /// </summary>
        public List<PBBirthPattern> m_selectgroup
        {
            get
            {
                if (_currentBrushType == EChipType.CT_InitRandom)
                {
                    return m_Random_select;
                }
                else if (_currentBrushType == EChipType.CT_InitGroup)
                {
                    return m_Group_select;
                }
                return null;
            }
            set
            {
                if (_currentBrushType == EChipType.CT_InitRandom)
                {
                    m_Random_select = value;
                }
                else if (_currentBrushType == EChipType.CT_InitGroup)
                {
                    m_Group_select = value;
                }
            }
        }

        private PBBirthPattern current_selectgroup;//当前组
        private int       m_Random_index;
        private int       m_Group_index;
        public  EChipType _currentBrushType;

        /// <summary>
        /// Reads 0 for any other brush type, and writes are then ignored.
        /// </summary>
        public int _select_index
        {
            get
            {
                if (_currentBrushType == EChipType.CT_InitRandom)
                {
                    return m_Random_index;
                }
                else if (_currentBrushType == EChipType.CT_InitGroup)
                {
                    return m_Group_index;
                }

                return 0;
            }
            set
            {
                if (_currentBrushType == EChipType.CT_InitRandom)
                {
                    m_Random_index = value;
                }
                else if (_currentBrushType == EChipType.CT_InitGroup)
                {
                    m_Group_index = value;
                }
            }
        }

        public event SelectChanegeDelegate       OnSelectChanege;
        public event CreatRandomChipDelegate     OnCreatRandomChip;
        public event DeleteRandomChipDelegate    OnDeleteRandomChip;
        public event AddChipDelegate             OnAddChip;
        public event RemovechipDelegate          OnRemoveChip;


        public void Init()
        {
            // Subscribes to a static event, so calling Init twice makes each brush change run the
            // handler twice.
            EditorBrush.OnBrushChange += OnBrushChange;
        }

        private void Update()
        {
        }

        private void OnBrushChange(EditorBrush oldbrush, EditorBrush newbrush)
        {
            // A cleared brush, or any other brush type, leaves the last random or group list
            // active.
            if (newbrush == null)
            {

                return;
            }

            if (newbrush.BrushType == EChipType.CT_InitRandom
                || newbrush.BrushType == EChipType.CT_InitGroup)
            {
                _currentBrushType = newbrush.BrushType;
                m_selectgroup     = EditorLevelDataMgr.GetInstance().GetChipTypyList(_currentBrushType);
              
            }

        }

        public void CreatRandomChip()
        {
            PBBirthPattern birthPattern = new PBBirthPattern();
            // The new id equals the list count before the add: with 3 patterns, the new one gets
            // id 3. This requires a random or group brush to have been chosen first so that
            // m_selectgroup is not null.
            birthPattern.pattern_id = (uint)m_selectgroup.Count;
            birthPattern.pattern_type = _currentBrushType;
            m_selectgroup.Add(birthPattern);
            OnCreatRandomChip(birthPattern, true);
        }

        public void DeleteRandomChip(int index)
        {
            // index must lie inside the active list; listeners get the same index and the current
            // brush type.
            m_selectgroup.Remove(m_selectgroup[index]);
            OnDeleteRandomChip(index, _currentBrushType);
        }

        public void SelectRandomChip(int p_index)
        {
            // The index is set before the list is read, so both go to the slot for the current
            // brush type.
            _select_index = p_index;
            current_selectgroup = m_selectgroup[p_index];
            OnSelectChanege(p_index);
        }

        public void AddRandomChip(uint chip_id)
        {
            if (current_selectgroup == null)
            {
                return;
            }
            PBChipInfo birth_chip = new PBChipInfo();
            birth_chip.chip_id = chip_id;
            // New chips start with weight 1; the same chip_id can be added more than once.
            birth_chip.weight = 1;
            current_selectgroup.chips.Add(birth_chip);
            OnAddChip(_select_index, chip_id);
        }

        public void RemoveRandomChip(int index, uint chip_id)
        {
            if (current_selectgroup == null)
            {
              
                return;
            }
           
            for (int i = 0; i < current_selectgroup.chips.Count; i++)
            {
                if (current_selectgroup.chips[i].chip_id == chip_id)
                {
                    current_selectgroup.chips.Remove(current_selectgroup.chips[i]);
                    // Stepping back re-checks the element that shifted into slot i. Example: chips
                    // [5,5,7] with chip_id 5 becomes [7].
                    i--;
                }
            }

            // Passes the caller's index through, not _select_index.
            OnRemoveChip.Invoke(index, chip_id);
        }

        /// <summary>
        /// Same state change as SelectRandomChip, but OnSelectChanege is not raised.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            _select_index       = index;
            current_selectgroup = m_selectgroup[index];
        }
      
    }
}
