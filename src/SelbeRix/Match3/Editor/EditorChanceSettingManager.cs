/*
 * Keeps the birth-point chip weights that the level editor shows, along with each weight's share
 * of the total weight. A Load overload, LoadDefault or LoadWeight fills two maps keyed by chip id.
 * One map holds raw weights and the other holds fractions, and the loaded chip list is kept as
 * well. SetChance then changes one weight, writes every listed chip's weight back into that list
 * and recomputes the fractions. Listeners hear of changes through OnChanceChange, which SetChance
 * raises. Clear empties both maps but keeps the list.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3.Editor
{
    public class EditorChanceSettingManager : SingletonBase<EditorChanceSettingManager>, IEditorManagerBase
    {
        #region Consts

        public const int DEFAULT_CHANCE = 100;

        #endregion
        
        /// <summary>
        /// The chip list from the last Load that got past its checks, held by reference.
        /// SetChance's weight writes land in this same list, which for LoadDefault is the current
        /// level's birth-pattern chips.
        /// </summary>
        private List<PBChipInfo> _editorBirthPoint;
        public List<PBChipInfo> EditorBirthPoint => _editorBirthPoint;
        
        /// <summary>
        /// Raw weight per chip id. Entries from earlier loads stay until Clear, and SetChance sums
        /// all of them.
        /// </summary>
        private Dictionary<uint, uint> _chances = new Dictionary<uint, uint>();
        /// <summary>
        /// Each chip id's weight as a fraction of the total, from 0 to 1 rather than 0 to 100.
        /// </summary>
        private Dictionary<uint, float> _chancePercents = new Dictionary<uint, float>();

        #region IEditorManagerBase

        public void Initialize()
        {
        }

        #endregion
        
        public event DelegateOnChanceChange OnChanceChange;

        /// <summary>
        /// Returns the stored fraction, or 0 for an id that has none.
        /// </summary>
        public float GetChancePercent(uint id)
        {
            float t_value;
            if (_chancePercents.TryGetValue(id, out t_value))
            {
                return t_value;
            }

            return 0f;
        }

        /// <summary>
        /// Returns the stored raw weight, or 0 for an id that has none.
        /// </summary>
        public uint GetChance(uint id)
        {
            uint t_value;
            if (_chances.TryGetValue(id, out t_value))
            {
                return t_value;
            }

            return 0u;
        }

        /// <summary>
        /// Needs a prior Load to have set the birth-point list. With an empty list nothing changes
        /// and no event fires. Example: with weights A:100 and B:300, SetChance(A, 200) gives a
        /// total of 500, so A becomes 0.4 and B becomes 0.6.
        /// </summary>
        public void SetChance(uint id, uint chance)
        {
            if (_editorBirthPoint.Count < 1)
            {
                return;
            }
            
            if (_chances.ContainsKey(id))
            {
                _chances[id] = chance;
            }
            else
            {
                _chances.Add(id, chance);
            }

            // The total covers every id in the map, including ids left from earlier loads that are
            // not in the current list, so the listed fractions then add up to less than 1.
            uint t_total = 0;
            foreach (var weight in _chances.Values)
            {
                t_total += weight;
            }

            if (t_total > 0)
            {
                for (int i = 0; i < _editorBirthPoint.Count; i++)
                {
                    uint weight = GetChance(_editorBirthPoint[i].chip_id);
                    // Writes the weight into the loaded PBChipInfo itself, so the level data sees
                    // the edit.
                    EditorBirthPoint[i].weight = weight;
                    SetChancePercent(_editorBirthPoint[i].chip_id, ((float)weight / t_total));
                }
            }
            else
            {
                // When every weight is zero, each listed chip gets fraction 0 instead of a
                // division by zero.
                for (int i = 0; i < _editorBirthPoint.Count; i++)
                {
                    SetChancePercent(_editorBirthPoint[i].chip_id, 0);
                }
            }

            // Fires even when the new value equals the old one.
            RaiseOnChanceChange(id, chance);
        }

        private void SetChancePercent(uint id, float chancePercent)
        {
            if (_chancePercents.ContainsKey(id))
            {
                _chancePercents[id] = chancePercent;
            }
            else
            {
                _chancePercents.Add(id, chancePercent);
            }
        }

        public void Clear()
        {
            _chances.Clear();
            _chancePercents.Clear();
        }

        public void LoadDefault()
        {
            // Takes the current level's default birth pattern. A null pattern leaves the maps and
            // the list as they were.
            PBBirthPattern t_bp = EditorLevelDataMgr.GetInstance().CurrentLevel.level_bp;
            if (t_bp == null)
            {
                return;
            }

            List<PBChipInfo> t_chips = t_bp.chips;
            Load(t_chips);
        }
        
        public void LoadWeight(int p_index)
        {
            // p_index picks one of the level's weighted birth patterns.
            PBBirthPattern t_bp = EditorLevelDataMgr.GetInstance().CurrentLevel.level_weight_bp[p_index];
            if (t_bp == null)
            {
                return;
            }

            List<PBChipInfo> t_chips = t_bp.chips;
            Load(t_chips);
        }

        /// <summary>
        /// 载入出生点概率设置
        /// </summary>
        /// <param name="bps"></param>
        public void Load(List<PBChipInfo> bps)
        {
            // A null or empty list is ignored, so the previous list and maps are kept.
            if (bps == null || bps.Count < 1)
            {
                return;
            }

            // Fractions use only the sum of this list's weights. For example, weights 1, 1 and 2
            // give 0.25, 0.25 and 0.5.
            uint t_total = 0;
            for (int i = 0; i < bps.Count; i++)
            {
                t_total += bps[i].weight;
            }

            for (int i = 0; i < bps.Count; i++)
            {
                if (_chances.ContainsKey(bps[i].chip_id))
                {
                    _chances[bps[i].chip_id] = bps[i].weight;
                    _chancePercents[bps[i].chip_id] = ((float)bps[i].weight / t_total);
                }
                else
                {
                    _chances.Add(bps[i].chip_id, bps[i].weight);
                    _chancePercents.Add(bps[i].chip_id, ((float)bps[i].weight / t_total));
                }
            }

            _editorBirthPoint = bps;
        }

        public void Load(List<PBChipInfo> bps, List<uint> chances)
        {
            // The chances list must run parallel to bps: same length, with index i giving the
            // weight of bps[i].
            if (bps == null || bps.Count < 1 || chances == null || chances.Count != bps.Count)
            {
                return;
            }

            uint t_total = 0;
            for (int i = 0; i < chances.Count; i++)
            {
                t_total += chances[i];
            }

            // Because the total is unsigned, this branch means a zero total, and every fraction is
            // set to 0.
            if (t_total <= 0)
            {
                for (int i = 0; i < bps.Count; i++)
                {
                    if (_chances.ContainsKey(bps[i].chip_id))
                    {
                        _chances[bps[i].chip_id] = chances[i];
                        _chancePercents[bps[i].chip_id] = 0;
                    }
                    else
                    {
                        _chances.Add(bps[i].chip_id, chances[i]);
                        _chancePercents.Add(bps[i].chip_id, 0);
                    }
                }
            }
            else
            {
                // Unlike SetChance, this overload stores the weights only in the map and leaves
                // each PBChipInfo.weight unchanged.
                for (int i = 0; i < bps.Count; i++)
                {
                    if (_chances.ContainsKey(bps[i].chip_id))
                    {
                        _chances[bps[i].chip_id] = chances[i];
                    }
                    else
                    {
                        _chances.Add(bps[i].chip_id, chances[i]);
                    }

                    _chancePercents[bps[i].chip_id] = ((float)chances[i] / t_total);
                }
            }

            _editorBirthPoint = bps;
        }

        /// <summary>
        /// Public, so callers can notify listeners without changing any weight.
        /// </summary>
        public void RaiseOnChanceChange(uint id, uint chance)
        {
            if (OnChanceChange != null)
            {
                OnChanceChange(id, chance);
            }
        }

        public void Update()
        {
        }
    }
}
