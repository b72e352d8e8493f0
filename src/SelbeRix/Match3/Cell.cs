/*
 * Models one board cell: it owns the chips stacked in it, sorts each chip into capability groups,
 * keeps the per-cell flags in step with those chips and runs a small state machine. Setup must run
 * before any chip is added, because it builds the chip groups, the initial drop table and the
 * state actions that AddChip and EnterState use; SetupChips then creates chips, walls and
 * multi-cell cases from the level layers. AddChip and RemoveChip route every change through
 * OnAddChip and OnRemoveChip, which update group lists, blocker sets and flags together. Block
 * flags feed a reachability pass that spreads UnReachableDirectly along the successor links across
 * neighbouring cells.
 */
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3.Editor;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelbeRix.Match3
{
    public partial class Cell : PBDataHandler<PBCell>, ICell
    {
        private static readonly ICellChip[] _sEmptyCellChips = new ICellChip[0];

        /// <summary>
        /// Bit 20 of the flag word; SetFlag and RemoveFlag register or unregister the cell as a
        /// kite-fly target on the ChessBoard whenever a mask containing this bit passes through
        /// them.
        /// </summary>
        private const int KiteFlyTargetFlag = 1 << 20;

        /// <summary>
        /// Linked list of chips with an optional comparer: with a comparer the list is kept sorted
        /// ascending, without one it keeps insertion order.
        /// </summary>
        public class CellGroupChips
        {
            /// <summary>
            /// Must return a positive value when lhs belongs after rhs.
            /// </summary>
            public delegate int HandleCompare(ICellChip lhs, ICellChip rhs);

            private LinkedList<ICellChip> _lst;
            private HandleCompare _compareHandle;

            public CellGroupChips(HandleCompare compareHandle)
            {
                _lst = new LinkedList<ICellChip>();
                _compareHandle = compareHandle;
            }


            /// <summary>
            /// HasChips is true when at least one chip is linked; First gives null on an empty
            /// list, and Chips copies the list into a new array.
            /// </summary>
            public bool HasChips { get { return _lst.First != null; } }
            public ICellChip[] Chips { get { return _lst.ToArray(); } }
            public ICellChip First { get { return _lst.First != null ? _lst.First.Value : null; } }
            public LinkedListNode<ICellChip> FirstNode { get { return _lst.First; } }
            public LinkedListNode<ICellChip> LastNode { get { return _lst.Last; } }
            public int Count { get { return _lst.Count; } }

            /// <summary>
            /// Insertion step of a sorted list: the new chip goes before the first chip that
            /// compares strictly greater, so chips with equal keys keep their arrival order.
            /// Example with destroy_priority values [1, 3, 3]: adding 2 gives [1, 2, 3, 3], adding
            /// 3 gives [1, 3, 3, 3] with the new chip last.
            /// </summary>
            public LinkedListNode<ICellChip> Add(ICellChip chip)
            {
                // Without a comparer, or on an empty list, the chip is simply appended.
                if (_compareHandle == null || _lst.First == null)
                {
                    return _lst.AddLast(chip);
                }

                LinkedListNode<ICellChip> cur = _lst.First;
                while (cur != null)
                {
                    if (_compareHandle(cur.Value, chip) > 0)
                    {
                        return _lst.AddBefore(cur, chip);
                    }
                    cur = cur.Next;
                }

                // Reached when no chip compared greater, so the new chip has the largest key and
                // goes last.
                if (cur == null)
                {
                    return _lst.AddLast(chip);
                }

                return null;
            }

            /// <summary>
            /// Removes by value, which searches the list for the first equal chip.
            /// </summary>
            public void Remove(ICellChip chip)
            {
                _lst.Remove(chip);
            }

            /// <summary>
            /// Stores the returned node on the chip so RemoveNode can unlink it without a search;
            /// AddNode and RemoveNode must be used as a pair.
            /// </summary>
            public void AddNode(ICellChip chip)
            {
                var node = Add(chip);
                chip.Node = node;
            }

            /// <summary>
            /// Clears chip.Node after unlinking so the old node is not used again.
            /// </summary>
            public void RemoveNode(ICellChip chip)
            {
                _lst.Remove(chip.Node);
                chip.Node = null;
            }
        }

        /// <summary>
        /// Falling group with no comparer, so chips stay in arrival order; it also carries the
        /// cell's falling motion, and PreFalling and NextFalling chain these objects between cells
        /// while chips move.
        /// </summary>
        public class CellFallingChips : CellGroupChips, ICellFallingProcess, IMoveProgress
        {
            private ICellFallingParam _param;

            public CellFallingChips()
                : base(null)
            {
                _param = null;
            }

            public ICellFallingParam Param { get { return _param; } set { _param = value; } }
            public int Speed { get; set; }
            public int LastSpeed { get; set; }
            public int LastAcceleration { get; set; }
            public ICellFallingProcess PreFalling { get; set; }
            public ICellFallingProcess NextFalling { get; set; }
            public int FallingDist { get; set; }
            public int FallingOverDist { get; set; }

            public float CompletedPercent { get; set; }
            public bool IsCompleted { get; set; }

            /// <summary>
            /// Clears the motion state and unlinks this object from both chain neighbours, clearing
            /// their back-links too. LastSpeed, LastAcceleration, FallingDist and CompletedPercent
            /// keep their values.
            /// </summary>
            public void ResetFallingState()
            {
                Speed = 0;
                FallingOverDist = 0;
                Param = null;
                if (PreFalling != null)
                {
                    PreFalling.NextFalling = null;
                    PreFalling = null;
                }

                if (NextFalling != null)
                {
                    NextFalling.PreFalling = null;
                    NextFalling = null;
                }
            }

            /// <summary>
            /// Takes over the motion of the source: copies its Param, Speed and FallingOverDist and
            /// links source.NextFalling to this object. diagonal is not read here.
            /// </summary>
            public void FallingFrom(ICellFallingProcess falling, bool diagonal)
            {
                IsCompleted = false;
                Param = falling.Param;
                Speed = falling.Speed;
                FallingOverDist = falling.FallingOverDist;
                falling.NextFalling = this;
                PreFalling = falling;
            }
        }

        /// <summary>
        /// Sets container, position, neighbour lists and a zero flag word. Chip groups, drop table
        /// and state actions are built later by Setup, which must run before any chip is added.
        /// </summary>
        public Cell(PBCell data, ICellContainer container, Position pos)
            : base(data)
        {
            Container = container;
            Pos = pos;
            IsEnableFalling = false;
            InitializeDropTable = null;
            // Holds every chip present in the cell, including chips anchored in another cell that
            // also cover this one.
            _chips = new LinkedList<ICellChip>();

            PreCells = new List<ICell>();
            PreDiagonalCells = new List<ICell>();
            NextStraightCell = null;
            PreStraightCell = null;
            NextLeftCell = null;
            NextRightCell = null;

            PreState = eCellState.None;
            _flag = 0;
        }


        // 砖块
        private LinkedList<ICellChip> _chips;

        /// <summary>
        /// Capability groups filled by OnAddChip; a chip can sit in several at once. Only
        /// _destroyableChips is sorted, by destroy_priority; the others keep insertion order.
        /// </summary>
        private CellFallingChips _fallingChips;
        private CellGroupChips _matchChips;
        private CellGroupChips _swapChips;
        private CellGroupChips _destroyableChips;
        private CellGroupChips _reshulffleChips;
        private CellGroupChips _infectionSrcChips;
        private CellGroupChips _infectionCarrierChips;

        /// <summary>
        /// Built from all drop points of the cell data by SetupInitializeDropTable; stays null when
        /// the cell has none.
        /// </summary>
        public DropTable InitializeDropTable;

        /// <summary>
        /// Indexed by (int)eCellState, so the array order in SetupStateActions must line up with
        /// the enum values.
        /// </summary>
        private ICellStateAction[] _stateActions;
        private ICellStateAction _currentStateAction;
        /// <summary>
        /// Bit set of eCellFlag values, read with HasFlag and changed through SetFlag and
        /// RemoveFlag.
        /// </summary>
        private int _flag;
        /// <summary>
        /// Set while EnterState is switching; a state requested from inside OnExit or OnEnter is
        /// kept in _nextState and _nextStateParam and entered once the current switch ends.
        /// </summary>
        private bool _isProcessSwitchState;
        private ICellStateParam _nextStateParam;
        private eCellState _nextState = eCellState.None;

        /// <summary>
        /// Blocker sets: the cell flag of each block kind stays set while its set is non-empty and
        /// clears when the last blocking chip leaves, so several blockers of one kind can coexist.
        /// </summary>
        private HashSet<ICellChip> _blockSwapChips = new HashSet<ICellChip>();
        private HashSet<ICellChip> _blockMoveChips = new HashSet<ICellChip>();
        private HashSet<ICellChip> _blockMatchChips = new HashSet<ICellChip>();
        private HashSet<ICellChip> _blockRainbowSelectChips = new HashSet<ICellChip>();
        private HashSet<ICellChip> _blockInfectChips = new HashSet<ICellChip>();

        /// <summary>
        /// Returns a fresh array on each call, so callers may change the cell while iterating the
        /// result.
        /// </summary>
        public ICellChip[] Chips { get { return _chips.ToArray(); } }
        public ICellChip FirstChip { get { return _chips.First != null ? _chips.First.Value : null; } }
        public LinkedListNode<ICellChip> FirstChipNode { get { return _chips.First; } }

        /// <summary>
        /// True when a chip owned by this cell lies in a group that is mutex with the colour chip
        /// group; chips that only cover this cell from a neighbouring anchor are skipped because
        /// their Cell is another cell.
        /// </summary>
        public bool HasDefaultLayerChips
        {
            get
            {
                var node = _chips.First;
                while (node != null)
                {
                    var chip = node.Value;
                    if (chip.Cell != this)
                    {
                        node = node.Next;
                        continue;
                    }

                    if (UtilLayer.GetInstance().IsMutex(chip.Data.group_index, Match3Config.ColorChipGroupIndex))
                    {
                        return true;
                    }
                    node = node.Next;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds the cell's content from its layer data. Marker layers only set flags or register
        /// the area or birth pattern, walls become the four Pipes fields, cases are created once
        /// and registered on the cells they cover, and every other chip type is created and added
        /// normally. Layers whose chip id has no chip data are skipped.
        /// </summary>
        public void SetupChips()
        {
            // 总闸
            if (Data.cell_layer == null)
            { return; }

            for (int i = 0; i < Data.cell_layer.Count; i++)
            {
                PBCellLayer layer = Data.cell_layer[i];
                PBChip chipData = LevelManager.instance.GetChipData(layer.chip_id);
                if (chipData == null)
                { continue; }

                switch (chipData.chip_type)
                {
                    // 不紧贴在一起的，需要给每个砖各建一个实例
                    case EChipType.CT_NoReshuffle:
                        {
                            // 无法洗牌
                            SetFlag((int)eCellFlag.NoReshuffe);
                        }
                        break;
                    case EChipType.CT_NoMatch:
                        {
                            // 无法消除
                            SetFlag((int)eCellFlag.NoMatch);
                        }
                        break;
                    case EChipType.CT_NoBoosters:
                        {
                            // 道具无法爆破的砖块
                            SetFlag((int)eCellFlag.NoBoosters);
                        }
                        break;
                    case EChipType.CT_Area:
                        {
                            // 区域
                            SetFlag((int)eCellFlag.Area);
                            // The board's AreaSet is created by the first area cell that is set
                            // up.
                            if (LevelController.Inst.Level.ChessBoard.AreaSet == null)
                            {
                                LevelController.Inst.Level.ChessBoard.AreaSet = new AreaSet();
                            }
                            LevelController.Inst.Level.ChessBoard.AreaSet.Add(this);
                        }
                        break;
                    case EChipType.CT_InitRandom:
                    case EChipType.CT_InitGroup:

                        // A later init layer replaces the BirthPatternKey of an earlier one, so
                        // only the last is kept.
                        BirthPatternKey = new BirthPatternKey
                        {
                            ID = layer.birth_pattern_id,
                            Type = chipData.chip_type,
                        };

                        if (chipData.chip_type == EChipType.CT_InitGroup)
                        {
                            SetFlag((int)eCellFlag.HasInteractChip);
                        }
                        break;

                    // 需要砖块combine
                    case EChipType.CT_Wall:
                        {
                            // 实例化四面墙
                            List<PBLayerSide> sides = layer.sides;
                            // 上
                            if (sides[0].grade >= 0)
                            {
                                // Wall sides are numbered 0 up, 1 right, 2 down, 3 left, as in
                                // GetWall and OnWallDestroyed. A side with grade below 0 has no
                                // wall; a wall that blocks movement sets this cell's flag for that
                                // side, and with grade above 0 also the opposite flag on the
                                // neighbour across the edge.
                                PipesUp = ChipFactory.New(chipData, sides[0].grade, null, false) as ChipWall;
                                PipesUp.Side = 0;
                                PipesUp.Cell = this;

                                if (PipesUp.CouldBlockMove)
                                {
                                    SetFlag((int)eCellFlag.UpWall);

                                    Cell cell = Container.GetCell(Pos.Up);
                                    if (sides[0].grade > 0 && cell != null)
                                    {
                                        cell.SetFlag((int)eCellFlag.DownWall);
                                    }
                                }

                            }
                            // 右
                            if (sides[1].grade >= 0)
                            {
                                PipesRight = ChipFactory.New(chipData, sides[1].grade, null, false) as ChipWall;
                                PipesRight.Side = 1;
                                PipesRight.Cell = this;

                                if (PipesRight.CouldBlockMove)
                                {
                                    SetFlag((int)eCellFlag.RightWall);

                                    Cell cell = Container.GetCell(Pos.Right);
                                    if (sides[1].grade > 0 && cell != null)
                                    {
                                        cell.SetFlag((int)eCellFlag.LeftWall);
                                    }
                                }

                            }
                            // 下
                            if (sides[2].grade >= 0)
                            {
                                PipesDown = ChipFactory.New(chipData, sides[2].grade, null, false) as ChipWall;
                                PipesDown.Side = 2;
                                PipesDown.Cell = this;

                                if (PipesDown.CouldBlockMove)
                                {
                                    SetFlag((int)eCellFlag.DownWall);
                                    Cell cell = Container.GetCell(Pos.Down);
                                    if (sides[2].grade > 0 && cell != null)
                                    {
                                        cell.SetFlag((int)eCellFlag.UpWall);
                                    }
                                }

                            }
                            // 左
                            if (sides[3].grade >= 0)
                            {
                                PipesLeft = ChipFactory.New(chipData, sides[3].grade, null, false) as ChipWall;
                                PipesLeft.Side = 3;
                                PipesLeft.Cell = this;

                                if (PipesLeft.CouldBlockMove)
                                {
                                    SetFlag((int)eCellFlag.LeftWall);

                                    Cell cell = Container.GetCell(Pos.Left);
                                    if (sides[3].grade > 0 && cell != null)
                                    {
                                        cell.SetFlag((int)eCellFlag.RightWall);
                                    }
                                }
                            }
                        }
                        break;
                    case EChipType.CT_Case1x2:
                        {
                            // Only one case of each kind per cell: the case chip is added here and
                            // registered as an occupying chip on the cells it covers, which list
                            // it without owning it.
                            if (!HasChipType(EChipType.CT_Case1x2))
                            {
                                var chip = ChipFactory.New(chipData, layer.block_grade, null, false);
                                if (chip != null)
                                {
                                    AddChip(chip);
                                }

                                var targetCell = Container.GetCell(Pos.Up, true);
                                targetCell?.AddOccupiedChip(chip);
                                // When no cell is returned above, AdditionalCells becomes an empty
                                // array, so RemoveChip has nothing to release.
                                chip.AdditionalCells = targetCell != null ? new ICell[] { targetCell } : new ICell[0];
                            }
                        }
                        break;
                    case EChipType.CT_Case2x1:
                        {
                            if (!HasChipType(chipData.chip_type))
                            {
                                var chip = ChipFactory.New(chipData, layer.block_grade, null, false);
                                if (chip != null)
                                {
                                    AddChip(chip);
                                }

                                var targetCell = Container.GetCell(Pos.Right, true);
                                targetCell?.AddOccupiedChip(chip);
                                chip.AdditionalCells = targetCell != null ? new ICell[] { targetCell } : new ICell[0];
                            }
                        }
                        break;
                    case EChipType.CT_Case2x2:
                        {
                            if (!HasChipType(chipData.chip_type))
                            {
                                var chip = ChipFactory.New(chipData, layer.block_grade, null, false);
                                if (chip != null)
                                {
                                    AddChip(chip);
                                }

                                // A 2x2 case covers the up, up-right and right cells; only those
                                // that exist are recorded in AdditionalCells.
                                var cellOffsets = new Position[]
                                {
                        Pos.Up,
                        Pos.UpRight,
                        Pos.Right
                                };

                                var lst = new List<Cell>();
                                for (int j = 0; j < cellOffsets.Length; j++)
                                {
                                    Cell targetCell = Container.GetCell(cellOffsets[j], true);
                                    if (targetCell != null)
                                    {
                                        targetCell.AddOccupiedChip(chip);
                                        lst.Add(targetCell);
                                    }
                                }

                                chip.AdditionalCells = lst.ToArray();
                            }
                        }
                        break;
                    case EChipType.CT_Henhouse:
                        {
                            // The henhouse is built directly with its birth pattern id instead of
                            // through ChipFactory.
                            AddChip(new ChipHenhouse(chipData, layer.block_grade, layer.birth_pattern_id));
                        }
                        break;
                    default:
                        {
                            // 普通砖块
                            var chip = ChipFactory.New(chipData, layer.block_grade, layer.group_info, layer.havedoor);
                            if (chip != null)
                            {
                                AddChip(chip);

                                // Only interactive chips in a group mutex with the colour group
                                // mark the cell with HasInteractChip.
                                if (chip.CouldInteractive)
                                {
                                    if (UtilLayer.GetInstance().IsMutex(chip.Data.group_index, Match3Config.ColorChipGroupIndex))
                                    {
                                        SetFlag((int)eCellFlag.HasInteractChip);
                                    }
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 设置依靠重力流动阻挡的标记
        /// </summary>
        public void SetupBlockByGravity()
        {
            // Only cells flagged UnReachableByGravity push the check on; each successor becomes
            // directly unreachable when all of its predecessors are blocked.
            if (HasFlag(eCellFlag.UnReachableByGravity))
            {
                if (NextStraightPortalCell != null)
                    CheckAddDirectlyBlock(NextStraightPortalCell);

                if (NextStraightCell != null)
                    CheckAddDirectlyBlock(NextStraightCell);

                if (NextLeftCell != null)
                    CheckAddDirectlyBlock(NextLeftCell);

                if (NextRightCell != null)
                    CheckAddDirectlyBlock(NextRightCell);
            }
        }

        /// <summary>
        /// Called when a wall piece is gone; its OnDestroyed runs with a null param first. If the
        /// wall blocked movement, the side flags on both cells of the shared edge are cleared, then
        /// this cell and its successors are re-checked, since an opened edge can give a predecessor
        /// path again.
        /// </summary>
        public void OnWallDestroyed(ICellChip chip, int side)
        {
            chip.OnDestroyed(null);
            if (chip.CouldBlockMove)
            {
                switch (side)
                {
                    case 0:
                        {
                            RemoveFlag((int)eCellFlag.UpWall);

                            Cell cell = Container.GetCell(Pos.Up);
                            if (cell != null)
                            {
                                cell.RemoveFlag((int)eCellFlag.DownWall);
                            }
                        }
                        break;
                    case 1:
                        {
                            RemoveFlag((int)eCellFlag.RightWall);

                            Cell cell = Container.GetCell(Pos.Right);
                            if (cell != null)
                            {
                                cell.RemoveFlag((int)eCellFlag.LeftWall);
                            }
                        }
                        break;
                    case 2:
                        {
                            RemoveFlag((int)eCellFlag.DownWall);

                            Cell cell = Container.GetCell(Pos.Down);
                            if (cell != null)
                            {
                                cell.RemoveFlag((int)eCellFlag.UpWall);
                            }
                        }
                        break;
                    case 3:
                        {
                            RemoveFlag((int)eCellFlag.LeftWall);
                            Cell cell = Container.GetCell(Pos.Left);
                            if (cell != null)
                            {
                                cell.RemoveFlag((int)eCellFlag.RightWall);
                            }
                        }
                        break;
                }

                // CheckRemoveDirectlyBlock does nothing on a cell without UnReachableDirectly, so
                // this call only matters when the flag is set.
                CheckRemoveDirectlyBlock(this);

                if (NextStraightPortalCell != null)
                    CheckRemoveDirectlyBlock(NextStraightPortalCell);

                if (NextStraightCell != null)
                    CheckRemoveDirectlyBlock(NextStraightCell);

                if (NextLeftCell != null)
                    CheckRemoveDirectlyBlock(NextLeftCell);

                if (NextRightCell != null)
                    CheckRemoveDirectlyBlock(NextRightCell);
            }
        }

        /// <summary>
        /// The next node is read before the action runs, so the action may remove the current chip
        /// from the cell.
        /// </summary>
        public void ForeachChip(Action<ICellChip> action)
        {
            var node = _chips.First;
            while (node != null)
            {
                var nextNode = node.Next;
                action(node.Value);
                node = nextNode;
            }
        }

        /// <summary>
        /// 使用单格砖块数据，生成砖块(不为血包时。)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ICellChip SpawnChip(PBChip data, int grade = 0, eSpawnType type = eSpawnType.Default)
        {
            // OnSpawn runs before the chip joins the cell. A spawned chip in a group mutex with
            // the colour group moves a waiting cell to Filled; the spawn event is raised
            // afterwards, and infection sources are reported to the level goal.
            var chip = ChipFactory.New(data, grade, null, false);
            if (chip != null)
            {
                chip.OnSpawn();
                AddChip(chip);
            }

            if (UtilLayer.GetInstance().IsMutex(chip.Data.group_index, Match3Config.ColorChipGroupIndex))
            {
                if (State == eCellState.Wait)
                {
                    EnterState(eCellState.Filled);
                }
            }

            CellLogicDelegate.Inst.RaiseCellChipSpawn(this, chip, type);

            if (chip != null && chip.IsInfectionSrc)
            {
                LevelController.Inst.Level.LevelGoal.Collect(chip);
            }

            return chip;
        }

        /// <summary>
        /// 添加占用当前格子的砖块
        /// 这个添加的砖块本身并不是在当前格子处的砖块
        /// </summary>
        /// <param name="chip"></param>
        public void AddOccupiedChip(ICellChip chip)
        {
            // Adds a chip anchored in another cell: it joins all groups and flags here and goes to
            // the end of _chips, but keeps its own Cell, which is how HasDefaultLayerChips and
            // RemoveChip tell it apart.
            OnAddChip(chip);
            _chips.AddLast(chip);
        }

        /// <summary>
        /// 添加这个格子的砖块
        /// </summary>
        /// <param name="chip"></param>
        public void AddChip(ICellChip chip, ICellFallingParam param = null)
        {
            // A chip already owned by a cell is ignored, so it must be removed from its old cell
            // first, as Swap does. Param is stored on the falling group even when null, replacing
            // any earlier value.
            if (chip.Cell != null) { return; }

            _fallingChips.Param = param;
            OnAddChip(chip);
            // AddNode stores the node on the chip so RemoveChip can unlink it without a search.
            _chips.AddNode(chip);
            chip.Cell = this;
        }

        /// <summary>
        /// Puts the chip into every group and blocker set its capability properties select and sets
        /// the matching cell flags. BlockHammer has no set: any chip that resists the hammer sets
        /// it, and OnRemoveChip clears it by scanning _chips.
        /// </summary>
        private void OnAddChip(ICellChip chip)
        {
            if (chip.CouldFalling)
            {
                _fallingChips.Add(chip);
            }

            if (chip.CouldBlockSwap)
            {
                SetFlag((int)eCellFlag.BlockSwap);
                _blockSwapChips.Add(chip);
            }

            if (chip.CouldBlockMove)
            {
                _blockMoveChips.Add(chip);

                // Only the first move blocker starts the self-block pass; further blockers just
                // join the set.
                if (!HasFlag(eCellFlag.BlockMove))
                {
                    // 进入第一个不可移动砖块，阻挡
                    SetFlag((int)eCellFlag.BlockMove);
                    AddSelfBlock(this);
                }
            }

            if (!chip.CouldDestroyByHammer)
            {
                SetFlag((int)eCellFlag.BlockHammer);
            }

            if (chip.CouldInteractive)
            {
                _swapChips.Add(chip);
            }

            if (chip.CouldMatch)
            {
                _matchChips.Add(chip);
            }

            if (chip.CouldBlockMatch)
            {
                SetFlag((int)eCellFlag.BlockMatch);
                _blockMatchChips.Add(chip);
            }

            // A chip destroyable by match, bonus spread or bonus joins the sorted destroyable list
            // once, however many of these it allows.
            if (chip.CouldDestroyByMatch || chip.CouldDestroyByBonusSpread || chip.CouldDestroyByBonus)
            {
                _destroyableChips.Add(chip);
            }

            if (chip.CouldReshulffle)
            {
                _reshulffleChips.Add(chip);
            }

            if (chip.CouldBlockRainbowSelect)
            {
                SetFlag((int)eCellFlag.BlockRainbowSelect);
                _blockRainbowSelectChips.Add(chip);
            }

            if (chip.CouldBlockInfect)
            {
                SetFlag((int)eCellFlag.BlockInfect);
                _blockInfectChips.Add(chip);
            }

            if (chip.IsInfectionSrc)
            {
                _infectionSrcChips.Add(chip);
            }

            if (chip.IsInfectionCarrier)
            {
                _infectionCarrierChips.Add(chip);
            }
        }

        /// <summary>
        /// 移除一个占用当前格子的砖块
        /// </summary>
        /// <param name="chip"></param>
        public void RemoveOccupiedChip(ICellChip chip)
        {
            // Occupied chips leave the groups and _chips here; their owning cell handles Cell and
            // AdditionalCells.
            OnRemoveChip(chip);
            _chips.Remove(chip);
        }

        /// <summary>
        /// 移除这个格子的砖块
        /// </summary>
        /// <param name="chip"></param>
        public void RemoveChip(ICellChip chip, ICellDestroyParam param = null)
        {
            // 不是自己
            if (chip.Cell != this) { return; }

            // Only the owning cell removes a chip; other calls return unchanged. Groups and flags
            // go first, then the node, then ownership: LastCell keeps this cell, Cell is cleared,
            // every covered cell releases the chip, and OnRemoveFromCell runs last.
            OnRemoveChip(chip);
            _chips.RemoveNode(chip);
            chip.LastCell = this;
            chip.Cell = null;
            if (chip.AdditionalCells != null)
            {
                for (int i = 0; i < chip.AdditionalCells.Length; i++)
                {
                    chip.AdditionalCells[i].RemoveOccupiedChip(chip);
                }
                chip.AdditionalCells = null;
            }
            chip.OnRemoveFromCell(this);
        }

        /// <summary>
        /// Reverses OnAddChip using the same capability properties, so a chip must report the same
        /// capabilities on removal as when it was added, or its entries stay behind.
        /// </summary>
        private void OnRemoveChip(ICellChip chip)
        {
            if (chip.CouldFalling)
            {
                _fallingChips.Remove(chip);
            }

            if (chip.CouldBlockSwap)
            {
                _blockSwapChips.Remove(chip);
                if (_blockSwapChips.Count < 1)
                {
                    RemoveFlag((int)eCellFlag.BlockSwap);
                }
            }

            if (chip.CouldBlockMove)
            {
                _blockMoveChips.Remove(chip);

                // The last move blocker to leave lifts the self-block and re-checks the cells
                // downstream.
                if (_blockMoveChips.Count < 1)
                {
                    RemoveFlag((int)eCellFlag.BlockMove);
                    RemoveSelfBlock(this);
                }
            }

            // The chip is still in _chips at this point, so it is excluded explicitly; BlockHammer
            // clears only when no other chip resists the hammer.
            if (!chip.CouldDestroyByHammer && !_chips.Any(c => c != chip && !c.CouldDestroyByHammer))
            {
                RemoveFlag((int)eCellFlag.BlockHammer);
            }

            if (chip.CouldInteractive)
            {
                _swapChips.Remove(chip);
            }

            if (chip.CouldMatch)
            {
                _matchChips.Remove(chip);
            }

            if (chip.CouldBlockMatch)
            {
                _blockMatchChips.Remove(chip);
                if (_blockMatchChips.Count < 1)
                {
                    RemoveFlag((int)eCellFlag.BlockMatch);
                }
            }

            if (chip.CouldDestroyByMatch || chip.CouldDestroyByBonusSpread || chip.CouldDestroyByBonus)
            {
                _destroyableChips.Remove(chip);
            }

            if (chip.CouldReshulffle)
            {
                _reshulffleChips.Remove(chip);
            }

            if (chip.CouldBlockRainbowSelect)
            {
                _blockRainbowSelectChips.Remove(chip);
                if (_blockRainbowSelectChips.Count < 1)
                {
                    RemoveFlag((int)eCellFlag.BlockRainbowSelect);
                }
            }

            if (chip.CouldBlockInfect)
            {
                _blockInfectChips.Remove(chip);
                if (_blockInfectChips.Count < 1)
                {
                    RemoveFlag((int)eCellFlag.BlockInfect);
                }
            }

            if (chip.IsInfectionSrc)
            {
                _infectionSrcChips.Remove(chip);
            }

            if (chip.IsInfectionCarrier)
            {
                _infectionCarrierChips.Remove(chip);
            }
        }

        /// <summary>
        /// Linear scan over every chip, occupied ones included; the other Has and Get lookups below
        /// work the same way and return the first match in _chips order.
        /// </summary>
        public bool HasChipId(uint chipId)
        {
            var node = _chips.First;
            while (node != null)
            {
                if (node.Value.ChipId == chipId)
                {
                    return true;
                }
                node = node.Next;
            }

            return false;
        }

        public bool HasChipType(EChipType chipType)
        {
            for (var node = _chips.First; node != null; node = node.Next)
            {
                if (node.Value.ChipType == chipType)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasInteractChip()
        {
            for (var node = _chips.First; node != null; node = node.Next)
            {
                // A chip counts when it can match or carries any bonus type other than Bonus_None.
                if (node.Value.CouldMatch || node.Value.Data.bonus_type != EBonusType.Bonus_None)
                {
                    return true;
                }
            }
            return false;
        }

        public ICellChip GetChip(EChipType chipType)
        {
            for (var node = _chips.First; node != null; node = node.Next)
            {
                if (node.Value.ChipType == chipType)
                {
                    return node.Value;
                }
            }

            return null;
        }

        public ICellChip GetChipById(int chipId)
        {
            for (var node = _chips.First; node != null; node = node.Next)
            {
                if (node.Value.ChipId == chipId)
                {
                    return node.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first chip whose group is mutex with the given layer.
        /// </summary>
        public ICellChip GetChip(uint layer)
        {
            for (var node = _chips.First; node != null; node = node.Next)
            {
                if (UtilLayer.GetInstance().IsMutex(node.Value.Data.group_index, layer))
                {
                    return node.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks the chip with the highest show_layer; on a tie the earlier chip in _chips wins,
        /// and an empty cell gives null.
        /// </summary>
        public ICellChip GetToppestChip()
        {
            ICellChip chip = null;

            var node = _chips.First;
            while (node != null)
            {
                if (chip == null || chip.Data.show_layer < node.Value.Data.show_layer)
                {
                    chip = node.Value;
                }

                node = node.Next;
            }

            return chip;
        }

        /// <summary>
        /// Removes only the first chip of that type, and only when this cell owns it.
        /// </summary>
        public void RemoveChip(EChipType chipType)
        {
            var chip = GetChip(chipType);
            if (chip != null)
            {
                RemoveChip(chip);
            }
        }

        public void RemoveChip(int chipId)
        {
            var chip = GetChipById(chipId);
            if (chip != null)
            {
                RemoveChip(chip);
            }
        }

        /// <summary>
        /// Bonus type of the first bonus chip, or Bonus_None without one; GetColor below works the
        /// same way for colour chips.
        /// </summary>
        public EBonusType GetChipBonusType()
        {
            var chip = GetChip(EChipType.CT_Bonus);
            if (chip != null)
            {
                return chip.Data.bonus_type;
            }

            return EBonusType.Bonus_None;
        }

        public EColor GetColor()
        {
            var chip = GetChip(EChipType.CT_Color);
            if (chip != null)
            {
                return chip.Color;
            }

            return EColor.Color_None;
        }

        /// <summary>
        /// True when some chip needs auto-filling, the cell has no BirthPatternKey and no chip sits
        /// in the colour chip layer yet.
        /// </summary>
        public bool HasEmptyBlock()
        {
            for (var node = FirstChipNode; node != null; node = node.Next)
            {
                var chip = node.Value;
                if (chip.NeedAutoFilling)
                {
                    if (this.BirthPatternKey == null)
                    {
                        // 后路都是空格子 且 已经加完了普通砖块
                        var colorChip = GetChip(Match3Config.ColorChipGroupIndex);
                        if (colorChip == null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when no predecessor can feed this cell. Birth points are always fed; otherwise each
        /// portal, straight, listed and diagonal predecessor must carry one of the three
        /// unreachable flags or, except for the portal, be cut off by walls.
        /// </summary>
        private static bool IsAllPreCellBlock(ICell cell)
        {
            if (cell.IsBirthPoint)
            {
                return false;
            }

            if (cell.PreStraightPortalCell != null && !cell.PreStraightPortalCell.HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf | eCellFlag.UnReachableDirectly))
            {
                return false;
            }

            if (cell.PreStraightCell != null && !cell.PreStraightCell.HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf | eCellFlag.UnReachableDirectly)
                && !IsPreStraightCellBlockByWall(cell.PreStraightCell, cell))
            {
                return false;
            }

            for (int i = 0; i < cell.PreCells.Count; i++)
            {
                if (!cell.PreCells[i].HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf | eCellFlag.UnReachableDirectly) && !IsPreStraightCellBlockByWall(cell.PreCells[i], cell))
                {
                    return false;
                }
            }

            for (int i = 0; i < cell.PreDiagonalCells.Count; i++)
            {
                if (!cell.PreDiagonalCells[i].HasFlag(eCellFlag.UnReachableByGravity | eCellFlag.UnReachableBySelf | eCellFlag.UnReachableDirectly) && !IsPreDiagonalCellBlockByWall(cell.PreDiagonalCells[i], cell))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Marks the cell as blocked by itself unless it already has an UnReachable flag, then
        /// checks its successors for direct unreachability.
        /// </summary>
        private static void AddSelfBlock(Cell cell)
        {
            if (!cell.HasFlag(eCellFlag.UnReachable))
            {
                cell.SetFlag((int)eCellFlag.UnReachableBySelf);

                if (cell.NextStraightPortalCell != null)
                    CheckAddDirectlyBlock(cell.NextStraightPortalCell);

                if (cell.NextStraightCell != null)
                    CheckAddDirectlyBlock(cell.NextStraightCell);

                if (cell.NextLeftCell != null)
                    CheckAddDirectlyBlock(cell.NextLeftCell);

                if (cell.NextRightCell != null)
                    CheckAddDirectlyBlock(cell.NextRightCell);
            }
        }

        /// <summary>
        /// A cell already flagged returns at once, which ends the recursion; otherwise a cell whose
        /// predecessors are all blocked is flagged and its own successors are checked in turn.
        /// Example: a blocker in A whose successor B has only A as predecessor flags B, then B's
        /// successors are examined the same way.
        /// </summary>
        private static void CheckAddDirectlyBlock(ICell cell)
        {
            if (cell.HasFlag(eCellFlag.UnReachableDirectly))
            {
                return;
            }

            if (IsAllPreCellBlock(cell))
            {
                cell.SetFlag((int)eCellFlag.UnReachableDirectly);

                if (cell.NextStraightPortalCell != null)
                    CheckAddDirectlyBlock(cell.NextStraightPortalCell);

                if (cell.NextStraightCell != null)
                    CheckAddDirectlyBlock(cell.NextStraightCell);

                if (cell.NextLeftCell != null)
                    CheckAddDirectlyBlock(cell.NextLeftCell);

                if (cell.NextRightCell != null)
                    CheckAddDirectlyBlock(cell.NextRightCell);
            }
        }

        /// <summary>
        /// Runs only when the cell has an UnReachable flag: clears UnReachableBySelf and re-checks
        /// the successors.
        /// </summary>
        private static void RemoveSelfBlock(ICell cell)
        {
            if (cell.HasFlag(eCellFlag.UnReachable))
            {
                cell.RemoveFlag((int)eCellFlag.UnReachableBySelf);

                if (cell.NextStraightPortalCell != null)
                    CheckRemoveDirectlyBlock(cell.NextStraightPortalCell);

                if (cell.NextStraightCell != null)
                    CheckRemoveDirectlyBlock(cell.NextStraightCell);

                if (cell.NextLeftCell != null)
                    CheckRemoveDirectlyBlock(cell.NextLeftCell);

                if (cell.NextRightCell != null)
                    CheckRemoveDirectlyBlock(cell.NextRightCell);
            }
        }

        /// <summary>
        /// Mirror of CheckAddDirectlyBlock: only flagged cells are looked at, and a cell that has a
        /// reachable predecessor again loses the flag and passes the check downstream.
        /// </summary>
        private static void CheckRemoveDirectlyBlock(ICell cell)
        {
            if (!cell.HasFlag(eCellFlag.UnReachableDirectly))
            {
                return;
            }

            if (!IsAllPreCellBlock(cell))
            {
                cell.RemoveFlag((int)eCellFlag.UnReachableDirectly);

                if (cell.NextStraightPortalCell != null)
                    CheckRemoveDirectlyBlock(cell.NextStraightPortalCell);

                if (cell.NextStraightCell != null)
                    CheckRemoveDirectlyBlock(cell.NextStraightCell);

                if (cell.NextLeftCell != null)
                    CheckRemoveDirectlyBlock(cell.NextLeftCell);

                if (cell.NextRightCell != null)
                    CheckRemoveDirectlyBlock(cell.NextRightCell);
            }
        }

        /// <summary>
        /// Pairs each neighbour position of preCell relative to cell with one wall flag on preCell,
        /// the wall on the side that faces cell; only preCell's own flags are read.
        /// </summary>
        public static bool IsPreStraightCellBlockByWall(ICell preCell, ICell cell)
        {
            if (preCell.Pos.IsDownNeighborOf(cell.Pos) && preCell.HasFlag(eCellFlag.UpWall))
            {
                return true;
            }

            if (preCell.Pos.IsLeftNeighborOf(cell.Pos) && preCell.HasFlag(eCellFlag.RightWall))
            {
                return true;
            }

            if (preCell.Pos.IsUpNeighborOf(cell.Pos) && preCell.HasFlag(eCellFlag.DownWall))
            {
                return true;
            }

            if (preCell.Pos.IsRightNeighborOf(cell.Pos) && preCell.HasFlag(eCellFlag.LeftWall))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A diagonal step is cut off when both orthogonal routes around the corner are closed. For
        /// each of the four diagonal positions the test is four wall pairs read from preCell and
        /// cell, each pair putting one wall on each of the two routes.
        /// </summary>
        public static bool IsPreDiagonalCellBlockByWall(ICell preCell, ICell cell)
        {
            // 左上角 -> 右下角
            if (preCell.Pos.IsUpLeftNeighborOf(cell.Pos))
            {
                // 右侧、下侧同时有墙壁
                // 下侧、上侧同时有墙壁
                // 右侧、左侧同时有墙壁
                // 左侧、上侧同时有墙壁
                if (
                     (preCell.HasFlag(eCellFlag.RightWall) && preCell.HasFlag(eCellFlag.DownWall)) ||
                     (preCell.HasFlag(eCellFlag.DownWall) && cell.HasFlag(eCellFlag.UpWall)) ||
                     (preCell.HasFlag(eCellFlag.RightWall) && cell.HasFlag(eCellFlag.LeftWall)) ||
                     (cell.HasFlag(eCellFlag.LeftWall) && cell.HasFlag(eCellFlag.UpWall))
                    )
                {
                    return true;
                }
            }
            // 右上角 -> 左下角
            if (preCell.Pos.IsUpRightNeighborOf(cell.Pos))
            {
                if (
                    (preCell.HasFlag(eCellFlag.LeftWall) && preCell.HasFlag(eCellFlag.DownWall)) ||
                    (preCell.HasFlag(eCellFlag.DownWall) && cell.HasFlag(eCellFlag.UpWall)) ||
                    (preCell.HasFlag(eCellFlag.LeftWall) && cell.HasFlag(eCellFlag.RightWall)) ||
                    (cell.HasFlag(eCellFlag.RightWall) && cell.HasFlag(eCellFlag.UpWall))
                    )
                {
                    return true;
                }
            }
            // 左下角 -> 右上角
            if (preCell.Pos.IsDownLeftNeighborOf(cell.Pos))
            {
                if (
                    (preCell.HasFlag(eCellFlag.RightWall) && preCell.HasFlag(eCellFlag.UpWall)) ||
                    (preCell.HasFlag(eCellFlag.UpWall) && cell.HasFlag(eCellFlag.DownWall)) ||
                    (preCell.HasFlag(eCellFlag.RightWall) && cell.HasFlag(eCellFlag.LeftWall)) ||
                    (cell.HasFlag(eCellFlag.LeftWall) && cell.HasFlag(eCellFlag.DownWall))
                    )
                {
                    return true;
                }
            }
            // 右下角 -> 左上角
            if (preCell.Pos.IsDownRightNeighborOf(cell.Pos))
            {
                if (
                    (preCell.HasFlag(eCellFlag.LeftWall) && preCell.HasFlag(eCellFlag.UpWall)) ||
                    (preCell.HasFlag(eCellFlag.UpWall) && cell.HasFlag(eCellFlag.DownWall)) ||
                    (preCell.HasFlag(eCellFlag.LeftWall) && cell.HasFlag(eCellFlag.RightWall)) ||
                    (cell.HasFlag(eCellFlag.RightWall) && cell.HasFlag(eCellFlag.DownWall))
                    )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts occupied chips as well.
        /// </summary>
        public bool HasChip
        {
            get
            {
                return _chips.Count > 0;
            }
        }

        // 互换
        public bool HasSwapChips
        {
            get
            {
                // HasSwapChips also honours BlockSwap, while HasSwapChip only checks that the
                // group is non-empty; FirstCouldSwapChipNode is null while swapping is blocked.
                return !HasFlag(eCellFlag.BlockSwap) && _swapChips.HasChips;
            }
        }

        public bool HasSwapChip
        {
            get
            {
                return _swapChips.HasChips;
            }
        }

        public LinkedListNode<ICellChip> FirstCouldSwapChipNode { get { return HasSwapChips ? _swapChips.FirstNode : null; } }
        public LinkedListNode<ICellChip> FirstSwapChipNode { get { return _swapChips.FirstNode; } }

        public ICellChip SwapChip
        {
            get
            {
                return _swapChips.First;
            }
        }

        // 消除
        public bool HasMatchChip
        {
            get
            {
                // BlockMatch hides the match chips from HasMatchChip and FirstCouldMatchChipNode,
                // but not from MatchChip or FirstMatchChipNode.
                return !HasFlag(eCellFlag.BlockMatch) && _matchChips.HasChips;
            }
        }

        public LinkedListNode<ICellChip> FirstCouldMatchChipNode { get { return HasMatchChip ? _matchChips.FirstNode : null; } }
        public LinkedListNode<ICellChip> FirstMatchChipNode { get { return _matchChips.FirstNode; } }

        public ICellChip MatchChip
        {
            get
            {
                return _matchChips.First;
            }
        }

        // 摧毁
        public bool HasDestroyableChips { get { return _destroyableChips.HasChips; } }
        /// <summary>
        /// The chip Destroy would hit next, the one with the smallest destroy_priority.
        /// </summary>
        public ICellChip FirstDestroyableChip { get { return _destroyableChips.First; } }
        public int DestroyableChipCount { get { return _destroyableChips.Count; } }
        public LinkedListNode<ICellChip> FirstDestroyableChipNode { get { return _destroyableChips.FirstNode; } }

        // 洗牌
        public bool CouldReshulffle
        {
            // An empty cell cannot be reshuffled; otherwise every chip must allow it and neither
            // NoReshuffe nor BlockSwap may be set.
            get
            {
                if (_chips.Count == 0)
                {
                    return false;
                }

                for (var node = _chips.First; node != null; node = node.Next)
                {
                    if (!node.Value.CouldReshulffle)
                    {
                        return false;
                    }
                }

                return !HasFlag(eCellFlag.NoReshuffe) && !HasFlag(eCellFlag.BlockSwap);
            }
        }

        public bool HasReshulffleChip
        {
            get
            {
                return _reshulffleChips.HasChips;
            }
        }

        public bool HasBlockMatchChips
        {
            get
            {
                for (var node = _chips.First; node != null; node = node.Next)
                {
                    if (node.Value.CouldBlockMatch)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        // 感染
        public bool HasInfectionSrcChip { get { return _infectionSrcChips.Count > 0; } }
        public LinkedListNode<ICellChip> FirstInfectionSrcChipNode { get { return _infectionSrcChips.FirstNode; } }

        public bool HasInfectionCarrierChip { get { return _infectionCarrierChips.Count > 0; } }
        public LinkedListNode<ICellChip> FirstInfectionCarrierChipNode { get { return _infectionCarrierChips.FirstNode; } }

        /// <summary>
        /// Adds the given node and every later node of its list to lst; a null node adds nothing.
        /// </summary>
        public static void GetChipToList(LinkedListNode<ICellChip> node, List<ICellChip> lst)
        {
            while (node != null)
            {
                lst.Add(node.Value);
                node = node.Next;
            }
        }

        /// <summary>
        /// The destroyable group is the only sorted one, ordered by destroy_priority through
        /// DestroyPriority.
        /// </summary>
        private void SetupChipsGroup()
        {
            _fallingChips = new CellFallingChips();
            _matchChips = new CellGroupChips(null);
            _swapChips = new CellGroupChips(null);
            _destroyableChips = new CellGroupChips(DestroyPriority);
            _reshulffleChips = new CellGroupChips(null);
            _infectionSrcChips = new CellGroupChips(null);
            _infectionCarrierChips = new CellGroupChips(null);
        }

        /// <summary>
        /// Ascending by destroy_priority, returning -1, 1, or 0 for equal values, which
        /// CellGroupChips.Add keeps in insertion order.
        /// </summary>
        private int DestroyPriority(ICellChip lhs, ICellChip rhs)
        {
            if (lhs.Data.destroy_priority < rhs.Data.destroy_priority)
            { return -1; }

            if (lhs.Data.destroy_priority > rhs.Data.destroy_priority)
            { return 1; }

            return 0;
        }

        public ICellContainer Container { get; private set; }
        public Position Pos { get; private set; }
        public int Area { get; private set; }
        public BirthPoint BirthPoint { get; private set; }
        public bool IsBirthPoint { get; private set; }
        public Portal Portal { get; private set; }
        public Collector Collector { get; private set; }

        // 墙壁
        public ChipWall PipesLeft { get; set; }
        public ChipWall PipesDown { get; set; }
        public ChipWall PipesRight { get; set; }
        public ChipWall PipesUp { get; set; }

        /// <summary>
        /// True when any Pipes field is set, even if that wall is already destroyed.
        /// </summary>
        public bool HasWall
        {
            get
            {
                return PipesLeft != null || PipesDown != null || PipesRight != null || PipesUp != null;
            }
        }

        /// <summary>
        /// Side 0 up, 1 right, 2 down, 3 left; any other value gives null.
        /// </summary>
        public ChipWall GetWall(int side)
        {
            switch (side)
            {
                case 0:
                    return PipesUp;
                case 1:
                    return PipesRight;
                case 2:
                    return PipesDown;
                case 3:
                    return PipesLeft;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Mask bits 0 to 3 mean up, right, down, left, and destroyed walls do not count. The down
        /// and left edges also look at the neighbour's PipesUp and PipesRight, so a mask of 4 is
        /// true when this cell has no live down wall but the cell below has a live up wall.
        /// </summary>
        public bool GetHasWall(eWallMask mask)
        {
            int wallMask = (int)mask;

            // 上
            if ((wallMask & (1 << 0)) != 0 && PipesUp != null && !PipesUp.Destroyed)
            {
                return true;
            }

            // 右
            if ((wallMask & (1 << 1)) != 0 && PipesRight != null && !PipesRight.Destroyed)
            {
                return true;
            }

            // 下
            if ((wallMask & (1 << 2)) != 0)
            {
                if (PipesDown != null && !PipesDown.Destroyed)
                {
                    return true;
                }

                Cell downCell = Container.GetCell(Pos.Down, true);
                if (downCell != null && downCell.PipesUp != null && !downCell.PipesUp.Destroyed)
                {
                    return true;
                }
            }

            // 左
            if ((wallMask & (1 << 3)) != 0)
            {
                if (PipesLeft != null && !PipesLeft.Destroyed)
                {
                    return true;
                }

                Cell leftCell = Container.GetCell(Pos.Left, true);
                if (leftCell != null && leftCell.PipesRight != null && !leftCell.PipesRight.Destroyed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// None while no state action is current, including the time inside OnExit during a switch.
        /// </summary>
        public eCellState State
        {
            get
            {
                return _currentStateAction == null ? eCellState.None : _currentStateAction.State;
            }
        }

        public eCellState PreState { get; private set; }

        public ICellStateAction CurrentStateAction { get { return _currentStateAction; } }

        public BirthPatternKey BirthPatternKey { get; private set; }

        public bool IsDisableInput { get; set; }

        /// <summary>
        /// Splits the board into four areas by the offset from (minX, minY) against
        /// Match3Config.toDivideTheArea; x uses an exclusive upper bound, y an inclusive one.
        /// Example with divide (4, 5): offset (2, 5) gives 3, (2, 6) gives 0, (4, 3) gives 2 and
        /// (4, 6) gives 1.
        /// </summary>
        public void SetTheArea(int minX, int minY)
        {
            Vector2Int offset = new Vector2Int(Pos.X - minX, Pos.Y - minY);
            Vector2Int divide = Match3Config.toDivideTheArea;
            if (offset.x >= 0 && offset.x < divide.x)
            {
                if (offset.y >= 0 && offset.y <= divide.y)
                {
                    Area = 3;
                }
                else
                {
                    Area = 0;
                }
            }
            else if (offset.y >= 0 && offset.y <= divide.y)
            {
                Area = 2;
            }
            else
            {
                Area = 1;
            }
        }

        public List<ICell> PreCells { get; set; }
        public List<ICell> PreDiagonalCells { get; set; }
        public ICell NextStraightPortalCell { get; set; }
        public ICell NextStraightCell { get; set; }
        public ICell PreStraightPortalCell { get; set; }
        public ICell PreStraightCell { get; set; }
        public ICell NextLeftCell { get; set; }
        public ICell NextRightCell { get; set; }

        public ESide Gravity
        {
            get
            {
                return Data.gravity_side;
            }
        }

        /// <summary>
        /// True when any bit of the mask is set, so a combined mask such as the three unreachable
        /// flags tests for any one of them.
        /// </summary>
        public bool HasFlag(eCellFlag flag)
        {
            return (_flag & (int)flag) != 0;
        }

        /// <summary>
        /// ORs the bits in; a mask containing KiteFlyTargetFlag also registers the cell with the
        /// container, which is cast to ChessBoard.
        /// </summary>
        public void SetFlag(int flag)
        {
            _flag |= flag;
            if ((flag & KiteFlyTargetFlag) != 0)
            {
                (Container as ChessBoard).AddKiteFlyTargetCell(this);
            }
        }

        public void SetFlag(eCellFlag flag) { SetFlag((int)flag); }
        public void RemoveFlag(eCellFlag flag) { RemoveFlag((int)flag); }

        /// <summary>
        /// Clears the bits; a mask containing KiteFlyTargetFlag unregisters the cell whether or not
        /// that bit was set.
        /// </summary>
        public void RemoveFlag(int flag)
        {
            _flag &= ~flag;
            if ((flag & KiteFlyTargetFlag) != 0)
            {
                (Container as ChessBoard).RemoveKiteFlyTargetCell(this);
            }
        }

        /// <summary>
        /// Birth point, portal and collector come from the cell data first, then chip groups, the
        /// initial drop table and state actions. Chip groups must exist before SetupChips or
        /// AddChip, and state actions before EnterState or GetState.
        /// </summary>
        public void Setup()
        {
            if (Data.birth_point != null)
            {
                BirthPoint = new BirthPoint(Data.birth_point);
                BirthPoint.Cell = this;
                BirthPoint.Setup();
                IsBirthPoint = true;
            }

            if (Data.teleporter != null)
            {
                Portal = new Portal(Container.RuntimePos(Data.teleporter));
                Portal.Cell = this;
                Portal.Setup();
            }

            if (Data.collection_point)
            {
                Collector = new Collector();
            }

            SetupChipsGroup();
            SetupInitializeDropTable();
            SetupStateActions();
        }

        private void SetupStateActions()
        {
            _stateActions = new ICellStateAction[]
            {
                new CellStatePause(this),
                new CellStateWait(this),
                new CellStateInFilling(this),
                new CellStateInFillEnd(this),
                new CellStateFilled(this),
                new CellStateJudgeFalling(this),
                new CellStateSwap(this),
                new CellStateLock(this),
                new CellStateFixedLock(this),
                new CellStateSpawnBonus(this),
            };
        }

        /// <summary>
        /// Returns the state object whether or not it is the current one.
        /// </summary>
        public ICellStateAction GetState(eCellState state)
        {
            return _stateActions[(int)state];
        }

        /// <summary>
        /// The first drop point's table is copied into a new DropTable and set up, and each further
        /// one is combined into it. A BirthPointLoop pattern is looked up as the birth point table
        /// with id 0.
        /// </summary>
        private void SetupInitializeDropTable()
        {
            if (Data.drop_point != null && Data.drop_point.Count > 0)
            {
                for (int i = 0; i < Data.drop_point.Count; i++)
                {
                    uint patternId = Data.drop_point[i].pattern_id;
                    EChipType patternType = Data.drop_point[i].pattern_type;
                    if (patternType == EChipType.CT_BirthPointLoop)
                    {
                        patternId = 0;
                        patternType = EChipType.CT_BirthPoint;
                    }

                    DropTable dropTable = LevelController.Inst.Level.DropTables.GetDropTable(patternId, patternType);
                    if (InitializeDropTable == null)
                    {
                        InitializeDropTable = new DropTable(dropTable.Data);
                        InitializeDropTable.Setup();
                    }
                    else
                    {
                        InitializeDropTable.Combine(dropTable);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the pending request before entering it, so a request made during this switch can
        /// be queued again.
        /// </summary>
        private void EnterNextState()
        {
            eCellState state = _nextState;
            ICellStateParam param = _nextStateParam;
            _nextState = eCellState.None;
            _nextStateParam = null;
            EnterState(state, param);
        }

        /// <summary>
        /// The current state becomes PreState and its OnExit runs with no action current, then the
        /// new action's OnEnter runs. A call made during OnExit or OnEnter only records the
        /// request; the last one wins and is entered right after. Chips, the birth point and
        /// listeners hear of a change only once no request is pending, so intermediate states are
        /// not announced.
        /// </summary>
        public void EnterState(eCellState state, ICellStateParam param = null)
        {
            if (_isProcessSwitchState)
            {
                _nextState = state;
                _nextStateParam = param;
                return;
            }

            _isProcessSwitchState = true;

            if (_currentStateAction != null)
            {
                PreState = _currentStateAction.State;
                var lastStateAction = _currentStateAction;
                _currentStateAction = null;
                lastStateAction.OnExit();
            }

            // The state is cast to int to index _stateActions directly, so it must be one of the
            // built actions.
            var stateAction = _stateActions[(int)state];
            _currentStateAction = stateAction;
            stateAction.OnEnter(param);

            _isProcessSwitchState = false;

            if (_nextState != eCellState.None)
            {
                EnterNextState();
            }
            else
            {
                ForeachChip(chip => chip.OnCellStateChange(state));

                if (BirthPoint != null)
                {
                    BirthPoint.OnCellStateChange(state);
                }

                CellLogicDelegate.Inst.RaiseCellStateChange(this);
            }
        }
    }
}
