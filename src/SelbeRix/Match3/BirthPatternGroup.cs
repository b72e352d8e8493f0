/*
 * Maps a chip-type key and a pattern id to the chip id a board cell should be born with.
 * BirthPatternGroupTables builds one group per configured birth type in Reset and routes each
 * GetChipId call by the key's Type to that group. Both groups look the pattern up by id in the
 * shared protobuf data. The random group draws a fresh chip on every call. The init group draws
 * once per pattern, never reuses a chip already drawn for another pattern, and keeps that answer
 * until Reset replaces the groups.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using ProtoBuf;


namespace SelbeRix.Match3
{
    /// <summary>
    /// 生产模式分组唯一键
    /// </summary>
    public class BirthPatternKey
    {
        /// <summary>
        /// ID
        /// </summary>
        public uint ID;
        /// <summary>
        /// 出生模式类型
        /// </summary>
        public EChipType Type;
    }

    /// <summary>
    /// 表达一系列生产模式
    /// </summary>
    public abstract class BirthPatternGroup : PBDataHandler<PBBirthPatternGroup>
    {
        /// <summary>
        /// 根据描述确定生产的方块Id
        /// </summary>
        /// <param name="patternId">模式ID</param>
        /// <param name="chipId">方块ID</param>
        /// <returns>是否成功生产(有些生产方式会由于物品的消耗导致无法生成)</returns>
        public abstract bool GetChipId(uint patternId, out uint chipId);

        /// <summary>
        /// 构造生产分组
        /// </summary>
        public BirthPatternGroup(PBBirthPatternGroup data) : base(data)
        {
        }
        /// <summary>
        /// 获取出生模式
        /// </summary>
        protected PBBirthPattern GetBirthPattern(uint patternId)
        {
            // Linear search: if several patterns share an id, the first in list order wins, and
            // null tells the callers the id is unknown.
            for (int i = 0; i < Data.birth_pattern.Count; i++)
            {
                if(Data.birth_pattern[i].pattern_id == patternId) {
                    return Data.birth_pattern[i];
                }
            }
            return null;
        }
    }
    /// <summary>
    /// 预生成一次随机的分组
    /// </summary>
    public class InitGroupBirthPatternGroup : BirthPatternGroup
    {
        /// <summary>
        /// 独立模式下的配置缓存
        /// </summary>
        private Dictionary<uint, PBChipInfo> _chipInfoCaches = new Dictionary<uint, PBChipInfo>();
        /// <summary>
        /// 已经使用的方块ID
        /// </summary>
        private List<uint> _useChipIds = new List<uint>();
        /// <summary>
        /// 构造启动分组出生模式
        /// </summary>
        public InitGroupBirthPatternGroup(PBBirthPatternGroup data) : base(data)
        {
        }
        /// <summary>
        /// 获取生成方块
        /// </summary>
        public override bool GetChipId(uint patternId, out uint chipId)
        {
            chipId = 0;
            if (!_chipInfoCaches.ContainsKey(patternId))
            {
                PBBirthPattern birthPattern = GetBirthPattern(patternId);
                if (birthPattern == null) return false;

                // Indices into birthPattern.chips of chips no other pattern of this group has
                // taken yet. Example: pattern 1 with chips A, B, C drew B; pattern 2 with chips B,
                // C then has only C usable.
                List<int> usableIndices = new List<int>();
                for (int i = 0; i < birthPattern.chips.Count; i++)
                {
                    bool chipUsed = false;
                    uint id = birthPattern.chips[i].chip_id;
                    for (int j = 0; j < _useChipIds.Count; ++j)
                    {
                        if(_useChipIds[j] == id)
                        {
                            chipUsed = true;
                            break;
                        }
                    }
                    if (!chipUsed)
                    {
                        usableIndices.Add(i);
                    }
                }
                // Every chip is taken and nothing is cached, so each later call for this pattern
                // repeats the scan and fails again until Reset.
                if(usableIndices.Count == 0)
                {
                    return false;
                }
                int ranNum = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)usableIndices.Count);
                PBChipInfo chipInfo = birthPattern.chips[usableIndices[ranNum]];
                // Recording the chip keeps later patterns from drawing it, and the cache makes
                // every later call for this pattern return the same chip.
                _useChipIds.Add(chipInfo.chip_id);
                _chipInfoCaches.Add(patternId, chipInfo);
                chipId = chipInfo.chip_id;
                return true;
            }
            chipId = _chipInfoCaches[patternId].chip_id;
            return true;
        }
    }
    /// <summary>
    /// 实时随机分组
    /// </summary>
    public class InitRandomBirthPatternGroup : BirthPatternGroup
    {
        public InitRandomBirthPatternGroup(PBBirthPatternGroup data) : base(data)
        {
        }

        public override bool GetChipId(uint patternId, out uint chipId)
        {
            chipId = 0;
            PBBirthPattern birthPattern = GetBirthPattern(patternId);
            if (birthPattern == null) return false;
            // An empty chip list returns false before the generator is asked for a bound of zero.
            if (birthPattern.chips.Count == 0) return false;

            // The chip is drawn anew on each call, so repeated calls for one pattern may yield
            // different chips, and one chip may serve several patterns.
            int ranNum = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)birthPattern.chips.Count);
            chipId = birthPattern.chips[ranNum].chip_id;
            return true;
        }

       
    }

    /// <summary>
    /// 生成模式表格
    /// </summary>
    public class BirthPatternGroupTables
    {
        /// <summary>
        /// One group per birth type, rebuilt by Reset; types other than CT_InitGroup and
        /// CT_InitRandom never get an entry.
        /// </summary>
        private Dictionary<EChipType, BirthPatternGroup> _birthPatternGroupDicts;
        private List<PBBirthPatternGroup> _birthPatternGroups;

        public BirthPatternGroupTables()
        {

        }

        /// <summary>
        /// Setup keeps the list itself and builds the groups from it at once, so it must run before
        /// GetChipId or Reset.
        /// </summary>
        public void Setup(List<PBBirthPatternGroup> birthPatternGroups)
        {
            _birthPatternGroups = birthPatternGroups;
            Reset();
        }

        /// <summary>
        /// 按模式ID获取方块ID
        /// </summary>
        public bool GetChipId(BirthPatternKey key, out uint chipId)
        {
            // A Type without a built group makes the dictionary indexer throw KeyNotFoundException
            // instead of returning false.
            return _birthPatternGroupDicts[key.Type].GetChipId(key.ID, out chipId);
        }

        public void Reset()
        {
            // A new dictionary with new group objects drops every init-group cache and used-chip
            // list, so all draws start over.
            _birthPatternGroupDicts = new Dictionary<EChipType, BirthPatternGroup>();
            for (int i = 0; i < _birthPatternGroups.Count; ++i)
            {
                PBBirthPatternGroup group = _birthPatternGroups[i];
                switch (group.birth_type)
                {
                    case EChipType.CT_InitGroup:
                        // Dictionary.Add throws if two configured groups share a birth type, so
                        // each type may appear only once.
                        _birthPatternGroupDicts.Add(EChipType.CT_InitGroup, new InitGroupBirthPatternGroup(group));
                        break;
                    case EChipType.CT_InitRandom:
                        _birthPatternGroupDicts.Add(EChipType.CT_InitRandom, new InitRandomBirthPatternGroup(group));
                        break;
                }
            }
        }
    }
}
