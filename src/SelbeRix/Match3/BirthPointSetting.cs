using System;
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Picks the chips that birth points drop and that the starting board is filled with. The level's
    /// drop tables (DropTableSet; the default one is pattern 0 of CT_BirthPoint) and its init pattern
    /// groups (CT_InitRandom, CT_InitGroup) are drawn with the level's seeded random.
    /// </summary>
    public class BirthPointSetting
    {
        public struct Chip
        {
            public uint id;
            public uint grade;

            public Chip(uint id, uint grade)
            {
                this.id = id;
                this.grade = grade;
            }
        }

        /// <summary>Weight callbacks return this for a chip that is not worth dropping.</summary>
        private const uint NotWorthDropping = 0x7fffffff;

        private DropTableSet _dropTables;
        private Dictionary<EChipType, List<PBBirthPattern>> _groups = new Dictionary<EChipType, List<PBBirthPattern>>();
        private Dictionary<uint, Chip> _groupChoices = new Dictionary<uint, Chip>();
        private Func<uint, uint> _rand;
        private bool _ending;

        public void Init(List<PBBirthPattern> dropTable, List<PBBirthPatternGroup> patternGroups, Func<uint, uint> rand)
        {
            _rand = rand;
            _dropTables = new DropTableSet();
            _dropTables.SetupDropTables(dropTable ?? new List<PBBirthPattern>());
            if (patternGroups != null)
                foreach (PBBirthPatternGroup group in patternGroups)
                    _groups[group.birth_type] = group.birth_pattern;
        }

        /// <summary>From now on every refill draws from the default table, and no recycle chip is added.</summary>
        public void ChangeEndingDropTable()
        {
            _ending = true;
        }

        public Chip RandAnElement()
        {
            return Draw(GetAllDefaultElementWeights(), null);
        }

        public List<Chip> GetAllDefaultElement()
        {
            return ToChips(GetAllDefaultElementWeights());
        }

        public Chip RandAnRandElement(uint patternId)
        {
            return Draw(GroupWeights(EChipType.CT_InitRandom, patternId), null);
        }

        public List<Chip> GetAllRandGroupElement(uint patternId)
        {
            return ToChips(GroupWeights(EChipType.CT_InitRandom, patternId));
        }

        /// <summary>
        /// All cells of one init-group pattern share a chip, and the patterns of the group avoid each
        /// other's chips. newDraw false keeps the pattern's earlier choice.
        /// </summary>
        public Chip RandAnGroupElement(uint patternId, bool newDraw = true)
        {
            Chip chip;
            if (!newDraw && _groupChoices.TryGetValue(patternId, out chip))
                return chip;
            _groupChoices.Remove(patternId);
            List<DropTableWeight> free = GroupWeights(EChipType.CT_InitGroup, patternId);
            free.RemoveAll(w => { foreach (Chip c in _groupChoices.Values) if (c.id == w.ChipId) return true; return false; });
            if (free.Count == 0)
                return new Chip();
            DropTableWeight pick = free[(int)_rand((uint)free.Count)];
            chip = new Chip(pick.ChipId, pick.Grade);
            _groupChoices[patternId] = chip;
            return chip;
        }

        public int GetRandElementCount(EChipType type, uint patternId)
        {
            return GroupWeights(type, patternId).Count;
        }

        /// <summary>Draws among the chips of the cell's drop points; boardCount gives NotWorthDropping for a chip to leave out.</summary>
        public Chip RandAnDroppedElement(List<PBBirthPattern> dropFrom, Func<uint, uint> boardCount)
        {
            if (_ending)
                return Draw(GetAllDefaultElementWeights(), boardCount);
            return Draw(DroppedWeights(dropFrom), boardCount);
        }

        public Chip RandAnDroppedElement(PBBirthPattern setting, Func<uint, uint> boardCount, bool ending)
        {
            if (ending || _ending)
                return Draw(GetAllDefaultElementWeights(), boardCount);
            DropTable table = _dropTables.GetDropTable(setting.pattern_id, setting.pattern_type);
            uint chipId;
            if (table != null && setting.pattern_type == EChipType.CT_BirthPointLoop && table.NextChipId(out chipId))
            {
                foreach (DropTableWeight w in table.Weights)
                    if (w.ChipId == chipId)
                        return new Chip(w.ChipId, w.Grade);
            }
            return Draw(DroppedWeights(new List<PBBirthPattern> { setting }), boardCount);
        }

        public List<Chip> GetAllDroppedElement(List<PBBirthPattern> dropFrom)
        {
            return ToChips(DroppedWeights(dropFrom));
        }

        /// <summary>
        /// Recycle chips come from the CT_Recycle drop table: each entry's weight is its chance in
        /// percent, and its grade (when above 0) caps how many may be on the board. Returns 0 for none.
        /// </summary>
        public uint RandRecycle(uint boardCount)
        {
            DropTable table = _ending ? null : _dropTables.GetDropTable(0, EChipType.CT_Recycle);
            if (table == null || !table.HasChipId)
                return 0;
            uint roll = _rand(100);
            uint sum = 0;
            foreach (DropTableWeight w in table.Weights)
            {
                sum += w.Weight;
                if (roll < sum)
                    return w.Grade > 0 && boardCount >= w.Grade ? 0 : w.ChipId;
            }
            return 0;
        }

        private List<DropTableWeight> GetAllDefaultElementWeights()
        {
            DropTable table = _dropTables.GetDropTable(0, EChipType.CT_BirthPoint);
            return table != null ? new List<DropTableWeight>(table.Weights) : new List<DropTableWeight>();
        }

        private List<DropTableWeight> GroupWeights(EChipType type, uint patternId)
        {
            List<DropTableWeight> result = new List<DropTableWeight>();
            List<PBBirthPattern> patterns;
            if (_groups.TryGetValue(type, out patterns))
            {
                PBBirthPattern pattern = patterns.Find(p => p.pattern_id == patternId);
                if (pattern != null)
                    foreach (PBChipInfo info in pattern.chips)
                        result.Add(new DropTableWeight { ChipId = info.chip_id, Grade = info.grade, Weight = info.weight });
                return result;
            }
            DropTable table = _dropTables.GetDropTable(patternId, type);
            if (table != null)
                result.AddRange(table.Weights);
            return result;
        }

        /// <summary>The chips of the drop points' tables, each chip once.</summary>
        private List<DropTableWeight> DroppedWeights(List<PBBirthPattern> dropFrom)
        {
            List<DropTableWeight> result = new List<DropTableWeight>();
            if (dropFrom == null)
                return result;
            foreach (PBBirthPattern pattern in dropFrom)
            {
                bool loop = pattern.pattern_type == EChipType.CT_BirthPointLoop;
                DropTable table = _dropTables.GetDropTable(loop ? 0 : pattern.pattern_id, loop ? EChipType.CT_BirthPoint : pattern.pattern_type);
                if (table == null)
                    continue;
                foreach (DropTableWeight w in table.Weights)
                    if (!result.Exists(r => r.ChipId == w.ChipId))
                        result.Add(w);
            }
            return result;
        }

        /// <summary>Weighted draw; weight 0 never comes, unless all are 0: then the pattern draws evenly.</summary>
        private Chip Draw(List<DropTableWeight> weights, Func<uint, uint> boardCount)
        {
            if (boardCount != null)
                weights.RemoveAll(w => boardCount(w.ChipId) == NotWorthDropping);
            uint total = 0, least = weights.TrueForAll(w => w.Weight == 0) ? 1u : 0u;
            foreach (DropTableWeight w in weights)
                total += Math.Max(w.Weight, least);
            if (total == 0)
                return new Chip();
            uint roll = _rand(total);
            foreach (DropTableWeight w in weights)
            {
                uint weight = Math.Max(w.Weight, least);
                if (roll < weight)
                    return new Chip(w.ChipId, w.Grade);
                roll -= weight;
            }
            return new Chip();
        }

        private static List<Chip> ToChips(List<DropTableWeight> weights)
        {
            return weights.ConvertAll(w => new Chip(w.ChipId, w.Grade));
        }
    }
}
