/*
 * Spreads infection chips between board cells. Each cell keeps a linked list of infection-source
 * chips. The methods walk that list and keep the chip data whose properties allow the current
 * InfectType. They then spawn that data as a chip in each target cell whose chip in the same group
 * is missing or holds a different data object, and raise a blanket-carpet event for each change.
 * Cells flagged BlockInfect never receive infection, and a small static pool lends out reusable
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class CellInfect
    {
        public enum InfectType
        {
            Swap,
            SwapMatch,
            AutoFalling,
            AutoMatch,
            Explode,
        }

        /// <summary>
        /// Static scratch list, cleared before and after each use. Because it is shared,
        /// CheckInfectFromTo and CheckInfectEachOther must not run nested inside one another.
        /// </summary>
        private static List<PBChip> _infectionData = new List<PBChip>();

        /// <summary>
        /// Pops the most recently released list from the pool, or creates a new list when the pool
        /// is empty. Pair each call with ReleaseCachedList.
        /// </summary>
        public static List<PBChip> GetCahchedList()
        {
            List<PBChip> lst;
            if (_cachedInfectionList.Count > 0)
            {
                lst = _cachedInfectionList[_cachedInfectionList.Count - 1];
                _cachedInfectionList.RemoveAt(_cachedInfectionList.Count - 1);
            }
            else
                lst = new List<PBChip>();

            return lst;
        }

        /// <summary>
        /// Clears the list before pooling it, so the next GetCahchedList hands out an empty list.
        /// </summary>
        public static void ReleaseCachedList(List<PBChip> lst)
        {
            lst.Clear();
            _cachedInfectionList.Add(lst);
        }

        // 感染格子获取感染ID
        public static void GetInfection(ICell cell, InfectType infectType, List<PBChip> infections)
        {
            // Appends rather than replaces: infections keeps what the caller already put in and
            // skips data it already holds, so one list can gather sources from several cells.
            if (cell == null || cell.HasFlag(eCellFlag.BlockInfect))
                return;

            var node = cell.FirstInfectionSrcChipNode;
            while (node != null)
            {
                if (CouldInfectionSrcBeSelected(node.Value, infectType))
                {
                    if (!infections.Contains(node.Value.Data))
                        infections.Add(node.Value.Data);
                }
                node = node.Next;
            }
        }

        /// <summary>
        /// Infects toCell with a single chip data. If toCell's chip in that group is already this
        /// same data object, nothing happens. Otherwise any chip there is removed, a new chip is
        /// spawned from data, and the event is raised with desPriority.
        /// </summary>
        public static void CheckInfectTo(PBChip data, ICell fromCell, ICell toCell, eCellDestroyType desType, int desPriority = 0)
        {
            if (data == null || toCell == null || toCell.HasFlag(eCellFlag.BlockInfect))
                return;

            var chip = toCell.GetChip(data.group_index);
            if (chip == null || !ReferenceEquals(data, chip.Data))
            {
                if (chip != null)
                    toCell.RemoveChip(chip, null);

                toCell.SpawnChip(data);

                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellBlanketCarpet(toCell, fromCell, desType, desPriority);
            }
        }

        // 感染格子尝试感染 toCell
        public static void CheckInfectFromTo(ICell fromCell, ICell toCell, ICellChip infectionCarrier,
            InfectType infectType, eCellDestroyType desType)
        {
            if (fromCell == null || toCell == null || toCell.HasFlag(eCellFlag.BlockInfect))
                return;

            // Non-Explode infections need a carrier chip that has just moved from fromCell into
            // toCell (its Cell is toCell and its LastCell is fromCell) and is flagged as a
            // carrier. Explode skips this check, so its carrier may be null.
            if (infectType != InfectType.Explode)
            {
                if (infectionCarrier == null || !ReferenceEquals(infectionCarrier.Cell, toCell) ||
                    !ReferenceEquals(infectionCarrier.LastCell, fromCell) ||
                    !infectionCarrier.IsInfectionCarrier)
                    return;
            }

            _infectionData.Clear();
            var node = fromCell.FirstInfectionSrcChipNode;
            while (node != null)
            {
                if (CouldInfectionSrcBeSelected(node.Value, infectType))
                {
                    if (!_infectionData.Contains(node.Value.Data))
                        _infectionData.Add(node.Value.Data);
                }
                node = node.Next;
            }

            // Example: fromCell has sources in groups 1 and 2, and toCell already holds source 1's
            // data in group 1. Only group 2 is replaced, and one event is raised.
            for (int i = 0; i < _infectionData.Count; ++i)
            {
                var infectionData = _infectionData[i];

                var chip = toCell.GetChip(infectionData.group_index);
                if (chip == null || !ReferenceEquals(infectionData, chip.Data))
                {
                    if (chip != null)
                        toCell.RemoveChip(chip, null);

                    toCell.SpawnChip(infectionData);

                    SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellBlanketCarpet(toCell, fromCell, desType);
                }
            }
            _infectionData.Clear();
        }

        // 格子之间互相感染
        public static void CheckInfectEachOther(List<Cell> cells, InfectType infectType, eCellDestroyType desType)
        {
            // First gathers the union of selectable sources from all cells. This includes cells
            // flagged BlockInfect, which can infect others but are not infected themselves.
            _infectionData.Clear();
            for (int i = 0; i < cells.Count; ++i)
            {
                var node = cells[i].FirstInfectionSrcChipNode;
                while (node != null)
                {
                    if (CouldInfectionSrcBeSelected(node.Value, infectType))
                    {
                        if (!_infectionData.Contains(node.Value.Data))
                            _infectionData.Add(node.Value.Data);
                    }
                    node = node.Next;
                }
            }

            for (int i = 0; i < _infectionData.Count; ++i)
            {
                var infectionData = _infectionData[i];

                // Applies each source to every cell. A cell already holding that data object,
                // including the source's own cell, is skipped, and the event is raised with no
                // source cell.
                for (int j = 0; j < cells.Count; ++j)
                {
                    if (cells[j].HasFlag(eCellFlag.BlockInfect))
                        continue;

                    var chip = cells[j].GetChip(infectionData.group_index);
                    if (chip == null || !ReferenceEquals(infectionData, chip.Data))
                    {
                        if (chip != null)
                            cells[j].RemoveChip(chip);

                        cells[j].SpawnChip(infectionData);

                        SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellBlanketCarpet(cells[j], null, desType);
                    }
                }
            }
            _infectionData.Clear();
        }

        /// <summary>
        /// Reads the source chip's property for the given type; for example, Explode reads
        /// infect_by_explode. An unlisted enum value yields false.
        /// </summary>
        public static bool CouldInfectionSrcBeSelected(ICellChip infectionSrc, InfectType infectType)
        {
            switch (infectType)
            {
                case InfectType.Swap:
                    return infectionSrc.Data.properties.infect_by_swap;
                case InfectType.SwapMatch:
                    return infectionSrc.Data.properties.infect_by_swapmatch;
                case InfectType.AutoFalling:
                    return infectionSrc.Data.properties.infect_by_autofalling;
                case InfectType.AutoMatch:
                    return infectionSrc.Data.properties.infect_by_automatch;
                case InfectType.Explode:
                    return infectionSrc.Data.properties.infect_by_explode;
                default:
                    return false;
            }
        }

        private static List<List<PBChip>> _cachedInfectionList = new List<List<PBChip>>();
    }
}
