/*
 * Models one vine segment lying on a cell edge, linked into a chain through prePipes and nextPipes
 * and registered in the board's shared VineSet. Hits go through Destroy, which applies
 * per-trigger, per-step and per-frame damage protection before OnDamage lowers the grade. When a
 * segment reaches grade zero and either starts the chain or follows a filled segment, Stream
 * passes water down the chain one segment every PipesWaterFlowFrame frames. Each segment marks
 * itself filled after that same delay, and the last segment triggers its soil's Watering.
 * GetLinkedPipes finds vines on edges touching this edge's ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class ChipVine : ChipWall
    {
        public int GroupId = 0;
        /// <summary>
        /// Upstream and downstream links of the chain; IsStart and IsEnd test these for null.
        /// </summary>
        public ChipVine prePipes;
        public ChipVine nextPipes;
        /// <summary>
        /// Soil whose Watering is scheduled when water reaches this vine as the chain's last
        /// segment.
        /// </summary>
        public ChipSoil soil;
        public ChipVine(PBChip data, int grade) : base(data, grade)
        {
            if (SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet == null)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet = new VineSet();
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.VineSet.Add(this);
        }

        public bool IsStart => prePipes == null;
        public bool IsEnd => nextPipes == null;

        /// <summary>
        /// True when the vine has no linked vines, or has exactly one linked vine while it also has
        /// an upstream link.
        /// </summary>
        public bool IsFlowerbed
        {
            get
            {
                var linkedPipes = GetLinkedPipes();
                if (linkedPipes.Count == 0)
                {
                    return true;
                }

                if (linkedPipes.Count == 1 && prePipes != null)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsBreak => Grade == 0;

        /// <summary>
        /// Returns true when a hit must be ignored. The first check is whether the trigger chain
        /// has already damaged this chip; it is skipped when the chain's ignore-once flag is set or
        /// its last trigger is KiteFly. Step protection then blocks hits while LeftSteps still
        /// equals the step of the last recorded hit. The generate and global protections block hits
        /// while the current frame is before their stored end frames.
        /// </summary>
        public override bool DamageProtectedFor(ICell cell, BonusTriggerList triggerList = null, bool forKiteFly = false)
        {
            if (triggerList != null && !triggerList.IngoreDestroyProtectOnce && triggerList.LastTriggerType != eBonusTriggerType.KiteFly)
            {
                if (triggerList.SourceList.HasDamagedChip(this, 0, 0))
                {
                    return true;
                }
            }

            var frameNow = FrameSchedule.Inst.FrameCount;
            if (_useStepDamageProtect)
            {
                var stepNow = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
                if (_lastDestroyStep[0, 0] == stepNow)
                {
                    return true;
                }
            }

            if (_useGenerateDamageProtect && frameNow < _generateProtectEndFrame[0, 0])
            {
                return true;
            }

            if (_useGlobalDamageProtect && frameNow < _damageProtectEndFrame[0, 0])
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the score for a hit, or 0 if the vine is already destroyed, has no cell or is
        /// protected; fromCell, when given, replaces Cell for these checks. A protected hit that
        /// gets through sets the step and frame markers that DamageProtectedFor reads. For example,
        /// with global protection on, a hit at frame 100 with ChipDamageProtectFrame at 5 stores
        /// 105, so further protected hits are ignored through frame 104.
        /// </summary>
        public override int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null,
            ICell fromCell = null)
        {
            if (Destroyed) return 0;
            var _cell = fromCell == null ? Cell : fromCell;
            if (_cell == null) return 0;

            if (param.ChipDestroyProtect)
            {
                if (DamageProtectedFor(_cell, triggerList))
                {
                    return 0;
                }

                if (triggerList != null)
                {
                    // Clearing the ignore-once flag and recording this chip means the next hit
                    // from the same trigger chain is blocked.
                    triggerList.IngoreDestroyProtectOnce = false;
                    triggerList.SourceList.AddDamagedChip(this, 0, 0);
                }

                var frameNow = FrameSchedule.Inst.FrameCount;
                if (_useStepDamageProtect)
                {
                    _lastDestroyStep[0, 0] = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
                }

                if (_useGenerateDamageProtect)
                {
                    _generateProtectEndFrame[0, 0] = frameNow + Match3Config.ChipGenerateProtectFrame;
                }

                if (_useGlobalDamageProtect)
                {
                    _damageProtectEndFrame[0, 0] = frameNow + Match3Config.ChipDamageProtectFrame;
                }
            }

            var dmgScore = OnDamage(param, triggerList, fromCell);

            // OnDamage returns 0 here, so a vine's score comes only from DestroyChipScores by chip
            // id, added once the hit has destroyed it; a missing id leaves extraScore at 0.
            if (Destroyed)
            {
                int extraScore = 0;
                Match3Config.DestroyChipScores.TryGetValue(Data.chip_id, out extraScore);
                dmgScore += extraScore;
            }

            return dmgScore;
        }

        /// <summary>
        /// Each hit lowers Grade by one, and the hit that reaches 0 marks the vine destroyed and
        /// tells the cell the wall on Side is gone. A grade-2 vine survives its first hit at grade
        /// 1 and is destroyed by the second. A vine already at grade 0 takes no damage and raises
        /// no event.
        /// </summary>
        protected override int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null,
            ICell fromCell = null)
        {
            if (Grade == 0) return 0;

            Grade--;

            if (Grade == 0)
            {
                Destroyed = true;
            }

            // Runs after the grade change so a vine that has just broken can start water flow, or
            // pass on water already waiting upstream.
            Stream(this);

            if (Destroyed && Cell != null)
            {
                Cell.OnWallDestroyed(this, Side);
            }
            
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaisePipesDamage(this);

            return 0;
        }

        private ChipSoil GetFlowerBed(UnityEngine.Vector2 connectPoint)
        {
            if (soil.connectPoint == connectPoint)
            {
                return soil;
            }

            return null;
        }

        /// <summary>
        /// Collects the vines on edges that touch either end of the given edge. These are read from
        /// the cells on both sides of the edge and from the neighbours beside its ends. For side 0
        /// (top) the edge's own cell is the lower cell and Up the upper one, with Left/Left.Up and
        /// Right/Right.Up covering the two ends. Side 2 shifts this one row down, so the edge's
        /// cell becomes the upper one. Sides 1 and 3 do the same with columns.
        /// </summary>
        private List<ChipVine> GetLinkedPipes(ChipVine pipes)
        {
            var validList = new List<ChipVine>();
            var cell = pipes.Cell;
            var pCell = cell.Pos;
            switch (pipes.Side)
            {
                case 0:
                    AddHorizonToList(validList, cell,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Up),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Left),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Left.Up),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Right),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Right.Up));
                    break;
                case 1:
                    AddVerticalToList(validList, cell,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Right),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Down),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Down.Right),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Up),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Up.Right));
                    break;
                case 2:
                    AddHorizonToList(validList,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Down),
                        cell,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Left.Down),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Left),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Right.Down),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Right));
                    break;
                case 3:
                    AddVerticalToList(validList,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Left),
                        cell,
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Down.Left),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Down),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Up.Left),
                        SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(pCell.Up));
                    break;
            }

            // The as-casts above yield null where a cell's edge chip is not a ChipVine, so
            // removing nulls leaves only vines.
            validList.RemoveAll(x => x == null);
            return validList;
        }

        /// <summary>
        /// For a horizontal edge, adds the left and right edges of the cells below and above it.
        /// From the four diagonal cells it adds the same end edges, plus their edges lying on this
        /// edge's line, where that line continues to either side.
        /// </summary>
        private void AddHorizonToList(List<ChipVine> list, ICell downCell, ICell upCell, ICell leftDownCell,
            ICell leftUpCell, ICell rightDownCell,
            ICell rightUpCell)
        {
            if (downCell != null)
            {
                var cell = downCell as Cell;
                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }

                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }
            }

            if (upCell != null)
            {
                var cell = upCell as Cell;
                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }

                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }
            }

            if (leftDownCell != null)
            {
                var cell = leftDownCell as Cell;
                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }

                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }
            }

            if (leftUpCell != null)
            {
                var cell = leftUpCell as Cell;
                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }

                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }
            }

            if (rightDownCell != null)
            {
                var cell = rightDownCell as Cell;
                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }

                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }
            }

            if (rightUpCell != null)
            {
                var cell = rightUpCell as Cell;
                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }

                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }
            }
        }

        /// <summary>
        /// Vertical counterpart: the left and right cells give their top and bottom edges. The
        /// diagonal cells give the edges at the shared ends and the edges continuing the vertical
        /// line above and below.
        /// </summary>
        private void AddVerticalToList(List<ChipVine> list, ICell leftCell, ICell rightCell, ICell leftDownCell,
            ICell rightDownCell,
            ICell leftUpCell,
            ICell rightUpCell)
        {
            if (leftCell != null)
            {
                var cell = leftCell as Cell;
                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }

                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }
            }

            if (rightCell != null)
            {
                var cell = rightCell as Cell;
                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }

                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }
            }

            if (leftDownCell != null)
            {
                var cell = leftDownCell as Cell;
                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }

                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }
            }

            if (rightDownCell != null)
            {
                var cell = rightDownCell as Cell;
                if (cell.PipesUp != null)
                {
                    list.Add(cell.PipesUp as ChipVine);
                }

                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }
            }

            if (leftUpCell != null)
            {
                var cell = leftUpCell as Cell;
                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }

                if (cell.PipesRight != null)
                {
                    list.Add(cell.PipesRight as ChipVine);
                }
            }

            if (rightUpCell != null)
            {
                var cell = rightUpCell as Cell;
                if (cell.PipesLeft != null)
                {
                    list.Add(cell.PipesLeft as ChipVine);
                }

                if (cell.PipesDown != null)
                {
                    list.Add(cell.PipesDown as ChipVine);
                }
            }
        }

        /// <summary>
        /// Starts flow when the grade is 0 or below and either this vine has no upstream link or
        /// the upstream vine of the argument is already Filled. Both callers pass this. Once
        /// Flowing is set, water is pushed down the chain from here.
        /// </summary>
        private void Stream(ChipVine pipes)
        {
            if (IsStart)
            {
                if (Grade <= 0)
                {
                    Flowing = true;
                }
            }
            else
            {
                if (pipes.prePipes.Filled && Grade <= 0)
                {
                    Flowing = true;
                }
            }

            if (Flowing)
            {
                RecusiveNextPipes(pipes, 1);
            }
        }

        public void Stream()
        {
            Stream(this);
        }

        private void RecusivePrePipes(ChipVine curPipes)
        {
            if (curPipes == null) return;

            var valid = curPipes.Filled;
            if (!valid)
            {
                return;
            }

            curPipes.Flow();

            RecusivePrePipes(curPipes.prePipes);
        }

        /// <summary>
        /// Flows the given vine now, then schedules the next vine after PipesWaterFlowFrame frames,
        /// or at the chain's end schedules the soil's Watering after the same delay. With that
        /// delay as F and a chain A, B, C flowing from A at frame f, B flows at f+F and C at f+2F.
        /// The soil is watered at f+3F.
        /// </summary>
        private void RecusiveNextPipes(ChipVine curPipes, int distance)
        {
            // An unbroken vine stops the water here. When it later breaks, its own Stream call
            // resumes the flow once the vine before it is Filled.
            if (curPipes == null || curPipes.Grade > 0)
            {
                return;
            }

            curPipes.Flow();

            if (curPipes.IsEnd)
            {
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, (x) =>
                {
                    ((ChipVine) x).soil.Watering();
                }, Match3Config.PipesWaterFlowFrame, curPipes);
            }
            else
            {
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                {
                    RecusiveNextPipes(curPipes.nextPipes, ++distance);
                }, Match3Config.PipesWaterFlowFrame);
            }
        }

        /// <summary>
        /// Does nothing for a filled vine. Otherwise it marks the vine Flowing at once and,
        /// PipesWaterFlowFrame frames later, clears Flowing and sets Filled, which is the flag
        /// Stream checks on the upstream vine.
        /// </summary>
        public void Flow()
        {
            if (!Filled)
            {
                DebugWrapper.GetInstance().Log("Flow");
                Flowing = true;
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, (x) =>
                {
                    DebugWrapper.GetInstance().Log("Flow end");
                    ((ChipVine) x).Flowing = false;
                    ((ChipVine) x).Filled = true;
                }, Match3Config.PipesWaterFlowFrame, this);
            }
        }

        public List<ChipVine> GetLinkedPipes()
        {
            return GetLinkedPipes(this);
        }
    }
}
