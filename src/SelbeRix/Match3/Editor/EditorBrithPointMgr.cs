/*
 * Tracks which birth-pattern list the level editor is editing and which pattern in it is selected,
 * and switches lists when the editor brush changes. Init hooks OnBrushChange to EditorBrush; that
 * handler sets the current brush type and, for the weight and loop brushes, points the active list
 * at the current level's own list, so later edits change the level data directly. m_selectgroup
 * and _select_index route to one of three list-and-index pairs by brush type, so each type keeps
 * its own selection across brush switches. Most create, delete, select and chip methods edit the
 * active list or the selected pattern and then raise a matching event.
 */
using ProtoBuf;
using SelbeRix.Config;
using System.Collections.Generic;

namespace SelbeRix.Match3.Editor
{
    public class EditorBrithPointMgr : SingletonBase<EditorBrithPointMgr>
    {
        /// <summary>
        /// Signatures for the events below. Their int arguments are indexes into the active list,
        /// or the remembered selection index, so subscribers have to read them against the current
        /// brush type's list.
        /// </summary>
        public delegate void AddChipDelegate(int index, uint chip_id);

        public delegate void CreatWeightPointDelegate(PBBirthPattern point, bool iscreate);

        public delegate void DeleteWeightPointDelegate(int index, EChipType type);

        public delegate void OnChipWeightChanegeDelegate(uint chip_id, int weight);

        public delegate void RemovechipDelegate(int index, uint chip_id);

        public delegate void SelectChanegeDelegate(int p_index);

        /// <summary>
        /// One pattern list per brush type. For weight and loop, OnBrushChange stores the level's
        /// own list object here rather than a copy.
        /// </summary>
        private List<PBBirthPattern> m_weight_select;

        private List<PBBirthPattern> m_Loop_select;

        private List<PBBirthPattern> m_henhouse_select;

        /// <summary>
        /// Pattern that chip edits apply to. It is null when nothing is selected, when the
        /// remembered index is out of range, or when the brush has no pattern list.
        /// </summary>
        private PBBirthPattern current_selectgroup;

        /// <summary>
        /// Selection index per brush type. It is kept while another brush is active, so switching
        /// back restores it.
        /// </summary>
        private int m_weight_index;

        private int m_loop_index;

        private int m_henhouse_index;

        /// <summary>
        /// Chooses which list-and-index pair the two properties below use. This class sets it only
        /// in OnBrushChange, but it is public, so outside code that changes it redirects both
        /// properties.
        /// </summary>
        public EChipType _currentBrushType;

