/*
 * A pipe wall chip: each accepted hit lowers Grade by one, and at zero the pipe is destroyed and
 * can carry water. Every pipe adds itself to the board's shared PipesSet when built. Destroy
 * filters hits through the damage-protection checks, then OnDamage calls Stream, which gathers the
 * pipes touching this one through GetLinkedPipes. If a touching pipe is already filled, Stream
 * fills the filled pipes behind it at once and schedules the forward spread, one
 * PipesWaterFlowFrame delay per hop and through broken pipes only, watering any flowerbed whose
 * connect point matches a pipe's EndPoint. Flow sets the Filled latch and a Flowing flag that
 * clears itself after the same delay.
 */
using SelbeRix.Config;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SelbeRix.Match3
{
    //管子
    public class ChipPipes : ChipWall
    {
        /// <summary>
        /// 是否为水源
        /// </summary>
        private bool? isWaterSourceCache = null;
        /// <summary>
        /// The cache is null until SetAsWaterSource runs and nothing here sets it to false, so a
        /// null cache reads as not a source and a marked pipe stays a source.
        /// </summary>
        public bool IsWaterSource
        {
            get
            {
                if (isWaterSourceCache == null)
                {
                    return false;
                }
                else
                {
                    return isWaterSourceCache.Value;
                }
            }
        }

        /// <summary>
        /// Pipes counted as upstream of this one; IsFlowerbed and FindAllPre read it, and the
        /// callback form of RecusiveNextPipes treats a linked pipe as downstream only when that
        /// pipe's own list holds the current pipe.
        /// </summary>
        public List<ChipPipes> prePipes = new List<ChipPipes>(3);
        /// <summary>
        /// Searched by GetFlowerBed for the bed whose connect points include a pipe's EndPoint;
        /// Stream and RecusiveNextPipes water that bed.
        /// </summary>
        public List<ChipFlowerbed> flowerbeds = new List<ChipFlowerbed>();
        public List<ChipFlowerbed> PersistentFlowerbeds = new List<ChipFlowerbed>();
        /// <summary>
        /// Example: no linked pipes gives true; one linked pipe with prePipes {A} gives true; one
        /// linked pipe with empty prePipes gives false; two or more linked pipes give false
        /// whatever prePipes holds.
        /// </summary>
        public bool IsFlowerbed
        {
            get
            {
                var linkPipes = GetLinkedPipes();
                if (linkPipes.Count == 0)//无邻居
                {
                    return true;
                }
                else if (linkPipes.Count == 1 && prePipes.Count > 0)//只有一个出口，有入口
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsBreak => Grade == 0;

        /// <summary>
        /// The first pipe built creates the board's PipesSet and later pipes reuse it, so every
        /// constructed pipe is registered there.
        /// </summary>
        public ChipPipes(SelbeRix.Config.PBChip data, int grade) : base(data, grade)
        {
            //for auto update this info
            if (LevelController.Inst.Level.ChessBoard.PipesSet == null)
            {
                LevelController.Inst.Level.ChessBoard.PipesSet = new PipesSet();
            }
            LevelController.Inst.Level.ChessBoard.PipesSet.Add(this);
        }

        //管子不保护
        public override bool DamageProtectedFor(ICell cell, BonusTriggerList triggerList = null, bool forKiteFly = false)
        {
            //因为消除引发的自动连锁消除不能打子
            if (triggerList != null && !triggerList.IngoreDestroyProtectOnce)
            {
                // A chain that already recorded this pipe as damaged cannot hit it again, so one
                // chain hits a pipe once; the check is skipped when the chain carries the
                // ignore-once flag or its last trigger is a kite fly.
                var a = triggerList.LastTriggerType;
                if (a != eBonusTriggerType.KiteFly)
                {
                    if (triggerList.SourceList.HasDamagedChip(this, 0, 0))
                    {
                        return true;
                    }
                }
            }

            // The remaining checks run in order and the first match rejects: a hit in the same
            // step (same LeftSteps) as the last accepted one, then any frame before the generate
            // or global protection end frame, each only when that protection is enabled. Only
            // entry [0,0] of the protection arrays is used.
            int nowFrame = FrameSchedule.Inst.FrameCount;
            if (_useStepDamageProtect)
            {
                int nowStep = LevelController.Inst.Level.LevelGoal.LeftSteps;
                if (_lastDestroyStep[0, 0] == nowStep) //同一步
                    return true;
            }
            if (_useGenerateDamageProtect && nowFrame < _generateProtectEndFrame[0, 0]) //刚生成保护
                return true;

            if (_useGlobalDamageProtect && nowFrame < _damageProtectEndFrame[0, 0]) //全局打击保护
                return true;
            return false;

        }

        //流水打击
        public override int Destroy(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            // Returns 0 when already destroyed, when neither fromCell nor the pipe's own cell
            // exists, or when protection rejects the hit; the fallback to the pipe's cell is used
            // for the protection check only, while OnDamage gets the original fromCell.
            if (Destroyed) return 0;

            var fromCellFix = fromCell == null ? this.Cell : fromCell;

            if (fromCellFix == null) return 0;
            if (param.ChipDestroyProtect)
            {
                if (DamageProtectedFor(fromCellFix, triggerList))
                    return 0;

                // Recording the pipe in the chain and clearing the ignore-once flag makes any
                // later hit from the same chain fail the first check in DamageProtectedFor.
                if (triggerList != null)
                {
                    triggerList.IngoreDestroyProtectOnce = false;
                    triggerList.SourceList.AddDamagedChip(this, 0, 0);
                }

                // Windows are stamped only for hits that passed, so a rejected hit never extends
                // them. Example: global protection stamped at frame 100 with
                // ChipDamageProtectFrame 10 stores 110, rejecting hits in frames 100 to 109.
                var nowFrame = FrameSchedule.Inst.FrameCount;
                if (_useStepDamageProtect)
                {
                    int nowStep = LevelController.Inst.Level.LevelGoal.LeftSteps;
                    _lastDestroyStep[0, 0] = nowStep;
                }
                if (_useGenerateDamageProtect)
                {
                    _generateProtectEndFrame[0, 0] = nowFrame + Match3Config.ChipGenerateProtectFrame;
                }
                if (_useGlobalDamageProtect)
                {
                    _damageProtectEndFrame[0, 0] = nowFrame + Match3Config.ChipDamageProtectFrame;
                }
            }
            // OnDamage returns 0, so the score is just the DestroyChipScores entry for this chip
            // id when this hit broke the pipe; TryGetValue leaves v at 0 if the id has no entry.
            int score = OnDamage(param, triggerList, fromCell);
            if (Destroyed)
            {
                Match3Config.DestroyChipScores.TryGetValue(Data.chip_id, out int v);
                score += v;
            }
            return score;
        }

        /// <summary>
        /// A broken pipe ignores further damage; otherwise Grade drops one per hit, e.g. 2 to 1
        /// keeps the pipe and 1 to 0 destroys it. Stream runs on every accepted hit but lets this
        /// pipe flow only at Grade 0, and the cell is told of the destroyed wall on its side before
        /// the pipe-damage event is raised.
        /// </summary>
        protected override int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null, ICell fromCell = null)
        {
            if (Grade == 0) return 0;
            Grade--;
            if (Grade == 0)
            {
                Destroyed = true; 
            }
            Stream(this);
            if (Destroyed && this.Cell != null)
                this.Cell.OnWallDestroyed(this, this.Side);
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaisePipesDamage(this);
            return 0;
        }

        /// <summary>
        /// Linear search returning the first bed that lists the point, or null when none does.
        /// </summary>
        private ChipFlowerbed GetFlowerBed(Vector2 connectPoint)
        {
            foreach (var bed in flowerbeds)
            {
                if (bed.connectPoint.Contains(connectPoint))
                {
                    return bed;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the pipes meeting either end of the edge this pipe lies on. The cells chosen
        /// place Side 0 on the edge shared with the cell above, 1 with the cell to the right, 2
        /// with the cell below and 3 with the cell to the left; each case hands the two cells
        /// sharing that edge and the four cells beside them to the horizontal or vertical helper.
        /// </summary>
        private List<ChipPipes> GetLinkedPipes(ChipPipes pipes)
        {
            var linkedPipes = new List<ChipPipes>(); //把和pipes相连的pipes找出来
            var srcCell = pipes.Cell;
            var srcCellPos = srcCell.Pos;
            switch (pipes.Side)
            {
                case 0:
                    var curCell = srcCell;
                    var upCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Up, true);
                    var leftCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Left, true);
                    var leftUpCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Left.Up, true);
                    var rightCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Right, true);
                    var rightUpCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Right.Up, true);
                    AddHorizonToList(linkedPipes, curCell, upCell, leftCell, leftUpCell, rightCell, rightUpCell);
                    break;
                case 1:
                    curCell = srcCell;
                    var rightCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Right, true);
                    var downCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Down, true);
                    var rightDownCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Down.Right, true);
                    var upCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Up, true);
                    var rightUpCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Up.Right, true);
                    AddVerticalToList(linkedPipes, curCell, rightCell2, downCell, rightDownCell, upCell2, rightUpCell2);
                    break;
                case 2:
                    curCell = srcCell;
                    var downCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Down, true);
                    var leftDownCell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Left.Down, true);
                    var leftCell3 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Left, true);
                    var rightDownCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Right.Down, true);
                    var rightCell3 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Right, true);
                    AddHorizonToList(linkedPipes, downCell2, curCell, leftDownCell, leftCell3, rightDownCell2, rightCell3);
                    break;
                case 3:
                    curCell = srcCell;
                    var leftCell4 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Left, true);
                    var leftDownCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Down.Left, true);
                    var downCell3 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Down, true);
                    var leftUpCell2 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Up.Left, true);
                    var upCell3 = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(srcCellPos.Up, true);
                    AddVerticalToList(linkedPipes, leftCell4, curCell, leftDownCell2, downCell3, leftUpCell2, upCell3);
                    break;
            }

            // Empty entries come from slots holding a chip that is not a ChipPipes; a Side outside
            // 0 to 3 leaves the list empty.
            linkedPipes.RemoveAll(x => x == null);
            return linkedPipes;
        }

        /// <summary>
        /// Casts each of the six cells to Cell and reads only the pipe slots that touch the
        /// horizontal edge's left or right end.
        /// </summary>
        private void AddHorizonToList(List<ChipPipes> list, ICell downCell, ICell upCell, ICell leftDownCell, ICell leftUpCell, ICell rightDownCell, ICell rightUpCell)
        {
            if (downCell != null) //水平，上下
            {

                var c = downCell as Cell;
                if (c.PipesRight != null)
                    list.Add(c.PipesRight as ChipPipes);
                if (c.PipesLeft != null)
                    list.Add(c.PipesLeft as ChipPipes);
            }
            if (upCell != null) //水平，上下
            {
                var c = upCell as Cell;
                if (c.PipesRight != null)
                    list.Add(c.PipesRight as ChipPipes);
                if (c.PipesLeft != null)
                    list.Add(c.PipesLeft as ChipPipes);
            }
            if (leftDownCell != null) //水平，上下
            {
                var c = leftDownCell as Cell;
                if (c.PipesRight != null)
                    list.Add(c.PipesRight as ChipPipes);
                if (c.PipesUp != null)
                    list.Add(c.PipesUp as ChipPipes);
            }
            if (leftUpCell != null) //水平，上下
            {
                var c = leftUpCell as Cell;
                if (c.PipesRight != null)
                    list.Add(c.PipesRight as ChipPipes);
                if (c.PipesDown != null)
                    list.Add(c.PipesDown as ChipPipes);
            }
            if (rightDownCell != null) //水平，上下
            {
                var c = rightDownCell as Cell;

                if (c.PipesLeft != null)
                    list.Add(c.PipesLeft as ChipPipes);
                if (c.PipesUp != null)
                    list.Add(c.PipesUp as ChipPipes);
            }
            if (rightUpCell != null) //水平，上下
            {
                var c = rightUpCell as Cell;
                if (c.PipesLeft != null)
                    list.Add(c.PipesLeft as ChipPipes);
                if (c.PipesDown != null)
                    list.Add(c.PipesDown as ChipPipes);
            }
        }

        /// <summary>
        /// Vertical counterpart of AddHorizonToList: reads only the slots of the six cells that
        /// touch the vertical edge's top or bottom end.
        /// </summary>
        private void AddVerticalToList(List<ChipPipes> list, ICell leftCell, ICell rightCell, ICell leftDownCell, ICell rightDownCell, ICell leftUpCell, ICell rightUpCell)
        {
            if (leftCell != null) //垂直，左右
            {
                var c = leftCell as Cell;
                if (c.PipesUp != null)
                    list.Add((leftCell as Cell).PipesUp as ChipPipes);
                if (c.PipesDown != null)
                    list.Add((leftCell as Cell).PipesDown as ChipPipes);
            }
            if (rightCell != null) //垂直，左右
            {
                var c = rightCell as Cell;
                if (c.PipesUp != null)
                    list.Add((rightCell as Cell).PipesUp as ChipPipes);
                if (c.PipesDown != null)
                    list.Add((rightCell as Cell).PipesDown as ChipPipes);
            }
            if (leftDownCell != null) //垂直，左右
            {
                var c = leftDownCell as Cell;
                if (c.PipesUp != null)
                    list.Add((leftDownCell as Cell).PipesUp as ChipPipes);
                if (c.PipesRight != null)
                    list.Add((leftDownCell as Cell).PipesRight as ChipPipes);
            }
            if (rightDownCell != null) //垂直，左右
            {
                var c = rightDownCell as Cell;
                if (c.PipesUp != null)
                    list.Add((rightDownCell as Cell).PipesUp as ChipPipes);
                if (c.PipesLeft != null)
                    list.Add((rightDownCell as Cell).PipesLeft as ChipPipes);
            }
            if (leftUpCell != null) //垂直，左右
            {
                var c = leftUpCell as Cell;
                if (c.PipesDown != null)
                    list.Add((leftUpCell as Cell).PipesDown as ChipPipes);
                if (c.PipesRight != null)
                    list.Add((leftUpCell as Cell).PipesRight as ChipPipes);
            }
            if (rightUpCell != null) //垂直，左右
            {
                var c = rightUpCell as Cell;
                if (c.PipesLeft != null)
                    list.Add((rightUpCell as Cell).PipesLeft as ChipPipes);
                if (c.PipesDown != null)
                    list.Add((rightUpCell as Cell).PipesDown as ChipPipes);
            }
        }

        /// <summary>
        /// A water source flows once broken. A pipe with no links flows once broken and, if filled,
        /// waters its end bed after one delay. Otherwise each filled linked pipe lets this pipe
        /// flow if broken, refreshes the filled pipes behind that neighbour at once, waters this
        /// pipe's end bed at once if filled, and is marked so the forward pass skips it.
        /// </summary>
        private void Stream(ChipPipes pipes)
        {
            ChipFlowerbed endFlowerBed = GetFlowerBed(pipes.EndPoint);
            List<ChipPipes> linkedPipes = GetLinkedPipes(pipes);
            List<ChipPipes> streamedPipeList = new List<ChipPipes>();
            if (IsWaterSource)
            {
                if (Grade <= 0)
                    Flow();
            }
            else if (linkedPipes.Count == 0) //只可能是花坛或水源
            {
                if (Grade <= 0)
                    Flow();

                if (endFlowerBed != null && Filled)
                {
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () => { endFlowerBed.Watering(1); },
                        Match3Config.PipesWaterFlowFrame);
                }
            }
            else
            {
                foreach (var item in linkedPipes)
                {
                    if (item.Filled)
                    {
                        if (Grade <= 0)
                            Flow();
                        RecusivePrePipes(item, pipes, null, new HashSet<ChipPipes>());
                        if (Filled)
                        {
                            if (endFlowerBed != null)
                                endFlowerBed.Watering(1);
                        }

                        streamedPipeList.Add(item);
                        // * 不参与后续流动，防止无限递归。只有被 outpipe 流向的管子才参与后续流动。
                    }
                }
            }

            // Only a filled pipe pushes water on. Each remaining linked pipe and this pipe itself
            // start a forward walk after one delay, with its own walked set, this pipe as the
            // previous pipe and the whole list as pipes not to turn back into. Example: with delay
            // D, linked pipes are reached at D, their next pipes at 2D, and so on.
            if (Filled)
            {
                linkedPipes.Add(pipes);
                foreach (var item in linkedPipes)
                {
                    if (streamedPipeList.Contains(item))
                        continue;
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                    {
                        RecusiveNextPipes(item, pipes, linkedPipes, 1, new HashSet<ChipPipes>());
                    }, Match3Config.PipesWaterFlowFrame);

                }
            }
        }

        /// <summary>
        /// Walks back through filled pipes only, skipping the pipe it came from and the caller's
        /// neighbours, which prevents bouncing between two pipes; it stops at a pipe already walked.
        /// </summary>
        private void RecusivePrePipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> prePipesList, HashSet<ChipPipes> walked)
        {
            if (curPipes == null || !walked.Add(curPipes))
            {
                return;
            }

            if (!curPipes.Filled)
            {
                return;
            }

            // Flowing an already filled pipe restarts its Flowing window only if that window has
            // ended.
            curPipes.Flow();//水流入isDrop=false，
            List<ChipPipes> linkedPipes = GetLinkedPipes(curPipes);
            foreach (var item in linkedPipes)
            {
                if (item == prePipes)
                {
                    continue;
                }

                if (prePipesList != null && prePipesList.Contains(item))
                {
                    continue;
                }

                RecusivePrePipes(item, curPipes, linkedPipes, walked);
            }
        }

        /// <summary>
        /// Forward spread run from delayed actions. An unbroken pipe (Grade above 0) stops the
        /// water. Each reached pipe flows, schedules watering of its end bed after one delay, and
        /// schedules each further link one delay later, skipping the pipe it came from and that
        /// pipe's other links. The walked set is shared by all delayed calls of one start, so each
        /// pipe is reached once per start.
        /// </summary>
        private void RecusiveNextPipes(ChipPipes curPipes, ChipPipes prePipes, List<ChipPipes> prePipesList, int distance, HashSet<ChipPipes> walked)
        {
            if (curPipes == null || !walked.Add(curPipes))
            {
                return;
            }

            if (curPipes.Grade>0)
            {
                return;
            }
            curPipes.Flow();

            ChipFlowerbed endFlowerBed = GetFlowerBed(curPipes.EndPoint);

            if (endFlowerBed != null)
            {
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, (x) => { (x as ChipFlowerbed).Watering(1); },
                    Match3Config.PipesWaterFlowFrame, endFlowerBed);
            }

            List<ChipPipes> pipesLink = GetLinkedPipes(curPipes);
            foreach (var item in pipesLink)
            {
                if (item == prePipes)
                {
                    continue;
                }

                if (prePipesList != null && prePipesList.Contains(item))
                {
                    continue;
                }

                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                 {
                     RecusiveNextPipes(item, curPipes, pipesLink, ++distance, walked);
                 }, Match3Config.PipesWaterFlowFrame);
            }
        }

        /// <summary>
        /// Depth-first walk up prePipes calling onResult with (upstream pipe, pipe it feeds); a
        /// false result stops the rest of that pipe's prePipes and does not descend, while branches
        /// higher up carry on. Each pipe's prePipes are walked at most once per call.
        /// </summary>
        public void FindAllPre(Func<ChipPipes, ChipPipes, bool> onResult)//<current,result of pre last>
        {
            RecusivePrePipes(this, onResult, new HashSet<ChipPipes>());
        }

        /// <summary>
        /// Stops at a pipe already walked, so a cycle in prePipes ends.
        /// </summary>
        private void RecusivePrePipes(ChipPipes curPipes, Func<ChipPipes, ChipPipes, bool> onResult, HashSet<ChipPipes> walked)
        {
            if (!walked.Add(curPipes))
            {
                return;
            }

            foreach (var item in curPipes.prePipes)
            {
                if (!onResult(item, curPipes))
                {
                    return;
                }

                RecusivePrePipes(item, onResult, walked);
            }
        }

        /// <summary>
        /// Downstream counterpart: follows only linked pipes whose prePipes contain curPipes, calls
        /// onResult with (downstream pipe, current pipe) and descends only on true; a false result
        /// skips that branch but not its siblings.
        /// </summary>
        private void RecusiveNextPipes(ChipPipes curPipes, Func<ChipPipes, ChipPipes, bool> onResult, HashSet<ChipPipes> walked)
        {
            if (curPipes == null || !walked.Add(curPipes))
            {
                return;
            }

            List<ChipPipes> pipesLink = curPipes.GetLinkedPipes();
            foreach (var item in pipesLink)
            {
                if (!item.prePipes.Contains(curPipes))
                {
                    continue;
                }

                if (onResult(item, curPipes))
                {
                    RecusiveNextPipes(item, onResult, walked);
                }
            }
        }

        /// <summary>
        /// Filled latches true and is not cleared here. Flowing stays on for PipesWaterFlowFrame
        /// frames; calls inside that window neither restart nor extend it.
        /// </summary>
        public void Flow()
        {
            DebugWrapper.GetInstance().Log("Flow");
            if (!Filled)
            {
                Filled = true;
            }

            if (!Flowing)
            {
                Flowing = true;
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, (x) => { (x as ChipPipes).Flowing = false; },
                    Match3Config.PipesWaterFlowFrame, this);
            }
        }

        /// <summary>
        /// Reads the pipe's Cell position and Side, so the pipe must be on a cell.
        /// </summary>
        public List<ChipPipes> GetLinkedPipes()
        {
            return GetLinkedPipes(this);
        }

        /// <summary>
        /// Stream then lets this pipe flow as soon as it breaks, with no filled neighbour needed.
        /// </summary>
        public void SetAsWaterSource()
        {
            isWaterSourceCache = true;
        }
    }
}
