/*
 * Conveyor belt chip that moves the chips on its path one step after a successful swap. A swap
 * arms a flag, and the next obstacle check lifts every non-belt chip off each path cell onto that
 * node's next cell. It locks falling, swapping and matching on the path for ConveyorBeltMoveFrame
 * frames, then a delayed action unlocks the cells and raises the end event. SetupChipPath also
 * links the path to a belt found at the last cell's translate position.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    //传送带
    public class ChipConveyorBelt : ChipPathBase
    {
        /// <summary>
        /// Set by OnSwapSuccess and cleared by the next OnCheckObstaclesEnter, so several swaps
        /// before one check still move the belt once.
        /// </summary>
        bool _needConveyor;

        public ChipConveyorBelt(PBChip data, int grade, PBGroupInfo groupInfo) : base(data, grade, groupInfo)
        {
            // Only the instance whose Index is 0 subscribes to the level events; other instances
            // never run the move.
            if (Index == 0)
            {
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnCheckObstaclesEnter += OnCheckObstaclesEnter;
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.OnSwapSuccess += OnSwapSuccess;
            }
        }

        public override bool SetupChipPath()
        {
            if (!base.SetupChipPath())
            {
                return false;
            }

            // The last path cell may name a translate position; if the board cell there holds a
            // conveyor belt chip, the two paths are linked.
            var cell = Path[Path.Count - 1].Cell as Cell;
            if (cell.Data.BeltTranslatePos != null)
            {
                var chessBoard = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard;
                var cell2 = chessBoard.GetCell(chessBoard.RuntimePos(cell.Data.BeltTranslatePos));
                if (cell2 != null)
                {
                    var nextBelt = cell2.GetChip(EChipType.CT_ConveyorBelt) as ChipConveyorBelt;
                    if (nextBelt != null)
                    {
                        LinkTwoPath(nextBelt);
                    }
                }
            }

            return true;
        }

        void OnSwapSuccess()
        {
            _needConveyor = true;
        }

        void OnCheckObstaclesEnter()
        {
            if (!_needConveyor)
            {
                return;
            }
            // Cleared before the empty-path check, so an empty path also consumes the request.
            _needConveyor = false;
            if (this.Path == null || this.Path.Count == 0)
            {
                return;
            }
            var tempLst = new List<List<ICellChip>>(this.Path.Count);
            for(int i = 0;i < this.Path.Count; i++)
            {
                var cell = Path[i].Cell as Cell;
                var tempChipLst = new List<ICellChip>();
                var node = cell.FirstChipNode;
                while (node != null)
                {
                    // Next is read before RemoveChip so the walk can continue past the removed
                    // node; belt chips stay, everything else goes into this cell's list.
                    var next = node.Next;
                    if (node.Value.ChipType != EChipType.CT_ConveyorBelt)
                    {
                        cell.RemoveChip(node.Value, null);
                        tempChipLst.Add(node.Value);
                    }
                    node = next;
                }
                tempLst.Add(tempChipLst);
                // Locks are taken with this chip's cell as owner, and the delayed action releases
                // them with the same owner.
                cell.LockFallingBy(this.Cell as Cell);
                cell.LockSwapBy(this.Cell as Cell);
                cell.LockMatchBy(this.Cell as Cell);
            }

            var fromCells = new List<ICell>();
            var toCells = new List<ICell>();
            // Every path cell is emptied before any chip is added, so moved chips are not picked
            // up again. On a path A, B, C, A's chips go to B and B's old chips go to C.
            for(int i =0; i < this.Path.Count; i++)
            {
                var cell1 = Path[i].Cell;
                var chips = tempLst[i];
                var cell2 = Path[i].Next.Cell;
                for(int j = 0; j < chips.Count; j++)
                {
                    cell2.AddChip(chips[j]);
                }
                fromCells.Add(cell1);
                toCells.Add(cell2);
            }

            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellConveyorBeltBeginMove(fromCells, toCells, tempLst, FrameSchedule.Inst.FrameCount, Match3Config.ConveyorBeltMoveFrame);
            // Runs after ConveyorBeltMoveFrame frames, the same duration given to the begin event.
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, delegate
            {
                for (int i = 0; i < Path.Count; i++)
                {
                    var cell = Path[i].Cell as Cell;
                    cell.UnLockFallingBy(this.Cell as Cell);
                    cell.UnLockSwapBy(this.Cell as Cell);
                    cell.UnLockMatchBy(this.Cell as Cell);
                }
                SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellConveyorBeltEndMove(fromCells, toCells);
            }, Match3Config.ConveyorBeltMoveFrame);
        }
    }
}
