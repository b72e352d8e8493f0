/*
 * Detects when a match-three grid has no swap that would form a match (a stalemate) and rearranges
 * chip types until a swap exists and no match is already on the board. Callers pass a list of Cell
 * objects and a grid indexed [x, y] that holds chip types, with negative values treated as
 * unusable positions. ExchangeChips keeps the list and the grid in step: it writes the types into
 * the grid, then swaps positions and slot flags between the two Cell objects. CheckAndReshuffle
 * first tries up to four random shuffles and then an exhaustive search of one or two pairwise
 * swaps. CheckAndDeStalemate goes straight to that search and also acts on matches already on the
 * board. Both first run CanShuffle, which rejects boards that cannot be helped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// The only state kept between calls is the random source, the swap-with-empty flag, the recursion
/// counter and a scratch dictionary; the board itself is always passed in.
/// </summary>
public class Reshuffle
{
    /// <summary>
    /// The type stays with the object, while x, y and the three flags travel together through
    /// Exchange, so the flags always describe the grid position the object currently occupies.
    /// </summary>
    public class Cell
    {
        public int x;
        public int y;
        public int type;
        /// <summary>
        /// HasSwapMatch only lets a swap start from a cell with isFree set, or land on one, and
        /// CanShuffle needs at least two such cells.
        /// </summary>
        public bool isFree;
        /// <summary>
        /// Non-matchable cells are left out of ListToMap, HasDirectMatch, IsValidForMatch, random
        /// shuffling and swap checks.
        /// </summary>
        public bool matchable = true;
        /// <summary>
        /// Cells without this flag are never moved by Shuffle or the pairwise search, and
        /// DeStalemate drops them from its candidates.
        /// </summary>
        public bool reshuffleble = true;

        /// <summary>
        /// Set once in the constructor; isDirty compares the current position against it to tell
        /// whether the chip ended up somewhere else.
        /// </summary>
        public int initX { get; private set; } 
        public int initY { get; private set; }

        public Cell(int x, int y, int type, bool isFreeCell, bool matchable, bool reshuffleble)
        {
            initX = this.x = x;
            initY = this.y = y;
            this.type = type;
            this.isFree = isFreeCell;
            this.matchable = matchable;
            this.reshuffleble = reshuffleble;
        }
        public bool isDirty {
            get {
                return this.x != this.initX || this.y != this.initY;
            }
        }
        /// <summary>
        /// Swaps coordinates and the three slot flags with cell but keeps each object's type.
        /// Example: A(0,0, type 3, free) and B(1,0, type 5, not free) become A(1,0, type 3, not
        /// free) and B(0,0, type 5, free). The grid is not touched here; ExchangeChips writes it
        /// before calling this.
        /// </summary>
        public void Exchange(Cell cell) {
            Cell that = this;
            Cell other = cell;
            int oldx = that.x;
            int oldy = that.y;
            bool oldisFree = that.isFree;
            bool oldmatchable = that.matchable;
            bool oldreshuffleble = that.reshuffleble;
            that.isFree = other.isFree;
            other.isFree = oldisFree;
            that.matchable = other.matchable;
            other.matchable = oldmatchable;
            that.reshuffleble = other.reshuffleble;
            other.reshuffleble = oldreshuffleble;
            that.x = other.x;
            that.y = other.y;
            other.x = oldx;
            other.y = oldy;
        }
        public override string ToString()
        {
            return string.Format("x:{0},y:{1},t:{2},f:{3},m:{4},r:{5}", x, y, type, isFree, matchable, reshuffleble);
        }
    }

    /// <summary>
    /// Rand passes it the upper bound and uses the result as a list index; when it is null, Rand
    /// falls back to UnityEngine.Random.
    /// </summary>
    private System.Func<uint, uint> onRand;
    /// <summary>
    /// Reset by both public entry points and counted only by DeStalemate, which gives up once the
    /// count exceeds 40.
    /// </summary>
    int recursionCount;

    /// <summary>
    /// Neighbour offsets named down, left, up and right, tried in this order by HasSwapMatch,
    /// FindCellsForMatch and DeMatch.
    /// </summary>
    private Mechanism.int2[] directions = new Mechanism.int2[]{
        Mechanism.int2.down, Mechanism.int2.left,
        Mechanism.int2.up, Mechanism.int2.right
    };

    public Reshuffle()
    {
    }

    /// <summary>
    /// Meant to run before the checks; without it onRand stays null and canSwapWithEmpty stays
    /// false.
    /// </summary>
    public void Init(Func<uint, uint> onRand,bool canSwapWithEmpty)
    {
        this.onRand = onRand;
        this.canSwapWithEmpty = canSwapWithEmpty;
    }

    /// <summary>
    /// When true, HasSwapMatch also counts swaps into a grid position that has a non-negative value
    /// but no Cell in the list.
    /// </summary>
    bool canSwapWithEmpty;

    /// <summary>
    /// Returns 0 when some swap already makes a match. Otherwise it returns DoReshuffle's result: 1
    /// after a successful rearrangement, -1 when CanShuffle rejects the board or nothing was found.
    /// Unlike CheckAndDeStalemate, a match already on the board does not trigger anything here.
    /// </summary>
    public int CheckAndReshuffle(List<Cell> cells, int[,] allCells)
    {
        recursionCount = 0;
        if (IsStalemate(cells, allCells))
        {
            return DoReshuffle(cells, allCells);
        }
        return 0;
    }
    
    /// <summary>
    /// Can be called without a stalemate check, but it still refuses boards CanShuffle rejects.
    /// When OnShuffle fails, the random shuffles it made stay applied.
    /// </summary>
    public int DoReshuffle(List<Cell> cells, int[,] allCells)
    {
        int r = CanShuffle(cells, allCells);
        if (r != 1)
        {
            DebugWrapper.GetInstance().Log("Lose");
            return -1;
        }
        if (OnShuffle(cells, allCells))
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Tries up to four random shuffles and stops at the first layout that has a possible swap and
    /// no ready-made match. Each try shuffles the result of the one before. If all four fail, the
    /// pairwise search starts from the last layout.
    /// </summary>
    bool OnShuffle(List<Cell> cells,int[,] allCells)
    {
        DebugWrapper.GetInstance().Log("OnShuffle");
        bool stalemate = true;
        bool directmatch = true;
        for(int i = 0; i < 4; i++)
        {
            Shuffle(cells, allCells);
            stalemate = IsStalemate(cells, allCells);
            directmatch = HasDirectMatch(cells, allCells);
            if (!stalemate && !directmatch)
            {
                break;
            }
        }
        if (stalemate || directmatch)
        {
            return DeStalemateP2P(cells, allCells);
        }
        else {
            return true;
        }
    }
    /// <summary>
    /// Makes one random pass. Each matchable, reshuffleable cell is exchanged with a randomly
    /// picked cell, and the exchange happens only if the pick can move too. Picking the cell itself
    /// leaves the board unchanged. The list order never changes, only the coordinates inside the
    /// cells.
    /// </summary>
    void Shuffle(List<Cell> targetChips,int[,] allCells)
    {
        foreach (var item in targetChips)
        {
            if(!(item.matchable && item.reshuffleble))
            {
                continue;
            }
            var item2 = targetChips[(int)Rand((uint)targetChips.Count)];
            if (item2.matchable && item2.reshuffleble)
            {
                ExchangeChips(item, item2, allCells);
            }
        }
    }
    /// <summary>
    /// Return codes are 2 for a single cell, 3 when fewer than two cells are free, 6 when no grid
    /// value occurs three times, 7 when no free reshuffleable cell has room for a match, and 1 when
    /// reshuffling may go ahead. Callers only tell 1 apart from the rest.
    /// </summary>
    int CanShuffle(List<Cell> targetChips, int[,] allCells)
    {
        if (targetChips.Count == 1)
        {
            return 2;
        }
        int n = 0;
        foreach (var item in targetChips)
        {
            if (item.isFree)
            {
                // Counting stops at two because only that threshold is tested below.
                if (++n > 1)
                {
                    break;
                }
            }
        }
        if (n < 2)
        {
            return 3;
        }
        if (!HasEnoughChip(allCells))
        {
            return 6;
        }
        if (!HasEnoughCell(targetChips, allCells))
        {
            return 7;
        }
        return 1;
    }

    /// <summary>
    /// Scratch counts reused by HasEnoughChip and cleared at the start of each call.
    /// </summary>
    Dictionary<int, int> tempTypeCount = new Dictionary<int, int>();
    /// <summary>
    /// Returns true as soon as any grid value appears a third time. Example: the values 4, 1, 4, 4
    /// return true at the last 4; if no value reaches three, the result is false.
    /// </summary>
    bool HasEnoughChip(int[,] allCells)
    {
        tempTypeCount.Clear();
        foreach (var type in allCells)
        {
            if (tempTypeCount.ContainsKey(type))
            {
                tempTypeCount[type]++;
                if (tempTypeCount[type] > 2)
                {
                    return true;
                }
            }
            else
            {
                tempTypeCount.Add(type, 1);
            }
        }
        return false;
    }
    /// <summary>
    /// Looks for at least one free, reshuffleable cell whose surroundings, as judged by the
    /// overload below, have enough playable positions to hold a match.
    /// </summary>
    bool HasEnoughCell(List<Cell> targetChips, int[,] allCells)
    {
        foreach (var item in targetChips)
        {
            if (item.reshuffleble && item.isFree)
            {
                if (HasEnoughCell(item, allCells))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Looks only at IsValidCell and never at types. It accepts x-1 and x-2 on the same row with
    /// one more position beside them, y-1 and y-2 in the same column, or the block (x-1,y),
    /// (x,y-1), (x-1,y-1) with one position touching that block.
    /// </summary>
    bool HasEnoughCell(Cell targetChip, int[,] allCells)
    {
        var item = targetChip;
        int x = item.x;
        int y = item.y;
        if (IsValidCell(x - 1, y, allCells) && IsValidCell(x - 2, y, allCells))
        {
            if (IsValidCell(x - 1, y - 1, allCells) ||
                IsValidCell(x - 1, y + 1, allCells) ||
                IsValidCell(x - 2, y - 1, allCells) ||
                IsValidCell(x - 2, y + 1, allCells) ||
                IsValidCell(x - 3, y, allCells)
                )
            {
                return true;
            }
        }
        if (IsValidCell(x, y - 1, allCells) && IsValidCell(x, y - 2, allCells))
        {
            if (IsValidCell(x - 1, y - 1, allCells) ||
                IsValidCell(x + 1, y + 1, allCells) ||
                IsValidCell(x - 1, y - 2, allCells) ||
                IsValidCell(x + 1, y - 2, allCells) ||
                IsValidCell(x, y - 3, allCells)
                )
            {
                return true;
            }
            else
            {
                return true;
            }
        }
        if (IsValidCell(x - 1, y, allCells) && IsValidCell(x, y - 1, allCells) && IsValidCell(x - 1, y - 1, allCells))
        {
            if (IsValidCell(x + 1, y, allCells) ||
                IsValidCell(x + 1, y - 1, allCells) ||
                IsValidCell(x - 2, y, allCells) ||
                IsValidCell(x - 2, y - 1, allCells) ||
                IsValidCell(x - 1, y + 1, allCells) ||
                IsValidCell(x, y + 1, allCells) ||
                IsValidCell(x - 1, y - 2, allCells) ||
                IsValidCell(x, y - 2, allCells)
                )
            {
                return true;
            }

        }
        return false;
       
    }
    
    /// <summary>
    /// A position counts when it lies inside the grid and its value is not negative; HasSwapMatch
    /// skips negative values in the same way.
    /// </summary>
    bool IsValidCell(int x, int y, int[,] allCells)
    {
        if (x < 0 || x >= allCells.GetLength(0))
        {
            return false;
        }
        if (y < 0 || y >= allCells.GetLength(1))
        {
            return false;
        }
        if (allCells[x, y] < 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Acts when no swap is possible or when a match already sits on the board. It skips random
    /// shuffling and goes straight to DeStalemateP2P, which changes at most two pairs of cells.
    /// Returns 0 when nothing is needed, 1 on success, and -1 when the board is rejected or no pair
    /// of swaps helps.
    /// </summary>
    public int CheckAndDeStalemate(List<Cell> cells, int[,] allCells)
    {
        recursionCount = 0;
        bool stalemate = IsStalemate(cells, allCells);
        bool directmatch = HasDirectMatch(cells, allCells);
        if (stalemate || directmatch)
        {
            int r = CanShuffle(cells, allCells);
            if (r != 1)
            {
                DebugWrapper.GetInstance().Log("Lose");
                return -1;
            }
            if (DeStalemateP2P(cells, allCells))
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// FindSameColorForMatch picks three same-type positions, and FindCellsForMatch picks a source
    /// cell plus two positions that line up with one of its neighbours. Their types are then
    /// exchanged so the same-type chips fill that pattern. DeMatch next breaks up direct matches
    /// while leaving the pattern positions locked, and OnShuffle runs again if the board is still
    /// bad.
    /// </summary>
    [Obsolete("Use DeStalemateP2P instead ")]
    bool DeStalemate(List<Cell> targetChips, int[,] allCells)
    {
        DebugWrapper.GetInstance().Log("DeStalemate");
        // The counter starts at 0 after a reset, so up to 41 calls proceed before this returns
        // false.
        if (recursionCount++ > 40)
        {
            return false;
        }
        List<Cell> mayChangeList = targetChips.FindAll(x => x.reshuffleble);
        //找到同类型的cell
        List<Mechanism.int2> cells1 = FindSameColorForMatch(mayChangeList);
        //找到可以交换后构成match的cell
        List<Mechanism.int2> cells2 = FindCellsForMatch(mayChangeList, true);
        // If no pattern uses only free neighbours, the search is repeated with any neighbour in
        // the list.
        if (cells2 == null)
        {
            cells2 = FindCellsForMatch(mayChangeList, false);
        }
        if (cells2 != null && cells1 != null)
        {
            //移除他们的交集
            cells1.RemoveAll(x => cells2.Contains(x));
            // Positions found in both lists are dropped from cells1 only; the swaps then pair the
            // two lists by index, up to the shorter length.
            for (int i = 0, j = Mathf.Min(cells1.Count, cells2.Count); i < j; i++)
            {
                Mechanism.int2 pos1 = cells1[i];
                Mechanism.int2 pos2 = cells2[i];
                ExchangeChips(pos1.x, pos1.y, pos2.x, pos2.y, targetChips, allCells);
                Cell cell = GetChip(pos2.x, pos2.y, targetChips);
            }
        }
        //DeMatch可以在不影响原来的match的情况下进行交换
        DeMatch(mayChangeList, allCells, cells2);
        // If the board still has no swap or already has a match, the random shuffle path runs
        // again before true is returned.
        if (IsStalemate(targetChips, allCells) || HasDirectMatch(targetChips, allCells))
        {
            DebugWrapper.GetInstance().Log("Need to restart reshuffle");
            OnShuffle(targetChips, allCells);
        }
        return true;
    }

    /// <summary>
    /// Searches every pair of reshuffleable cells (i before k): it swaps them and stops if the
    /// board now has a possible swap and no direct match. Otherwise it tries every second pair
    /// among the other reshuffleable cells on top of the first, then undoes the first swap. On
    /// false every exchange has been reverted, so the board is as it was on entry. The work grows
    /// with the fourth power of the list size, and each step runs full stalemate and match checks.
    /// </summary>
    bool DeStalemateP2P(List<Cell> targetChips, int[,] allCells)
    {
        DebugWrapper.GetInstance().Log("DeStalemateP2P");
        for (int i = 0, j = targetChips.Count; i < j; i++)
        {
            Cell p1 = targetChips[i];
            if (!p1.reshuffleble)
            {
                continue;
            }
            for (int k = i + 1; k < j; k++)
            {
                Cell p2 = targetChips[k];
                if (!p2.reshuffleble)
                {
                    continue;
                }
                ExchangeChips(p1, p2, allCells);
                if (!IsStalemate(targetChips, allCells) && !HasDirectMatch(targetChips, allCells))
                {
                    return true;
                }
                //从局内继续找
                for (int l = 0; l < j; l++)
                {
                    if (l == i || l == k)
                    {
                        continue;
                    }
                    Cell p3 = targetChips[l];
                    if (!p3.reshuffleble)
                    {
                        continue;
                    }

                    // Because m starts at l, each cell is also paired with itself, and that
                    // exchange changes nothing.
                    for (int m = l; m < j; m++)
                    {
                        if (m == i || m == k)
                        {
                            continue;
                        }
                        Cell p4 = targetChips[m];
                        if (!p4.reshuffleble)
                        {
                            continue;
                        }
                        ExchangeChips(p3, p4, allCells);
                        if (!IsStalemate(targetChips, allCells) && !HasDirectMatch(targetChips, allCells))
                        {
                            return true;
                        }
                        // Undo the second swap before trying the next, so only the first pair
                        // stays applied.
                        ExchangeChips(p3, p4, allCells);
                    }
                }
                // Undo the first swap so the next pair starts from the layout on entry.
                ExchangeChips(p1, p2, allCells);
            }
        }

        return false;
    }

    /// <summary>
    /// Works on a local type map of the matchable cells, with 0 for every other position. Each
    /// accepted swap is mirrored into the cells and the grid through ExchangeChips, so all three
    /// stay in step. For each position in a direct match, it tries to swap an unlocked member with
    /// a neighbour of a different type. The swap is kept only if the chip moved onto the
    /// neighbour's spot forms no match there.
    /// </summary>
    void DeMatch(List<Cell> list, int[,] allCells, List<Mechanism.int2> lockedPos)
    {
        int[,] map = ListToMap(list, allCells.GetLength(0), allCells.GetLength(1));

        for (int i = 0; i < map.GetLength(0); i++)
        {
            for (int j = 0; j < map.GetLength(1); j++)
            {
                // Zero marks positions without a matchable chip.
                if (map[i, j] == 0)
                {
                    continue;
                }
                List<Mechanism.int2> list1 = GetDirectMatch(i, j, map[i, j], map);
                // GetDirectMatch returns an empty list when there is no match, and three or four
                // positions otherwise.
                if (list1.Count > 2)
                {
                    DebugWrapper.GetInstance().Log("DeMatch");
                    bool exchanged = false;
                    for (int k = 0; k < list1.Count; k++)
                    {
                        exchanged = false;
                        var one = list1[k];
                        if (lockedPos.Contains(one))
                        {
                            continue;
                        }
                        for (int m = 0; m < directions.Length; m++)
                        {
                            int x = one.x + directions[m].x;
                            int y = one.y + directions[m].y;
                            if (x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1))
                            {
                                continue;
                            }
                            if (map[x, y] == 0)
                            {
                                continue;
                            }
                            if (map[x, y] == map[one.x, one.y])
                            {
                                continue;
                            }
                            if (lockedPos.Contains(new Mechanism.int2(x, y)))
                            {
                                continue;
                            }
                            if (GetChip(x, y, list) == null)
                            {
                                continue;
                            }
                            // The swap is tried on the map first; it goes to the real cells only
                            // if the test passes, and is undone otherwise.
                            int cache = map[one.x, one.y];
                            map[one.x, one.y] = map[x, y];
                            map[x, y] = cache;
                            if (CanChipBeFillAt(x, y, map[x, y], map))
                            {
                                ExchangeChips(one.x, one.y, x, y, list, allCells);
                                DebugWrapper.GetInstance().Log("RedeMatch success 1");
                                exchanged = true;
                                break;
                            }
                            else
                            {
                                cache = map[one.x, one.y];
                                map[one.x, one.y] = map[x, y];
                                map[x, y] = cache;
                            }
                        }
                        if (exchanged)
                        {
                            break;
                        }
                    }
                    // Fallback when no neighbour works: scan the whole map for any unlocked chip
                    // of another type to swap with the scanned position, using the same map-first
                    // test.
                    if (!exchanged)
                    {
                        for (int m = 0; m < map.GetLength(0); m++)
                        {
                            for (int n = 0; n < map.GetLength(1); n++)
                            {
                                if (map[m, n] == 0 || map[m, n] == map[i, j])
                                {
                                    continue;
                                }
                                if (lockedPos.Contains(new Mechanism.int2(m, n)))
                                {
                                    continue;
                                }
                                // If (i, j) itself is locked, every position is skipped and this
                                // fallback swaps nothing.
                                if (lockedPos.Contains(new Mechanism.int2(i, j)))
                                {
                                    continue;
                                }
                                int cache = map[i, j];
                                map[i, j] = map[m, n];
                                map[m, n] = cache;
                                if (CanChipBeFillAt(m, n, map[m, n], map))
                                {
                                    ExchangeChips(i, j, m, n, list, allCells);
                                    DebugWrapper.GetInstance().Log("RedeMatch success 2");
                                    break;
                                }
                                else
                                {
                                    cache = map[i, j];
                                    map[i, j] = map[m, n];
                                    map[m, n] = cache;
                                }
                            }

                        }
                    }
                }
            }
        }

    }

     /// <summary>
     /// Calls are dropped unless DEBUG is defined. Prints the grid with the highest y first, then
     /// the cells, starting a new line whenever y changes between consecutive list entries.
     /// </summary>
     [Conditional("DEBUG")]
    public void Log(List<Cell> cells, int[,] allCells,string title)
    {
        StringBuilder sbchip = new StringBuilder();
        sbchip.Append(title);
        sbchip.AppendLine();
        for (int y = allCells.GetLength(1) - 1; y > -1; y--)
        {
            for (int x = 0; x < allCells.GetLength(0); x++)
            {
                sbchip.AppendFormat("{0},", allCells[x, y]);
            }
            sbchip.AppendLine();
        }
        int lastY = -1;
        StringBuilder sb = new StringBuilder();
        foreach (var item in cells)
        {
            if (lastY != -1 && lastY != item.y)
            {
                sb.AppendLine();
            }
            sb.AppendFormat("({0}),", item);
            lastY = item.y;
        }
        DebugWrapper.GetInstance().Log(sbchip.ToString());
        sb.AppendLine();
        DebugWrapper.GetInstance().Log(sb.Append(string.Format("Count of take part in reshuffle:{0}", cells.Count)).ToString());
    }
    /// <summary>
    /// Returns the positions of three chips of one type: two later entries first, then the first
    /// movable, matchable cell that has them. Only that first cell is checked for flags; the later
    /// two are taken by type alone. If no such set exists, the returned list has fewer than three
    /// positions.
    /// </summary>
    List<Mechanism.int2> FindSameColorForMatch(List<Cell> targetChips)
    {
        List<Mechanism.int2> list = new List<Mechanism.int2>();
        for (int i = 0; i < targetChips.Count; i++)
        {
            if (!targetChips[i].matchable || !targetChips[i].reshuffleble)
            {
                continue;
            }
            int type = targetChips[i].type;
            list.Clear();
            for (int j = i + 1; j < targetChips.Count; j++)
            {
                if (type == targetChips[j].type)
                {
                    list.Add(new Mechanism.int2(targetChips[j].x, targetChips[j].y));
                    if (list.Count == 2)
                    {
                        break;
                    }
                }
            }
            if (list.Count == 2)
            {
                list.Add(new Mechanism.int2(targetChips[i].x, targetChips[i].y));
                break;
            }
        }
        return list;
    }
    
    /// <summary>
    /// Starts at a random index and walks the list in a circle; with 5 cells and r = 3 the order is
    /// 3, 4, 0, 1, 2. For each movable, matchable cell (also free when checkSwaped is set), it
    /// checks the four neighbours. A neighbour in the list (also free when checkSwaped is set)
    /// qualifies if CanCellFormMatch finds two matchable positions lining up with it. The result is
    /// the source position followed by those two, or null when nothing qualifies.
    /// </summary>
    List<Mechanism.int2> FindCellsForMatch(List<Cell> cells, bool checkSwaped)
    {
        List<Mechanism.int2> list = null;
        int r = (int)Rand((uint)cells.Count);

        int index = 0;
        for (int i = 0; i < cells.Count; i++)
        {
            index = (i + r) % cells.Count;
            Cell cell = cells[index];
            if (checkSwaped && !cell.isFree)
            {
                continue;
            }
            if (!cell.matchable || !cell.reshuffleble)
            {
                continue;
            }
            int x = cell.x;
            int y = cell.y;
            for (int j = 0; j < directions.Length; j++)
            {
                Mechanism.int2 one = directions[j];
                Mechanism.int2 twoCell = new Mechanism.int2(x + one.x, y + one.y);
                if (checkSwaped)
                {
                    if (!IsValidForSwaped(twoCell.x, twoCell.y, cells))
                    {
                        continue;
                    }
                }
                else if (!IsValid(twoCell.x, twoCell.y, cells))
                {
                    continue;
                }
                if (CanCellFormMatch(twoCell.x, twoCell.y, out list, cells, x, y))
                {
                    list.Insert(0, new Mechanism.int2(x, y));
                    // Pushing i past the end makes the outer loop exit after this break.
                    i = cells.Count;
                    break;
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Looks only at positions, not types. It reports the first pair of matchable list positions
    /// that would complete a line through (x, y): centred row, centred column, then the low-x,
    /// low-y, high-x and high-y sides, and finally the shape from IsChipInSquare.
    /// </summary>
    bool CanCellFormMatch(int x, int y, out List<Mechanism.int2> list, List<Cell> cells, int exceptX = -1, int exceptY = -1)
    {
        if (IsValidForMatch(x - 1, y, cells) && IsValidForMatch(x + 1, y, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x - 1, y));
            list.Add(new Mechanism.int2(x + 1, y));
            return true;
        }
        else if (IsValidForMatch(x, y - 1, cells) && IsValidForMatch(x, y + 1, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x, y - 1));
            list.Add(new Mechanism.int2(x, y + 1));
            return true;
        }
        else if (IsValidForMatch(x - 2, y, cells) && IsValidForMatch(x - 1, y, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x - 2, y));
            list.Add(new Mechanism.int2(x - 1, y));
            return true;
        }
        else if (IsValidForMatch(x, y - 2, cells) && IsValidForMatch(x, y - 1, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x, y - 2));
            list.Add(new Mechanism.int2(x, y - 1));
            return true;
        }
        else if (IsValidForMatch(x + 2, y, cells) && IsValidForMatch(x + 1, y, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x + 2, y));
            list.Add(new Mechanism.int2(x + 1, y));
            return true;
        }
        else if (IsValidForMatch(x, y + 2, cells) && IsValidForMatch(x, y + 1, cells))
        {
            list = new List<Mechanism.int2>();
            list.Add(new Mechanism.int2(x, y + 2));
            list.Add(new Mechanism.int2(x, y + 1));
            return true;
        }
        else if (IsChipInSquare(x, y, out list, cells))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// For each entry of Mechanism.Share.straightSides, it rotates the side 0, 1 and 2 steps and
    /// turns each result into an offset from (x, y). All three positions must be matchable cells in
    /// the list, and the first side that passes leaves its three positions in list.
    /// </summary>
    bool IsChipInSquare(int x, int y, out List<Mechanism.int2> list, List<Cell> cells)
    {
        bool result = true;
        list = new List<Mechanism.int2>();
        foreach (var item in Mechanism.Share.straightSides)
        {
            list.Clear();
            result = true;

            for (int i = 0; i < 3; i++)
            {
                var pos = Mechanism.Share.SideOffset(Mechanism.Share.RotateSide(item, i));
                pos.x += x;
                pos.y += y;
                if (!IsValidForMatch(pos.x, pos.y, cells))
                {
                    result = false;
                    break;
                }
                list.Add(pos);
            }
            if (result)
            {
                break;
            }
        }

        return result;
    }


    /// <summary>
    /// This and the next two checks scan the whole list for the position: any cell, a free cell, or
    /// a matchable cell respectively.
    /// </summary>
    bool IsValid(int x, int y, List<Cell> cells)
    {
        foreach (var item in cells)
        {
            if (item.x == x && item.y == y)
            {
                return true;
            }
        }
        return false;
    }
    bool IsValidForSwaped(int x, int y, List<Cell> cells)
    {
        foreach (var item in cells)
        {
            if (item.x == x && item.y == y && item.isFree)
            {
                return true;
            }
        }
        return false;
    }
    bool IsValidForMatch(int x, int y, List<Cell> cells)
    {
        foreach (var item in cells)
        {
            if (item.x == x && item.y == y && item.matchable)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first cell at (x, y), or null; positions are found by scanning, not by indexing.
    /// </summary>
    Cell GetChip(int x, int y, List<Cell> list)
    {
        foreach (var item in list)
        {
            if (item.x == x && item.y == y)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a width by height type map with only the matchable cells filled in; every other
    /// position stays 0.
    /// </summary>
    int[,] ListToMap(List<Cell> list, int width, int height)
    {
        int[,] result = new int[width, height];
        foreach (var item in list)
        {
            if (item.matchable)
            {
                result[item.x, item.y] = item.type;
            }
        }
        return result;
    }
    /// <summary>
    /// Looks both cells up by their current position, then exchanges them as below.
    /// </summary>
    void ExchangeChips(int x1, int y1, int x2, int y2, List<Cell> cells, int[,] allCells)
    {
        Cell a = GetChip(x1, y1, cells);
        Cell b = GetChip(x2, y2, cells);
        ExchangeChips(a, b, allCells);
    }
    /// <summary>
    /// Writes the swapped types into the grid at the two current positions first, then swaps the
    /// Cell objects' positions and flags, so the grid and the list agree afterwards. Example: type
    /// 3 at (0,0) and type 5 at (1,0) leave grid[0,0]=5 and grid[1,0]=3, and the type-3 cell now
    /// reports (1,0).
    /// </summary>
    void ExchangeChips(Cell cell1, Cell cell2, int[,] allCells)
    {
        allCells[cell1.x, cell1.y] = cell2.type;
        allCells[cell2.x, cell2.y] = cell1.type;
        cell1.Exchange(cell2);
    }
    /// <summary>
    /// A stalemate means no single swap would form a match.
    /// </summary>
    bool IsStalemate(List<Cell> cells, int[,] allCells)
    {
        return !HasSwapMatch(cells, allCells);
    }
    /// <summary>
    /// Checks whether any matchable cell already sits in a line of three or the square shape,
    /// testing its own type at its own position on the current grid.
    /// </summary>
    public bool HasDirectMatch(List<Cell> cells, int[,] allCells)
    {
        foreach (var item in cells)
        {
            if (!item.matchable)
            {
                continue;
            }
            if (!CanChipBeFillAt(item.x, item.y, item.type, allCells))
            {
                DebugWrapper.GetInstance().Log("HasDirectMatch");
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// For each free, matchable cell, it trial-swaps grid values with each neighbour that is in
    /// bounds, non-negative and of a different value. Neighbours without a cell count only with
    /// canSwapWithEmpty, and neighbours in the list must be free. Only the chip moved onto the
    /// neighbour's position is tested; the opposite move is tried when that neighbour comes up as
    /// the outer cell, if it is free and matchable.
    /// </summary>
    public bool HasSwapMatch(List<Cell> cells, int[,] allCells)
    {

        int outerX = 0;
        int outerY = 0;
        int innerX = 0;
        int innerY = 0;
        foreach (var item in cells)
        {
            outerX = item.x;
            outerY = item.y;
            if (item.isFree && item.matchable)
            {
                for (int i = 0; i < directions.Length; i++)
                {
                    innerX = outerX + directions[i].x;
                    innerY = outerY + directions[i].y;
                    if (innerX < 0 || innerY < 0 || innerX >= allCells.GetLength(0) || innerY >= allCells.GetLength(1))
                    {
                        continue;
                    }
                    if (allCells[innerX, innerY] < 0)
                    {
                        continue;
                    }
                    if (allCells[innerX, innerY] == allCells[outerX, outerY])
                    {
                        continue;
                    }

                    Cell innerCell = GetChip(innerX, innerY, cells);
                    if (innerCell == null && !canSwapWithEmpty)
                    {
                        continue;
                    }
                    if (innerCell != null && !innerCell.isFree)
                    {
                        continue;
                    }

                    // The temporary swap is made on the live grid, and both values are put back
                    // before r is acted on, so the grid is unchanged on return.
                    int cache = allCells[outerX, outerY];

                    allCells[outerX, outerY] = allCells[innerX, innerY];
                    allCells[innerX, innerY] = cache;
                    bool r = !CanChipBeFillAt(innerX, innerY, allCells[innerX, innerY], allCells);
                    allCells[innerX, innerY] = allCells[outerX, outerY];
                    allCells[outerX, outerY] = cache;
                    if (r)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// True only for cells one step apart on one axis and equal on the other.
    /// </summary>
    bool IsNeighbor(Cell cell1, Cell cell2)
    {
        if (Mathf.Abs(cell1.x - cell2.x) == 1 && (cell1.y == cell2.y))
        {
            return true;
        }
        if (Mathf.Abs(cell1.y - cell2.y) == 1 && (cell1.x == cell2.x))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 返回一个0~rangeMax的随机数
    /// </summary>
    uint Rand(uint rangeMax)
    {
        // Without a callback, UnityEngine.Random.Range for ints excludes the upper bound, giving 0
        // to rangeMax - 1, which is a valid index into a list of rangeMax items.
        if (onRand != null)
        {
            return onRand(rangeMax);
        }
        else
        {
            return (uint)UnityEngine.Random.Range(0, (int)rangeMax);
        }
    }
    /// <summary>
    /// 检查指定点放上会不会match
    /// </summary>
    bool CanChipBeFillAt(int x, int y, int type, int[,] chipMap)
    {
        // Never reads chipMap[x, y], so it answers for a hypothetical placement whatever is there
        // now. It returns false for a centred pair, two of the same type on either side in a row
        // or column, or the square shape. Example: with type 2 at (0,y) and (1,y), placing 2 at
        // (2,y) hits the x-2 test and returns false.
        int chipType = type;
        if (x - 1 >= 0 && chipType == chipMap[x - 1, y] && x + 1 < chipMap.GetLength(0) && chipType == chipMap[x + 1, y])
        {
            return false;
        }
        if (y - 1 >= 0 && chipType == chipMap[x, y - 1] && y + 1 < chipMap.GetLength(1) && chipType == chipMap[x, y + 1])
        {
            return false;
        }
        if (x - 2 >= 0 && chipType == chipMap[x - 1, y] && chipType == chipMap[x - 2, y])
        {
            return false;
        }
        if (y - 2 >= 0 && chipType == chipMap[x, y - 1] && chipType == chipMap[x, y - 2])
        {
            return false;
        }
        if (x + 2 < chipMap.GetLength(0) && chipType == chipMap[x + 1, y] && chipType == chipMap[x + 2, y])
        {
            return false;
        }
        if (y + 2 < chipMap.GetLength(1) && chipType == chipMap[x, y + 1] && chipType == chipMap[x, y + 2])
        {
            return false;
        }
        if (IsChipInSquare(x, y, type, chipMap))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Grid version of the shape test: all three rotated offsets of some straightSides entry must
    /// be inside the grid and hold type.
    /// </summary>
    bool IsChipInSquare(int x, int y, int type, int[,] chipMap)
    {
        bool result = true;
        foreach (var item in Mechanism.Share.straightSides)
        {
            result = true;
            for (int i = 0; i < 3; i++)
            {
                var pos = Mechanism.Share.SideOffset(Mechanism.Share.RotateSide(item, i));
                pos.x += x;
                pos.y += y;
                if (pos.x >= chipMap.GetLength(0) || pos.y >= chipMap.GetLength(1) || pos.x < 0 || pos.y < 0 || chipMap[pos.x, pos.y] != type)
                {
                    result = false;
                    break;
                }
            }
            if (result)
            {
                break;
            }
        }
        return result;
    }


    /// <summary>
    /// Runs the same tests in the same order as CanChipBeFillAt, but returns the positions of the
    /// first match found, (x, y) included; an empty list means no match.
    /// </summary>
    List<Mechanism.int2> GetDirectMatch(int x, int y, int type, int[,] chipMap)
    {
        int chipType = type;
        List<Mechanism.int2> list = new List<Mechanism.int2>();
        if (x - 1 >= 0 && chipType == chipMap[x - 1, y] && x + 1 < chipMap.GetLength(0) && chipType == chipMap[x + 1, y])
        {
            list.Add(new Mechanism.int2(x - 1, y));
            list.Add(new Mechanism.int2(x, y));
            list.Add(new Mechanism.int2(x + 1, y));
            return list;
        }
        if (y - 1 >= 0 && chipType == chipMap[x, y - 1] && y + 1 < chipMap.GetLength(1) && chipType == chipMap[x, y + 1])
        {
            list.Add(new Mechanism.int2(x, y - 1));
            list.Add(new Mechanism.int2(x, y));
            list.Add(new Mechanism.int2(x, y + 1));
            return list;
        }
        if (x - 2 >= 0 && chipType == chipMap[x - 1, y] && chipType == chipMap[x - 2, y])
        {
            list.Add(new Mechanism.int2(x - 1, y));
            list.Add(new Mechanism.int2(x - 2, y));
            list.Add(new Mechanism.int2(x, y));
            return list;
        }
        if (y - 2 >= 0 && chipType == chipMap[x, y - 1] && chipType == chipMap[x, y - 2])
        {
            list.Add(new Mechanism.int2(x, y));
            list.Add(new Mechanism.int2(x, y - 1));
            list.Add(new Mechanism.int2(x, y - 2));
            return list;
        }
        if (x + 2 < chipMap.GetLength(0) && chipType == chipMap[x + 1, y] && chipType == chipMap[x + 2, y])
        {
            list.Add(new Mechanism.int2(x, y));
            list.Add(new Mechanism.int2(x + 1, y));
            list.Add(new Mechanism.int2(x + 2, y));
            return list;
        }
        if (y + 2 < chipMap.GetLength(1) && chipType == chipMap[x, y + 1] && chipType == chipMap[x, y + 2])
        {
            list.Add(new Mechanism.int2(x, y));
            list.Add(new Mechanism.int2(x, y + 1));
            list.Add(new Mechanism.int2(x, y + 2));
            return list;
        }
        if (IsChipInSquare(x, y, type, chipMap))
        {
            list.Add(new Mechanism.int2(x, y));
            list.AddRange(GetChipInSquare(x, y, type, chipMap));
            return list;
        }
        return list;
    }
    /// <summary>
    /// Returns the three positions of the first side that passes. Callers test IsChipInSquare
    /// first, because with no passing side the list still holds the partial positions of the last
    /// side tried.
    /// </summary>
    List<Mechanism.int2> GetChipInSquare(int x, int y, int type, int[,] chipMap)
    {
        bool result = true;
        List<Mechanism.int2> posList = new List<Mechanism.int2>();
        foreach (var item in Mechanism.Share.straightSides)
        {
            result = true;
            posList.Clear();
            for (int i = 0; i < 3; i++)
            {
                var pos = Mechanism.Share.SideOffset(Mechanism.Share.RotateSide(item, i));
                pos.x += x;
                pos.y += y;
                if (pos.x >= chipMap.GetLength(0) || pos.y >= chipMap.GetLength(1) || pos.x < 0 || pos.y < 0 || chipMap[pos.x, pos.y] != type)
                {
                    result = false;
                    break;
                }
                posList.Add(pos);
            }
            if (result)
            {
                break;
            }
        }
        return posList;
    }
}
