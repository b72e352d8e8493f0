/*
 * Picks initial chips for board cells in a chipMap grid, trying to keep colored chips from forming
 * three in a row or a four-cell square pattern. FillEmptyCell fills random-group and birth-point
 * cells. FillBlockCell fills a given list of positions and returns what ended up there. Both
 * reject candidates through CanChipBeFillAt and redraw from a pool without the rejected id. If
 * some cell ran out of candidates, they run a second correction pass, and they finally call
 * NoMatch twice when a no-match map is given. NoMatch tries to change marked cells so that
 * swapping them with a neighbour creates no match. All random choices come from
 * LevelController.Inst.Random.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3.Editor;
using Mechanism;
using Utils = Mechanism.Share;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class InitialFilling
    {
        public InitialFilling()
        {
        }

        // 填充空白位
        public void FillEmptyCell(Dictionary<int2, List<PBBirthPattern>> fromBirthPoint,
            BirthPointSetting.Chip[,] chipMap, uint[,] nmMap,
            Dictionary<int2, uint> randGroup, Dictionary<int2, uint> groupRand,
            BirthPointSetting birthSetting)
        {
            // 处理随机组的话, 把随机组的部分填满到 chipMap
            if (groupRand != null)
            {
                // Random-group cells are written first and unconditionally, so birth-point cells
                // filled below already see them as neighbours; a birth-point entry at the same
                // position is skipped when the written id is non-zero.
                foreach (var item in groupRand)
                {
                    var chip = birthSetting.RandAnGroupElement(groupRand[item.Key], false);
                    chipMap[item.Key.x, item.Key.y] = chip;
                }
            }

            // Set when some cell rejected every candidate; it triggers the second pass below.
            bool stillHasMatch = false;
            foreach (var item in fromBirthPoint)
            {
                int2 cellIndex = item.Key;

                // A non-zero id means the cell already holds a chip, so it is kept as it is.
                if (chipMap[cellIndex.x, cellIndex.y].id > 0)
                {
                    continue;
                }

                // 可以生成的点
                List<PBBirthPattern> dropFrom = item.Value;
                BirthPointSetting.Chip birthChip = new BirthPointSetting.Chip();

                // A cell listed in randGroup draws from its group; otherwise it draws from its
                // drop patterns, with GetCount supplying how many of a given chip the map already
                // holds, and it stays untouched if it has no patterns.
                if ((randGroup != null) && randGroup.ContainsKey(cellIndex))
                {
                    birthChip = birthSetting.RandAnRandElement(randGroup[cellIndex]);
                }
                else
                {
                    // 从掉落池子里随机获取
                    if (dropFrom == null || dropFrom.Count == 0)
                    {
                        continue;
                    }

                    birthChip = birthSetting.RandAnDroppedElement(dropFrom, (x) =>
                    {
                        return GetCount(chipMap, x);
                    });
                }

                // 位置的实际情况检查
                if (!CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                {
                    List<BirthPointSetting.Chip> list = null;
                    if ((randGroup != null) && randGroup.ContainsKey(cellIndex))
                    {
                        list = birthSetting.GetAllRandGroupElement(randGroup[cellIndex]);
                    }
                    else
                    {
                        list = birthSetting.GetAllDefaultElement();
                    }

                    // 如果刷新的不合适,把列表中删除
                    list.RemoveAll(type => type.id == birthChip.id);

                    if (list.Count > 0)
                    {
                        // Picks one of the remaining candidates at random.
                        var index = LevelController.Inst.Random.NextInt((uint)list.Count);
                        birthChip = list[(int)index];

                        // When every candidate has been removed, the loop ends with the last
                        // rejected chip still in birthChip; that chip is written anyway and
                        // stillHasMatch is set.
                        while (list.Count > 0 && !CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                        {
                            list.RemoveAll(type => type.id == birthChip.id);
                            if (list.Count > 0)
                            {
                                index = LevelController.Inst.Random.NextInt((uint)list.Count);
                                birthChip = list[(int)index];
                            }
                            else
                            {
                                stillHasMatch = true;
                            }
                        }
                    }
                    else
                    {
                        // With no alternative at all, the cell is left empty with id 0.
                        birthChip.id = 0;
                    }
                }

                chipMap[cellIndex.x, cellIndex.y] = birthChip;
            }

            // The second pass re-checks every filled birth-point cell against the completed map,
            // because cells filled later in the first pass became neighbours of earlier ones.
            if (stillHasMatch)
            {
                DebugWrapper.GetInstance().Log("stillHasMatch");
                foreach (var item in fromBirthPoint)
                {
                    int2 cellIndex = item.Key;

                    // Empty cells are not refilled here.
                    if (chipMap[cellIndex.x, cellIndex.y].id == 0)
                    {
                        continue;
                    }

                    BirthPointSetting.Chip birthChip = chipMap[cellIndex.x, cellIndex.y];

                    // 可以生成的点
                    List<PBBirthPattern> dropFrom = item.Value;

                    // 检查位置的实际情况
                    if (!CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                    {
                        List<BirthPointSetting.Chip> list = null;
                        if ((randGroup != null) && randGroup.ContainsKey(cellIndex))
                        {
                            list = birthSetting.GetAllRandGroupElement(randGroup[cellIndex]);
                        }
                        else
                        {
                            // Here the fallback pool is the cell's whole drop list rather than the
                            // default list.
                            list = birthSetting.GetAllDroppedElement(dropFrom);
                        }

                        list.RemoveAll(type => type.id == birthChip.id);
                        if (list.Count > 0)
                        {
                            uint index = LevelController.Inst.Random.NextInt((uint)list.Count);
                            birthChip = list[(int)index];
                            while (list.Count > 0 && !CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                            {
                                list.RemoveAll(type => type.id == birthChip.id);
                                if (list.Count > 0)
                                {
                                    index = LevelController.Inst.Random.NextInt((uint)list.Count);
                                    birthChip = list[(int)index];
                                }
                                else
                                {
                                    // A cell that exhausts its pool in this pass is emptied, which
                                    // also ends the loop.
                                    birthChip.id = 0;
                                    DebugWrapper.GetInstance().Log("I can handle this condition");
                                }
                            }
                        }
                        else
                        {
                            birthChip.id = 0;
                        }

                        // Only cells that failed the check are rewritten.
                        chipMap[cellIndex.x, cellIndex.y] = birthChip;
                    }
                }
            }

            // 不能自动消除
            if (nmMap != null)
            {
                // The no-match sweep runs twice; the second sweep starts from the map as the first
                // one left it, including the cells it changed.
                NoMatch(nmMap, chipMap, birthSetting);
                NoMatch(nmMap, chipMap, birthSetting);
            }
        }

        // 填充 Block 元素, 防止生成颜色块
        public Dictionary<int2, BirthPointSetting.Chip> FillBlockCell(List<int2> chipPosList,
            BirthPointSetting.Chip[,] chipMap, uint[,] nmMap, BirthPointSetting birthPointSetting)
        {
            // A null list yields null rather than an empty dictionary.
            if (chipPosList == null)
            {
                return null;
            }

            bool stillHasMatch = false;
            foreach (int2 cellIndex in chipPosList)
            {
                // Cells that already hold a chip are kept and still appear in the result.
                if (chipMap[cellIndex.x, cellIndex.y].id > 0)
                {
                    continue;
                }

                // Unlike FillEmptyCell, candidates come only from RandAnElement and the default
                // element list, with no groups or drop patterns.
                BirthPointSetting.Chip birthChip = birthPointSetting.RandAnElement();
                // 位置的实际情况检查
                if (!CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                {
                    List<BirthPointSetting.Chip> list = birthPointSetting.GetAllDefaultElement();

                    // 如果刷新的不合适,把列表中删除
                    list.RemoveAll(type => type.id == birthChip.id);
                    if (list.Count > 0)
                    {
                        uint index = LevelController.Inst.Random.NextInt((uint)list.Count);
                        birthChip = list[(int)index];
                        while (list.Count > 0 && !CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                        {
                            list.RemoveAll(type => type.id == birthChip.id);
                            if (list.Count > 0)
                            {
                                index = LevelController.Inst.Random.NextInt((uint)list.Count);
                                birthChip = list[(int)index];
                            }
                            else
                            {
                                // Exhausting the list leaves the last rejected chip in place; the
                                // flag starts the re-check pass below.
                                stillHasMatch = true;
                            }
                        }
                    }
                    else
                    {
                        birthChip.id = 0;
                    }
                }

                chipMap[cellIndex.x, cellIndex.y] = birthChip;
            }

            if (stillHasMatch)
            {
                DebugWrapper.GetInstance().Log("stillHasMatch");
                foreach (int2 cellIndex in chipPosList)
                {
                    // Ids are unsigned, so this skips only empty cells.
                    if (chipMap[cellIndex.x, cellIndex.y].id <= 0)
                    {
                        continue;
                    }

                    BirthPointSetting.Chip birthChip = chipMap[cellIndex.x, cellIndex.y];

                    // 检查位置的实际情况
                    if (!CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                    {
                        List<BirthPointSetting.Chip> list = birthPointSetting.GetAllDefaultElement();

                        list.RemoveAll(type => type.id == birthChip.id);
                        if (list.Count > 0)
                        {
                            uint index = LevelController.Inst.Random.NextInt((uint)list.Count);
                            birthChip = list[(int)index];

                            while (list.Count > 0 &&
                                !CanChipBeFillAt(cellIndex.x, cellIndex.y, birthChip.id, chipMap))
                            {
                                list.RemoveAll(type => type.id == birthChip.id);
                                if (list.Count > 0)
                                {
                                    index = LevelController.Inst.Random.NextInt((uint)list.Count);
                                    birthChip = list[(int)index];
                                }
                                else
                                {
                                    // A cell with no valid chip in the second pass is emptied.
                                    birthChip.id = 0;
                                    DebugWrapper.GetInstance().Log("I can handle this condition");
                                }
                            }
                        }
                        else
                        {
                            birthChip.id = 0;
                        }

                        chipMap[cellIndex.x, cellIndex.y] = birthChip;
                    }
                }
            }

            // 不能自动消除
            if (nmMap != null)
            {
                NoMatch(nmMap, chipMap, birthPointSetting);
                NoMatch(nmMap, chipMap, birthPointSetting);
            }

            // Holds one entry per listed position with its final chip, including cells that were
            // pre-filled or emptied; a repeated position makes Dictionary.Add throw
            // ArgumentException.
            Dictionary<int2, BirthPointSetting.Chip> result = new Dictionary<int2, BirthPointSetting.Chip>();
            foreach (var item in chipPosList)
            {
                result.Add(item, chipMap[item.x, item.y]);
            }

            return result;
        }

        // 统计 chipMap 内某个 chipId 的个数
        private uint GetCount(BirthPointSetting.Chip[,] chipMap, uint chipId)
        {
            // Scans the whole grid, so each call costs width times height; FillEmptyCell reaches
            // it through the drop-selection callback.
            uint count = 0;
            for (int x = 0; x < chipMap.GetLength(0); x++)
            {
                for (int y = 0; y < chipMap.GetLength(1); y++)
                {
                    var item = chipMap[x, y];
                    if (item.id == chipId)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        // 检查刷出这种类型是否合法
        private bool CanChipBeFillAt(int x, int y, uint chipId, BirthPointSetting.Chip[,] chipMap)
        {
            uint item = chipId;
            // Only colored chips are constrained; any other chip type is accepted wherever it
            // lands.
            PBChip chip = LevelManager.instance.GetChipData(item);

            // 目标是非颜色物体，可以自由刷新
            if (chip.chip_type != EChipType.CT_Color)
            {
                return true;
            }

            // 三个成行
            if (x - 1 >= 0 && item == chipMap[x - 1, y].id
                && x + 1 < chipMap.GetLength(0) && item == chipMap[x + 1, y].id)
            {
                return false;
            }

            if (y - 1 >= 0 && item == chipMap[x, y - 1].id
                && y + 1 < chipMap.GetLength(1) && item == chipMap[x, y + 1].id)
            {
                return false;
            }

            // 三个相邻
            if (x - 2 >= 0 && item == chipMap[x - 1, y].id && item == chipMap[x - 2, y].id)
            {
                return false;
            }

            if (y - 2 >= 0 && item == chipMap[x, y - 1].id && item == chipMap[x, y - 2].id)
            {
                return false;
            }

            if (x + 2 < chipMap.GetLength(0) && item == chipMap[x + 1, y].id && item == chipMap[x + 2, y].id)
            {
                return false;
            }

            if (y + 2 < chipMap.GetLength(1) && item == chipMap[x, y + 1].id && item == chipMap[x, y + 2].id)
            {
                return false;
            }

            // 4个四方步
            if (IsChipInSquare(x, y, chipId, chipMap))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each straight side, tests the three cells reached by rotating that side 0, 1 and 2
        /// steps from (x, y). It returns true as soon as all three are on the grid and hold chipId,
        /// which with (x, y) makes four matching cells. Any cell that is out of bounds or holds a
        /// different id rejects that side.
        /// </summary>
        private bool IsChipInSquare(int x, int y, uint chipId, BirthPointSetting.Chip[,] chipMap)
        {
            bool isSuccess = true;
            foreach (var side in Utils.straightSides)
            {
                isSuccess = true;
                for (int order = 0; order < 3; order++)
                {
                    var offset = Utils.SideOffset(Utils.RotateSide(side, order));
                    offset.x += x;
                    offset.y += y;
                    if (offset.x >= chipMap.GetLength(0) || offset.y >= chipMap.GetLength(1)
                        || offset.x < 0 || offset.y < 0 || chipMap[offset.x, offset.y].id != chipId)
                    {
                        isSuccess = false;
                        break;
                    }
                }

                if (isSuccess)
                {
                    break;
                }
            }

            return isSuccess;
        }

        // 返回指定棋子匹配的是哪几个位置
        public List<int2> GetChipMatch(int x, int y, uint chipId, BirthPointSetting.Chip[,] chipMap)
        {
            var chipTemp = chipId;
            List<int2> result = new List<int2>();

            if (x - 1 >= 0 && chipTemp == chipMap[x - 1, y].id && x + 1 < chipMap.GetLength(0)
                && chipTemp == chipMap[x + 1, y].id)
            {
                result.Add(new int2(x - 1, y));
                result.Add(new int2(x, y));
                result.Add(new int2(x + 1, y));
                return result;
            }

            if (y - 1 >= 0 && chipTemp == chipMap[x, y - 1].id && y + 1 < chipMap.GetLength(1)
                && chipTemp == chipMap[x, y + 1].id)
            {
                result.Add(new int2(x, y - 1));
                result.Add(new int2(x, y));
                result.Add(new int2(x, y + 1));
                return result;
            }

            if (x - 2 >= 0 && chipTemp == chipMap[x - 1, y].id && chipTemp == chipMap[x - 2, y].id)
            {
                result.Add(new int2(x - 1, y));
                result.Add(new int2(x - 2, y));
                result.Add(new int2(x, y));
                return result;
            }

            if (y - 2 >= 0 && chipTemp == chipMap[x, y - 1].id && chipTemp == chipMap[x, y - 2].id)
            {
                result.Add(new int2(x, y));
                result.Add(new int2(x, y - 1));
                result.Add(new int2(x, y - 2));
                return result;
            }

            if (x + 2 < chipMap.GetLength(0) && chipTemp == chipMap[x + 1, y].id &&
                chipTemp == chipMap[x + 2, y].id)
            {
                result.Add(new int2(x, y));
                result.Add(new int2(x + 1, y));
                result.Add(new int2(x + 2, y));
                return result;
            }

            if (y + 2 < chipMap.GetLength(1) && chipTemp == chipMap[x, y + 1].id &&
                chipTemp == chipMap[x, y + 2].id)
            {
                result.Add(new int2(x, y));
                result.Add(new int2(x, y + 1));
                result.Add(new int2(x, y + 2));
                return result;
            }

            if (IsChipInSquare(x, y, chipTemp, chipMap))
            {
                result.Add(new int2(x, y));
                result.AddRange(GetChipInSquare(x, y, chipTemp, chipMap));
                return result;
            }


            return result;
        }

        /// <summary>
        /// Mirrors IsChipInSquare but keeps the cells it visits. The list is cleared for each side,
        /// so after a side fully matches it holds that side's three cells. The only caller here
        /// uses it after IsChipInSquare returned true.
        /// </summary>
        private List<int2> GetChipInSquare(int x, int y, uint chipId, BirthPointSetting.Chip[,] chipMap)
        {
            bool isSuccess = true;
            List<int2> result = new List<int2>();

            foreach (var side in Utils.straightSides)
            {
                isSuccess = true;
                result.Clear();
                for (int order = 0; order < 3; order++)
                {
                    var offset = Utils.SideOffset(Utils.RotateSide(side, order));
                    offset.x += x;
                    offset.y += y;
                    if (offset.x >= chipMap.GetLength(0) || offset.y >= chipMap.GetLength(1)
                        || offset.x < 0 || offset.y < 0 || chipMap[offset.x, offset.y].id != chipId)
                    {
                        isSuccess = false;
                        break;
                    }

                    result.Add(offset);
                }

                if (isSuccess)
                {
                    break;
                }
            }

            return result;
        }

        // 尽量不可消除
        private void NoMatch(uint[,] mapNM, BirthPointSetting.Chip[,] chipMap, BirthPointSetting birthPointSetting)
        {
            // For each cell marked non-zero in mapNM, tries the four neighbours as swap partners
            // and replaces the cell's chip until no swap would let it form a match at the
            // neighbour's position.
            int lenX = mapNM.GetLength(0);
            int lenY = mapNM.GetLength(1);
            int2[] offsets = { int2.down, int2.left, int2.up, int2.right };
            for (int x = 0; x < lenX; x++)
            {
                for (int y = 0; y < lenY; y++)
                {
                    if (mapNM[x, y] > 0)
                    {
                        var element = chipMap[x, y];
                        // A fresh default pool for each marked cell; rejected chips are removed
                        // from it, so each one is tried at most once for that cell.
                        var allElement = birthPointSetting.GetAllDefaultElement();

                        for (int i = 0; i < offsets.Length; i++)
                        {
                            var offset = offsets[i];
                            int2 index = new int2(x + offset.x, y + offset.y);
                            if (index.x >= lenX || index.y >= lenY || index.x < 0 || index.y < 0)
                            {
                                continue;
                            }

                            // Simulates the swap: the neighbour's chip moves to (x, y) and the
                            // original chip moves to the neighbour, then element is tested at the
                            // neighbour's position against the swapped map.
                            var empty = chipMap[x, y];
                            chipMap[x, y] = chipMap[index.x, index.y];
                            chipMap[index.x, index.y] = empty;
                            while (!CanChipBeFillAt(index.x, index.y, element.id, chipMap))
                            {
                                allElement.Remove(element);
                                // If the pool runs out, the last rejected chip is kept.
                                if (allElement.Count <= 0)
                                {
                                    DebugWrapper.GetInstance().Log("Can not find right chip");
                                    break;
                                }

                                // A replacement must pass all four directions, so i is reset to -1
                                // and the for loop restarts from the first neighbour once this
                                // swap is undone.
                                i = -1;
                                DebugWrapper.GetInstance().Log($"{index}  {x} {y}  {element}");
                                uint elementIndex = LevelController.Inst.Random.NextInt((uint)allElement.Count);
                                element = allElement[(int)elementIndex];
                            }

                            // Undoes the swap so later directions and cells see the unswapped map.
                            empty = chipMap[x, y];
                            chipMap[x, y] = chipMap[index.x, index.y];
                            chipMap[index.x, index.y] = empty;
                        }

                        // The chosen chip is written only after every direction has been tried,
                        // and it may be the original one.
                        chipMap[x, y] = element;
                    }
                }
            }
        }
    }
}
