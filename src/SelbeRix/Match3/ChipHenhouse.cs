/*
 * Models a henhouse chip that charges up when damaged and, once full, spawns chips onto random
 * board cells. Each damage raises Grade by one, up to the last grade index in its resources. When
 * Grade has reached that maximum, the next successful swap or obstacle check resets it to 0 and
 * places the chips from its birth pattern. The pattern is looked up once in the level data, and
 * both triggers are subscribed to LevelLogicDelegate events in the constructor.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;
using SelbeRix.StateMgr;

namespace SelbeRix.Match3
{
    /// <summary>
    /// 鸡舍
    /// </summary>
    public class ChipHenhouse : ChipBase
    {
        private int _maxGrade;
        private List<PBChipInfo> _birthChips;

        public ChipHenhouse(PBChip data, int grade, uint patternId) : base(data, grade)
        {
            // Example: four grade resources give a maximum of 3, so three damages fill the
            // henhouse.
            _maxGrade = Data.grade_resource.Count - 1;

            InitBirthChips(patternId);

            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnCheckObstaclesEnter += OnCheckObstaclesEnter;
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnSwapSuccess += OnSwapSuccess;
        }

        /// <summary>
        /// Uses the first pattern group whose birth type is CT_Henhouse and stops there. If that
        /// group has no pattern with the given id, _birthChips stays null and a birth only resets
        /// the grade.
        /// </summary>
        private void InitBirthChips(uint patternId)
        {
            var groups = LevelController.Inst.Level.Data.pattern_group;
            for (int i = 0; i < groups.Count; i++)
            {
                if (groups[i].birth_type == EChipType.CT_Henhouse)
                {
                    var patterns = groups[i].birth_pattern;
                    for (int j = 0; j < patterns.Count; j++)
                    {
                        if (patterns[j].pattern_id == patternId)
                        {
                            _birthChips = patterns[j].chips;
                            break;
                        }
                    }
                    break;
                }
            }
        }

        private void OnSwapSuccess()
        {
            if (Grade >= _maxGrade)
            {
                BirthChips();
            }
        }

        private void OnCheckObstaclesEnter()
        {
            if (Grade >= _maxGrade)
            {
                BirthChips();
            }
        }

        private bool IsCanBirth(Cell cell)
        {
            //没有动画，没有上锁
            if (cell.State != eCellState.Filled && cell.State != eCellState.None)
                return false;

            // A cell qualifies only when it is idle, unlocked, and holds a color chip as its sole
            // destroyable chip; any chip stacked after it blocks the birth.
            if (cell.LockFalling || cell.LockSwap || cell.LockMatch)
                return false;

            //D10，前面有方块 都不会刷新
            if (cell.HasDestroyableChips && cell.FirstDestroyableChip.ChipType == EChipType.CT_Color
                && cell.FirstDestroyableChipNode.Next == null)
            {
                return true;
            }
            return false;
        }

        private void BirthChips()
        {
            this.Grade = 0;
            // The reset is announced before the null check, so a henhouse without a pattern still
            // empties.
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellHenhouseUpdateGrade(this);

            if (_birthChips == null)
                return;

            ChessBoard chessBoard = LevelController.Inst.Level.ChessBoard;
            Cell[] cells = chessBoard.Cells;
            int cellCount = cells.Length;

            //随机遍历每个chips
            for (int offset1 = 0; offset1 < _birthChips.Count; offset1++)
            {
                // The scan for each chip starts at a random cell and wraps around. Example: with
                // 81 cells and a start of 70, it visits 70 to 80, then 0 to 69.
                int randomOffset = (int)(LevelController.Inst.Random.NextInt((uint)cellCount));
                bool flag = false;
                //根据offset, 随机偏移遍历所有cell
                for (int offset2 = 0; offset2 < cellCount; offset2++)
                {
                    Cell cell = cells[(randomOffset + offset2) % cellCount];
                    if (IsCanBirth(cell))
                    {
                        //创建新Chip
                        cell.LockFallingBy(this.Cell as Cell);
                        // The target cell is locked against falling, swapping and matching by this
                        // henhouse's cell until the delayed action releases it.
                        cell.LockSwapBy(this.Cell as Cell);
                        cell.LockMatchBy(this.Cell as Cell);

                        UInt32 chipId = _birthChips[offset1].chip_id;
                        PBChip data = SelbeRix.Common.MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);
                        int birthGrade = (int)_birthChips[offset1].grade;

                        // This is the color chip that IsCanBirth accepted.
                        ICellChip replaceChip = cell.FirstDestroyableChip;
                        ICellChip newChip = ChipFactory.New(data, birthGrade);
                        SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellHenhouseBirthChip(this, newChip, replaceChip,
                            FrameSchedule.Inst.FrameCount, Match3Config.HenhouseSpawnFrame);
                        // After HenhouseSpawnFrame frames the cell is unlocked, the old chip is
                        // destroyed with a non-collect Other destroy, and the new chip is added.
                        // The event raised above receives the current frame and the same delay.
                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                        {
                            cell.UnLockFallingBy(this.Cell as Cell);
                            cell.UnLockSwapBy(this.Cell as Cell);
                            cell.UnLockMatchBy(this.Cell as Cell);

                            //移除原有Chip, 保证是endGrade
                            replaceChip.Destroy(new CellDestroyParam(eCellDestroyType.Other, false));

                            //添加新Chip
                            cell.AddChip(newChip);
                        }, Match3Config.HenhouseSpawnFrame);
                        break;
                    }
                    // Set only when the whole scan finds no cell, because a found cell breaks out
                    // before this check, even at the last index.
                    if (offset2 == cellCount - 1)
                    {
                        //即使从开始遍历到cell.Length
                        flag = true;
                    }
                }
                // When no cell is free for one chip, the rest of the pattern is skipped.
                if (flag)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Damage raises Grade until it reaches the maximum and returns 0.
        /// </summary>
        protected override int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            if (Grade < _maxGrade)
            {
                Grade++;
                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellHenhouseUpdateGrade(this);
            }
            return 0;
        }
    }
}
