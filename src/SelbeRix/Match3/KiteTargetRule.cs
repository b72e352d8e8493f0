/*
 * Chooses the cells a kite flies to, using a rule table of goal priorities and per-cell scoring
 * configs. GetCellsWithGoalChipId drives it: it ranks the requested goal chip ids and runs
 * TrySelectCells over the given cells. That builds a pool of scored goal cells plus one group of
 * flow-path cells per collection chip. It then calls ChooseOneFromCells until it has enough cells,
 * and if too few are found, it fills the rest from every eligible cell scored by CalcCellPriority.
 * The KiteFlyTargetCandidate flag marks picked and excluded cells during a call and is removed
 * before the call returns, and ties are broken with LevelController.Inst.Random.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.Match3
{
    /// <summary>
    /// Handler for PBKiteTargetRule data, which holds goals (chip ids with a base priority) and
    /// cells (sets of scoring configs). One instance keeps scratch arrays sized to the board and
    /// clears them at the start of each call, so two calls must not run interleaved.
    /// </summary>
    public class KiteTargetRule : PBDataHandler<PBKiteTargetRule>
    {
        /// <summary>
        /// One group per collection chip found: the cell holding it and the cells on its flow path
        /// that could be targeted, all with that goal's base priority.
        /// </summary>
        private class CollectCellList
        {
            public ICell SrcCollectCell;
            public List<CellWeight> Cells = new List<CellWeight>();
        }
        /// <summary>
        /// A candidate target, ranked by BasePriority + AddPriority. BasePriority comes from the
        /// matched goal, or in the fallback pass holds the whole computed score, and AddPriority
        /// comes from CalcCellPriority.
        /// </summary>
        private struct CellWeight
        {
            public ICell Cell;
            public int BasePriority;
            public int AddPriority;
        }
        /// <summary>
        /// A configured goal chip that matches one of the requested goal ids, paired with its
        /// goal's priority.
        /// </summary>
        private struct ChipIdWeight
        {
            public PBChip Chip;
            public int BasePriority;
        }
        /// <summary>
        /// Which pool ChooseOneFromCells draws from; None means both pools are empty.
        /// </summary>
        private enum ChooseCellType
        {
            None,
            NormalGoal,
            Collect,
        }

        /// <summary>
        /// Cells carrying any of these flag bits are never picked as targets, in either pass.
        /// </summary>
        private const eCellFlag targetAvoidFlag = (eCellFlag)0x180200;

        // 收集物的基础优先级，取自配置表中收集物目标的优先级，默认为0
        private int _basePriorityOfCollect = 0;
        /// <summary>
        /// Scratch arrays indexed by a cell's position in the cells argument, so that argument must
        /// be no longer than the board's TotalCells. selected marks a cell already entered in the
        /// goal pool, cellIdxes holds its index there, and priorities holds the base priority it
        /// was entered with.
        /// </summary>
        private bool[] selected;
        private int[] priorities;
        private int[] cellIdxes;

        /// <summary>
        /// Leaves _basePriorityOfCollect at the priority of the last goal that lists a collection
        /// chip, or 0 if no goal does. It also reads the board size, so a level must be loaded
        /// first.
        /// </summary>
        public KiteTargetRule(PBKiteTargetRule data) : base(data) 
        {
            for (int i = 0; i < data.goals.Count; i++)
            {
                for (int j = 0; j < this.Data.goals[i].chip_ids.Count; j++)
                {
                    PBChip chip = LevelManager.instance.GetChipData(this.Data.goals[i].chip_ids[j]);
                    if (chip.chip_type == EChipType.CT_Collection)
                    {
                        _basePriorityOfCollect = this.Data.goals[i].priority;
                    }
                }
            }

            int totalCount = LevelController.Inst.Level.ChessBoard.TotalCells.Length;
            selected = new bool[totalCount];
            priorities = new int[totalCount];
            cellIdxes = new int[totalCount];
        }

        public List<ICell> GetCellsWithGoalChipId(List<uint> goalChipIds, Position kitePos, ICell[] cells, int count, BonusTriggerList bonusTriggerList, bool infection = false)
        {
            // The scratch arrays are shared across calls, so marks left by the previous call must
            // be cleared.
            Array.Clear(selected, 0, selected.Length);
            Array.Clear(priorities, 0, priorities.Length);
            Array.Clear(cellIdxes, 0, cellIdxes.Length);

            var chipIdWeights = new List<ChipIdWeight>();
            // A configured goal chip matches a requested id through its collapsed id (its own chip
            // id when the collapsed id is 0) or through its downgrade id. A chip listed under
            // several goals, or matched by several requested ids, is added once per match.
            for (int i = 0; i < goalChipIds.Count; i++)
            {
                for (int j = 0; j < this.Data.goals.Count; j++)
                {
                    for (int k = 0; k < this.Data.goals[j].chip_ids.Count; k++)
                    {
                        PBChip chip = LevelManager.instance.GetChipData(this.Data.goals[j].chip_ids[k]);
                        uint chipId = chip.collapsed_chip_id > 0 ? chip.collapsed_chip_id : chip.chip_id;
                        if (chipId == goalChipIds[i] || chip.downgrade_chip_id == goalChipIds[i])
                        {
                            chipIdWeights.Add(new ChipIdWeight() { Chip = chip, BasePriority = this.Data.goals[j].priority });
                        }
                    }
                }
            }
            // Sorted by descending base priority, so TrySelectCells, which stops at the first goal
            // a cell accepts, gives each cell its highest-priority goal.
            chipIdWeights.Sort((lhs, rhs) => { return rhs.BasePriority.CompareTo(lhs.BasePriority); });

            var cellWeights = new List<CellWeight>();
            var collectCells = new List<CollectCellList>();
            var extraLargeCells = new List<ICell>();
            // With no matching goals the first pass is skipped, and every target comes from the
            // fallback pass.
            if (chipIdWeights.Count > 0)
            {
                for (int i = 0; i < cells.Length; i++)
                {
                    ICellChip chip = cells[i].FirstChip;
                    if (chip == null)
                    {
                        continue;
                    }

                    // For a chip wider or taller than one cell, seen at its own cell, the extra
                    // cells from index Grade upward are flagged so that both passes drop them. For
                    // example, 4 extra cells and Grade 1 flags indexes 3, 2 and 1. This happens
                    // before the avoid and protection checks below.
                    if ((chip.Width > 1 || chip.Height > 1) && chip.Cell == cells[i] && chip.Grade < chip.AdditionalCells.Length)
                    {
                        for (int j = chip.AdditionalCells.Length - 1; j > chip.Grade - 1; --j)
                        {
                            chip.AdditionalCells[j].SetFlag((int)eCellFlag.KiteFlyTargetCandidate);
                            extraLargeCells.Add(chip.AdditionalCells[j]);
                        }
                    }

                    // 说明避免的目标是附着在瓦片上的，所以不能磁铁到瓦片上
                    if (cells[i].HasFlag(targetAvoidFlag))
                        continue;

                    // The cell is skipped only when the top chip is also the first destroyable one
                    // and is shielded against this bonus trigger; otherwise it still goes to
                    // TrySelectCells.
                    if (chip == cells[i].FirstDestroyableChip && chip.DamageProtectedFor(cells[i], bonusTriggerList, true))
                    {
                        continue;
                    }

                    TrySelectCells(cells[i], kitePos, chipIdWeights, cellWeights, collectCells, i, selected, priorities, cellIdxes, infection);
                }
            }

            // Sorted ascending by BasePriority + AddPriority, so the best entries sit at the end;
            // ChooseOneFromCells and ChooseOneWithHighPriority rely on this order.
            if (cellWeights.Count > 0)
            {
                cellWeights.Sort((lhs, rhs) =>
                {
                    return (lhs.BasePriority + lhs.AddPriority).CompareTo(rhs.BasePriority + rhs.AddPriority);
                });
            }
            // Within a group every entry shares one base priority, so this effectively orders by
            // AddPriority, highest last.
            if (collectCells.Count > 0)
            {
                for (int i = 0; i < collectCells.Count; i++)
                {
                    collectCells[i].Cells.Sort((lhs, rhs) =>
                    {
                        return (lhs.BasePriority + lhs.AddPriority).CompareTo(rhs.BasePriority + rhs.AddPriority);
                    });
                }
            }

            var result = new List<ICell>();
            // Each pick is flagged, so the next ChooseOneFromCells call prunes it from both pools
            // and no cell is returned twice.
            while (result.Count < count)
            {
                var cell = ChooseOneFromCells(cellWeights, collectCells);
                if (cell == null)
                {
                    break;
                }
                cell.SetFlag((int)eCellFlag.KiteFlyTargetCandidate);
                result.Add(cell);
            }

            // Enough goal cells were found; the flags set during this call are cleared before
            // returning, because the flag lives on the board cells.
            if (result.Count >= count)
            {
                if (extraLargeCells.Count > 0)
                {
                    for (int i = 0; i < extraLargeCells.Count; i++)
                    {
                        extraLargeCells[i].RemoveFlag((int)eCellFlag.KiteFlyTargetCandidate);
                    }
                }

                for (int i = 0; i < result.Count; i++)
                {
                    result[i].RemoveFlag((int)eCellFlag.KiteFlyTargetCandidate);
                }
                return result;
            }

            // Fallback pass: every cell that passes FilterNormalCell is scored with notGoal set,
            // and the score is stored as BasePriority while AddPriority stays 0.
            cellWeights.Clear();
            for (int i = 0; i < cells.Length; i++)
            {
                if (!FilterNormalCell(cells[i], bonusTriggerList))
                {
                    continue;
                }

                int priority = CalcCellPriority(cells[i], null, kitePos, false, infection, notGoal : true);
                cellWeights.Add(new CellWeight() { Cell = cells[i], BasePriority = priority });
            }

            if (cellWeights.Count > 0)
            {
                cellWeights.Sort((lhs, rhs) =>
                {
                    return (lhs.BasePriority + lhs.AddPriority).CompareTo(rhs.BasePriority + rhs.AddPriority);
                });
            }

            // Each round first removes cells already picked or flagged as extra parts of a large
            // chip. If the list empties, ChooseOneWithHighPriority returns an entry with a null
            // Cell and the loop stops, so fewer than count cells can be returned.
            while (result.Count < count)
            {
                if (cellWeights.Count < 1)
                {
                    break;
                }

                for (int i = cellWeights.Count - 1; i > -1; --i)
                {
                    if (cellWeights[i].Cell.HasFlag(eCellFlag.KiteFlyTargetCandidate))
                    {
                        cellWeights.RemoveAt(i);
                    }
                }


                var item = ChooseOneWithHighPriority(cellWeights);
                if (item.Cell == null)
                {
                    break;
                }
                item.Cell.SetFlag((int)eCellFlag.KiteFlyTargetCandidate);
                result.Add(item.Cell);
            }

            // Same cleanup as the early return above.
            if (extraLargeCells.Count > 0)
            {
                for (int i = 0; i < extraLargeCells.Count; i++)
                {
                    extraLargeCells[i].RemoveFlag((int)eCellFlag.KiteFlyTargetCandidate);
                }
            }

            for (int i = 0; i < result.Count; i++)
            {
                result[i].RemoveFlag((int)eCellFlag.KiteFlyTargetCandidate);
            }
            return result;
        }

        /// <summary>
        /// Used only by the fallback pass. Unlike the first pass, it tests the first destroyable
        /// chip whichever chip is on top, and a cell with no destroyable chip passes.
        /// </summary>
        private bool FilterNormalCell(ICell cell, BonusTriggerList bonusTriggerList)
        {
            if (cell.HasFlag(targetAvoidFlag))
                return false;

            ICellChip chip = cell.FirstDestroyableChip;
            if (chip == null) // 可能是有瓦片
                return true;

            if (chip.DamageProtectedFor(cell, bonusTriggerList, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes both lists in place: flagged entries are pruned and emptied collection groups
        /// are removed, and these removals carry over to later calls with the same lists.
        /// </summary>
        private ICell ChooseOneFromCells(List<CellWeight> chooseCells, List<CollectCellList> collectCells)
        {
            for (int i = chooseCells.Count - 1; i > -1; --i)
            {
                if (chooseCells[i].Cell.HasFlag(eCellFlag.KiteFlyTargetCandidate))
                {
                    chooseCells.RemoveAt(i);
                }
            }

            for (int i = collectCells.Count - 1; i > -1; --i)
            {
                for (int j = collectCells[i].Cells.Count - 1; j > -1; --j)
                {
                    if (collectCells[i].Cells[j].Cell.HasFlag(eCellFlag.KiteFlyTargetCandidate))
                    {
                        collectCells[i].Cells.RemoveAt(j);
                    }
                }

                if (collectCells[i].Cells.Count < 1)
                {
                    collectCells.RemoveAt(i);
                }
            }

            // When both pools have entries, the draw range covers every collection group plus the
            // normal entries at the top of the list whose base priority is at least
            // _basePriorityOfCollect, counted down to the first entry below it. For example, 3
            // such entries and 2 groups give a range of 5, so Collect wins on draws 0 and 1 (2 in
            // 5). If the top entry is below the collection priority, count is 0 and Collect always
            // wins.
            ChooseCellType chooseCellType = ChooseCellType.None;
            if (collectCells.Count > 0 && chooseCells.Count > 0)
            {
                int collectIndex = -1;
                for (int i = chooseCells.Count - 1; i > -1; --i)
                {
                    if (chooseCells[i].BasePriority < _basePriorityOfCollect)
                    {
                        collectIndex = i;
                        break;
                    }
                }

                int count = chooseCells.Count - collectIndex - 1;
                int index = (int)LevelController.Inst.Random.NextInt((uint)(count + collectCells.Count));
                if (index < collectCells.Count)
                {
                    chooseCellType = ChooseCellType.Collect;
                }
                else
                {
                    chooseCellType = ChooseCellType.NormalGoal;
                }
            }
            else if (collectCells.Count > 0 && chooseCells.Count < 1)
            {
                chooseCellType = ChooseCellType.Collect;
            }
            else if (collectCells.Count < 1 && chooseCells.Count > 0)
            {
                chooseCellType = ChooseCellType.NormalGoal;
            }

            if (chooseCellType == ChooseCellType.Collect)
            {
                // Gathers, across all groups, every entry tied for the highest AddPriority. Each
                // group is scanned from its best end, and the scan stops at the first entry below
                // the current best; one entry is then picked uniformly. Groups are never empty
                // here, so tmps has at least one entry.
                var tmps = new List<CellWeight>();
                for (int i = 0; i < collectCells.Count; i++)
                {
                    for (int j = collectCells[i].Cells.Count - 1; j > -1; --j)
                    {
                        var item = collectCells[i].Cells[j];
                        if (tmps.Count < 1)
                        {
                            tmps.Add(item);
                        }
                        else if (tmps[0].AddPriority < item.AddPriority)
                        {
                            tmps.Clear();
                            tmps.Add(item);
                        }
                        else if (tmps[0].AddPriority == item.AddPriority)
                        {
                            tmps.Add(item);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                int index = (int)LevelController.Inst.Random.NextInt((uint)tmps.Count);
                return tmps[index].Cell;
            }
            else if (chooseCellType == ChooseCellType.NormalGoal)
            {
                return ChooseOneWithHighPriority(chooseCells).Cell;
            }

            // Reached only when both pools are empty.
            return null;
        }

        /// <summary>
        /// Expects lst sorted ascending by total priority and picks uniformly among the trailing
        /// entries tied with the last one. For example, totals [3, 5, 7, 7] give count 2, so lst[3]
        /// or lst[2] is returned; an empty list yields a default entry with a null Cell.
        /// </summary>
        private CellWeight ChooseOneWithHighPriority(List<CellWeight> lst)
        {
            if (lst.Count < 1)
            {
                return new CellWeight();
            }

            var tmp = lst[lst.Count - 1];
            int priority = tmp.AddPriority + lst[lst.Count - 1].BasePriority;
            int count = 0;
            for (int i = lst.Count - 1; i > -1; --i)
            {
                var v = lst[i];
                int p = v.AddPriority + v.BasePriority;
                if (p < priority)
                {
                    break;
                }
                count++;
            }

            uint index = LevelController.Inst.Random.NextInt((uint)count);
            return lst[lst.Count - (int)index - 1];
        }
        
        /// <summary>
        /// Enters the cell, or cells it leads to, into a pool for the first chipIds entry whose
        /// chip_id appears in the cell's chip list, then returns. idx is the cell's index in the
        /// caller's cells array and keys the scratch arrays.
        /// </summary>
        private void TrySelectCells(ICell cell, Position kitePos, List<ChipIdWeight> chipIds, 
            List<CellWeight> chooseCells, List<CollectCellList> collectCells, int idx, 
            bool[] selected, int[] priorities, int[] cellIdxes, bool infection)
        {
            for (int i = 0; i < chipIds.Count; i++)
            {
                var chipNode = cell.FirstChipNode;
                while (chipNode != null)
                {
                    if (chipNode.Value.ChipId == chipIds[i].Chip.chip_id)
                    {
                        // A gnome chip counts only when the same cell also holds leaves; otherwise
                        // the search moves on to the cell's next chip.
                        bool isGnomes = chipIds[i].Chip.chip_type == EChipType.CT_Gnomes;
                        if (isGnomes)
                        {
                            bool isNear = cell.HasChipType(EChipType.CT_Leaves);
                            if (!isNear)
                            {
                                chipNode = chipNode.Next;
                                continue;
                            }
                        }

                        // For a red carpet, the carpet cell itself is a candidate only when its
                        // next cell lets it move. The walk below then follows the carpet path
                        // while it stays inside the active rect.
                        bool isRed = (chipIds[i].Chip.chip_type == EChipType.CT_RedCarpet);
                        if (isRed)
                        {
                            var tmp = ChipRedCarpet.GetNextCell(cell.Pos);
                            EChipType nextType;

                            if (ChipRedCarpet.CanMove(tmp, out nextType))
                            {
                                int addPriority = CalcCellPriority(cell, null, kitePos, false, infection);
                                chooseCells.Add(new CellWeight() { Cell = cell, BasePriority = chipIds[i].BasePriority, AddPriority = addPriority });
                            }

                            while (tmp != null)
                            {
                                bool inRect = LevelController.Inst.Level.ChessBoard.IsInActiveRect(tmp.Pos);
                                if (!inRect)
                                {
                                    break;
                                }
                                // A path cell qualifies when the carpet cannot move into it, it
                                // has a destroyable chip and no avoid flag, and the blocking type
                                // is neither bonus nor collection.
                                if (!ChipRedCarpet.CanMove(tmp, out nextType)
                                    && tmp.FirstDestroyableChip != null
                                    && !tmp.HasFlag(targetAvoidFlag)
                                    && nextType != EChipType.CT_Bonus
                                    && nextType != EChipType.CT_Collection)
                                {
                                    // The bookkeeping is keyed by the carpet cell's idx. After the
                                    // first qualifying path cell is added, later ones reach only
                                    // the else branch, which replaces the entry only when it
                                    // brings a higher base priority.
                                    if (!selected[idx])
                                    {
                                        selected[idx] = true;
                                        cellIdxes[idx] = chooseCells.Count;
                                        priorities[idx] = chipIds[i].BasePriority;
                                        int addPriority = CalcCellPriority(tmp, null, kitePos, false, infection);
                                        chooseCells.Add(new CellWeight() { Cell = tmp, BasePriority = chipIds[i].BasePriority, AddPriority = addPriority });
                                    }
                                    else
                                    {
                                        if (priorities[idx] < chipIds[i].BasePriority)
                                        {
                                            priorities[idx] = chipIds[i].BasePriority;
                                            int addPriority = chooseCells[cellIdxes[idx]].AddPriority;
                                            chooseCells[cellIdxes[idx]] = new CellWeight() { Cell = tmp, BasePriority = chipIds[i].BasePriority, AddPriority = addPriority };
                                        }
                                    }
                                }

                                tmp = ChipRedCarpet.GetNextCell(tmp.Pos);
                            }

                            // Returns without reaching the general add below, so the carpet cell
                            // enters only through the movement check above.
                            return;
                        }
                        else
                        {
                            // A collection chip starts its own group, which is filled by walking
                            // its flow path; it never enters the normal pool.
                            bool isCollect = chipIds[i].Chip.chip_type == EChipType.CT_Collection;
                            if (isCollect)
                            {
                                var item = new CollectCellList();
                                item.SrcCollectCell = cell;
                                collectCells.Add(item);
                                TrySelectCollectCells(cell, cell, kitePos, item, chipIds[i].BasePriority, infection);
                                return;
                            }
                        }

                        // Records where this cell's entry sits, so a higher base priority can
                        // overwrite it in place and keep the computed AddPriority. useChipId makes
                        // KR_OR chip configs score only the matched chip id.
                        if (!selected[idx])
                        {
                            selected[idx] = true;
                            cellIdxes[idx] = chooseCells.Count;
                            priorities[idx] = chipIds[i].BasePriority;
                            int addPriority = CalcCellPriority(cell, null, kitePos, false, infection, chipId : chipNode.Value.ChipId, useChipId : true);
                            chooseCells.Add(new CellWeight() { Cell = cell, BasePriority = chipIds[i].BasePriority, AddPriority = addPriority });
                        }
                        else
                        {
                            if (priorities[idx] < chipIds[i].BasePriority)
                            {
                                priorities[idx] = chipIds[i].BasePriority;
                                int addPriority = chooseCells[cellIdxes[idx]].AddPriority;
                                chooseCells[cellIdxes[idx]] = new CellWeight() { Cell = cell, BasePriority = chipIds[i].BasePriority, AddPriority = addPriority };
                            }
                        }

                        return;
                    }
                    chipNode = chipNode.Next;
                }
            }
        }

        /// <summary>
        /// Walks the flow from a collection chip. At each cell inside the active rect, it adds the
        /// cell when the cell has destroyable chips and no avoid flag, then moves on until a
        /// collector is reached. Scores use the distance to collectCell, the start cell.
        /// </summary>
        private void TrySelectCollectCells(ICell cell, ICell collectCell, Position kitePos, CollectCellList ccl, int basePriority, bool infection)
        {
            bool inRect = LevelController.Inst.Level.ChessBoard.IsInActiveRect(cell.Pos);
            if (!inRect)
            {
                return;
            }

            // The start cell is never treated as blocking. Any other cell ends the walk when its
            // first destroyable chip blocks movement and either cannot be destroyed by a bonus or
            // is a red carpet.
            if (cell != collectCell)
            {
                ICellChip chip = cell.FirstDestroyableChip;
                if (chip != null && chip.CouldBlockMove)
                {
                    if (!chip.CouldDestroyByBonus || chip.ChipType == EChipType.CT_RedCarpet )
                    {
                        return;
                    }
                }
            }

            if (cell.HasDestroyableChips && !cell.HasFlag(targetAvoidFlag))
            {
                int addPriority = CalcCellPriority(cell, collectCell, kitePos, true, infection);
                ccl.Cells.Add(new CellWeight() { Cell = cell, BasePriority = basePriority, AddPriority = addPriority });
            }

            // A collector ends the path after its own cell has been considered.
            if (cell.Collector != null)
            {
                return;
            }

            // A straight portal is followed before the straight neighbour, and following either
            // ends this cell's branching; diagonals are tried only when neither can be followed.
            if (cell.NextStraightPortalCell != null)
            {
                TrySelectCollectCells(cell.NextStraightPortalCell, collectCell, kitePos, ccl, basePriority, infection);
                return;
            }

            if (cell.NextStraightCell != null && !Cell.IsPreStraightCellBlockByWall(cell,cell.NextStraightCell))
            {
                TrySelectCollectCells(cell.NextStraightCell, collectCell, kitePos, ccl, basePriority, infection);
                return;
            }

            // A diagonal neighbour is entered only when nothing feeds it straight or through a
            // portal and no wall blocks the diagonal step. Both diagonals may be walked, so the
            // path can branch.
            if (cell.NextLeftCell != null
                && cell.NextLeftCell.PreStraightCell == null
                && cell.NextLeftCell.PreStraightPortalCell == null
                && !Cell.IsPreDiagonalCellBlockByWall(cell,cell.NextLeftCell))
            {
                TrySelectCollectCells(cell.NextLeftCell, collectCell, kitePos, ccl, basePriority, infection);
            }

            if (cell.NextRightCell != null
                && cell.NextRightCell.PreStraightCell == null
                && cell.NextRightCell.PreStraightPortalCell == null
                && !Cell.IsPreDiagonalCellBlockByWall(cell, cell.NextRightCell))
            {
                TrySelectCollectCells(cell.NextRightCell, collectCell, kitePos, ccl, basePriority, infection);
            }
        }

        /// <summary>
        /// Sums over every rule entry in Data.cells that applies to this pass. Within one entry,
        /// each config type adds its best match, floored at 0, except anti-chip configs, which add
        /// up and count only when infection is set. For example, matching KT_Chips configs worth 5
        /// and 8 plus a matching KT_Distance worth 3 give 8 + 3 = 11 for that entry.
        /// </summary>
        private int CalcCellPriority(ICell cell, ICell collectCell, Position kitePos, bool isCollect, bool infection, uint chipId = 0, bool useChipId = false, bool notGoal = false)
        {
            int addPriority = 0;
            for (int i = 0; i < this.Data.cells.Count; i++)
            {
                // Infection rules apply only in the fallback pass with infection on; KC_Normal rules
                // apply only otherwise.
                bool useConfig = infection && notGoal;
                if (useConfig && this.Data.cells[i].cell_type == EKiteTargetCellType.KC_Normal 
                    || !useConfig && this.Data.cells[i].cell_type == EKiteTargetCellType.KC_Infection)
                {
                    continue;
                }

                int priorityOfChips = 0;
                int priorityOfCollect = 0;
                int priorityOfDistance = 0;
                int priorityOfAntiChips = 0;
                var configs = this.Data.cells[i].configs;
                for (int j = 0; j < configs.Count; j++)
                {
                    if (!infection && configs[j].type == EKiteTargetType.KT_AntiChips)
                    {
                        continue;
                    }

                    switch (configs[j].type)
                    {
                        case EKiteTargetType.KT_Chips:
                            var p = ApplyPriorityConfigChips(cell, configs[j], chipId, useChipId);
                            if (p > priorityOfChips)
                            {
                                priorityOfChips = p;
                            }
                            break;
                        case EKiteTargetType.KT_Collection:
                            // Collection distance scores only cells found by
                            // TrySelectCollectCells, which passes its start cell.
                            if (isCollect && collectCell != null)
                            {
                                var p1 = ApplyPriorityConfigCollect(cell, collectCell, configs[j]);
                                if (p1 > priorityOfCollect)
                                {
                                    priorityOfCollect = p1;
                                }
                            }
                            break;
                        case EKiteTargetType.KT_Distance:
                            var p2 = ApplyPriorityDistance(cell, kitePos, configs[j]);
                            if (p2 > priorityOfDistance)
                            {
                                priorityOfDistance = p2;
                            }
                            break;
                        case EKiteTargetType.KT_AntiChips:
                            var p3 = ApplyPriorityConfigAntiChips(cell, configs[j]);
                            priorityOfAntiChips += p3;
                            break;
                    }
                }
                addPriority += priorityOfChips + priorityOfCollect + priorityOfDistance + priorityOfAntiChips;
            }
            return addPriority;
        }

        /// <summary>
        /// KR_OR returns the priority for the first listed id the cell holds, restricted to the
        /// matched id when useChipId is set. KR_AND needs every listed id, so an empty list passes.
        /// KR_HeroPower needs a hero power with a positive initial chip count whose chip is in the
        /// cell, and any other relation scores 0.
        /// </summary>
        private int ApplyPriorityConfigChips(ICell cell, PBKiteTargetConfig config, uint chipId = 0, bool useChipId = false)
        {
            switch (config.relation)
            {
                case EKiteTargetRelation.KR_OR:
                    for (int i = 0; i < config.chip_ids.Count; i++)
                    {
                        if (useChipId && config.chip_ids[i] != chipId)
                            continue;

                        if (cell.HasChipId(config.chip_ids[i]))
                        {
                            return config.priority;
                        }
                    }
                    return 0;
                case EKiteTargetRelation.KR_AND:
                    for (int i = 0; i < config.chip_ids.Count; i++)
                    {
                        if (!cell.HasChipId(config.chip_ids[i]))
                        {
                            return 0;
                        }
                    }
                    return config.priority;
                case EKiteTargetRelation.KR_HeroPower:
                    var hp = LevelController.Inst.Level.HeroPower;
                    if (hp != null && hp.initChipCount > 0 && cell.HasChipId(hp.initChipId))
                    {
                        return config.priority;
                    }
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// Uses the same OR and AND tests as the chip configs, without the chip id filter or hero
        /// power; the caller adds these results instead of keeping the best.
        /// </summary>
        private int ApplyPriorityConfigAntiChips(ICell cell, PBKiteTargetConfig config)
        {
            switch (config.relation)
            {
                case EKiteTargetRelation.KR_OR:
                    for (int i = 0; i < config.chip_ids.Count; i++)
                    {
                        if (cell.HasChipId(config.chip_ids[i]))
                        {
                            return config.priority;
                        }
                    }
                    return 0;
                case EKiteTargetRelation.KR_AND:
                    for (int i = 0; i < config.chip_ids.Count; i++)
                    {
                        if (!cell.HasChipId(config.chip_ids[i]))
                        {
                            return 0;
                        }
                    }
                    return config.priority;
            }
            return 0;
        }

        /// <summary>
        /// Scores by Manhattan distance to the collection cell. Cell (2,5) and collection cell
        /// (2,3) are 2 apart, which matches KR_Greater with distance 1 or KR_Equal with distance 2.
        /// </summary>
        private int ApplyPriorityConfigCollect(ICell cell, ICell collectCell, PBKiteTargetConfig config)
        {
            var distance = DistanceBetweenCells(cell, collectCell);
            switch (config.relation)
            {
                case EKiteTargetRelation.KR_Equal:
                    if (distance == config.distance)
                    {
                        return config.priority;
                    }
                    break;
                case EKiteTargetRelation.KR_Greater:
                    if (distance > config.distance)
                    {
                        return config.priority;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Same test, measured from the kite's position.
        /// </summary>
        private int ApplyPriorityDistance(ICell cell, Position pos, PBKiteTargetConfig config)
        {
            var distance = DistanceBetweenCells(cell.Pos, pos);
            switch (config.relation)
            {
                case EKiteTargetRelation.KR_Equal:
                    if (distance == config.distance)
                    {
                        return config.priority;
                    }
                    break;
                case EKiteTargetRelation.KR_Greater:
                    if (distance > config.distance)
                    {
                        return config.priority;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Returns the configured priority without looking at either cell.
        /// </summary>
        private int ApplyPriorityHeropower(ICell cell, ICell collectCell, PBKiteTargetConfig config)
        {
            return config.priority;
        }

        /// <summary>
        /// Manhattan distance: (1,4) and (3,1) give 2 + 3 = 5.
        /// </summary>
        private uint DistanceBetweenCells(ICell cell0, ICell cell1)
        {
            return (uint)(Mathf.Abs(cell0.Pos.X - cell1.Pos.X) + Mathf.Abs(cell0.Pos.Y - cell1.Pos.Y));
        }

        private uint DistanceBetweenCells(Position pos0, Position pos1)
        {
            return (uint)(Mathf.Abs(pos0.X - pos1.X) + Mathf.Abs(pos0.Y - pos1.Y));
        }
    }
}
