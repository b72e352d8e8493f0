/*
 * Holds the match-3 grid built from PBChessBoard data and runs the board-wide logic: initial
 * filling, gravity and portal links, match detection and execution, swaps, bonus triggering,
 * boosters, the end-of-level pass and touch input. Setup builds the grid, links the cells, fills
 * them and then subscribes to GeneralInput; Start enables falling unless the level fills by
 * falling. Most queries run over _runtimeCells, the cells inside ActiveRect, and assigning
 * ActiveRect rebuilds that array. Global matching first fills _rightMatchCounts and
 * _downMatchCounts, then claims cells tier by tier in _markMatchCells so that each cell joins at
 * most one match. ExecuteMatchResultList then destroys the claimed cells and spawns the bonuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SelbeRix.Config;
using SelbeRix.Match3.Display;
using SelbeRix.Match3.Editor;
using Mechanism;



namespace SelbeRix.Match3
{
    /// <summary>
    /// Board data arrives through the base constructor as Data. Setup must run before any query,
    /// because the grid, the cell arrays and the count arrays are all built there.
    /// </summary>
    public class ChessBoard : LevelListenerBindPBData<PBChessBoard>, ICellContainer
    {
        #region Kite

        /// <summary>
        /// Number of frames to wait between two bonuses detonated by EndingTriggerBonus. The value
        /// is copied from config when the board is constructed.
        /// </summary>
        private int _triggerIntervalFrame = Match3Config.EndingTriggerBonusIntervalFrame;

        #endregion

        /// <summary>
        /// Counts the conversions made by the parameterless SettlementGenerateBonus and indexes
        /// Match3Config.SettlementStepScores, clamped at its last entry. This class only ever
        /// increments it.
        /// </summary>
        private int _settlementStepTimes;

        /// <summary>
        /// Full grid indexed [x, y] in runtime coordinates (data position minus offset), sized
        /// width × height. Positions without a cell stay null.
        /// </summary>
        private Cell[,] _cells;
        /// <summary>
        /// Every non-null cell in creation order, regardless of ActiveRect. Setup passes and
        /// ActiveOnTouch iterate it.
        /// </summary>
        private Cell[] _totalUnNullCells;
        /// <summary>
        /// Cells inside ActiveRect, rebuilt by the ActiveRect setter. Bonus scans, boosters, counts
        /// and stability checks iterate only this array, which stays null until Setup first assigns
        /// ActiveRect.
        /// </summary>
        private Cell[] _runtimeCells;
        /// <summary>
        /// Backing field of ActiveRect. It is half-open: xMax and yMax are excluded everywhere it
        /// is tested.
        /// </summary>
        private RectInt activeRect;

        /// <summary>
        /// Level birth-point configuration from the constructor. InitializeCell uses it to pick
        /// single-element patterns, and InitialFilling receives it as well.
        /// </summary>
        private BirthPointSetting birthPointSetting;

        /// <summary>
        /// Frame of the last ending detonation. 0 means none yet, and EndingTriggerBonus then
        /// starts timing from the current frame.
        /// </summary>
        private int _lastTriggerFrame;

        /// <summary>
        /// Queue of bonus cells for the ending pass, consumed from its end. It is refilled only
        /// once it is empty.
        /// </summary>
        private List<Cell> _endingCells = new List<Cell>();
        /// <summary>
        /// Set when StartEndingProcess runs out of bonuses or the ending is skipped. Exposed
        /// through ProcessEndingFinished.
        /// </summary>
        private bool _processEndingFinished;

        /// <summary>
        /// The cell itself is not counted, so a horizontal run of three gives 2, 1, 0 from left to
        /// right. Both GetGlobalMatchList and CheckHasGlobalMatch overwrite this array.
        /// </summary>
        private int[,] _rightMatchCounts;         //每个cell右方的同色个数
        /// <summary>
        /// Same scheme going down (y-1, y-2, ...). A vertical run of three read from top to bottom
        /// gives 2, 1, 0.
        /// </summary>
        private int[,] _downMatchCounts;          //每个cell下方的同色个数
        /// <summary>
        /// Claim marks for one global match pass. A flag is set for every cell already used by a
        /// match, and all flags are cleared at the start of each GetGlobalMatchList pass.
        /// </summary>
        private bool[,] _markMatchCells;

        /// <summary>
        /// Maps a bonus type to its extra amount and is read by GetEnhance. There is at most one
        /// entry per type.
        /// </summary>
        Dictionary<EBonusType, int> dictEnhance = new Dictionary<EBonusType, int>();

        /// <summary>
        /// Chip spawn points. InitializeCellRelationship and InitializeCell read this list during
        /// Setup, so entries must be added before Setup runs.
        /// </summary>
        public List<BirthPoint> BirthPoints = new List<BirthPoint>();

        /// <summary>
        /// Tutorial kite flights stored in data coordinates, in queue order.
        /// PopAssignedKiteFlyTarget removes the first entry whose start matches.
        /// </summary>
        public LinkedList<PBTutorialKiteFly> _assignedKiteFlyTargets = new LinkedList<PBTutorialKiteFly>();

        #region Kite

        public FoamSet FoamSet { get; set; }
        /// <summary>
        /// When PipesSet and VineSet are set, they are linked at the end of InitializeCell and must
        /// report stable for IsChessboardStable to return true.
        /// </summary>
        public PipesSet PipesSet { get; set; }
        public VineSet VineSet { get; set; }

        /// <summary>
        /// When present, its elements are initialised at the end of InitializeCell.
        /// </summary>
        public RedCarpetSet RedCarpetSet { get; set; }

        /// <summary>
        /// When present, its InitSwap runs before the falling-init fill in InitializeCell.
        /// </summary>
        public AreaSet AreaSet { get; set; }

        /// <summary>
        /// Cells currently targeted by flying kites. While this set is non-empty,
        /// IsChessboardStable returns false.
        /// </summary>
        private HashSet<Cell> _kiteFlyTargetCells = new HashSet<Cell>();

        private LinkedList<Cell> _kiteSelectedCells = new LinkedList<Cell>();

        /// <summary>
        /// Cap on the retry loop in InitializeBirthPattern. Because the loop tests count &lt;= this
        /// value after incrementing, up to 1001 rounds can run.
        /// </summary>
        const int INITIALIZE_FILL_TRY_TIMES = 1000;
        #endregion


        /// <summary>
        /// Only stores the setting and the input defaults. Building the grid waits for Setup.
        /// </summary>
        public ChessBoard(PBChessBoard data, BirthPointSetting birthPointSetting) : base(data)
        {
            this.birthPointSetting = birthPointSetting;
            // With this on, tapping an already selected non-rainbow bonus a second time selects it
            // as both positions (see SetSelectedPos).
            TapOnBonus = true;
            // Input is not limited to _onlyEnableInputCells until a caller switches this on.
            UseOnlyEnableInputCell = false;
        }

        #region Kite

        public bool HasFlyTargetCells
        {
            get { return _kiteFlyTargetCells.Count > 0; }
        }

        /// <summary>
        /// Registering the same cell twice has no effect, because the set holds each cell once.
        /// </summary>
        public void AddKiteFlyTargetCell(Cell cell)
        {
            if (!_kiteFlyTargetCells.Contains(cell))
            {
                _kiteFlyTargetCells.Add(cell);
            }
        }

        public void RemoveKiteFlyTargetCell(Cell cell)
        {
            _kiteFlyTargetCells.Remove(cell);
        }

        /// <summary>
        /// Returns the board's own list, so callers that edit it change the board's collection.
        /// </summary>
        public LinkedList<Cell> KiteSelectedCells
        {
            get { return _kiteSelectedCells; }
        }

        #endregion


        #region 爆炸相关方法

        /// <summary>
        /// 触发炸弹
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="triggerList">Caller needs to free this instance, it won't be released when calling BonusTriggerController.StartBonus</param>
        public void TriggerBonus(Position pos, BonusTriggerList triggerList = null)
        {
            // The lookup is limited to ActiveRect. A position outside it, or without a cell, does
            // nothing.
            Cell cell = GetCell(pos, true);
            if (cell == null)
                return;

            // Delegates with the topmost destroyable chip. A null chip returns early in the
            // overload below.
            this.TriggerBonus(cell.FirstDestroyableChip, triggerList);
        }

        /// <summary>
        /// 触发炸弹
        /// </summary>
        /// <param name="chip"></param>
        /// <param name="triggerList">Caller needs to free this instance, it won't be released when calling BonusTriggerController.StartBonus</param>
        public void TriggerBonus(ICellChip chip, BonusTriggerList triggerList = null)
        {
            if (chip == null)
                return;

            // The chip may have no cell. In that case the bonus starts at a default Position.
            ICell cell = chip.Cell;
            if (cell != null)
            {
                // Removing the chip and putting the cell into Wait both happen before StartBonus,
                // so the cell is already empty when the effect begins.
                cell.RemoveChip(chip);
                cell.EnterState(eCellState.Wait);
            }
            // Only a list that already holds a trigger gets its flags overwritten: normal
            // explosion, falling and swap unlocked, destroy protection on and not ignored once. A
            // null list, or one whose last trigger type is None, is passed through unchanged.
            if (triggerList != null && triggerList.LastTriggerType != eBonusTriggerType.None)
            {
                triggerList.BombExplodeType = eBombExplodeType.Normal;
                triggerList.UnLockFalling = true;
                triggerList.UnLockSwap = true;
                triggerList.UseCellDestroyProtect = true;
                triggerList.UseChipDestroyProtect = true;
                triggerList.IngoreDestroyProtectOnce = false;
            }
            BonusTriggerController.Inst.StartBonus(cell == null ? new Position() : cell.Pos, chip, null, triggerList);
        }

        /// <summary>
        /// 两个Bonus块交换，触发Bonus，自己管理
        /// </summary>
        /// <param name="swapType"></param>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        /// <param name="triggerList"></param>
        public void TriggerBonus(eSwapType swapType, Position pos1, Position pos2, BonusTriggerList triggerList = null)
        {
            // Both positions must map to cells inside ActiveRect. The chip lookups below
            // dereference them without a null check.
            Cell cell1 = GetCell(pos1, true);
            Cell cell2 = GetCell(pos2, true);
            ICellChip chip1 = cell1.GetChip(Match3Config.ColorChipGroupIndex);
            ICellChip chip2 = cell2.GetChip(Match3Config.ColorChipGroupIndex);
            // The swap event is raised before any chip is removed, whatever the swap type.
            BonusLogicDelegate.Inst.RaiseBonusSwap(swapType, pos1, pos2);
            switch (swapType)
            {
                // Bonus swapped with a plain chip. chip1 is tested first and then chip2. Whichever
                // carries the bonus is removed and fired, and the other chip is passed to
                // StartBonus as its partner.
                case eSwapType.Rainbow_Normal:
                case eSwapType.Bomb_Normal:
                case eSwapType.HRocket_Normal:
                case eSwapType.VRocket_Normal:
                case eSwapType.Kite_Normal:
                    if (chip1 != null && chip1.Data.bonus_type != EBonusType.Bonus_None)
                    {
                        cell1.RemoveChip(chip1);
                        cell1.EnterState(eCellState.Wait);
                        BonusTriggerController.Inst.StartBonus(cell1.Pos, chip1, chip2);
                    }
                    else if (chip2 != null && chip2.Data.bonus_type != EBonusType.Bonus_None)
                    {
                        cell2.RemoveChip(chip2);
                        cell2.EnterState(eCellState.Wait);
                        BonusTriggerController.Inst.StartBonus(cell2.Pos, chip2, chip1);
                    }
                    break;
                // Two non-rainbow bonuses, or two rainbows. Both chips leave their cells and
                // combine at cell2's position, with chip2 passed first. Nothing happens if either
                // cell is destroy-protected or either chip is missing.
                case eSwapType.Rainbow_Rainbow:
                case eSwapType.Bomb_Bomb:
                case eSwapType.Bomb_HRocket:
                case eSwapType.Bomb_VRocket:
                case eSwapType.Bomb_Kite:
                case eSwapType.HRocket_HRocket:
                case eSwapType.HRocket_VRocket:
                case eSwapType.HRocket_Kite:
                case eSwapType.VRocket_VRocket:
                case eSwapType.VRocket_Kite:
                case eSwapType.Kite_Kite:
                    if (!cell1.HasFlag(eCellFlag.DestroyProtect)
                        && !cell2.HasFlag(eCellFlag.DestroyProtect)
                        && chip1 != null && chip2 != null)
                    {
                        cell1.RemoveChip(chip1);
                        cell1.EnterState(eCellState.Wait);
                        cell2.RemoveChip(chip2);
                        cell2.EnterState(eCellState.Wait);
                        BonusCombineController.Inst.StartCombine(cell2.Pos, chip2, chip1, cell2, cell1);
                    }
                    break;
                // Rainbow with another bonus. Only the rainbow chip is removed. The combine starts
                // at the rainbow's cell and also receives the partner chip and its cell.
                case eSwapType.Rainbow_Bomb:
                case eSwapType.Rainbow_HRocket:
                case eSwapType.Rainbow_VRocket:
                case eSwapType.Rainbow_Kite:
                    if (!cell1.HasFlag(eCellFlag.DestroyProtect)
                        && !cell2.HasFlag(eCellFlag.DestroyProtect)
                        && chip1 != null && chip2 != null)
                    {
                        ICellChip rainbowChip = null;
                        ICellChip comboChip = null;

                        ICell rainbowLoc = null;
                        ICell comboLoc = null;
                        if (chip1.Data.bonus_type == EBonusType.Bonus_Rainbow)
                        {
                            comboChip = chip2;
                            rainbowChip = chip1;

                            rainbowLoc = cell1;
                            comboLoc = cell2;
                        }
                        else
                        {
                            comboChip = chip1;
                            rainbowChip = chip2;

                            rainbowLoc = cell2;
                            comboLoc = cell1;
                        }
                        rainbowLoc.RemoveChip(rainbowChip);
                        rainbowLoc.EnterState(eCellState.Wait);
                        BonusCombineController.Inst.StartCombine(rainbowLoc.Pos, rainbowChip, comboChip, rainbowLoc, comboLoc);
                    }
                    break;
            }
        }

        /// <summary>
        /// 检查Active区域是否存在Bonus并且已经准备好
        /// </summary>
        /// <returns></returns>
        public bool CheckHasTriggerBonus()
        {
            return CheckHasTriggerBonus(ActiveRect);
        }

        /// <summary>
        /// 检查Active区域内是否存在可出发的Bonus
        /// </summary>
        public bool CheckHasTriggerBonus(RectInt rect)
        {
            // Scans the given rect with inActiveRect false, so the rect may lie outside
            // ActiveRect. The rainbow neighbour lookups below are still limited to ActiveRect.
            for (int x = rect.xMin; x < rect.xMax; x++)
            {
                for (int y = rect.yMin; y < rect.yMax; y++)
                {
                    Cell cell = GetCell(x, y, false);
                    if (cell == null)
                        continue;
                    EBonusType bonusType = cell.GetChipBonusType();
                    if (bonusType != EBonusType.Bonus_None)
                    {
                        // bonus
                        if (!cell.HasSwapChips)
                            continue;
                        // A swappable non-rainbow bonus counts at once. A rainbow counts only if a
                        // side neighbour inside ActiveRect is not swap-blocked and holds an
                        // interactable chip.
                        if (bonusType == EBonusType.Bonus_Rainbow)
                        {
                            //左边
                            Cell leftCell = GetCell(cell.Pos.Left, true);
                            if (leftCell != null && !leftCell.HasFlag(eCellFlag.BlockSwap) && leftCell.HasInteractChip())
                                return true;
                            //右边
                            Cell rightcell = GetCell(cell.Pos.Right, true);
                            if (rightcell != null && !rightcell.HasFlag(eCellFlag.BlockSwap) && rightcell.HasInteractChip())
                                return true;
                            //上边
                            Cell upcell = GetCell(cell.Pos.Up, true);
                            if (upcell != null && !upcell.HasFlag(eCellFlag.BlockSwap) && upcell.HasInteractChip())
                                return true;
                            //下边
                            Cell downcell = GetCell(cell.Pos.Down, true);
                            if (downcell != null && !downcell.HasFlag(eCellFlag.BlockSwap) && downcell.HasInteractChip())
                                return true;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 获取Active区域内的Bonus个数
        /// </summary>
        /// <returns></returns>
        public int GetBonusCount()
        {
            int count = 0;
            // Counts cells, not chips: each ActiveRect cell whose GetChipBonusType reports a bonus
            // adds one.
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                EBonusType bonusType = cell.GetChipBonusType();
                if (bonusType != EBonusType.Bonus_None)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 检查是否有可用的bonus
        /// </summary>
        /// <returns></returns>
        public bool HasBonusInChessBoard()
        {
            // Same scan as GetBonusCount, but it stops at the first bonus. StartEndingProcess uses
            // it every frame to decide whether to keep detonating.
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                EBonusType bonusType = cell.GetChipBonusType();
                if (bonusType != EBonusType.Bonus_None)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 引爆所有可用的bonus
        /// </summary>
        public void TriggerAllBonusInChessBoard()
        {
            // Fires every bonus in one pass with a null trigger list. Each call goes through
            // TriggerBonus(Position), which looks the cell up again inside ActiveRect.
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                EBonusType bonusType = cell.GetChipBonusType();
                if (bonusType != EBonusType.Bonus_None)
                {
                    TriggerBonus(cell.Pos, null);
                }
            }
        }

        public PBChip SettlementGenerateBonus(Cell cell)
        {
            LuaFramework.Util.PlayEffSound("move_left_reduce_in_the_level");

            // The cell's colour chip, if it has one, is destroyed with settlement cause before the
            // new bonus spawns.
            ICellChip defaultCellChip = cell.GetChip(EChipType.CT_Color);

            PBChip newChipData = null;
            // A random value 0 to 3 selects kite, horizontal rocket, vertical rocket or bomb. Any
            // other value leaves newChipData null, so nothing spawns and null is returned.
            uint type = LevelController.Inst.Random.NextInt(4);
            switch (type)
            {
                case 0:
                    {
                        newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_Kite);
                        break;
                    }
                case 1:
                    {
                        newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_HRocket);
                        break;
                    }
                case 2:
                    {
                        newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_VRocket);
                        break;
                    }
                case 3:
                    {
                        newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_Bomb);
                        break;
                    }
                default:
                    break;
            }

            if (defaultCellChip != null)
            {
                defaultCellChip.Destroy(new CellDestroyParam(eCellDestroyType.Settlement));
            }

            if (newChipData != null)
                cell.SpawnChip(newChipData, 0, eSpawnType.StepToBonus);

            return newChipData;
        }

        public bool SettlementGenerateBonus()
        {
            // The scan starts at a random index and wraps around. With 10 cells and a start of 7,
            // the order is 7, 8, 9, 0, ..., 6, so every cell is visited once.
            uint defaultStartIndex = LevelController.Inst.Random.NextInt((uint)_runtimeCells.Length);
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[(i + (int)defaultStartIndex) % _runtimeCells.Length];

                // Only a single-chip colour cell qualifies: it holds a colour chip and its first
                // chip node has no successor.
                if (cell.HasChipType(EChipType.CT_Color) && cell.FirstChipNode.Next == null)
                {
                    ICellChip oldChip = cell.GetChip(EChipType.CT_Color);

                    PBChip newChipData = null;
                    uint type = LevelController.Inst.Random.NextInt(4);
                    switch (type)
                    {
                        case 0:
                            {
                                newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_Kite);
                                break;
                            }
                        case 1:
                            {
                                newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_HRocket);
                                break;
                            }
                        case 2:
                            {
                                newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_VRocket);
                                break;
                            }
                        case 3:
                            {
                                newChipData = LevelManager.instance.GetChipData(EBonusType.Bonus_Bomb);
                                break;
                            }
                        default:
                            break;
                    }

                    if (oldChip != null)
                    {
                        oldChip.Destroy(new CellDestroyParam(eCellDestroyType.Settlement));

                        // After the colour chip is destroyed, every chip left in the cell is
                        // destroyed too, unless UtilLayer reports its group as mutex with the
                        // colour chip's group.
                        cell.ForeachChip(chip =>
                        {
                            if (!UtilLayer.GetInstance().IsMutex(oldChip.Data.group_index, chip.Data.group_index))
                            {
                                chip.Destroy(new CellDestroyParam(eCellDestroyType.Settlement));
                            }
                            // Manual destroy the chip that doesn't mutex with bonus.
                        });
                    }

                    if (newChipData != null)
                        cell.SpawnChip(newChipData, 0, eSpawnType.TurnIntoBonus);

                    // Score for the n-th conversion. With a three-entry table, the fourth and
                    // every later conversion use the last entry.
                    int addScore;
                    if (_settlementStepTimes < Match3Config.SettlementStepScores.Length)
                    {
                        addScore = Match3Config.SettlementStepScores[_settlementStepTimes];
                    }
                    else
                    {
                        addScore = Match3Config.SettlementStepScores[Match3Config.SettlementStepScores.Length - 1];
                    }
                    LevelController.Inst.Level.LevelGoal.AddScore(cell.Pos, addScore);
                    _settlementStepTimes++;
                    // Converts at most one cell per call. A false return means no single-chip
                    // colour cell remains in ActiveRect.
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region BounsEnhance
        /// <summary>
        /// 添加bonus的增强
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public void AddEnhance(EBonusType type, int num)
        {
            // Dictionary.Add throws ArgumentException when the type is already present, so each
            // type can be enhanced once per board.
            dictEnhance.Add(type, num);
        }

        public void AddEnhance(int chipId, int num)
        {
            // Resolves the chip id to its bonus type. An id with no chip data adds nothing.
            PBChip chip = LevelManager.instance.GetChipData((uint)chipId);
            if (chip != null)
            {
                AddEnhance(chip.bonus_type, num);
            }
        }

        /// <summary>
        /// 获取增强的增量
        /// </summary>
        public int GetEnhance(EBonusType type)
        {
            int num = 0;
            // TryGetValue leaves num at 0 for a type that was never added.
            dictEnhance.TryGetValue(type, out num);
            return num;
        }
        #endregion BounsEnhance

        /// <summary>
        ///  Get the cells that are available for the Booster
        /// </summary>
        ///  <param name="inLevel">int the level?</param>
        /// <returns></returns>
        public List<Cell> GetFrontBoosterVaildCells(int num, bool inLevel = false)
        {
            // Each of the num rounds starts a wrap-around scan at a random index and takes the
            // first acceptable cell not picked yet. The result therefore holds distinct cells, and
            // it can be shorter than num when too few cells qualify.
            int totalNum = _runtimeCells.Length;
            List<Cell> cells = new List<Cell>();
            for (; num > 0; num--)
            {
                uint start = LevelController.Inst.Random.NextInt((uint)totalNum);
                for (int i = 0; i < totalNum; i++)
                {
                    Cell tmpC = _runtimeCells[(i + (int)start) % totalNum];
                    if (cells.Contains(tmpC))
                        continue;

                    if (tmpC.HasFlag(eCellFlag.NoBoosters))
                        continue;

                    //Cell is drop point
                    if (tmpC.State == eCellState.Wait && !cells.Contains(tmpC))
                    {
                        cells.Add(tmpC);
                        break;
                    }
                    //Cell has color-chip
                    else if (tmpC.HasDestroyableChips
                        && tmpC.FirstDestroyableChip.ChipType == EChipType.CT_Color)
                    {
                        // A colour cell is accepted only if nothing lies below its first
                        // destroyable chip. Outside the level (inLevel false), cells flagged
                        // HaveInitFixedChip are also refused.
                        if (tmpC.FirstDestroyableChipNode.Next == null)
                        {
                            if (inLevel || !tmpC.HasFlag(eCellFlag.HaveInitFixedChip))
                            {
                                if (!cells.Contains(tmpC))
                                {
                                    cells.Add(tmpC);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return cells;
        }

        /// <summary>
        /// The 3 steps are added after Match3Config.UseFrontBoosterFrame frames. The booster event
        /// is raised immediately, before the steps arrive.
        /// </summary>
        void UseFrontAdd3Steps()
        {
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                LevelController.Inst.Level.LevelGoal.AddSteps(3);
            }, Match3Config.UseFrontBoosterFrame);
            CellLogicDelegate.Inst.RaiseCellUseBooster(eBoosterType.Front_Add3Steps);
        }

        bool UseFrontRocketBomb()
        {
            // Needs two distinct cells. With fewer, nothing is scheduled, no event is raised and
            // false is returned.
            List<Cell> cells = GetFrontBoosterVaildCells(2);
            if (cells.Count < 2)
            {
                return false;
            }

            // The delayed action uses the two cells chosen now. It clears the first and spawns a
            // horizontal or vertical rocket there, chosen by NextInt(2), then clears the second
            // and spawns a bomb.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                if (cells[0].HasDestroyableChips)
                    cells[0].Destroy(new CellDestroyParam(eCellDestroyType.DestroyByFrontBooster, false), null);

                if (LevelController.Inst.Random.NextInt(2) == 1)
                {
                    cells[0].SpawnChip(LevelManager.instance.GetChipData(EBonusType.Bonus_HRocket));
                }
                else
                {
                    cells[0].SpawnChip(LevelManager.instance.GetChipData(EBonusType.Bonus_VRocket));
                }

                if (cells[1].HasDestroyableChips)
                    cells[1].Destroy(new CellDestroyParam(eCellDestroyType.DestroyByFrontBooster, false), null);

                cells[1].SpawnChip(LevelManager.instance.GetChipData(EBonusType.Bonus_Bomb));
            }, Match3Config.UseFrontBoosterFrame);
            CellLogicDelegate.Inst.RaiseCellUseBooster(eBoosterType.Front_RocketBomb, cells[0], cells[1]);
            return true;
        }

        bool UseFrontRainbow()
        {
            // One cell is enough. After the same delay, the rainbow replaces whatever destroyable
            // chips that cell held.
            List<Cell> cells = GetFrontBoosterVaildCells(1);
            if (cells.Count < 1)
            {
                return false;
            }

            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
            {
                if (cells[0].HasDestroyableChips)
                    cells[0].Destroy(new CellDestroyParam(eCellDestroyType.DestroyByFrontBooster, false), null);

                cells[0].SpawnChip(LevelManager.instance.GetChipData(EBonusType.Bonus_Rainbow));
            }, Match3Config.UseFrontBoosterFrame);
            CellLogicDelegate.Inst.RaiseCellUseBooster(eBoosterType.Front_Rainbow, cells[0]);
            return true;
        }

        /// <summary>
        /// Use Boosters
        /// </summary>
        public bool UseFrontBoosters(List<eBoosterType> frontBoosters)
        {
            // Returns true when at least one booster was applied. A rocket-bomb or rainbow booster
            // with no room is skipped, and types not listed in the switch are ignored.
            bool result = false;
            for (int i = 0; i < frontBoosters.Count; i++)
            {
                switch (frontBoosters[i])
                {
                    case eBoosterType.Front_Add3Steps:
                        {
                            UseFrontAdd3Steps();
                            result = true;
                            break;
                        }
                    case eBoosterType.Front_RocketBomb:
                        {
                            if (UseFrontRocketBomb())
                                result = true;
                            break;
                        }
                    case eBoosterType.Front_Rainbow:
                        {
                            if (UseFrontRainbow())
                                result = true;
                            break;
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// Both properties return the internal arrays themselves. Cells is replaced whenever
        /// ActiveRect is assigned.
        /// </summary>
        public Cell[] Cells { get { return _runtimeCells; } }
        public Cell[] TotalCells { get { return _totalUnNullCells; } }
        /// <summary>
        /// Set in Setup. It is true only when every cell's gravity is Side_Bottom.
        /// </summary>
        public bool IsDefaultGravity { get; private set; }

        public RectInt ActiveRect
        {
            get { return activeRect; }
            // Assigning the rect also rebuilds _runtimeCells from the grid positions it covers.
            // Each contained cell is told the rect's lower-left corner through SetTheArea; cells
            // outside the rect are not updated.
            set
            {
                activeRect = value;

                List<Cell> runtimeCellList = new List<Cell>();
                foreach (Vector2Int pos in activeRect.allPositionsWithin)
                {
                    Cell cell = GetCell(pos.x, pos.y);
                    if (cell != null)
                    {
                        runtimeCellList.Add(cell);
                        cell.SetTheArea(activeRect.xMin, activeRect.yMin);
                    }
                }

                _runtimeCells = runtimeCellList.ToArray();
            }
        }

        public bool IsInActiveRect(Position pos)
        {
            // Half-open test: a 9 × 9 rect at (0, 0) accepts x values 0 to 8 and rejects 9.
            if (pos.X < ActiveRect.xMin || pos.X >= ActiveRect.xMax || pos.Y < ActiveRect.yMin || pos.Y >= ActiveRect.yMax)
                return false;
            return true;
        }

        public Cell GetCell(Position pos, bool inActiveRect = true)
        {
            return GetCell(pos.X, pos.Y, inActiveRect);
        }

        /// <summary>
        /// With inActiveRect true, positions outside ActiveRect return null even if a cell exists
        /// there. The grid bounds check then guards the array index in either mode.
        /// </summary>
        public Cell GetCell(int x, int y, bool inActiveRect = true)
        {
            if (inActiveRect)
            {
                if (x < ActiveRect.xMin || x >= ActiveRect.xMax || y < ActiveRect.yMin || y >= ActiveRect.yMax)
                    return null;
            }
            if (x < 0 || x >= _cells.GetLength(0) || y < 0 || y >= _cells.GetLength(1))
                return null;
            return _cells[x, y];
        }

        /// <summary>
        /// 根据指定类型查找当前个数
        /// </summary>
        public uint GetChipCount(EChipType type)
        {
            // Counts chips on every layer of each ActiveRect cell, so two chips of that type
            // stacked in one cell count twice.
            uint count = 0;
            foreach (Cell cell in _runtimeCells)
            {
                cell.ForeachChip(x =>
                {
                    if (x.ChipType == type)
                    {
                        count++;
                    }
                });
            }
            return count;
        }

        /// <summary>
        /// 根据chipid查找当前个数
        /// </summary>
        public uint GetChipCount(uint chipId)
        {
            uint count = 0;
            foreach (Cell cell in _runtimeCells)
            {
                cell.ForeachChip(x =>
                {
                    if (x.ChipId == chipId)
                    {
                        count++;
                    }
                });
            }

            return count;
        }

        /// <summary>
        /// Converts data coordinates to runtime grid coordinates. With offset (2, 1), data position
        /// (5, 4) becomes (3, 3).
        /// </summary>
        public Position RuntimePos(PBCellPos pos)
        {
            return new Position(pos.x - Data.offset_x, pos.y - Data.offset_y);
        }


        public override void Setup()
        {
            // Every data cell position minus the offset must fall inside width × height, or the
            // array store throws IndexOutOfRangeException.
            _cells = new Cell[Data.width, Data.height];
            List<Cell> cellList = new List<Cell>();
            for (int i = 0; i < Data.cells.Count; i++)
            {
                Position pos = new Position(Data.cells[i].pos.x - Data.offset_x, Data.cells[i].pos.y - Data.offset_y);
                Cell cell = new Cell(Data.cells[i], this, pos);
                _cells[pos.X, pos.Y] = cell;
                cell.Setup();

                cellList.Add(cell);
            }
            _totalUnNullCells = cellList.ToArray();

            #region Initialize
            // IsDefaultGravity stays true only if no cell has a gravity other than Side_Bottom.
            IsDefaultGravity = true;
            for (int i = 0; i < cellList.Count; i++)
            {
                if (cellList[i].Gravity != ESide.Side_Bottom)
                {
                    IsDefaultGravity = false;
                    break;
                }
            }
            // Runs before ActiveRect is assigned, while it is still the default empty rect. For
            // that reason the link lookups inside pass inActiveRect false.
            InitializeCellRelationship();

            // The whole grid starts active. This assignment also builds _runtimeCells, which
            // InitializeCell and the later passes depend on.
            ActiveRect = new RectInt(0, 0, Data.width, Data.height);

            for (int i = 0; i < _totalUnNullCells.Length; i++)
            {
                // All cells' chips are set up in one pass before any chip path is set up in the
                // next pass.
                _totalUnNullCells[i].SetupChips();
            }

            for (int i = 0; i < _totalUnNullCells.Length; i++)
            {
                for (LinkedListNode<ICellChip> chipNode = _totalUnNullCells[i].FirstChipNode; chipNode != null; chipNode = chipNode.Next)
                {
                    if (chipNode.Value is ChipPathBase)
                        (chipNode.Value as ChipPathBase).SetupChipPath();
                }
            }


            // Allocated before InitializeCell, because InitializeBirthPattern calls
            // CheckHasGlobalMatch, which writes these arrays.
            _rightMatchCounts = new int[_cells.GetLength(0), _cells.GetLength(1)];
            _downMatchCounts = new int[_cells.GetLength(0), _cells.GetLength(1)];
            _markMatchCells = new bool[_cells.GetLength(0), _cells.GetLength(1)];

            InitializeCell();

            for (int i = 0; i < _totalUnNullCells.Length; i++)
            {
                // Runs after InitializeCell has filled the board, set reachability flags and
                // entered each cell's initial state.
                _totalUnNullCells[i].SetupBlockByGravity();
            }
            #endregion

            #region Input
            // Handlers are attached to the shared GeneralInput instance. onPress ignores presses
            // while replay data is present.
            GeneralInput.Inst.onPress += onPress;
            GeneralInput.Inst.onDrag += onDrag;
            GeneralInput.Inst.onRelease += onRelease;
            #endregion
        }


        public override void Start()
        {
            // With falling_init, the board stays inactive until something calls ActiveOnTouch.
            // Otherwise falling is enabled for every cell at once.
            if (!Data.falling_init)
            {
                ActiveOnTouch();
            }
        }

        public override void Stop()
        {
            FSMManager.Inst.Stop();
        }


        public bool ProcessEndingFinished { get { return _processEndingFinished; } }

        public void StartEndingProcess()
        {
            // Registers a per-frame action that keeps running until it removes itself. The lambda
            // reads action through the closure, so it relies on not being run before
            // RegisterAction returns.
            _processEndingFinished = false;
            IFrameActionIndex action = null;
            action = FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, () =>
            {
                // Skipping ends the process at once: the settlement-skip event is raised, steps
                // are cleared, the success state is entered and the action is removed.
                if (LevelController.Inst.IsSkipEnding)
                {
                    LevelLogicDelegate.Inst.RaiseSkipSettlement(LevelController.Inst.Level);
                    LevelController.Inst.Level.LevelGoal.ClearSteps();
                    FSMManager.Inst.GameStateMachine.Enter(GameStateMachine.eStateType.GameSuccess);
                    _processEndingFinished = true;
                    action.Remove();
                }
                else
                {
                    // Otherwise EndingTriggerBonus is called once per frame. When no bonus remains
                    // in ActiveRect, the process is marked finished and the action is removed.
                    if (HasBonusInChessBoard())
                    {
                        EndingTriggerBonus();
                    }
                    else
                    {
                        _processEndingFinished = true;
                        action.Remove();
                    }
                }
            });
        }

        private bool EndingTriggerBonus()
        {
            // The queue is built only when it is empty, rows from bottom to top and each row right
            // to left. Cells are taken from the end, so detonation runs top row first and left to
            // right within a row. For example, bonuses at (1,2), (4,2) and (3,0) fire in the order
            // (1,2), (4,2), (3,0).
            if (_endingCells.Count < 1)
            {
                for (int y = ActiveRect.yMin; y < ActiveRect.yMax; y++)
                {
                    for (int x = ActiveRect.xMax - 1; x >= ActiveRect.xMin; x--)
                    {
                        Cell cell = GetCell(new Position(x, y));
                        if (cell == null || cell.HasFlag(eCellFlag.DestroyProtect)) continue;
                        if (cell.FirstDestroyableChip == null)
                            continue;
                        // Skips destroy-protected cells and bonuses that are damage-protected for
                        // their cell.
                        if (cell.FirstDestroyableChip.ChipType == EChipType.CT_Bonus
                            && !cell.FirstDestroyableChip.DamageProtectedFor(cell))
                        {
                            _endingCells.Add(cell);
                        }
                    }
                }
            }
            // False means there is no eligible bonus in ActiveRect.
            if (_endingCells.Count < 1)
                return false;

            int currentFrame = FrameSchedule.Inst.FrameCount;
            // On the first call the timer starts now, so the first detonation also waits
            // _triggerIntervalFrame frames. With an interval of 10 first called at frame 100, the
            // bonus fires at frame 110 or later.
            if (_lastTriggerFrame == 0)
                _lastTriggerFrame = FrameSchedule.Inst.FrameCount;
            if (currentFrame - _lastTriggerFrame < _triggerIntervalFrame)
            {
                return true;
            }
            // Entries whose bonus has gone since queuing are dropped. At most one bonus fires per
            // call, using a fresh trigger list marked Settlement.
            while (_endingCells.Count > 0)
            {
                Cell cell = _endingCells[_endingCells.Count - 1];
                _endingCells.RemoveAt(_endingCells.Count - 1);
                if (cell.FirstDestroyableChip == null
                   || cell.FirstDestroyableChip.ChipType != EChipType.CT_Bonus)
                {
                    continue;
                }
                BonusTriggerList bonusTriggerList = BonusTriggerList.New();
                bonusTriggerList.Add(cell.Pos, eBonusTriggerType.Settlement);
                this.TriggerBonus(cell.Pos, bonusTriggerList);
                _lastTriggerFrame = currentFrame;
                break;
            }
            return true;
        }

        private void InitializeCellRelationship()
        {
            // The first pass builds the links each cell needs for falling: portal source to
            // destination, the straight next cell along its gravity, and the diagonal left and
            // right next cells.
            for (int i = 0; i < _totalUnNullCells.Length; i++)
            {
                Cell cell = _totalUnNullCells[i];

                //传送门关系
                if (cell.Portal != null)
                {
                    Cell destCell = GetCell(cell.Portal.DestPos, false);
                    if (destCell != null)
                    {
                        cell.NextStraightPortalCell = destCell;
                        destCell.PreStraightPortalCell = cell;
                    }
                }
                //直连关系
                Position posNextDirect;
                if (GravityHelper.GetStraightFlowNext(cell.Pos, cell.Gravity, out posNextDirect))
                {
                    Cell nextCell = GetCell(posNextDirect, false);
                    if (nextCell != null && GravityHelper.IsStraightFlowEnabled(cell.Gravity, nextCell.Gravity))
                    {
                        // A straight predecessor with the same gravity becomes the single
                        // PreStraightCell. One with a different gravity is added to PreCells
                        // instead.
                        if (nextCell.Gravity == cell.Gravity)
                        {
                            nextCell.PreStraightCell = cell;
                        }
                        else
                        {
                            nextCell.PreCells.Add(cell);
                        }
                        cell.NextStraightCell = nextCell;
                    }
                }
                Position posNextLeft;
                if (GravityHelper.GetDiagonalFlowNextLeft(cell.Pos, cell.Gravity, out posNextLeft))
                {
                    Cell nextCell = GetCell(posNextLeft, false);
                    if (nextCell != null && GravityHelper.IsDiagonalFlowNextLeftEnabled(cell.Gravity, nextCell.Gravity))
                    {
                        nextCell.PreDiagonalCells.Add(cell);
                        cell.NextLeftCell = nextCell;
                    }
                }
                Position posNextRight;
                if (GravityHelper.GetDiagonalFlowNextRight(cell.Pos, cell.Gravity, out posNextRight))
                {
                    Cell nextCell = GetCell(posNextRight, false);
                    if (nextCell != null && GravityHelper.IsDiagonalFlowNextRightEnabled(cell.Gravity, nextCell.Gravity))
                    {
                        nextCell.PreDiagonalCells.Add(cell);
                        cell.NextRightCell = nextCell;
                    }

                }
            }

            //连出生点
            for (int i = 0; i < BirthPoints.Count; i++)
            {
                // The second pass walks from each birth point along portal links, or else straight
                // links, keeping a visited set. It flags IsBirthPoint on the cell where the chain
                // closes: a portal back to a visited cell, a straight next that is already a birth
                // point, or a visited straight next whose PreStraightCell is this cell.
                ICell cell = BirthPoints[i].Cell;
                HashSet<ICell> dirtyCells = new HashSet<ICell>();
                dirtyCells.Add(cell);
                while (true)
                {
                    if (cell == null)//最底端的掉落点
                    {
                        break;
                    }
                    //穿越传送门的下一个格子是目标
                    ICell nextPortalCell = cell.NextStraightPortalCell;
                    if (nextPortalCell != null)
                    {
                        if (dirtyCells.Contains(nextPortalCell))
                        {
                            cell.SetFlag(eCellFlag.IsBirthPoint);
                            break;
                        }
                        dirtyCells.Add(nextPortalCell);
                        cell = nextPortalCell;
                    }
                    //直连的cell
                    else
                    {
                        //直连的下一个格子是目标
                        ICell nextStraightCell = cell.NextStraightCell;
                        if (nextStraightCell != null)
                        {
                            if (nextStraightCell.IsBirthPoint)
                            {
                                if (!cell.IsBirthPoint)
                                {
                                    cell.SetFlag(eCellFlag.IsBirthPoint);
                                }
                                break;
                            }
                            //直连的下一个格子回到当前格子
                            bool dirty = dirtyCells.Contains(nextStraightCell);
                            if (nextStraightCell.PreStraightCell == cell && dirty)
                            {
                                cell.SetFlag(eCellFlag.IsBirthPoint);
                                break;
                            }
                            if (!dirty)
                            {
                                dirtyCells.Add(nextStraightCell);
                            }

                            cell = nextStraightCell;
                        }
                        else
                        {
                            //没有下一个格子了
                            break;
                        }
                    }
                }
            }
        }

        #region 墙壁判断
        /// <summary>
        /// For orthogonal neighbours, one edge is checked, read as the Right or Up side of the left
        /// or lower cell; GetPipes also checks the neighbour's opposite side. Non-adjacent cells
        /// and null input give false.
        /// </summary>
        public bool IsThereWallBetween(Cell cell1, Cell cell2)
        {
            if (cell1 == null || cell2 == null)
                return false;
            int diffX = cell2.Pos.X - cell1.Pos.X;
            int diffY = cell2.Pos.Y - cell1.Pos.Y;

            if (diffY == 0)
            {
                if (diffX == 1)
                    return HasWall(cell1, GridDirection.Right);
                else if (diffX == -1)
                    return HasWall(cell2, GridDirection.Right);
                return false;
            }
            else if (diffX == 0)
            {
                if (diffY == 1)
                    return HasWall(cell1, GridDirection.Up);
                else if (diffY == -1)
                    return HasWall(cell2, GridDirection.Up);
                return false;
            }
            else
            {
                // Diagonal neighbours count as walled only when both L-shaped routes are blocked.
                // For cell2 at (+1, +1), the route through the right neighbour is blocked by
                // cell1's right wall or cell2's bottom wall. The route through the upper neighbour
                // is blocked by cell1's top wall or cell2's left wall.
                if (diffX == 1)
                {
                    if (diffY == 1)
                    {
                        bool x1 = HasWall(cell1, GridDirection.Right);
                        bool y2 = HasWall(cell2, GridDirection.Left);

                        bool x2 = HasWall(cell1, GridDirection.Up);
                        bool y1 = HasWall(cell2, GridDirection.Down);

                        return (x1 || y1) && (x2 || y2);
                    }
                    else if (diffY == -1)
                    {
                        bool y1 = HasWall(cell2, GridDirection.Left);
                        bool x1 = HasWall(cell1, GridDirection.Right);

                        bool x2 = HasWall(cell1, GridDirection.Down);
                        bool y2 = HasWall(cell2, GridDirection.Up);

                        return (x1 || y2) && (y1 || x2);
                    }
                }
                else if (diffX == -1)
                {
                    if (diffY == 1)
                    {
                        bool y2 = HasWall(cell1, GridDirection.Left);
                        bool x1 = HasWall(cell2, GridDirection.Right);

                        bool y1 = HasWall(cell2, GridDirection.Down);
                        bool x2 = HasWall(cell1, GridDirection.Up);

                        return (x1 || x2) && (y1 || y2);
                    }
                    else if (diffY == -1)
                    {
                        bool x1 = HasWall(cell2, GridDirection.Right);
                        bool y2 = HasWall(cell1, GridDirection.Left);


                        bool y1 = HasWall(cell2, GridDirection.Up);
                        bool x2 = HasWall(cell1, GridDirection.Down);

                        return (x1 || x2) && (y2 || y1);
                    }
                }
            }

            return false;
        }

        public bool IsThereWallBetween(Position position1, Position position2)
        {
            return IsThereWallBetween(GetCell(position1), GetCell(position2));
        }

        /// <summary>
        /// A wall counts only while its Grade is above zero.
        /// </summary>
        private bool HasWall(Cell cell, int side)
        {
            ChipWall pipeChip = GetPipes(cell.Pos, side);
            if (pipeChip == null)
                return false;
            return pipeChip.Grade > 0;
        }

        /// <summary>
        /// Looks on this cell first, then on the neighbour across side. There it takes (side + 2) %
        /// 4 as the facing side, so 1 gives 3 and 3 gives 1. Both lookups are limited to
        /// ActiveRect, and an unknown side leaves no neighbour to check.
        /// </summary>
        public ChipWall GetPipes(Position position, int side)
        {
            Cell cell = GetCell(position);
            if (cell == null)
                return null;

            ChipWall pipeChip = cell.GetWall(side);
            if (pipeChip != null)
                return pipeChip;

            Cell cellSwitch = null;
            switch (side)
            {
                case GridDirection.Up:
                    cellSwitch = GetCell(cell.Pos.Up);
                    break;
                case GridDirection.Right:
                    cellSwitch = GetCell(cell.Pos.Right);
                    break;
                case GridDirection.Down:
                    cellSwitch = GetCell(cell.Pos.Down);
                    break;
                case GridDirection.Left:
                    cellSwitch = GetCell(cell.Pos.Left);
                    break;
            }

            if (cellSwitch != null)
            {
                int reverseSide = (side + 2) % 4;
                return cellSwitch.GetWall(reverseSide);
            }
            return null;
        }
        #endregion


        #region 全局匹配生成Bonus
        public int[,] RightMatchCounts => _rightMatchCounts;

        public int[,] DownMatchCounts => _downMatchCounts;

        /// <summary>
        /// Checks the full grid, not ActiveRect. The option-cell finders call it before reading
        /// counts at negative offsets.
        /// </summary>
        public bool IsValidXY(int x, int y)
        {
            if (x < 0 || x >= _cells.GetLength(0) || y < 0 || y >= _cells.GetLength(1))
                return false;
            return true;
        }

        /// <summary>
        /// The board is stable when there are no kite targets, no bonus trigger or combine is
        /// running, pipes and vines report stable, and every ActiveRect cell is unlocked, not
        /// judging falling, and is Filled, unreachable or Wait.
        /// </summary>
        public bool IsChessboardStable()
        {
            if (HasFlyTargetCells)
                return false;

            if (BonusCombineController.Inst.HasTrigger
                || BonusTriggerController.Inst.HasTrigger)
                return false;

            if (PipesSet != null && !PipesSet.IsStable())
                return false;

            if (VineSet != null && !VineSet.IsStable())
                return false;

            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                // Lock flags are checked before the state shortcuts, so a locked Filled cell still
                // makes the board unstable.
                if (cell.LockFalling || cell.LockSwap || cell.LockMatch
                    || cell.State == eCellState.JudgeFalling)
                    return false;
                if (cell.State == eCellState.Filled)
                    continue;
                if (cell.IsUnReachable)
                    continue;
                if (cell.State == eCellState.Wait)
                    continue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if any listed position is already claimed. A candidate match is taken only
        /// if none of its cells are claimed.
        /// </summary>
        private bool IsExistMatchInCellPoss(Position[] cellPoss)
        {
            for (int i = 0; i < cellPoss.Length; i++)
            {
                if (_markMatchCells[cellPoss[i].X, cellPoss[i].Y])
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsExistMatchInCellPoss(int x, int y)
        {
            return _markMatchCells[x, y];
        }

        /// <summary>
        /// Claims positions. Callers set marks only after checking that the whole candidate is
        /// free.
        /// </summary>
        private void SetMarkMatchInCellPoss(Position[] cellPoss)
        {
            for (int i = 0; i < cellPoss.Length; i++)
            {
                _markMatchCells[cellPoss[i].X, cellPoss[i].Y] = true;
            }
        }

        private List<MatchResult> GetGlobalMatchList()
        {
            // The x loop runs right to left and the y loop upward, so the right neighbour (x+1)
            // and the lower neighbour (y-1) are final before a cell reads them. A cell outside
            // ActiveRect or not in a global-match state gets 0 in both arrays, which breaks any
            // run through it.
            for (int x = _cells.GetLength(0) - 1; x >= 0; x--)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    Cell cell = _cells[x, y];
                    if (cell == null || !IsInActiveRect(cell.Pos) || !IsGloalMatchState(cell))
                    {
                        _rightMatchCounts[x, y] = 0;
                        _downMatchCounts[x, y] = 0;
                    }
                    else
                    {
                        // An out-of-range neighbour makes GetCell return null, so IsGlobalMatch is
                        // false before x+1 or y-1 is used as an index. For example, four matching
                        // cells at x = 2 to 5 give right counts 3, 2, 1, 0.
                        if (IsGlobalMatch(cell, new Position(x + 1, y)))
                            _rightMatchCounts[x, y] = _rightMatchCounts[x + 1, y] + 1;
                        else
                            _rightMatchCounts[x, y] = 0;

                        if (IsGlobalMatch(cell, new Position(x, y - 1)))
                            _downMatchCounts[x, y] = _downMatchCounts[x, y - 1] + 1;
                        else
                            _downMatchCounts[x, y] = 0;
                    }
                }
            }
            // Claims from the previous pass are cleared before the tiers run.
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    _markMatchCells[x, y] = false;
                }
            }

            // The tiers run in priority order (rainbow, bomb, rocket, kite, plain), each over the
            // whole grid, and each claims cells in _markMatchCells. A cell claimed by a higher
            // tier cannot join a lower one; for example, a run of four taken as a rocket is not
            // offered again as a plain three.
            List<MatchResult> matchResultList = new List<MatchResult>();
            //第一级别的匹配：5消以上 含有6消 7消 8消的 情况 会产生彩虹炸弹
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                // The rainbow tier scans each column from the top down, unlike the other tiers.
                for (int y = _cells.GetLength(1) - 1; y > -1; y--)
                {
                    if (_cells[x, y] == null || !IsInActiveRect(_cells[x, y].Pos))
                    {
                        continue;
                    }

                    Position[] cellPoss = GetRainbowMatchPoss(x, y);
                    if (cellPoss != null)
                    {
                        matchResultList.Add(new MatchResult()
                        {
                            BonusType = EBonusType.Bonus_Rainbow,
                            CellPoss = cellPoss
                        });
                    }
                }
            }

            //第二级别的匹配：爆炸炸弹
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    if (_cells[x, y] == null || !IsInActiveRect(_cells[x, y].Pos))
                    {
                        continue;
                    }
                    Position bonusGeneratePos;
                    Position[] cellPoss = GetBombMatchPoss(x, y, out bonusGeneratePos);
                    if (cellPoss != null && cellPoss.Length > 0)
                    {
                        matchResultList.Add(new MatchResult()
                        {
                            BonusType = EBonusType.Bonus_Bomb,
                            CellPoss = cellPoss,
                            GenerateBonusPos = bonusGeneratePos,
                        });
                    }
                }
            }

            //第三级别的匹配: 火箭 4
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    if (_cells[x, y] == null || !IsInActiveRect(_cells[x, y].Pos))
                    {
                        continue;
                    }

                    Position[] cellPoss = GetRocketMatchPoss(x, y);
                    if (cellPoss != null)
                    {
                        // The first two cells share X only in a vertical run, which gives a
                        // vertical rocket. A horizontal run gives a horizontal rocket.
                        matchResultList.Add(new MatchResult()
                        {
                            BonusType = cellPoss[0].X == cellPoss[1].X ? EBonusType.Bonus_VRocket : EBonusType.Bonus_HRocket,
                            CellPoss = cellPoss
                        });
                    }
                }
            }

            //第四级别的匹配: 风筝 T型匹配 先考虑简单一点的情况
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    if (_cells[x, y] == null || !IsInActiveRect(_cells[x, y].Pos))
                    {
                        continue;
                    }

                    Position[] cellPoss = GetKiteMatchPoss(x, y);
                    if (cellPoss != null)
                    {
                        matchResultList.Add(new MatchResult()
                        {
                            BonusType = EBonusType.Bonus_Kite,
                            CellPoss = cellPoss
                        });
                    }
                }
            }

            //第五级别的匹配：没有特殊生成的匹配
            for (int x = 0; x < _cells.GetLength(0); x++)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    if (_cells[x, y] == null || !IsInActiveRect(_cells[x, y].Pos))
                    {
                        continue;
                    }

                    Position[] cellPoss = GetNormalMatchPoss(x, y);
                    if (cellPoss != null)
                    {
                        matchResultList.Add(new MatchResult()
                        {
                            BonusType = EBonusType.Bonus_None,
                            CellPoss = cellPoss
                        });
                    }
                }
            }

            return matchResultList;
        }

        /// <summary>
        /// A count of 4 or more means at least five in a line, and the whole run is taken, ordered
        /// left to right or top to bottom. For example, a down count of 5 at (3,7) gives (3,7) down
        /// to (3,2).
        /// </summary>
        private Position[] GetRainbowMatchPoss(int x, int y)
        {
            int rightMatchCount = _rightMatchCounts[x, y];
            if (rightMatchCount >= 4)
            {
                Position[] poss = new Position[rightMatchCount + 1];
                for (int i = 0; i < rightMatchCount + 1; i++)
                    poss[i] = new Position(x + i, y);
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }

            int downMatchCount = _downMatchCounts[x, y];
            if (downMatchCount >= 4)
            {
                Position[] poss = new Position[downMatchCount + 1];
                for (int i = 0; i < downMatchCount + 1; i++)
                    poss[i] = new Position(x, y - i);
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }

            return null;
        }

        /// <summary>
        /// Tries nine fixed L and T shapes made of two three-cell arms, each anchored at (x, y),
        /// and sets bonusPos where the arms cross. Each arm needs a count of 2 or 3 (three or four
        /// in line), but only three cells of each arm are taken. The first unclaimed shape wins;
        /// otherwise the result is null with bonusPos at (x, y).
        /// </summary>
        private Position[] GetBombMatchPoss(int x, int y, out Position bonusPos)
        {
            //炸弹
            //  1   2   3   4   5
            //1         A   A   A
            //2     A       A
            //3     A   A   A
            //4         A
            //5         A
            if (_rightMatchCounts[x, y] >= 2 && _rightMatchCounts[x, y] < 4
                && _downMatchCounts[x, y] >= 2 && _downMatchCounts[x, y] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x, y), new Position(x, y - 1), new Position(x, y - 2),
                    new Position(x + 1, y), new Position(x + 2, y)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y);
                    return poss;
                }

            }

            //  1   2   3   4   5
            //1         A   A   A
            //2                 A
            //3     A   A   A   A
            //4                 A
            //5                 A
            if (_rightMatchCounts[x, y] >= 2 && _rightMatchCounts[x, y] < 4
                && _downMatchCounts[x + 2, y] >= 2 && _downMatchCounts[x + 2, y] < 4)
            {
                // There is no bounds check on x+2 here, because a right count of at least 2
                // already implies columns x+1 and x+2 exist. The shapes that reach left check
                // IsValidXY first.
                Position[] poss = new Position[]
                {
                    new Position(x, y),
                    new Position(x + 1, y), new Position(x + 2, y), new Position(x + 2, y-1), new Position(x + 2, y-2)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x + 2, y);
                    return poss;
                }
            }

            //  1   2   3   4   5
            //1     A   A   A
            //2     A
            //3     A   A   A
            //4     A
            //5             A
            if (_downMatchCounts[x, y] >= 2
                && _downMatchCounts[x, y] < 4
                && IsValidXY(x - 2, y - 2)
                && _rightMatchCounts[x - 2, y - 2] >= 2
                && _rightMatchCounts[x - 2, y - 2] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x - 2, y - 2),
                    new Position(x - 1, y - 2),
                    new Position(x , y),new Position(x, y - 1), new Position(x, y - 2)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 2);
                    return poss;
                }
            }

            //  1   2   3   4   5
            //1     A
            //2     A
            //3     A   A   A   A
            //4                 A
            //5                 A
            if (_downMatchCounts[x, y] >= 2
                && _downMatchCounts[x, y] < 4
                && _rightMatchCounts[x, y - 2] >= 2
                && _rightMatchCounts[x, y - 2] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x, y), new Position(x, y - 1), new Position(x, y - 2),
                    new Position(x + 1, y - 2),
                    new Position(x + 2, y - 2)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 2);
                    return poss;
                }
            }

            //特殊T形 4个位置

            //  1   2   3   4   5
            //1         A   A   A
            //2         A
            //3     A   A   A
            //4         A
            //5         A
            if (_rightMatchCounts[x, y] >= 2 && _rightMatchCounts[x, y] < 4
                && _downMatchCounts[x + 1, y] >= 2 && _downMatchCounts[x + 1, y] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x, y),
                    new Position(x+1,y),
                    new Position(x+1,y-1),    new Position(x+1,y-2),
                         new Position(x+2,y)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x + 1, y);
                    return poss;
                }
            }

            //  1   2   3   4   5
            //1     A
            //2     A
            //3     A   A   A   A
            //4         A
            //5         A
            if (_downMatchCounts[x, y] >= 2
                && _downMatchCounts[x, y] < 4
                && IsValidXY(x - 2, y - 1)
                && _rightMatchCounts[x - 2, y - 1] >= 2
                && _rightMatchCounts[x - 2, y - 1] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x-2, y-1),
                    new Position(x-1, y-1),
                    new Position(x, y),new Position(x, y-1),new Position(x, y-2)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 1);
                    return poss;
                }
            }

            //  1   2   3   4   5
            //1         A
            //2         A
            //3     A   A   A
            //4                 A
            //5                 A
            if (_downMatchCounts[x, y] >= 2
                && _downMatchCounts[x, y] < 4
                && IsValidXY(x - 1, y - 2)
                && _rightMatchCounts[x - 1, y - 2] >= 2
                && _rightMatchCounts[x - 1, y - 2] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x-1, y-2),
                    new Position(x, y), new Position(x, y - 1), new Position(x, y - 2),
                    new Position(x+1, y - 2),

                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 2);
                    return poss;
                }
            }
            //  1   2   3   4   5
            //1     A   A   A
            //2         A
            //3         A
            //4     A
            //5     A
            if (_downMatchCounts[x, y] >= 2
              && _downMatchCounts[x, y] < 4
              && _rightMatchCounts[x, y - 1] >= 2
              && _rightMatchCounts[x, y - 1] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x, y),
                    new Position(x, y - 1), new Position(x, y - 2),
                    new Position(x + 1, y-1),
                    new Position(x + 2, y - 1)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 1);
                    return poss;
                }
            }
            //  1   2   3   4   5
            //1         A
            //2         A   A   A
            //3         A
            //4     A
            //5     A
            if (_downMatchCounts[x, y] >= 2
              && _downMatchCounts[x, y] < 4
              && IsValidXY(x - 1, y - 1)
              && _rightMatchCounts[x - 1, y - 1] >= 2
              && _rightMatchCounts[x - 1, y - 1] < 4)
            {
                Position[] poss = new Position[]
                {
                    new Position(x-1,y-1),
                    new Position(x, y),new Position(x, y - 1), new Position(x, y - 2),
                    new Position(x+1, y - 1)
                };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    bonusPos = new Position(x, y - 1);
                    return poss;
                }
            }

            bonusPos = new Position(x, y);
            return null;
        }

        /// <summary>
        /// Needs exactly four in a line (a count of 3). At the first cell of a longer run the count
        /// is 4 or more, so that start position is left to the rainbow tier.
        /// </summary>
        private Position[] GetRocketMatchPoss(int x, int y)
        {
            //火箭4
            if (_rightMatchCounts[x, y] == 3)
            {
                Position[] poss = new Position[] { new Position(x, y), new Position(x + 1, y), new Position(x + 2, y), new Position(x + 3, y) };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }

            if (_downMatchCounts[x, y] == 3)
            {
                Position[] poss = new Position[] { new Position(x, y), new Position(x, y - 1), new Position(x, y - 2), new Position(x, y - 3) };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            return null;
        }

        /// <summary>
        /// A 2 × 2 square made of (x, y), (x+1, y) and the pair below them. Each of the three
        /// counts checked must be 1 or 2.
        /// </summary>
        private Position[] GetKiteMatchPoss(int x, int y)
        {
            //Kite 的方块，先简单地处理4个方块的情况
            if (_rightMatchCounts[x, y] >= 1
                && _rightMatchCounts[x, y] < 3
                && _downMatchCounts[x, y] >= 1
                && _downMatchCounts[x, y] < 3
                && _rightMatchCounts[x, y - 1] >= 1
                && _rightMatchCounts[x, y - 1] < 3)
            {
                Position[] poss = new Position[]
                {
                    new Position(x, y),
                    new Position(x+1, y),
                    new Position(x, y-1),
                    new Position(x+1, y-1),
               };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            return null;
        }

        /// <summary>
        /// Needs exactly three in a line, with (x, y) at the left or top end.
        /// </summary>
        private Position[] GetNormalMatchPoss(int x, int y)
        {
            if (_rightMatchCounts[x, y] == 2)
            {
                Position[] poss = new Position[] { new Position(x, y), new Position(x + 1, y), new Position(x + 2, y) };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }

            if (_downMatchCounts[x, y] == 2)
            {
                Position[] poss = new Position[] { new Position(x, y), new Position(x, y - 1), new Position(x, y - 2) };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            return null;
        }

        /// <summary>
        /// Extends a rainbow line of five or more with a two-cell arm through its third cell,
        /// CellPoss[2]. For a horizontal line it tries the pair above (a down count of 2 two rows
        /// up), then the pair below. For a vertical line it tries the pair to the right, then the
        /// pair to the left. The chosen pair is claimed and returned, or null if none fits.
        /// </summary>
        private Position[] GetRainbowMatchOptionCellPoss(MatchResult matchResult)
        {
            if (matchResult.CellPoss[0].Y == matchResult.CellPoss[1].Y)
            {
                int optionX = matchResult.CellPoss[2].X;
                int optionY = matchResult.CellPoss[2].Y + 2;
                if (IsValidXY(optionX, optionY) && _downMatchCounts[optionX, optionY] >= 2)
                {
                    Position[] part1 = new Position[]
                    {
                        new Position(optionX, optionY), new Position(optionX, optionY - 1)
                    };
                    if (!IsExistMatchInCellPoss(part1))
                    {
                        SetMarkMatchInCellPoss(part1);
                        return part1;
                    }
                }

                optionX = matchResult.CellPoss[2].X;
                optionY = matchResult.CellPoss[2].Y;
                if (_downMatchCounts[optionX, optionY] >= 2)
                {
                    Position[] part1 = new Position[]
                    {
                        new Position(optionX, optionY - 1), new Position(optionX, optionY - 2)
                    };
                    if (!IsExistMatchInCellPoss(part1))
                    {
                        SetMarkMatchInCellPoss(part1);
                        return part1;
                    }
                }
            }
            else
            {
                int optionX = matchResult.CellPoss[2].X;
                int optionY = matchResult.CellPoss[2].Y;
                //上
                if (_rightMatchCounts[optionX, optionY] >= 2)
                {
                    Position[] part1 = new Position[]
                    {
                        new Position(optionX + 1, optionY), new Position(optionX + 2, optionY)
                    };
                    if (!IsExistMatchInCellPoss(part1))
                    {
                        SetMarkMatchInCellPoss(part1);
                        return part1;
                    }
                }
                optionX = matchResult.CellPoss[2].X - 2;
                if (IsValidXY(optionX, optionY) && _rightMatchCounts[optionX, optionY] >= 2)
                {
                    Position[] part1 = new Position[]
                   {
                        new Position(optionX, optionY), new Position(optionX + 1, optionY)
                   };
                    if (!IsExistMatchInCellPoss(part1))
                    {
                        SetMarkMatchInCellPoss(part1);
                        return part1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds how far the bomb's row and column reach from GenerateBonusPos, starting from index
        /// 1 with the extents seeded from the spawn cell. It then adds at most one matching
        /// unclaimed cell beyond the row ends (left end first) and one beyond the column ends
        /// (lower end first). For a corner at (2,5) with arms to (4,5) and (2,3), the candidates
        /// are (1,5) or (5,5), and (2,2) or (2,6).
        /// </summary>
        private Position[] GetBombMatchOptionCellPoss(MatchResult matchResult)
        {
            int tlX = matchResult.GenerateBonusPos.X;
            int brX = tlX;
            int tlY = matchResult.GenerateBonusPos.Y;
            int brY = tlY;

            //以炸弹的坐标为中心 计算x可能的范围 和y可能的范围
            for (int i = 1; i < matchResult.CellPoss.Length; i++)
            {
                int x = matchResult.CellPoss[i].X;
                int y = matchResult.CellPoss[i].Y;
                if (x == matchResult.GenerateBonusPos.X)
                {
                    if (y < tlY)
                    {
                        tlY = y;
                    }
                    else if (y > brY)
                    {
                        brY = y;
                    }
                }
                else if (y == matchResult.GenerateBonusPos.Y)
                {
                    if (x < tlX)
                    {
                        tlX = x;
                    }
                    else if (x > brX)
                    {
                        brX = x;
                    }
                }
            }
            List<Position> optionPosList = new List<Position>();
            // A positive _rightMatchCounts at tlX-1 means the cell left of the row matches the
            // row's first cell. On the right side, brX is tested against brX+1 the same way.
            if (IsValidXY(tlX - 1, matchResult.GenerateBonusPos.Y)
                && !IsExistMatchInCellPoss(tlX - 1, matchResult.GenerateBonusPos.Y)
                && _rightMatchCounts[tlX - 1, matchResult.GenerateBonusPos.Y] > 0)
            {
                optionPosList.Add(new Position(tlX - 1, matchResult.GenerateBonusPos.Y));
            }
            else if (IsValidXY(brX + 1, matchResult.GenerateBonusPos.Y)
                     && !IsExistMatchInCellPoss(brX + 1, matchResult.GenerateBonusPos.Y)
                     && _rightMatchCounts[brX, matchResult.GenerateBonusPos.Y] > 0)
            {
                optionPosList.Add(new Position(brX + 1, matchResult.GenerateBonusPos.Y));
            }

            // Vertically, a positive down count at tlY means the cell below the column matches,
            // and a positive down count at brY+1 means the cell above matches. The result is an
            // empty array, not null, when no extra cell fits.
            if (IsValidXY(matchResult.GenerateBonusPos.X, tlY - 1)
                && !IsExistMatchInCellPoss(matchResult.GenerateBonusPos.X, tlY - 1)
                && _downMatchCounts[matchResult.GenerateBonusPos.X, tlY] > 0)
            {
                optionPosList.Add(new Position(matchResult.GenerateBonusPos.X, tlY - 1));
            }
            else if (IsValidXY(matchResult.GenerateBonusPos.X, brY + 1)
                     && !IsExistMatchInCellPoss(matchResult.GenerateBonusPos.X, brY + 1)
                     && _downMatchCounts[matchResult.GenerateBonusPos.X, brY + 1] > 0)
            {
                optionPosList.Add(new Position(matchResult.GenerateBonusPos.X, brY + 1));
            }
            return optionPosList.ToArray();
        }

        /// <summary>
        /// Looks for one unclaimed neighbour that matches pos, in the order left, up, right, down,
        /// reading the counts. For example, a positive right count at pos.X-1 means the left
        /// neighbour matches pos. The first neighbour found is claimed and returned.
        /// </summary>
        private Position[] GetAroundMatchOptionCell(Position pos)
        {
            Position[] poss;
            if (IsValidXY(pos.X - 1, pos.Y) && _rightMatchCounts[pos.X - 1, pos.Y] >= 1)
            {
                poss = new Position[] { pos.Left };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            if (IsValidXY(pos.X, pos.Y + 1) && _downMatchCounts[pos.X, pos.Y + 1] >= 1)
            {
                poss = new Position[] { pos.Up };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            if (_rightMatchCounts[pos.X, pos.Y] >= 1)
            {
                poss = new Position[] { pos.Right };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            if (_downMatchCounts[pos.X, pos.Y] >= 1)
            {
                poss = new Position[] { pos.Down };
                if (!IsExistMatchInCellPoss(poss))
                {
                    SetMarkMatchInCellPoss(poss);
                    return poss;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first extra neighbour found for any of the kite's cells, in CellPoss order.
        /// The square's own cells are already claimed, so only cells outside it qualify.
        /// </summary>
        private Position[] GetKiteMatchOptionCellPoss(MatchResult matchResult)
        {
            for (int i = 0; i < matchResult.CellPoss.Length; i++)
            {
                Position[] cellPoss = GetAroundMatchOptionCell(matchResult.CellPoss[i]);
                if (cellPoss != null)
                    return cellPoss;
            }
            return null;
        }

        /// <summary>
        /// Rockets and plain matches get no extra cells.
        /// </summary>
        private Position[] GetMatchOptionCellPoss(MatchResult matchResult)
        {
            switch (matchResult.BonusType)
            {
                case EBonusType.Bonus_Rainbow:
                    return GetRainbowMatchOptionCellPoss(matchResult);
                case EBonusType.Bonus_Bomb:
                    return GetBombMatchOptionCellPoss(matchResult);
                case EBonusType.Bonus_Kite:
                    return GetKiteMatchOptionCellPoss(matchResult);
                default:
                    return null;
            }
        }


        /// <summary>
        /// Runs the tiered search, then keeps only matches whose cells are all Filled or Wait,
        /// chooses where each bonus spawns and appends option cells. A match is downgraded to
        /// Bonus_None when no cell can host its bonus. The MatchResult objects are edited in place,
        /// and the return value is true whenever the raw search found anything, even if every match
        /// was then dropped.
        /// </summary>
        public bool GetGlobalMatchList(out List<MatchResult> matchResultList)
        {
            //全局匹配还是需要匹配完全
            List<MatchResult> tmpMatchResultList = GetGlobalMatchList();
            matchResultList = new List<MatchResult>();
            //检测匹配的闭合性
            for (int i = 0; i < tmpMatchResultList.Count; i++)
            {
                MatchResult matchResult = tmpMatchResultList[i];
                bool isClose = false;
                //最终确定下来的匹配cell，必须已经处于稳定状态，不会受物理影响
                for (int j = 0; j < matchResult.CellPoss.Length; j++)
                {
                    // Any cell not Filled or Wait drops the whole match from the output.
                    Cell cell = GetCell(matchResult.CellPoss[j]);
                    if (cell.State != eCellState.Filled && cell.State != eCellState.Wait)
                    {
                        isClose = true;
                        break;
                    }
                }
                if (isClose)
                {
                    continue;
                }

                bool couldBeGenerate = true;
                switch (matchResult.BonusType)
                {
                    case EBonusType.Bonus_Rainbow: 
                        {
                            // Odd length uses the middle cell, for example index 2 of 5. If that
                            // cell cannot host the bonus, a random valid cell of the line is used.
                            if (matchResult.CellPoss.Length % 2 != 0)
                            {
                                Position pos = matchResult.CellPoss[matchResult.CellPoss.Length / 2];
                                if (CouldBeBonusGeneratePos(pos))
                                {
                                    matchResult.GenerateBonusPos = pos;
                                }
                                else if (RandomGeneratePosInArray(matchResult.CellPoss, out pos))
                                {
                                    matchResult.GenerateBonusPos = pos;
                                }
                                else
                                {
                                    couldBeGenerate = false;
                                }
                            }
                            else
                            {
                                //偶数
                                Position pos;
                                // Even length considers the two middle cells, for example indices
                                // 3 and 2 of 6. If both can host the bonus, NextInt(2) == 1 picks
                                // index 3.
                                int centerIndex = matchResult.CellPoss.Length / 2;
                                bool isCentralLeft = CouldBeBonusGeneratePos(matchResult.CellPoss[centerIndex]);
                                bool isCentralRight = CouldBeBonusGeneratePos(matchResult.CellPoss[centerIndex - 1]);
                                if (isCentralLeft && isCentralRight)
                                {
                                    matchResult.GenerateBonusPos = LevelController.Inst.Random.NextInt(2) == 1
                                        ? matchResult.CellPoss[centerIndex]
                                        : matchResult.CellPoss[centerIndex - 1];
                                }
                                else if (isCentralLeft)
                                {
                                    matchResult.GenerateBonusPos = matchResult.CellPoss[centerIndex];
                                }
                                else if (isCentralRight)
                                {
                                    matchResult.GenerateBonusPos = matchResult.CellPoss[centerIndex - 1];
                                }
                                else if (RandomGeneratePosInArray(matchResult.CellPoss, out pos))
                                {
                                    matchResult.GenerateBonusPos = pos;
                                }
                                else
                                {
                                    couldBeGenerate = false;
                                }
                            }
                            break;
                        }
                    case EBonusType.Bonus_Bomb:
                        {
                            // The crossing cell chosen by GetBombMatchPoss is kept when it can
                            // host the bonus; otherwise a random valid cell of the shape is used.
                            if (!CouldBeBonusGeneratePos(matchResult.GenerateBonusPos))
                            {
                                if (!RandomGeneratePosInArray(matchResult.CellPoss, out matchResult.GenerateBonusPos))
                                {
                                    couldBeGenerate = false;
                                }
                            }
                            break;
                        }
                    case EBonusType.Bonus_VRocket:
                    case EBonusType.Bonus_HRocket:
                        {
                            Position pos;
                            // Indices 1 and 2 are the two inner cells of the four.
                            bool isLeftGenerateBonus = CouldBeBonusGeneratePos(matchResult.CellPoss[1]);
                            bool isRightGenerateBonus = CouldBeBonusGeneratePos(matchResult.CellPoss[2]);
                            if (isLeftGenerateBonus && isRightGenerateBonus)
                            {
                                matchResult.GenerateBonusPos = LevelController.Inst.Random.NextInt(2) == 1
                                    ? matchResult.CellPoss[1]
                                    : matchResult.CellPoss[2];
                            }
                            else if (isLeftGenerateBonus)
                            {
                                matchResult.GenerateBonusPos = matchResult.CellPoss[1];
                            }
                            else if (isRightGenerateBonus)
                            {
                                matchResult.GenerateBonusPos = matchResult.CellPoss[2];
                            }
                            else if (RandomGeneratePosInArray(matchResult.CellPoss, out pos))
                            {
                                matchResult.GenerateBonusPos = pos;
                            }
                            else
                            {
                                couldBeGenerate = false;
                            }
                            break;
                        }
                    case EBonusType.Bonus_Kite:
                        {
                            // The kite spawn cell is always chosen at random among the square's
                            // valid cells.
                            if (!RandomGeneratePosInArray(matchResult.CellPoss, out matchResult.GenerateBonusPos))
                            {
                                couldBeGenerate = false;
                            }
                            break;
                        }
                }
                // If no spawn cell has been found yet, a valid option cell can still host the
                // bonus. Option cells are appended either way, so ExecuteMatchResultList destroys
                // them with the match.
                Position[] additionCellPoss = GetMatchOptionCellPoss(matchResult);
                if (additionCellPoss != null)
                {
                    if (!couldBeGenerate && RandomGeneratePosInArray(additionCellPoss, out matchResult.GenerateBonusPos))
                    {
                        couldBeGenerate = true;
                    }
                    //附加在后面
                    matchResult.CellPoss = matchResult.CellPoss.Concat(additionCellPoss).ToArray();
                }

                if (!couldBeGenerate)
                {
                    matchResult.BonusType = EBonusType.Bonus_None;
                }
                matchResultList.Add(matchResult);
            }
            return tmpMatchResultList.Count > 0;
        }

        /// <summary>
        /// A position can host a new bonus when it has a cell whose first destroyable chip is a
        /// colour chip or does not block damage to the layers below. This indexes _cells directly,
        /// so pos must lie inside the grid.
        /// </summary>
        private bool CouldBeBonusGeneratePos(Position pos)
        {
            Cell cell = _cells[pos.X, pos.Y];
            if (cell == null)
            {
                return false;
            }
            if (cell.FirstDestroyableChip == null)
            {
                return false;
            }
            if (cell.FirstDestroyableChip.ChipType != EChipType.CT_Color
                && cell.FirstDestroyableChip.CouldBlockDamageUnder)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Works in two passes: count the valid positions, draw k = NextInt(count), then return the
        /// k-th valid one counting from 0. With validity F, T, T, F, T and k = 2, the result is
        /// poss[4]. Returns false with a default position when nothing is valid.
        /// </summary>
        private bool RandomGeneratePosInArray(Position[] poss, out Position pos)
        {
            int count = 0;
            for (int i = 0; i < poss.Length; i++)
            {
                if (CouldBeBonusGeneratePos(poss[i]))
                {
                    count++;
                }
            }
            if (count < 1)
            {
                pos = default(Position);
                return false;
            }
            int nextCount = (int)LevelController.Inst.Random.NextInt((uint)count);
            int index = 0;
            int surplus = 0;
            while (index < poss.Length)
            {
                if (CouldBeBonusGeneratePos(poss[index]))
                {
                    if (surplus == nextCount)
                    {
                        pos = poss[index];
                        return true;
                    }
                    surplus++;
                }
                index++;
            }
            pos = new Position();
            return false;
        }
        #endregion

        #region 实现出生点代码

        /// <summary>
        /// Fills every birth-pattern cell in ActiveRect from the pattern tables, retrying until the
        /// grid has no global match. blackboard remembers the chip placed at each position, so a
        /// retry removes it before adding the next one.
        /// </summary>
        private void InitializeBirthPattern(ICellChip[,] blackboard)
        {
            Cell[,] blackBirthChip = new Cell[Data.width, Data.height];
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                if (cell.BirthPatternKey != null)
                {
                    blackBirthChip[cell.Pos.X, cell.Pos.Y] = cell;
                }
            }

            int count = 0;
            // count is raised at the start of each round and the test is <=, so up to
            // INITIALIZE_FILL_TRY_TIMES + 1 rounds run. After the last round the board keeps
            // whatever was placed, whether or not it contains a match.
            while (count <= INITIALIZE_FILL_TRY_TIMES)
            {
                count++;
                bool isEmptyBirthPointUp = false;
                //遍历所有生成点
                for (int x = 0; x < blackBirthChip.GetLength(0); x++)
                {
                    for (int y = 0; y < blackBirthChip.GetLength(1); y++)
                    {
                        Cell cell = blackBirthChip[x, y];
                        if (cell == null)
                        {
                            continue;
                        }
                        uint chipId;
                        // When a table yields no id, the round ends at once and the remaining
                        // pattern cells keep the previous round's chips. The tables are then reset
                        // and the next round starts.
                        if (LevelController.Inst.Level.BirthPatternGroupTables.GetChipId(cell.BirthPatternKey, out chipId))
                        {
                            PBChip chipData = LevelManager.instance.GetChipData(chipId);
                            ICellChip chip = ChipFactory.New(chipData, 0);
                            if (blackboard[cell.Pos.X, cell.Pos.Y] != null)
                            {
                                cell.RemoveChip(blackboard[cell.Pos.X, cell.Pos.Y]);
                            }
                            blackboard[cell.Pos.X, cell.Pos.Y] = chip;
                            cell.AddChip(chip);
                        }
                        else
                        {
                            isEmptyBirthPointUp = true;
                            break;
                        }
                    }
                    if (isEmptyBirthPointUp)
                    {
                        break;
                    }
                }
                // CheckHasGlobalMatch ignores cell states and ActiveRect, so any three in a line
                // or 2 × 2 square anywhere on the grid forces a retry.
                if (isEmptyBirthPointUp || CheckHasGlobalMatch())
                {
                    LevelController.Inst.Level.BirthPatternGroupTables.Reset();
                }
                else
                {
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// 每个Cell的ChipId和grade确认
        /// </summary>
        private void InitializeCell()
        {

            // chipMap collects the chip id and grade decided for each position, with id 0 meaning
            // undecided. nmMap marks NoMatch cells with 1.
            BirthPointSetting.Chip[,] chipMap = new BirthPointSetting.Chip[Data.width, Data.height];
            uint[,] nmMap = new uint[Data.width, Data.height];
            Dictionary<int2, uint> randomPointDic = new Dictionary<int2, uint>();
            Dictionary<int2, uint> groupPointDic = new Dictionary<int2, uint>();

            for (int x = 0; x < Data.width; x++)
            {
                for (int y = 0; y < Data.height; y++)
                {

                    Cell cell = _cells[x, y];
                    if (cell == null)
                        continue;

                    if (cell.BirthPatternKey != null)
                    {
                        BirthPatternKey birthPattern = cell.BirthPatternKey;
                        // Pattern cells are recorded by kind for InitialFilling. A pattern with
                        // only one possible element is fixed right away.
                        int count = birthPointSetting.GetRandElementCount(birthPattern.Type, birthPattern.ID);
                        if (birthPattern.Type == EChipType.CT_InitRandom)
                        {
                            randomPointDic.Add(new int2(cell.Pos.X, cell.Pos.Y), birthPattern.ID);
                            //确定出生点的类型 已经识别在每个cell auto_mark_flag 
                            if (count == 1)
                            {
                                chipMap[x, y] = birthPointSetting.RandAnRandElement(birthPattern.ID);
                            }
                        }
                        else if (birthPattern.Type == EChipType.CT_InitGroup)
                        {
                            groupPointDic.Add(new int2(cell.Pos.X, cell.Pos.Y), birthPattern.ID);
                            //确定出生点的类型
                            if (count == 1)
                            {
                                chipMap[x, y] = birthPointSetting.RandAnGroupElement(birthPattern.ID);
                            }
                        }
                    }
                    //绘图集合
                    else
                    {
                        // Cells without a pattern contribute their existing colour-group chip to
                        // chipMap.
                        ICellChip chip = cell.GetChip(Match3Config.ColorChipGroupIndex);
                        if (chip != null)
                        {
                            chipMap[x, y] = new BirthPointSetting.Chip(chip.ChipId, (uint)chip.Grade);
                        }
                    }

                    if (cell.HasFlag(eCellFlag.NoMatch))
                    {
                        nmMap[x, y] = 1;
                    }
                }
            }
            //SetupCell 2
            FillEmptyBlock(chipMap, nmMap);
            // Runs after empty blocks are filled, since BindRecycleToChip inspects the colour
            // chips in every cell.
            BindRecycleToChip();
            //初始盘面生成
            if (Data.falling_init)
            {
                if (AreaSet != null)
                {
                    AreaSet.InitSwap();
                }

                // The drop_point lists are keyed by runtime position (data position minus offset)
                // and passed to InitialFilling together with the maps built above.
                Dictionary<int2, List<PBBirthPattern>> birthPointMap = new Dictionary<int2, List<PBBirthPattern>>();
                foreach (PBCell cell in Data.cells)
                {
                    birthPointMap.Add(new int2(cell.pos.x - Data.offset_x, cell.pos.y - Data.offset_y), cell.drop_point);
                }
                InitialFilling initialFilling = new InitialFilling();
                initialFilling.FillEmptyCell(birthPointMap, chipMap, nmMap, randomPointDic, groupPointDic, birthPointSetting);
                // Writes the fill result back. A position whose colour chip already has the chosen
                // id is left alone; a different colour chip is destroyed, and a new chip with the
                // chosen grade is added.
                for (int x = 0; x < Data.width; x++)
                {
                    for (int y = 0; y < Data.height; y++)
                    {
                        uint chipId = chipMap[x, y].id;
                        if (chipId > 0)
                        {
                            ICellChip currentChip = _cells[x, y].GetChip(Match3Config.ColorChipGroupIndex);
                            if (currentChip != null && currentChip.ChipId == chipId)
                            {
                                continue;
                            }
                            if (currentChip != null && currentChip.ChipId != chipId)
                            {
                                currentChip.Destroy(new CellDestroyParam(eCellDestroyType.Other));
                            }
                            PBChip chipData = LevelManager.instance.GetChipData(chipId);
                            currentChip = ChipFactory.New(chipData, (int)chipMap[x, y].grade);
                            _cells[x, y].AddChip(currentChip);
                        }
                    }
                }

                //跳过有Bonus的分区
                RectInt[] cameramanRects = LevelController.Inst.Level.Cameraman.cameraRects;
                // Each camera rect is checked for a stalemate in turn. A rect with a triggerable
                // bonus is skipped, but it still becomes the previous rect.
                RectInt? lastCameraRect = null;
                foreach (RectInt rect in cameramanRects)
                {
                    if (CheckHasTriggerBonus(rect))
                    {
                        lastCameraRect = rect;
                        continue;
                    }

                    // Local grid of match chip ids for the rect: -1 where no cell exists, 0 where
                    // there is no swap chip or no match chip, and the chip id otherwise. Local
                    // coordinates count from the rect's lower-left corner, so a rect at (0, 9)
                    // maps (3, 11) to (3, 2).
                    int[,] checkMatchChipIds = new int[rect.width, rect.height];
                    List<Reshuffle.Cell> cellList = new List<Reshuffle.Cell>(checkMatchChipIds.Length);
                    foreach (Vector2Int rectPos in rect.allPositionsWithin)
                    {
                        Cell localCell = GetCell(rectPos.x, rectPos.y, false);
                        int tmpx = rectPos.x - rect.xMin; //RectInt左下角
                        int tmpy = rectPos.y - rect.yMin;
                        if (localCell == null)
                        {
                            checkMatchChipIds[tmpx, tmpy] = -1;
                            continue;
                        }

                        if (!localCell.HasSwapChip)
                        {
                            continue;
                        }

                        // Cells that also lie in the previous rect are left out of the movable
                        // list, but their ids still go into the id grid.
                        if (!lastCameraRect.HasValue || !lastCameraRect.Value.Contains(rectPos))
                        {
                            if (localCell.MatchChip != null)
                            {
                                int id = (int)localCell.MatchChip.ChipId;
                                bool couldSwap = !localCell.HasFlag(eCellFlag.BlockSwap);
                                bool hasMatchChip = localCell.HasMatchChip;
                                bool couldMatch = !localCell.HasFlag(eCellFlag.HaveInitFixedChip) && !localCell.HasFlag(eCellFlag.NoMatch);
                                cellList.Add(new Reshuffle.Cell(tmpx, tmpy, id, couldSwap, hasMatchChip, couldMatch));
                            }
                        }

                        if (localCell.HasMatchChip)
                        {
                            int matchChipId = (int)localCell.FirstMatchChipNode.Value.ChipId;
                            checkMatchChipIds[tmpx, tmpy] = matchChipId;
                        }
                    }

                    // Only a result of 1 is acted on. Every dirty chip is lifted out first and
                    // only then placed at its new position, so a chip entering a cell that is
                    // itself being vacated is not removed with the old one.
                    int result = LevelController.Inst.Level.Reshuffle.CheckAndDeStalemate(cellList, checkMatchChipIds);
                    if (result == 1)
                    {
                        Dictionary<Cell, ICellChip> tempChips = new Dictionary<Cell, ICellChip>();
                        foreach (Reshuffle.Cell logicCell in cellList)
                        {
                            if (logicCell.isDirty)
                            {
                                int initx = logicCell.initX + rect.xMin;
                                int inity = logicCell.initY + rect.yMin;
                                int finalx = logicCell.x + rect.xMin;
                                int finaly = logicCell.y + rect.yMin;
                                Cell from = GetCell(initx, inity);
                                Cell to = GetCell(finalx, finaly);
                                ICellChip chip = from.MatchChip;
                                tempChips.Add(to, chip);
                                from.RemoveChip(chip);
                            }
                        }
                        foreach (KeyValuePair<Cell, ICellChip> entry in tempChips)
                        {
                            Cell to = entry.Key;
                            ICellChip chip = entry.Value;
                            to.AddChip(chip);
                        }
                    }

                    lastCameraRect = rect;
                }
            }
            else
            {
                // Without falling init, the birth-pattern cells are filled by
                // InitializeBirthPattern.
                ICellChip[,] blackboard = new ICellChip[Data.width, Data.height];
                InitializeBirthPattern(blackboard);
            }

            // Reachability: every ActiveRect cell is first marked UnReachable. The flag is then
            // cleared along every straight, diagonal and portal link from each birth point's start
            // cell.
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                _runtimeCells[i].SetFlag(eCellFlag.UnReachable);
            }

            HashSet<ICell> birthCells = new HashSet<ICell>();
            for (int i = 0; i < BirthPoints.Count; i++)
            {
                Cell birthCell = GetCell(BirthPoints[i].StartPos, false);
                if (birthCell != null)
                {
                    InitializeCellGravityReachable(birthCell, birthCells); 
                }
            }
            //SetupCell 3
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                // Initial state: cells with default-layer chips are Filled and the rest are Wait.
                Cell cell = _runtimeCells[i];
                if (cell.HasDefaultLayerChips)
                {
                    cell.EnterState(eCellState.Filled);
                }
                else
                {
                    cell.EnterState(eCellState.Wait);
                }
            }

            if (PipesSet != null)
            {
                PipesSet.InitPipesLink();
            }
            
            if (VineSet != null)
            {
                VineSet.InitWallLink();
            }

            if (RedCarpetSet != null)
            {
                RedCarpetSet.InitElementInSet();
            }
        }

        /// <summary>
        /// Collects every cell that reports an empty block, lets InitialFilling choose chips for
        /// them against chipMap and nmMap, and adds the chosen chips.
        /// </summary>
        private void FillEmptyBlock(BirthPointSetting.Chip[,] chipMap, uint[,] nmMap)
        {
            List<int2> blockCellPosList = new List<int2>();

            for (int x = 0; x < Data.width; x++)
            {
                for (int y = 0; y < Data.height; y++)
                {
                    Cell cell = _cells[x, y];
                    if (cell == null)
                        continue;
                    if (cell.HasEmptyBlock())
                    {
                        blockCellPosList.Add(new int2(x, y));
                    }
                }
            }
            if (blockCellPosList.Count > 0)
            {
                InitialFilling initialFilling = new InitialFilling();
                Dictionary<int2, BirthPointSetting.Chip> map = initialFilling.FillBlockCell(blockCellPosList, chipMap, nmMap, birthPointSetting);
                foreach (KeyValuePair<int2, BirthPointSetting.Chip> entry in map)
                {
                    PBChip chipData = LevelManager.instance.GetChipData(entry.Value.id);
                    ICellChip chip = ChipFactory.New(chipData, (int)entry.Value.grade);
                    _cells[entry.Key.x, entry.Key.y].AddChip(chip);
                }
            }
        }

        private void BindRecycleToChip()
        {
            // recycleCount starts with the colour cells that already carry a recycle chip, grows
            // with each one added, and is passed to RandRecycle on every draw.
            uint recycleCount = 0;
            List<Cell> bindCellList = new List<Cell>();
            for (int x = 0; x < Data.width; x++)
            {
                for (int y = 0; y < Data.height; y++)
                {
                    Cell cell = _cells[x, y];
                    if (cell == null)
                        continue;
                    if (cell.HasChipType(EChipType.CT_Color))
                    {
                        if (cell.HasChipType(EChipType.CT_Recycle))
                        {
                            recycleCount++;
                        }
                        else
                        {
                            ICellChip mutexChip = cell.GetChip(28u);

                            //对于上下箭头，全盘乱序，与其互斥的地块，会被无序生成，导致原本图片上的箭头数量不符合配置要求。这里是用于提前结算，确保盘上存在符合要求的箭头数量。
                            //控制盘面是否已经存在绑定在颜色上的上下箭头。

                            if (mutexChip == null)
                            {
                                bindCellList.Add(cell);//盘上不存在非上下箭头的地块，则对其进行再随机。
                            }
                        }
                    }
                }
            }
            // RandRecycle may return 0, which adds nothing and leaves the count unchanged.
            foreach (Cell cell in bindCellList)
            {
                uint recycleId = LevelController.Inst.Level.birthPointSetting.RandRecycle(recycleCount);
                if (recycleId > 0)
                {
                    PBChip recycleData = LevelManager.instance.GetChipData(recycleId);
                    ICellChip recycle = ChipFactory.New(recycleData, 0);
                    cell.AddChip(recycle);
                    recycleCount++;
                }
            }
        }
        #region 棋盘激活（地块有掉落和无掉落）
        /// <summary>
        /// 是否激活
        /// </summary>
        private bool _actived;

        public void ActiveOnTouch()
        {
            // Runs only once; later calls return at once. It enables falling on every cell,
            // including those outside ActiveRect.
            if (_actived)
            {
                return;
            }
            _actived = true;
            LevelController.Inst.IsActived = true;
            for (int i = 0; i < _totalUnNullCells.Length; i++)
            {
                Cell cell = _totalUnNullCells[i];
                cell.IsEnableFalling = true;
            }
        }

        public bool IsActived()
        {
            return _actived;
        }
        #endregion

        /// <summary>
        /// Depth-first walk over the straight, diagonal and portal successors. The visited set
        /// stops cycles and is shared across all birth points, so cells reached from an earlier
        /// birth point are not walked again.
        /// </summary>
        private void InitializeCellGravityReachable(ICell cell, HashSet<ICell> cells)
        {
            if (cells.Contains(cell))
            {
                return;
            }
            cell.RemoveFlag(eCellFlag.UnReachable);
            cells.Add(cell);

            if (cell.NextStraightCell != null)
            {
                InitializeCellGravityReachable(cell.NextStraightCell, cells);
            }
            if (cell.NextLeftCell != null)
            {
                InitializeCellGravityReachable(cell.NextLeftCell, cells);
            }
            if (cell.NextRightCell != null)
            {
                InitializeCellGravityReachable(cell.NextRightCell, cells);
            }
            if (cell.NextStraightPortalCell != null)
            {
                InitializeCellGravityReachable(cell.NextStraightPortalCell, cells);
            }
        }

        #region 全局检查法则核心逻辑

        /// <summary>
        /// Quick test used during filling. It counts the same way as GetGlobalMatchList but over
        /// every cell regardless of state or ActiveRect, and returns true at the first three in a
        /// row, three in a column or 2 × 2 square. An early return leaves the count arrays only
        /// partly updated.
        /// </summary>
        public bool CheckHasGlobalMatch()
        {
            for (int x = _cells.GetLength(0) - 1; x >= 0; x--)
            {
                for (int y = 0; y < _cells.GetLength(1); y++)
                {
                    Cell cell = _cells[x, y];
                    if (cell == null)
                    {
                        _rightMatchCounts[x, y] = 0;
                        _downMatchCounts[x, y] = 0;
                    }
                    else
                    {
                        Cell rightCell = GetCell(new Position(x + 1, y), false);
                        if (Cell.IsMatch(cell, rightCell))
                            _rightMatchCounts[x, y] = _rightMatchCounts[x + 1, y] + 1;
                        else
                            _rightMatchCounts[x, y] = 0;
                        if (_rightMatchCounts[x, y] == 2)
                        {
                            return true;
                        }
                        Cell downCell = GetCell(new Position(x, y - 1), false);
                        if (Cell.IsMatch(cell, downCell))
                            _downMatchCounts[x, y] = _downMatchCounts[x, y - 1] + 1;
                        else
                            _downMatchCounts[x, y] = 0;
                        if (_downMatchCounts[x, y] == 2)
                        {
                            return true;
                        }
                        // Square test: (x, y) matches to its right and below, and the cell below
                        // also matches to its right. The counts for (x, y-1) were computed earlier
                        // in this column.
                        if (_rightMatchCounts[x, y] == 1 && _downMatchCounts[x, y] == 1
                            && _rightMatchCounts[x, y - 1] == 1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        #region 新手教程固定小风筝的飞行目标
        /// <summary>
        /// Appends the targets in list order and keeps duplicates.
        /// </summary>
        public void PushAssignedKiteFlyTarget(List<PBTutorialKiteFly> kiteFlyTargets)
        {
            for (int i = 0; i < kiteFlyTargets.Count; i++)
            {
                _assignedKiteFlyTargets.AddLast(kiteFlyTargets[i]);
            }
        }
        /// <summary>
        /// Stored coordinates are in data space, so pos is offset back before comparing and the
        /// target is converted to runtime space. With offset (2, 1), runtime (3, 4) matches start
        /// (5, 5), and target (6, 8) becomes (4, 7). Only the first matching entry is consumed, and
        /// both outputs stay 0 when nothing matches.
        /// </summary>
        public bool PopAssignedKiteFlyTarget(Position pos, out int targetx, out int targety)
        {
            targetx = 0;
            targety = 0;
            if (_assignedKiteFlyTargets.First == null)
            {
                return false;
            }
            for (LinkedListNode<PBTutorialKiteFly> node = _assignedKiteFlyTargets.First; node != null; node = node.Next)
            {
                if (node.Value.start_x == (pos.X + Data.offset_x) && node.Value.start_y == (pos.Y + Data.offset_y))
                {
                    targetx = node.Value.target_x - Data.offset_x;
                    targety = node.Value.target_y - Data.offset_y;
                    _assignedKiteFlyTargets.Remove(node);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region 获取小风筝的目标
        /// <summary>
        /// Reused buffer for goal chip ids, cleared at the start of each GetKiteTarget call.
        /// </summary>
        List<uint> _goalsChipIds = new List<uint>();
        public ICell GetKiteTarget(Position kitePos, BonusTriggerList bonusTriggerList)
        {
            _goalsChipIds.Clear();
            LevelController.Inst.Level.LevelGoal.GetCollectChipIds(_goalsChipIds);
            KiteTargetRule kiteTargetRule = LevelController.Inst.KiteTargetRule;
            // Asks KiteTargetRule for one cell among the ActiveRect cells. Returns null when the
            // rule returns none.
            List<ICell> matchCellList = kiteTargetRule.GetCellsWithGoalChipId(_goalsChipIds, kitePos, _runtimeCells, 1, bonusTriggerList);
            if (matchCellList.Count > 0)
            {
                return matchCellList[0];
            }
            return null;
        }

        public List<ICell> GetKiteTarget(Position kitePos, int count, BonusTriggerList bonusTriggerList)
        {
            _goalsChipIds.Clear();
            LevelController.Inst.Level.LevelGoal.GetCollectChipIds(_goalsChipIds);
            KiteTargetRule kiteTargetRule = LevelController.Inst.KiteTargetRule;

            // Also tells the rule whether the kite's own cell holds an infection source chip. A
            // kite position outside ActiveRect gives false.
            Cell kiteCell = LevelController.Inst.Level.ChessBoard.GetCell(kitePos);
            bool result = kiteCell != null && kiteCell.HasInfectionSrcChip;
            return kiteTargetRule.GetCellsWithGoalChipId(_goalsChipIds, kitePos, _runtimeCells, count, bonusTriggerList, result);
        }
        #endregion

        #region Match3
        /// <param name="cell"></param>
        /// <param name="toMatchPos"></param>
        /// <returns></returns>
        private bool IsCheckMatch(Cell cell, Position toMatchPos)
        {
            // Used by CheckHasSwapMatch. It compares chips with no state check and only requires
            // the other cell to be inside ActiveRect.
            Cell toMatchCell = GetCell(toMatchPos, true);
            if (toMatchCell == null)
            {
                return false;
            }
            return Cell.IsMatch(cell, toMatchCell);
        }

        /// <summary>
        /// Swap matching accepts Filled or Pause cells that are neither destroy-protected nor
        /// match-blocked.
        /// </summary>
        private bool IsSwapMatchState(Cell cell)
        {
            return !cell.HasFlag(eCellFlag.DestroyProtect)
               && !cell.HasFlag(eCellFlag.BlockMatch)
               && (cell.State == eCellState.Filled || cell.State == eCellState.Pause);
        }
        /// <summary>
        /// 互换消除判定
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="toMatchPos"></param>
        /// <returns></returns>
        private bool IsSwapMatch(Cell cell, Position toMatchPos)
        {
            Cell toMatchCell = GetCell(toMatchPos, true);
            if (toMatchCell == null)
            {
                return false;
            }
            if (IsSwapMatchState(toMatchCell))
            {
                return Cell.IsMatch(cell, toMatchCell);
            }
            return false;
        }

        /// <summary>
        /// Global matching also accepts cells that are still filling (InFilling, InFillEnd), unlike
        /// swap matching.
        /// </summary>
        private bool IsGloalMatchState(Cell cell)
        {
            return !cell.HasFlag(eCellFlag.DestroyProtect)
               && !cell.HasFlag(eCellFlag.BlockMatch)
               && (cell.State == eCellState.InFilling
               || cell.State == eCellState.InFillEnd
               || cell.State == eCellState.Filled
               || cell.State == eCellState.Pause);
        }

        /// <summary>
        /// A LockMatch on either cell breaks the run.
        /// </summary>
        private bool IsGlobalMatch(Cell cell, Position toMatchPos)
        {
            if (cell.LockMatch)
                return false;

            Cell toMatchCell = GetCell(toMatchPos, true);
            if (toMatchCell == null)
            {
                return false;
            }
            if (toMatchCell.LockMatch)
                return false;

            if (IsGloalMatchState(toMatchCell))
            {
                return Cell.IsMatch(cell, toMatchCell);
            }
            return false;
        }

        /// <summary>
        /// Combo counter for scoring. Each match's base score is multiplied by it before it is
        /// incremented, and ResetSequenceMatchTimes reports it and sets it back to zero.
        /// </summary>
        private int _sequenceMatchTimes;    

        private List<Cell> _matchingCells = new List<Cell>();

        public void ResetSequenceMatchTimes()
        {
            // The event receives the count before it is reset.
            LevelLogicDelegate.Inst.RaiseResetMatchCombo(_sequenceMatchTimes);
            _sequenceMatchTimes = 0;        // 连续消除计数恢复
        }

        /// <summary>
        /// 根据匹配链表获取m3模式下的实际匹配结果
        /// </summary>
        /// <param name="matchResultList"></param>
        /// <param name="isAutoMatch">消除是否自动触发</param>
        public int ExecuteMatchResultList(List<MatchResult> matchResultList, bool isAutoMatch)
        {
            // rs counts the matches actually executed. A match is skipped whole if any of its
            // cells is protected.
            int rs = 0;
            for (int i = 0; i < matchResultList.Count; i++)
            {
                _matchingCells.Clear();
                MatchResult matchResult = matchResultList[i];

                //检查每一个位置是否有 保护块
                bool couldBeMatch = true;
                for (int j = 0; j < matchResult.CellPoss.Length; j++)
                {
                    Cell cell = GetCell(matchResult.CellPoss[j]);
                    // Protection walk: the first chip must exist and not be damage-protected. The
                    // walk then moves down while the current chip lets damage through, and any
                    // protected chip met on the way blocks the match. It stops at the first chip
                    // that blocks damage beneath it, so the layers under that chip are not
                    // checked.
                    LinkedListNode<ICellChip> chilValueNode = cell.FirstChipNode;
                    if (chilValueNode == null || chilValueNode.Value.DamageProtectedFor(cell))
                    {
                        couldBeMatch = false;
                        break;
                    }
                    while (!chilValueNode.Value.CouldBlockDamageUnder)
                    {
                        chilValueNode = chilValueNode.Next;
                        if (chilValueNode == null)
                        {
                            break;
                        }
                        if (chilValueNode.Value.DamageProtectedFor(cell))
                        {
                            couldBeMatch = false;
                            break;
                        }
                    }
                    if (!couldBeMatch)
                    {
                        break;
                    }
                }
                if (!couldBeMatch)
                {
                    continue;
                }

                rs++;
                // area tracks the lowest Area among cells that hold a recycle chip. If those cells
                // differ in area, each recycle chip's RealArea is set to that lowest value; for
                // example, areas 2, 3, 2 set all three to 2.
                int area = 100;
                bool allSameArea = true;
                for (int j = 0; j < matchResult.CellPoss.Length; j++)
                {
                    Cell cell = GetCell(matchResult.CellPoss[j]);
                    _matchingCells.Add(cell);
                    ICellChip chip = cell.GetChip(EChipType.CT_Recycle);
                    if (chip != null)
                    {
                        if (allSameArea && area != 100 && area != cell.Area)
                        {
                            allSameArea = false;
                        }

                        if (cell.Area < area)
                            area = cell.Area; // Recycle 生成区号和周围地块消除地块相同的区号关系
                    }
                }
                //当前是3消, 但周围的地块区号不同
                if (!allSameArea)
                {
                    for (int j = 0; j < matchResult.CellPoss.Length; j++)
                    {
                        Cell cell = GetCell(matchResult.CellPoss[j]);
                        ICellChip chip = cell.GetChip(EChipType.CT_Recycle);
                        if (chip != null)
                        {
                            chip.RealArea = area;
                        }
                    }
                }
                if (matchResult.BonusType != EBonusType.Bonus_None)
                {
                    // Bonus match: the spawn-position cell enters SpawnBonus with the bonus type
                    // and only has its walls hit. Every other cell has its walls hit and is
                    // destroyed, with GenerateBonusPos carried in the destroy parameter.
                    BonusLogicDelegate.Inst.RaiseBonusSpawnByMatch(matchResult);
                    for (int j = 0; j < _matchingCells.Count; j++)
                    {
                        Cell cell = _matchingCells[j];
                        CellDestroyParam cellDestroyParam = new CellDestroyParam(eCellDestroyType.DevoteToSpawnBonus, 20, matchResult.GenerateBonusPos); //统计multiplier
                        if (cell.Pos == matchResult.GenerateBonusPos)
                        {
                            cell.EnterState(eCellState.SpawnBonus, new CellStateSpawnBonusParam() { BonusType = matchResult.BonusType, SpawnType = eSpawnType.CombineToBonus });
                            cell.DestoryWalls(15, cellDestroyParam);
                        }
                        else
                        {
                            int intensity = 0;
                            if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.Data.chip_type == EChipType.CT_Color)
                                intensity = 15;
                            cell.DestoryWalls(intensity, cellDestroyParam);
                            cell.Destroy(cellDestroyParam);
                        }
                    }

                    // 消除引起感染

                    CellInfect.CheckInfectEachOther(_matchingCells, isAutoMatch ? CellInfect.InfectType.AutoMatch : CellInfect.InfectType.SwapMatch, eCellDestroyType.Matching);
                }
                else
                {
                    // Plain match: walls get intensity 15 only under a colour or recycle chip and
                    // 0 otherwise. Each cell is then destroyed with Matching cause.
                    for (int j = 0; j < _matchingCells.Count; j++)
                    {
                        Cell cell = _matchingCells[j];
                        CellDestroyParam cellDestroyParam = new CellDestroyParam(eCellDestroyType.Matching);
                        int intensity = 0;
                        if (cell.FirstDestroyableChip != null)
                        {
                            if (cell.FirstDestroyableChip.Data.chip_type == EChipType.CT_Color || cell.FirstDestroyableChip.Data.chip_type == EChipType.CT_Recycle)
                                intensity = 15;
                        }
                        cell.DestoryWalls(intensity, cellDestroyParam);
                        cell.Destroy(new CellDestroyParam(eCellDestroyType.Matching));
                    }

                    CellInfect.CheckInfectEachOther(_matchingCells, isAutoMatch ? CellInfect.InfectType.AutoMatch : CellInfect.InfectType.SwapMatch, eCellDestroyType.Matching);
                }

                // The multiplier is the combo count before incrementing. After a reset, the first
                // match adds base × 0, the second base × 1 and the third base × 2.
                int addScore = Match3Config.MatchBaseScore[matchResult.BonusType] * _sequenceMatchTimes;
                _sequenceMatchTimes++;

                // Plain matches score at the integer mean of their positions; for example, (2,5),
                // (3,5), (4,5) give (3,5). Bonus matches score at the spawn position.
                if (matchResult.BonusType == EBonusType.Bonus_None)
                {
                    //取中心点
                    int x = 0;
                    int y = 0;
                    for (int j = 0; j < matchResult.CellPoss.Length; j++)
                    {
                        x += matchResult.CellPoss[j].X;
                        y += matchResult.CellPoss[j].Y;
                    }
                    x /= matchResult.CellPoss.Length;
                    y /= matchResult.CellPoss.Length;
                    Position pos = new Position(x, y);
                    LevelController.Inst.Level.LevelGoal.AddScore(pos, addScore);
                }
                else
                {
                    LevelController.Inst.Level.LevelGoal.AddScore(matchResult.GenerateBonusPos, addScore);
                }
            }
            return rs;
        }

        public bool CheckHasSwapMatch()
        {
            // For each ActiveRect cell, tries each side neighbour through SwapMatchHelper and
            // returns at the first pair that reports a match.
            for (int i = 0; i < _runtimeCells.Length; i++)
            {
                Cell cell = _runtimeCells[i];
                Cell leftCell = GetCell(cell.Pos.Left);
                if (leftCell != null)
                {
                    if (SwapMatchHelper.CheckHasSwapMatch(cell, cell.Pos, leftCell, leftCell.Pos, IsCheckMatch))
                        return true;
                }
                Cell rightCell = GetCell(cell.Pos.Right);
                if (rightCell != null)
                {
                    if (SwapMatchHelper.CheckHasSwapMatch(cell, cell.Pos, rightCell, rightCell.Pos, IsCheckMatch))
                        return true;
                }
                Cell upCell = GetCell(cell.Pos.Up);
                if (upCell != null)
                {
                    if (SwapMatchHelper.CheckHasSwapMatch(cell, cell.Pos, upCell, upCell.Pos, IsCheckMatch))
                        return true;
                }
                Cell downCell = GetCell(cell.Pos.Down);
                if (downCell != null)
                {
                    if (SwapMatchHelper.CheckHasSwapMatch(cell, cell.Pos, downCell, downCell.Pos, IsCheckMatch))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Evaluates fromCell against the neighbours of toPos. Configs are tried in order, and the
        /// first whose counts and corner requirements are met wins. The result lists exactly the
        /// cells that config asks for (not the full run) plus toPos, which is also the spawn
        /// position; for example, a config needing one left and one right gives (toX-1, toY),
        /// (toX+1, toY), toPos.
        /// </summary>
        private MatchResult GetSwapMatchResult(Position fromPos, Position toPos, List<SwapMatchConfig> swapMatchConfigs)
        {
            Cell fromCell = GetCell(fromPos);
            if (fromCell == null)
            {
                return null;
            }
            Cell toCell = GetCell(toPos);
            if (toCell == null)
            {
                return null;
            }
            int left = SwapMatchHelper.GetLeftMatchCount(fromCell, fromPos, toPos, IsSwapMatch);
            int right = SwapMatchHelper.GetRightMatchCount(fromCell, fromPos, toPos, IsSwapMatch);
            int up = SwapMatchHelper.GetUpMatchCount(fromCell, fromPos, toPos, IsSwapMatch);
            int down = SwapMatchHelper.GetDownMatchCount(fromCell, fromPos, toPos, IsSwapMatch);
            bool lt = SwapMatchHelper.HasLeftUpMatch(fromCell, fromPos, toPos, IsSwapMatch);
            bool rt = SwapMatchHelper.HasRightUpMatch(fromCell, fromPos, toPos, IsSwapMatch);
            bool lb = SwapMatchHelper.HasLeftDownMatch(fromCell, fromPos, toPos, IsSwapMatch);
            bool rb = SwapMatchHelper.HasRightDownMatch(fromCell, fromPos, toPos, IsSwapMatch);
            for (int i = 0; i < swapMatchConfigs.Count; i++)
            {
                SwapMatchConfig swapMatchConfig = swapMatchConfigs[i];
                if (left >= swapMatchConfig.LeftMatchCount
                    && right >= swapMatchConfig.RightMatchCount
                    && up >= swapMatchConfig.TopMatchCount
                    && down >= swapMatchConfig.BottomMatchCount)
                {
                    if (swapMatchConfig.HasLeftTop && !lt)
                        continue;
                    if (swapMatchConfig.HasRightTop && !rt)
                        continue;
                    if (swapMatchConfig.HasLeftBottom && !lb)
                        continue;
                    if (swapMatchConfig.HasRightBottom && !rb)
                        continue;
                    // 符合条件的交换
                    List<Position> cellPosList = new List<Position>();

                    for (int j = 1; j <= swapMatchConfig.LeftMatchCount; j++)
                    {
                        cellPosList.Add(new Position(toPos.X - j, toPos.Y));
                    }
                    for (int j = 1; j <= swapMatchConfig.TopMatchCount; j++)
                    {
                        cellPosList.Add(new Position(toPos.X, toPos.Y + j));
                    }
                    for (int j = 1; j <= swapMatchConfig.RightMatchCount; j++)
                    {
                        cellPosList.Add(new Position(toPos.X + j, toPos.Y));
                    }
                    for (int j = 1; j <= swapMatchConfig.BottomMatchCount; j++)
                    {
                        cellPosList.Add(new Position(toPos.X, toPos.Y - j));
                    }

                    if (swapMatchConfig.HasLeftTop)
                    {
                        cellPosList.Add(new Position(toPos.X - 1, toPos.Y + 1));
                    }
                    if (swapMatchConfig.HasRightTop)
                    {
                        cellPosList.Add(new Position(toPos.X + 1, toPos.Y + 1));
                    }
                    if (swapMatchConfig.HasLeftBottom)
                    {
                        cellPosList.Add(new Position(toPos.X - 1, toPos.Y - 1));
                    }
                    if (swapMatchConfig.HasRightBottom)
                    {
                        cellPosList.Add(new Position(toPos.X + 1, toPos.Y - 1));
                    }
                    cellPosList.Add(toPos);
                    return new MatchResult()
                    {
                        BonusType = swapMatchConfig.BonusType,
                        CellPoss = cellPosList.ToArray(),
                        GenerateBonusPos = toPos
                    };
                }
            }
            return null;
        }

        public MatchResult GetSwapMatchResult(Position fromPos, Position toPos)
        {
            return GetSwapMatchResult(fromPos, toPos, SwapMatchHelper.SwapMatchConfigs);
        }

        /// <summary>
        /// 检查Cell现有配置是否可以匹配
        /// </summary>
        /// <param name="pos1"></param>
        /// <param name="pos2"></param>
        /// <param name="matchResultList"></param>
        /// <param name="swapType"></param>
        /// <returns></returns>
        public bool CheckSwapResult(Position pos1, Position pos2, out List<MatchResult> matchResultList, out eSwapType swapType, out bool isSwapBlocked)
        {
            // The outputs are defaulted first, so every early return leaves them assigned.
            matchResultList = new List<MatchResult>();
            swapType = eSwapType.Normal_Normal;
            isSwapBlocked = false;
            Cell cell1 = GetCell(pos1);
            Cell cell2 = GetCell(pos2);
            EBonusType bonusType1 = cell1.GetChipBonusType();
            EBonusType bonusType2 = cell2.GetChipBonusType();
            // A side that holds falling chips but no swap chips refuses the swap without marking
            // it blocked.
            if ((!cell1.HasSwapChips && cell1.HasFallingChips) || (!cell2.HasSwapChips && cell2.HasFallingChips))
            {
                return false;
            }
            // A wall between the two cells refuses the swap and reports isSwapBlocked.
            if (Cell.IsPreStraightCellBlockByWall(cell1, cell2))
            {
                isSwapBlocked = true;
                return false;
            }
            // The outer switch is on the first cell's bonus and the inner one on the second's. Two
            // bonuses always succeed with the combined swap type, and a bonus with a plain chip
            // succeeds while also recording any match the plain chip makes on the bonus side. Two
            // plain chips succeed only when either side makes a match.
            switch (bonusType1)
            {
                case EBonusType.Bonus_None:
                    {
                        // The plain first chip is checked at pos2 before the second cell's type is
                        // known, so a plain-with-bonus swap carries this match as well.
                        MatchResult tmp = GetSwapMatchResult(pos1, pos2);
                        if (tmp != null)
                            matchResultList.Add(tmp);
                        switch (bonusType2)
                        {
                            // A rainbow swapped with a plain cell needs a colour chip in that
                            // cell; otherwise the swap fails.
                            case EBonusType.Bonus_Rainbow:
                                {
                                    if (cell1.HasChipType(EChipType.CT_Color))
                                    {
                                        swapType = eSwapType.Rainbow_Normal;
                                        return true;
                                    }
                                    break;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Bomb_Normal;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.HRocket_Normal;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.VRocket_Normal;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.Kite_Normal;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    MatchResult tmp2 = GetSwapMatchResult(pos2, pos1);
                                    if (tmp2 != null)
                                        matchResultList.Add(tmp2);
                                    swapType = eSwapType.Normal_Normal;

                                    if (matchResultList.Count > 0)
                                    {
                                        return true;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                case EBonusType.Bonus_Bomb:
                    {
                        switch (bonusType2)
                        {
                            case EBonusType.Bonus_Rainbow:
                                {
                                    swapType = eSwapType.Rainbow_Bomb;
                                    return true;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Bomb_Bomb;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.Bomb_HRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.Bomb_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.Bomb_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    MatchResult tmp = GetSwapMatchResult(pos2, pos1);
                                    if (tmp != null)
                                        matchResultList.Add(tmp);
                                    swapType = eSwapType.Bomb_Normal;
                                    return true;
                                }
                        }
                        break;
                    }
                case EBonusType.Bonus_HRocket:
                    {
                        switch (bonusType2)
                        {
                            case EBonusType.Bonus_Rainbow:
                                {
                                    swapType = eSwapType.Rainbow_HRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Bomb_HRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.HRocket_HRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.HRocket_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.HRocket_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    MatchResult tmp = GetSwapMatchResult(pos2, pos1);
                                    if (tmp != null)
                                        matchResultList.Add(tmp);
                                    swapType = eSwapType.HRocket_Normal;
                                    return true;
                                }
                        }
                        break;
                    }
                case EBonusType.Bonus_VRocket:
                    {
                        switch (bonusType2)
                        {
                            case EBonusType.Bonus_Rainbow:
                                {
                                    swapType = eSwapType.Rainbow_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Bomb_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.HRocket_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.VRocket_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.VRocket_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    MatchResult tmp = GetSwapMatchResult(pos2, pos1);
                                    if (tmp != null)
                                        matchResultList.Add(tmp);
                                    swapType = eSwapType.VRocket_Normal;
                                    return true;
                                }
                        }
                        break;
                    }
                case EBonusType.Bonus_Kite:
                    {
                        switch (bonusType2)
                        {
                            case EBonusType.Bonus_Rainbow:
                                {
                                    swapType = eSwapType.Rainbow_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Bomb_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.HRocket_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.VRocket_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.Kite_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    MatchResult tmp = GetSwapMatchResult(pos2, pos1);
                                    if (tmp != null)
                                        matchResultList.Add(tmp);
                                    swapType = eSwapType.Kite_Normal;
                                    return true;
                                }
                        }
                        break;
                    }
                case EBonusType.Bonus_Rainbow:
                    {
                        switch (bonusType2)
                        {
                            case EBonusType.Bonus_Rainbow:
                                {
                                    swapType = eSwapType.Rainbow_Rainbow;
                                    return true;
                                }
                            case EBonusType.Bonus_Bomb:
                                {
                                    swapType = eSwapType.Rainbow_Bomb;
                                    return true;
                                }
                            case EBonusType.Bonus_HRocket:
                                {
                                    swapType = eSwapType.Rainbow_HRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_VRocket:
                                {
                                    swapType = eSwapType.Rainbow_VRocket;
                                    return true;
                                }
                            case EBonusType.Bonus_Kite:
                                {
                                    swapType = eSwapType.Rainbow_Kite;
                                    return true;
                                }
                            case EBonusType.Bonus_None:
                                {
                                    if (cell2.HasChipType(EChipType.CT_Color))
                                    {
                                        MatchResult tmp = GetSwapMatchResult(pos2, pos1);
                                        if (tmp != null)
                                            matchResultList.Add(tmp);
                                        swapType = eSwapType.Rainbow_Normal;
                                        return true;
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }
            return false;
        }

        public void playSwapAnim(Position pos1, Position pos2, bool isSuccess, System.Action successCallback, bool isSwapBlocked)
        {
            Cell cell1 = GetCell(pos1);
            Cell cell2 = GetCell(pos2);
            // The tick callback is attached to cell1 only. It counts down a fixed number of frames
            // and acts once frameCount reaches 0.
            int frameCount = isSuccess ? Match3Config.SuccessSwapFrame : Match3Config.FailSwapFrame;
            System.Action callback = () =>
            {
                frameCount--;
                if (frameCount > 0)
                    return;
                // Reset Swap
                if (!isSuccess)
                {
                    cell1.EnterState(cell1.HasDefaultLayerChips ? eCellState.Filled : eCellState.Wait);
                    cell2.EnterState(cell2.HasDefaultLayerChips ? eCellState.Filled : eCellState.Wait);
                }
                else
                {
                    // On success the chips are exchanged, any collector on either cell collects,
                    // and both states return to Filled or Wait. Only then does successCallback
                    // run.
                    Cell.Swap(cell1, cell2);
                    if (cell1.Collector != null)
                    {
                        cell1.Collector.Collect(cell1);
                    }
                    if (cell2.Collector != null)
                    {
                        cell2.Collector.Collect(cell2);
                    }
                    cell1.EnterState(cell1.HasDefaultLayerChips ? eCellState.Filled : eCellState.Wait);
                    cell2.EnterState(cell2.HasDefaultLayerChips ? eCellState.Filled : eCellState.Wait);
                    successCallback.Invoke();
                }
            };
            cell1.EnterState(eCellState.Swap, new CellStateSwapParam() { TickFrame = callback });
            cell2.EnterState(eCellState.Swap, new CellStateSwapParam() { TickFrame = null });
            CellLogicDelegate.Inst.RaiseCellChipSwap(cell1, cell2, isSuccess, FrameSchedule.Inst.FrameCount, frameCount, isSwapBlocked);
        }
        #endregion

        #region 玩家交互
        public Position? SelectedPos1
        {
            get;
            private set;
        }

        public Position? SelectedPos2
        {
            get;
            private set;
        }

        public eBoosterType? SelectedBooster
        {
            get;
            private set;
        }

        public float SelectedPastTime
        {
            get;
            set;
        }

        public bool TapOnBonus
        { 
            get;
            set;
        }

        public bool DisableInput
        {
            get;
            set;
        }

        public bool UseOnlyEnableInputCell
        {
            get;
            set;
        }

        private HashSet<ICell> _onlyEnableInputCells = new HashSet<ICell>();

        public void AddOnlyEnableInputCell(ICell cell)
        {
            _onlyEnableInputCells.Add(cell);
        }

        /// <summary>
        /// When set, a selection is accepted only while the FSM reports the wait state.
        /// </summary>
        public bool TapOnWait
        {
            get;
            set;
        }

        public void ClearOnlyEnableInputCell()
        {
            _onlyEnableInputCells.Clear();
        }

        /// <summary>
        /// 选择Booster
        /// </summary>
        /// <param name="booster"></param>
        public void SetSelectedBooster(eBoosterType? booster = null)
        {
            SelectedBooster = booster;
        }

        /// <summary>
        /// 记录选中的Cell
        /// </summary>
        /// <param name="pos"></param>
        public void SetSelectedPos(Position pos)
        {
            // Gates in order: the cell must exist in ActiveRect and pass the allow-list or
            // DisableInput, steps must be usable, goals must not all be collected, the wait-state
            // rule must hold, and no second position may be chosen yet. When
            // UseOnlyEnableInputCell is on, DisableInput is not consulted.
            Cell cell = GetCell(pos);
            if (cell == null)
                return;
            if (UseOnlyEnableInputCell)
            {
                if (_onlyEnableInputCells.Count < 1 || !_onlyEnableInputCells.Contains(cell))
                    return;
            }
            else if (DisableInput)
            {
                return;
            }
            if (!LevelController.Inst.Level.LevelGoal.IsCanUseSteps())
                return;
            if (LevelController.Inst.Level.LevelGoal.IsAllCollected())
            {
                return;
            }
            if (TapOnWait && !FSMManager.Inst.IsWaitState())
                return;
            if (SelectedPos2 != null)
            {
                return;
            }
            // With a hammer booster, only the first position is stored and the swap checks below
            // are skipped.
            if (SelectedBooster != null
                && (SelectedBooster == eBoosterType.Hammer
                  || SelectedBooster == eBoosterType.HeavyHammer))
            {
                if (SelectedPos1 == null)
                {
                    SelectedPos1 = pos;
                }
                return;
            }
            if (cell.IsDisableInput || cell.LockSwap)
            {
                return;
            }
            // The first tap selects a cell. Tapping the selected cell again sets it as both
            // positions when it holds a non-rainbow bonus and TapOnBonus is on. A side neighbour
            // becomes the second position, and any other cell replaces the first.
            if (SelectedPos1 == null)
            {
                SelectedPos1 = pos;
            }
            else if (SelectedPos1.Value == pos && TapOnBonus)
            {
                EBonusType bonusType = cell.GetChipBonusType();
                if (bonusType != EBonusType.Bonus_None && bonusType != EBonusType.Bonus_Rainbow)
                {
                    SelectedPos2 = pos;
                }
            }
            else if (SelectedPos1.Value.IsLeftNeighborOf(pos)
                || SelectedPos1.Value.IsRightNeighborOf(pos)
                || SelectedPos1.Value.IsUpNeighborOf(pos)
                || SelectedPos1.Value.IsDownNeighborOf(pos))
            {
                SelectedPos2 = pos;
            }
            else
            {
                SelectedPos1 = pos;
            }
        }

        /// <summary>
        /// 清除所有选择
        /// </summary>
        public void ClearSelectedPos(bool fromUserInput = false)
        {
            // The deselect event is raised for the old first position, possibly null, before
            // anything is cleared.
            CellLogicDelegate.Inst.RaiseCellSelect(SelectedPos1, false);
            if (fromUserInput)
            {
                // Only user-driven clears are written to the replay.
                ReplayWriter.Inst.AddRecord(FrameSchedule.Inst.FrameCount, EMatch3RecordType.MR_Clear, 0, 0, 0, 0, 0);
            }
            if (SelectedPos1 != null)
            {
                SelectedPos1 = null;
            }
            if (SelectedPos2 != null)
            {
                SelectedPos2 = null;
            }
            if (SelectedBooster != null)
            {
                SelectedBooster = null;
            }
            SelectedPastTime = 0;
        }

        private void onPress(Vector3 screenPos)
        {
            // Live input is ignored while replay data is present.
            if (LevelController.Inst.ReplayData != null)
                return;
            // A physics raycast from the main camera finds the CellInput under the touch.
            // _lastMousePos is updated only when something is hit, and drag distances are measured
            // from it.
            Ray ray = Camera.main.ScreenPointToRay(screenPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider != null)
                {
                    _lastMousePos = screenPos;
                    CellInput cellInput = hit.collider.GetComponent<CellInput>();
                    if (cellInput != null)
                    {
                        // A hammer booster is handed to the input state machine with this
                        // position, and the board's booster selection is cleared. Normal selection
                        // is skipped.
                        if (SelectedBooster != null && (SelectedBooster == eBoosterType.Hammer || SelectedBooster == eBoosterType.HeavyHammer))
                        {
                            FSMManager.Inst.InputStateMachine.UseBooster = true;
                            FSMManager.Inst.InputStateMachine.SelectedBooster = SelectedBooster.Value;
                            FSMManager.Inst.InputStateMachine.BoosterPos1 = cellInput.Pos;
                            SelectedBooster = null;
                            return;
                        }
                        else
                        {
                            SetSelectedPos(cellInput.Pos);
                        }
                        if (SelectedPos1 != null)
                        {
                            Cell cell1 = GetCell(SelectedPos1.Value);
                            // A selected bonus clears itself after Match3Config.CellSelectTime
                            // seconds, converted to fixed-update steps (for example, 0.5 s at a
                            // 0.02 s step gives 25). Any pending clear is cancelled first, so only
                            // one is ever scheduled.
                            if (cell1.FirstChip != null && cell1.FirstChip.ChipType == EChipType.CT_Bonus)
                            {
                                if (_selectActionIndex != null)
                                {
                                    _selectActionIndex.Remove();
                                    _selectActionIndex = null;
                                }
                                _selectActionIndex = FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                                {
                                    ClearSelectedPos(true);
                                    _selectActionIndex = null;
                                }, (int)(Match3Config.CellSelectTime / Time.fixedDeltaTime));
                            }

                            // The event highlights the second position when there is one. If
                            // either selected cell cannot be a swap source or is swap-blocked, the
                            // selection is cleared at once.
                            Position selectedPosition = SelectedPos2 == null ? SelectedPos1.Value : SelectedPos2.Value;
                            bool couldSwap = cell1.CouldBeSwapSource && !cell1.HasFlag(eCellFlag.BlockSwap);
                            if (SelectedPos2 != null)
                            {
                                Cell cell2 = GetCell(SelectedPos2.Value);
                                couldSwap = couldSwap && cell2.CouldBeSwapSource && !cell2.HasFlag(eCellFlag.BlockSwap);
                            }

                            CellLogicDelegate.Inst.RaiseCellSelect(selectedPosition, couldSwap, true);
                            if (!couldSwap)
                            {
                                ClearSelectedPos(true);
                            }
                        }
                    }
                }
            }
        }
        private IFrameActionIndex _selectActionIndex;
        private Vector3 _lastMousePos = Vector3.zero;

        /// <summary>
        /// Drag threshold in screen units, measured along the dominant axis from the last pressed
        /// position.
        /// </summary>
        public float FingerWipeDistance = 15f;

        private void onDrag(Vector3 screenPos)
        {
            if (LevelController.Inst.Level.ChessBoard.SelectedPos1 != null)
            {
                ChessBoard board = LevelController.Inst.Level.ChessBoard;
                Position pos = board.SelectedPos1.Value; //起点位置坐标
                Cell cell1 = GetCell(pos);

                // Only a first cell that can be a swap source and is not swap-blocked can start a
                // drag swap.
                if (!cell1.CouldBeSwapSource || cell1.HasFlag(eCellFlag.BlockSwap))
                    return;

                Position toCheckPositon = pos;
                Vector3 diff = screenPos - _lastMousePos;
                float diffx = Mathf.Abs(diff.x);
                float diffy = Mathf.Abs(diff.y);

                // The larger axis decides the direction. Equal movement, or movement not above
                // FingerWipeDistance, leaves the target at the first cell, which is then ignored.
                if (diffx > diffy) // 横向
                {
                    if (diffx > FingerWipeDistance)
                        toCheckPositon = diff.x < 0 ? pos.Left : pos.Right;
                }
                else if (diffx < diffy) // 纵向
                {
                    if (diffy > FingerWipeDistance)
                        toCheckPositon = diff.y < 0 ? pos.Down : pos.Up;
                }

                Cell cell2 = board.GetCell(toCheckPositon);
                if (cell2 != null)
                {
                    Position toCheckCellPos = cell2.Pos;
                    Position? selectPos1 = board.SelectedPos1;
                    // A different cell is refused if it blocks swap, or if its first chip is
                    // interactive but cannot be a swap source. Otherwise SetSelectedPos treats it
                    // as the adjacent second position.
                    if (selectPos1 == null || toCheckCellPos != selectPos1) //拖动到的新位置
                    {
                        if ((cell2.FirstChip != null && cell2.FirstChip.CouldInteractive && !cell2.CouldBeSwapSource) || cell2.HasFlag(eCellFlag.BlockSwap))
                            return;
                        board.SetSelectedPos(cell2.Pos);
                    }
                }
            }
        }

        private void onRelease(Vector3 screenPos)
        {
        }
        #endregion
    }
}
