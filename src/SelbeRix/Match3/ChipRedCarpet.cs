/*
 * A red carpet chip that rolls along a chain of ChipRedCarpetPath tiles. A hit does not lower its
 * grade; OnDamage queues the next path cell instead. When OnCheckObstaclesEnter is raised, the
 * carpet walks the queued cells not yet taken, stopping at the first one CanMove refuses, and
 * schedules one cell-to-cell move per cell, spaced by the per-cell move duration. A move onto the
 * last tile clears the path tiles, collects the end chip if present and collects the carpet
 * itself. The static helpers find the next or previous tile by group index through a portal or the
 * four neighbours.
 */
using System;
using System.Collections.Generic;
using SelbeRix.Config;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class ChipRedCarpet : ChipBase
    {
        /// <summary>
        /// Raised with the cell that refused a move; OnMove gets the cells added to path in one
        /// round, and OnHit fires when a hit queues a new cell.
        /// </summary>
        public Action<ICell> OnBlockMove;
        public Action<List<ICell>> OnMove;
        public Action OnHit;
        /// <summary>
        /// Target cells queued by hits, in order. path holds the start cell and then every walked
        /// cell except a final one; curPath holds the cells added during the latest round.
        /// </summary>
        private List<ICell> nextCells = new List<ICell>();
        private List<ICell> path = new List<ICell>();
        private List<ICell> curPath = new List<ICell>();

        public ChipRedCarpet(PBChip data, int grade) : base(data, grade)
        {
            LevelLogicDelegate.Inst.OnCheckObstaclesEnter += OnCheckObstaclesEnter; //要在enter时触发，依次从头到尾触发，这样才能保证伞的位置依次正确，不能迟到。
            this._useGlobalDamageProtect = false; //地毯关闭免疫机制
        }

        private void OnCheckObstaclesEnter()//注意地毯上有东西的时候可能不能触发。
        {
            var curCell = this.Cell;
            if (Destroyed) return;
            // Seeding path with the start cell makes path.Count - 1 the number of queued cells
            // already walked. Example: path [start, A, B] with five queued cells gives
            // processedCount 2 and a round over indices 2 to 4.
            if (path.Count == 0)
                path.Add(this.Cell);
            var processedCount = path.Count - 1;
            var count = nextCells.Count - processedCount;
            if (count == 0) return;
            curPath.Clear();
            for (var i = processedCount; i < nextCells.Count; i++)
            {
                var nextCell = nextCells[i];
                if (nextCell == null)
                    break;
                // A refused cell ends the round without joining path, so it is tried first again
                // on the next event.
                if (!CanMove(nextCell))
                {
                    if (OnBlockMove != null)
                        OnBlockMove(nextCell);
                    break;
                }

                // Both locks on the target are owned by the target cell itself and released when
                // its move finishes, or 40 frames after the move onto the last tile.
                nextCell.LockFallingBy(nextCell); //先lock
                nextCell.LockSwapBy(nextCell);
                // A cell with no further tile is the end; it is not added to path.
                var isEnd = GetNextCell(nextCell.Pos) == null;
                if (!isEnd)
                {
                    path.Add(nextCell);
                    curPath.Add(nextCell);
                }

                // Moves are staggered one per-cell duration apart, each from the previous target.
                // Example: with a duration of 12 and processedCount 2, index 2 moves after 12
                // frames and index 3 after 24. The cells and end flag travel in the argument
                // array.
                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other,
                    arg =>
                    {
                        var args = (object[])arg;
                        var from = args[0] as ICell;
                        var to = args[1] as ICell;
                        var isEnd1 = (bool)args[2];
                        //将地毯不能重叠的，这里【没有触发】,先把自身拿走;
                        from.RemoveChip(this);
                        // The vacated cell goes back to Filled if it still holds default-layer
                        // chips, otherwise to Wait.
                        if (from.HasDefaultLayerChips)
                            from.EnterState(eCellState.Filled);
                        else
                            from.EnterState(eCellState.Wait);

                        to.AddChip(this);
                        to.EnterState(eCellState.Filled);

                        // At the end every tile on walked cells is destroyed, and the end chip and
                        // its tile are collected when the target holds one. base.OnDamage then
                        // runs ChipBase's damage on the carpet itself, because this class's own
                        // OnDamage only queues cells.
                        if (isEnd1)
                        {
                            foreach (var cell in path)
                            {
                                var comCarpet = GetCarpet(cell.Pos);
                                if (comCarpet != null)
                                    comCarpet.Destroy(new CellDestroyParam(eCellDestroyType.Other, 10
                                        , new Position()
                                        , (int)comCarpet.Data.group_index, false));
                            }

                            var carpetEnd = to.GetChip(EChipType.CT_RedCarpetEnd);
                            if (carpetEnd != null)
                            {
                                var comCarpet = GetCarpet(to.Pos);
                                if (comCarpet != null)
                                    comCarpet.Destroy(new CellDestroyParam(eCellDestroyType.Other, 150
                                        , new Position()
                                        , (int)comCarpet.Data.group_index, false));
                                carpetEnd.Destroy(new CellDestroyParam(eCellDestroyType.Collect, 150, new Position(), (int)carpetEnd.Data.group_index, false));
                                path.Remove(to);
                            }

                            base.OnDamage(new CellDestroyParam(eCellDestroyType.Collect, 150, new Position(),
                                (int)this.Data.group_index, true));

                            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, x =>
                                {
                                    var newCell = x as ICell;
                                    newCell.UnLockFallingBy(newCell);
                                    newCell.UnLockSwapBy(newCell);
                                }
                                , 40, to);
                        }
                        else
                        {
                            to.UnLockFallingBy(to);
                            to.UnLockSwapBy(to);
                        }
                    },
                    Match3Config.element.snailMoveDuringFramePerCell +
                    Match3Config.element.snailMoveDuringFramePerCell * (i - processedCount),
                    new object[] { curCell, nextCell, isEnd }
                );

                curCell = nextCell;
            }

            // Raised even when the first queued cell was refused, then with an empty list.
            if (OnMove != null)
                OnMove(curPath);
        }

        /// <summary>
        /// Never lowers grade and always returns 0. Each hit looks one tile beyond the last queued
        /// cell, or beyond the carpet's cell when nothing is queued, and queues it; at the path's
        /// end nothing is queued and OnHit is not raised. Example: two hits from start S queue the
        /// tile after S, then the tile after that one.
        /// </summary>
        protected override int OnDamage(ICellDestroyParam param, BonusTriggerList triggerList = null,
            ICell fromCell = null)
        {
            var totalCount = nextCells.Count;
            var nextCellPos = totalCount == 0 ? this.Cell.Pos : nextCells[totalCount - 1].Pos;
            var nextCell = GetNextCell(nextCellPos); //Level Logic Valid
            if (nextCell != null)
            {
                nextCells.Add(nextCell);
                if (OnHit != null)
                    OnHit();
            }

            return 0;
        }

        public ICell GetNextCell()
        {
            return GetNextCell(this.Cell.Pos);
        }

        /// <summary>
        /// Returns the cell holding the next tile, or null when there is none.
        /// </summary>
        public static ICell GetNextCell(Position cellPos)
        {
            var siblingCarpet = GetNextCarpet(cellPos); //传送带
            if (siblingCarpet != null)
                return siblingCarpet.Cell;
            return null;
        }

        /// <summary>
        /// A portal is tried first, and its destination tile counts only in the same group with an
        /// index exactly one higher. Then Up, Right, Down and Left are scanned in that order with
        /// the same rule; if the current cell has no tile, the first neighbouring tile of any group
        /// is taken. Example: from group 2 index 4, a neighbour at group 2 index 5 is returned and
        /// one at index 3 is skipped.
        /// </summary>
        private static ICellChip GetNextCarpet(Position cellPos)
        {
            var cb = LevelController.Inst.Level.ChessBoard;
            var iCell = cb.GetCell(cellPos, false);
            // curCarpet may be null; the portal branch is then skipped.
            var curCarpet = GetCarpet(cellPos) as ChipRedCarpetPath;

            //传送带
            if (iCell.Portal != null)
            {
                var destCarpet = GetCarpet(iCell.Portal.DestPos) as ChipRedCarpetPath;
                if (destCarpet != null && curCarpet != null && destCarpet.GroupInfo.group == curCarpet.GroupInfo.group &&
                    destCarpet.GroupInfo.index - curCarpet.GroupInfo.index == 1)
                    return destCarpet;
            }

            var neigborPosList = new[]
            {
                cellPos.Up, cellPos.Right, cellPos.Down, cellPos.Left
            };
            foreach (var neigborPos in neigborPosList)
            { 
                var i = GetCarpet(neigborPos) as ChipRedCarpetPath;
                if (i == null)
                    continue;
                if (curCarpet == null) //中
                    return i;
                if (i.GroupInfo.group == curCarpet.GroupInfo.group &&
                    i.GroupInfo.index - curCarpet.GroupInfo.index == 1)
                    return i;
            }

            return null;
        } 

        /// <summary>
        /// Mirror of GetNextCarpet that wants an index exactly one lower, with the same
        /// portal-first order and the same any-group fallback when the current cell has no tile.
        /// </summary>
        public static ICellChip GetPreCarpet(Position cellPos)
        {
            var cb = LevelController.Inst.Level.ChessBoard;
            var iCell = cb.GetCell(cellPos, false);
            var curCarpet = GetCarpet(cellPos) as ChipRedCarpetPath;

            //传送带
            if (iCell.Portal != null)
            {
                var destCarpet = GetCarpet(iCell.Portal.DestPos) as ChipRedCarpetPath;
                if (destCarpet != null && curCarpet != null && destCarpet.GroupInfo.group == curCarpet.GroupInfo.group &&
                    destCarpet.GroupInfo.index - curCarpet.GroupInfo.index == -1)
                    return destCarpet;
            }

            var neigborPosList = new[]
            {
                cellPos.Up, cellPos.Right, cellPos.Down, cellPos.Left
            };
            foreach (var neigborPos in neigborPosList)
            {
                var i = GetCarpet(neigborPos) as ChipRedCarpetPath;
                if (i == null)
                    continue;
                if (curCarpet == null) //中
                    return i;
                if (i.GroupInfo.group == curCarpet.GroupInfo.group &&
                    i.GroupInfo.index - curCarpet.GroupInfo.index == -1)
                    return i;
            }

            return null;
        }

        /// <summary>
        /// Null when the position is off the board or the cell has no path tile.
        /// </summary>
        public static ICellChip GetCarpet(Position cellPos)
        {
            var cb = LevelController.Inst.Level.ChessBoard;
            var iCell = cb.GetCell(cellPos, false);
            if (iCell == null)
                return null; //world invalid

            return iCell.GetChip(EChipType.CT_RedCarpetPath);
        }


        public bool CanMove(ICell nextCell)
        {
            EChipType d;
            return CanMove(nextCell, out d);
        }

        /// <summary>
        /// False when no next tile exists.
        /// </summary>
        public bool CanMoveToNext()
        {
            var nextCell = this.GetNextCell();
            if (nextCell != null)
            {
                return this.CanMove(nextCell);
            }

            return false;
        }

        /// <summary>
        /// causeChip stays CT_None when the move is allowed or when the BlockMove flag refuses it;
        /// a BlockMove cell is still allowed if it holds the carpet end. Otherwise the first
        /// Recycle, Collection or Block chip in the cell's chip list refuses the move and is
        /// reported.
        /// </summary>
        public static bool CanMove(ICell nextCell, out EChipType causeChip)
        {
            causeChip = EChipType.CT_None;
            if (nextCell.HasFlag(eCellFlag.BlockMove))
            {
                if (!nextCell.HasChipType(EChipType.CT_RedCarpetEnd)) //忽略终点
                    return false;
            }

            var chip = nextCell.FirstChipNode;
            while (chip != null)
            {
                if (chip.Value.ChipType == EChipType.CT_Recycle)
                {
                    causeChip = EChipType.CT_Recycle;
                    return false;
                }

                //注意有collection，就不会落地，但是地毯可以不受影响
                if (chip.Value.ChipType == EChipType.CT_Collection)
                {
                    causeChip = EChipType.CT_Collection;
                    return false; //避免出黄线
                }

                //堵点
                if (chip.Value.ChipType == EChipType.CT_Block)
                {
                    causeChip = chip.Value.ChipType;
                    return false;
                }

                chip = chip.Next;
            }

            return true;
        }
    }
}
