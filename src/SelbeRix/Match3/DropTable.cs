/*
 * Turns birth-pattern data into chip ids for new chips. A DropTable lists weighted chip entries.
 * Loop patterns give each entry weight 100 and hand ids out in list order, cycling, while other
 * patterns pick an id by weighted random draw. Push snapshots the list so RemoveChipId can drop
 * entries until Pop restores them, and Combine merges another table in. DropTableSet builds one
 * table per pattern and finds it by pattern id and type.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class DropTable : PBDataHandler<PBBirthPattern>
    {
        public DropTable(PBBirthPattern data)
            : base(data)
        {
            _weights = new LinkedList<DropTableWeight>();
            _maxValue = 0;
            _currentLoop = null;
        }

        /// <summary>
        /// 当数组存在元素时有效。
        /// </summary>
        public bool HasChipId
        {
            get { return _weights.First != null; }
        }

        public LinkedList<DropTableWeight> Weights { get { return _weights; } }

        public uint MaxValue { get { return _maxValue; } }

        /// <summary>
        /// Setup appends to the current list. Loop patterns ignore the configured weights, so three
        /// chips give _maxValue 300, while other patterns add up the configured weights. A null or
        /// empty chip list leaves the table empty.
        /// </summary>
        public void Setup()
        {
            if (Data.pattern_type == EChipType.CT_BirthPointLoop)
            {
                if (Data.chips != null && Data.chips.Count > 0)
                {
                    uint maxValue = 0;
                    for (int i = 0; i < Data.chips.Count; i++)
                    {
                        DropTableWeight dropTable = new DropTableWeight
                        {
                            Weight = DEFAULT_WEIGHT,
                            ChipId = Data.chips[i].chip_id,
                            Grade = Data.chips[i].grade
                        };
                        _weights.AddLast(dropTable);
                        maxValue += dropTable.Weight;
                    }
                    _maxValue = maxValue;
                }
            }
            else
            {
                if (Data.chips != null && Data.chips.Count > 0)
                {
                    uint maxValue = 0;
                    for (int i = 0; i < Data.chips.Count; i++)
                    {
                        DropTableWeight dropTable = new DropTableWeight
                        {
                            Weight = Data.chips[i].weight,
                            ChipId = Data.chips[i].chip_id,
                            Grade = Data.chips[i].grade
                        };
                        _weights.AddLast(dropTable);
                        maxValue += dropTable.Weight;
                    }
                    _maxValue = maxValue;
                }
            }
        }
        /// <summary>
        /// 合并到目前的生成点集合里
        /// </summary>
        public void Combine(DropTable dt)
        {
            foreach (var item in dt.Weights)
            {//由于场景的目的，就直接修改而不是做clone
                _weights.AddLast(item);
            }
            // The totals add too: a table of 300 combined with one of 150 draws from 450, and the
            // new entries go after the existing ones.
            _maxValue += dt._maxValue;
        }

        /// <summary>
        /// A second Push before Pop is ignored, so Pop returns to the first snapshot. The snapshot
        /// is a separate list, so removals from _weights leave it alone.
        /// </summary>
        public void Push()
        {
            if (_cached != null)
            {
                return;
            }
            _cached = new LinkedList<DropTableWeight>(_weights);
            _cachedMaxValue = _maxValue;
        }

        public void RemoveChipId(uint chipId)
        {
            var p = _weights.First;
            while (p != null)
            {
                // Next is read before Remove because a removed node is detached from the list.
                // Every entry with the id is removed, and its weight comes off the total.
                var n = p.Next;
                if (p.Value.ChipId == chipId)
                {
                    _weights.Remove(p);
                    _maxValue -= p.Value.Weight;
                }
                p = n;
            }
        }

        public void Pop()
        {
            if (_cached == null)
            {
                return;
            }
            // The snapshot list itself becomes the live list and the cache is cleared, so a new
            // Push is needed before the next Pop does anything.
            _weights = _cached;
            _maxValue = _cachedMaxValue;
            _cached = null;
        }

        /// <summary>
        /// 从概率集合中获得一个随机值。
        /// </summary>
        /// <returns>chip ID</returns>
        public bool NextChipId(out uint chipId)
        {
            if (Data.pattern_type == EChipType.CT_BirthPointLoop)
            {
                // After the last entry _currentLoop becomes null and the next call starts again
                // from the first entry. False is returned only for an empty list.
                if (_currentLoop == null)
                {
                    _currentLoop = _weights.First;
                }
                if (_currentLoop == null)
                {
                    chipId = 0;
                    return false;
                }
                else
                {
                    chipId = _currentLoop.Value.ChipId;
                    _currentLoop = _currentLoop.Next;
                    return true;
                }

            }

            // For example, with weights 100 and 50 and a draw of 120, the running sum reaches 100,
            // which is not above 120, then 150, so the second id is returned. False comes back
            // only if the draw is not below the total.
            uint ranNumber = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt(_maxValue);

            //查找落哪个格子
            chipId = 0;
            uint sum = 0;
            for (var it = _weights.First; it != null; it = it.Next)
            {
                sum += it.Value.Weight;
                if (ranNumber < sum)
                {
                    chipId = it.Value.ChipId;
                    return true;
                }
            }

            return false;
        }


        private const int DEFAULT_WEIGHT = 100;

        private LinkedList<DropTableWeight> _cached;
        private LinkedList<DropTableWeight> _weights;

        private uint _cachedMaxValue;
        private uint _maxValue;

        private LinkedListNode<DropTableWeight> _currentLoop;        
    }

    public struct DropTableKey
    {
        public uint ID;
        public EChipType Type;
        public static bool operator ==(DropTableKey lhs, DropTableKey rhs)
        {
            return lhs.Equals(rhs);
        }
        public static bool operator !=(DropTableKey lhs, DropTableKey rhs)
        {
            return !lhs.Equals(rhs);
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is DropTableKey)
            {
                return Equals((DropTableKey)obj);
            }

            return false;
        }

        public bool Equals(DropTableKey rhs)
        {
            return ID == rhs.ID && Type == rhs.Type;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class DropTableSet
    {
        Dictionary<DropTableKey, DropTable> _dropTables = new Dictionary<DropTableKey, DropTable>();

        public void SetupDropTables(List<PBBirthPattern> pbs)
        {
            for (int i = 0; i < pbs.Count; i++)
            {
                DropTable dt = new DropTable(pbs[i]);
                dt.Setup();
                // Dictionary.Add throws when the same pattern id and type pair appears twice.
                _dropTables.Add(new DropTableKey { ID = dt.Data.pattern_id, Type = dt.Data.pattern_type }, dt);
            }
        }

        public DropTable GetDropTable(uint id, EChipType birthPointType)
        {
            DropTableKey dtk = new DropTableKey { ID = id, Type = birthPointType };
            DropTable dt;
            if (_dropTables.TryGetValue(dtk, out dt)) 
            {
                return dt;
            }
            return null;
        }
    }
}