        /// <summary>
        /// Brush-type switch over the three lists. Any other type reads as null and drops writes,
        /// so methods that index into or add to this list need one of the three pattern brushes to
        /// be active.
        /// </summary>
        public List<PBBirthPattern> m_selectgroup
        {
            get
            {
                if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    return m_weight_select;
                }
                if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    return m_Loop_select;
                }
                if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    return m_henhouse_select;
                }
                return null;
            }
            set
            {
                if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    m_weight_select = value;
                }
                else if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    m_Loop_select = value;
                }
                else if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    m_henhouse_select = value;
                }
            }
        }

        /// <summary>
        /// Same dispatch for the selection index; outside the three pattern brush types it reads 0
        /// and ignores assignments.
        /// </summary>
        public int _select_index
        {
            get
            {
                if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    return m_weight_index;
                }
                if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    return m_loop_index;
                }
                if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    return m_henhouse_index;
                }
                return 0;
            }
            set
            {
                if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    m_weight_index = value;
                }
                else if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    m_loop_index = value;
                }
                else if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    m_henhouse_index = value;
                }
            }
        }

        public event SelectChanegeDelegate OnSelectChanege;

        public event CreatWeightPointDelegate OnCreatPointWeight;

        public event DeleteWeightPointDelegate OnDeletePointWeight;

        public event AddChipDelegate OnAddChip;

        public event RemovechipDelegate OnRemoveChip;

        public event OnChipWeightChanegeDelegate OnWeightChaege;

        public void Init()
        {
            // Only subscribes. The lists stay null until a pattern brush is chosen, so that must
            // happen before the create, delete or select methods are used.
            EditorBrush.OnBrushChange += OnBrushChange;
        }

        private void Update()
        {
        }

        private void OnBrushChange(EditorBrush oldbrush, EditorBrush newbrush)
        {
            // A null new brush leaves the type, lists and selection as they were.
            if (!(newbrush == null))
            {
                // The plain birth-point brush has no pattern list, so m_selectgroup reads null
                // afterwards and the check at the end clears current_selectgroup.
                if (newbrush.BrushType == EChipType.CT_BirthPoint)
                {
                    _currentBrushType = EChipType.CT_BirthPoint;
                    _select_index = 0;
                }
                if (newbrush.BrushType == EChipType.CT_BirthPointWeight)
                {
                    _currentBrushType = EChipType.CT_BirthPointWeight;
                    // Create the level's list on first use, so the manager and the level share one
                    // list object and patterns added through m_selectgroup land in the level data.
                    if (SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp == null)
                    {
                        SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp = new List<PBBirthPattern>();
                    }
                    m_selectgroup = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_weight_bp;
                }
                if (newbrush.BrushType == EChipType.CT_BirthPointLoop)
                {
                    _currentBrushType = EChipType.CT_BirthPointLoop;
                    if (SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_order_bp == null)
                    {
                        SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_order_bp = new List<PBBirthPattern>();
                    }
                    m_selectgroup = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.level_order_bp;
                }
                if (newbrush.BrushType == EChipType.CT_Henhouse)
                {
                    _currentBrushType = EChipType.CT_Henhouse;
                    // Henhouse patterns come from the level through a method call instead of a
                    // stored field; if it returns null, the check below clears the selection.
                    m_selectgroup = SingletonBase<EditorLevelDataMgr>.GetInstance().CurrentLevel.GetHenhouseBirthPatternList();
                }
                // Restores the remembered selection for this type if it is still in range. For
                // example, with a remembered loop index of 2 and a loop list that now holds 2
                // patterns, the check fails and current_selectgroup becomes null. A brush type not
                // handled above keeps the previous type, so this line then recomputes that type's
                // selection.
                current_selectgroup = (m_selectgroup != null && _select_index >= 0 && _select_index < m_selectgroup.Count) ? m_selectgroup[_select_index] : null;
            }
        }

        public void CreatWeightPoint()
        {
            PBBirthPattern pBBirthPattern = new PBBirthPattern();
            // The new id is the list count before adding, e.g. 3 when three patterns exist. Its
            // type is the current brush type.
            pBBirthPattern.pattern_id = (uint)m_selectgroup.Count;
            pBBirthPattern.pattern_type = _currentBrushType;
            m_selectgroup.Add(pBBirthPattern);
            OnCreatPointWeight(pBBirthPattern, true);
        }

        public void DeleteWeightPoint(int index)
        {
            // index must lie inside the active list. The pattern is removed by reference, and the
            // indexes of later patterns then shift down by one.
            PBBirthPattern removed = m_selectgroup[index];
            m_selectgroup.Remove(removed);
            // Keeps the remembered index on the same pattern. Deleting the selected pattern clears
            // it but leaves the index as it was; deleting an earlier one moves the index down,
            // e.g. selected 3, delete 1, and the index becomes 2.
            if (removed == current_selectgroup)
            {
                current_selectgroup = null;
            }
            else if (index < _select_index)
            {
                _select_index--;
            }
            OnDeletePointWeight(index, _currentBrushType);
        }

        public void SelectWeightPoint(int p_index)
        {
            // p_index must be within the active list, because it is used directly as a list index
            // on the next line.
            _select_index = p_index;
            current_selectgroup = m_selectgroup[p_index];
            OnSelectChanege(p_index);
        }

        public void AddWeightPointChip(uint chip_id)
        {
            // With no pattern selected, the call does nothing and raises no event.
            if (current_selectgroup != null)
            {
                if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    PBChipInfo pBChipInfo = new PBChipInfo();
                    pBChipInfo.chip_id = chip_id;
                    current_selectgroup.chips.Add(pBChipInfo);
                }
                else if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    PBChipInfo pBChipInfo2 = new PBChipInfo();
                    pBChipInfo2.chip_id = chip_id;
                    // Only the weight brush gives a new chip a starting weight of 100; loop and
                    // henhouse chips keep the weight a new PBChipInfo starts with. No check is
                    // made for a chip_id already in the pattern, so the same id can be added
                    // twice.
                    pBChipInfo2.weight = 100u;
                    current_selectgroup.chips.Add(pBChipInfo2);
                }
                else if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    PBChipInfo pBChipInfo3 = new PBChipInfo();
                    pBChipInfo3.chip_id = chip_id;
                    current_selectgroup.chips.Add(pBChipInfo3);
                }
                // Reports the remembered index of the selected pattern, not the position of the
                // chip.
                OnAddChip(_select_index, chip_id);
            }
        }

        public void RemoveChip(int index, uint chip_id)
        {
            // Chips are matched by chip_id within the selected pattern, the same way for all three
            // brush types. The index argument is not used for the lookup and is only forwarded to
            // OnRemoveChip. With no selection, nothing happens.
            if (current_selectgroup != null)
            {
                if (_currentBrushType == EChipType.CT_BirthPointLoop)
                {
                    for (int i = 0; i < current_selectgroup.chips.Count; i++)
                    {
                        if (current_selectgroup.chips[i].chip_id == chip_id)
                        {
                            current_selectgroup.chips.Remove(current_selectgroup.chips[i]);
                        }
                    }
                }
                else if (_currentBrushType == EChipType.CT_BirthPointWeight)
                {
                    for (int j = 0; j < current_selectgroup.chips.Count; j++)
                    {
                        if (current_selectgroup.chips[j].chip_id == chip_id)
                        {
                            current_selectgroup.chips.Remove(current_selectgroup.chips[j]);
                        }
                    }
                }
                else if (_currentBrushType == EChipType.CT_Henhouse)
                {
                    for (int k = 0; k < current_selectgroup.chips.Count; k++)
                    {
                        if (current_selectgroup.chips[k].chip_id == chip_id)
                        {
                            current_selectgroup.chips.Remove(current_selectgroup.chips[k]);
                        }
                    }
                }
                OnRemoveChip(index, chip_id);
            }
        }

        public void SetChipWeight(uint chip_id, int weight)
        {
            // Needs a selected pattern. Each chip with a matching id gets the weight cast to uint,
            // so -1 would be stored as 4294967295 while the event still reports -1.
            for (int i = 0; i < current_selectgroup.chips.Count; i++)
            {
                if (current_selectgroup.chips[i].chip_id == chip_id)
                {
                    current_selectgroup.chips[i].weight = (uint)weight;
                }
            }
            OnWeightChaege(chip_id, weight);
        }

        public void SetSelectedIndex(int index)
        {
            // Makes the same state change as SelectWeightPoint but raises no event.
            _select_index = index;
            current_selectgroup = m_selectgroup[index];
        }
    }
}
