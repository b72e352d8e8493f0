/*
 * A game-machine state that copies the active board area into a grid of chip ids and hands it to
 * the level's Reshuffle. When Reshuffle reports 1, the chips are physically moved so the cells
 * match the new layout. Input is disabled on entry. A result of -1 marks IsReshuffleFail on the
 * game machine. Update advances the machine for as long as enterNextState is true.
 */
using System.Collections.Generic;
using SelbeRix.Match3.Display;
using UnityEngine;

namespace SelbeRix.Match3
{
    public class ReshuffleState : IState<GameStateMachine.eStateType>
    {
        /// <summary>
        /// When set, DoReshuffle runs unconditionally instead of CheckAndReshuffle.
        /// </summary>
        public static bool ForceReshuffle = false;

        /// <summary>
        /// Update advances the machine only while this is true; this class never changes it.
        /// </summary>
        public bool enterNextState = true;

        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        
        public ReshuffleState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public GameStateMachine.eStateType StateType => GameStateMachine.eStateType.Reshuffle;

        
        public bool CanEnter()
        {
            // Reshuffling is held back while any triggered bonus remains on the board.
            return !_chessBoard.CheckHasTriggerBonus();
        }

        public void Enter()
        {
            if (GeneralInput.Inst != null)
            {
                GeneralInput.Inst.Enable = false;
            }

            RectInt rect = _chessBoard.ActiveRect;
            // The grid uses coordinates relative to the rect: with xMin 2 and yMin 1, board cell
            // (5,3) is stored at board[3,2].
            int[,] board = new int[rect.width,rect.height];
            List<Reshuffle.Cell> cells = new List<Reshuffle.Cell>(board.Length);
            foreach (var p in rect.allPositionsWithin)
            {
                var cell = _chessBoard.GetCell(p.x, p.y);
                int x = p.x - rect.xMin;
                int y = p.y - rect.yMin;
                if (cell == null)
                {
                    // Empty board positions are written as -1, the same marker used for
                    // swap-blocked cells.
                    board[x, y] = -1;
                    continue;
                }

                if (cell.HasMatchChip)
                {
                    int chipId = (int)cell.FirstMatchChipNode.Value.ChipId;
                    board[x, y] = chipId;
                }
                else if(cell.HasFlag(eCellFlag.BlockSwap))
                {
                    board[x, y] = -1;
                }
                int id = board[x, y];
                bool matchable = cell.HasMatchChip;
                // Only a matchable cell whose top chip allows it is marked as reshufflable.
                bool isFlag = matchable && cell.GetToppestChip().CouldReshulffle; 
                bool swapable = cell.HasChip && !cell.HasFlag(eCellFlag.BlockSwap);  
                cells.Add(new Reshuffle.Cell(x, y, id, swapable, matchable, isFlag));
            }

            Reshuffle reshuffle = LevelController.Inst.Level.Reshuffle; 
            // Only 1 (chips moved) and -1 (failure) are acted on; any other result leaves the
            // board unchanged.
            int reshufflResult = ForceReshuffle
                ? reshuffle.DoReshuffle(cells, board)
                : reshuffle.CheckAndReshuffle(cells, board);
            if (reshufflResult == 1)
            {
                Dictionary<Cell, List<ICellChip>> swapChipList = new Dictionary<Cell, List<ICellChip>>();
                foreach (Reshuffle.Cell cell in cells)
                {
                    // Dirty cells are those that Reshuffle gave a new position; initX and initY
                    // are the source, x and y the destination, both relative to the rect.
                    if (cell.isDirty)
                    {
                        int initX = cell.initX + rect.xMin;
                        int initY = cell.initY + rect.yMin;
                        int newX = cell.x + rect.xMin;
                        int newY = cell.y + rect.yMin;

                        Cell initCell = _chessBoard.GetCell(initX, initY);
                        Cell newCell = _chessBoard.GetCell(newX, newY);
                        // The chips collected from the source cell's first swap chip node are the
                        // ones that move.
                        LinkedListNode<ICellChip> chipNode = initCell.FirstSwapChipNode;
                        var swapChips = new List<ICellChip>();
                        Cell.GetChipToList(chipNode, swapChips);
                        // Dictionary.Add throws if two dirty cells name the same destination cell.
                        swapChipList.Add(newCell, swapChips);
                        for (int i = 0; i < swapChips.Count; i++)
                        {
                            // Removing every outgoing chip in this first pass, and adding in the
                            // second, stops a cell that both gives and receives from losing its
                            // incoming chips.
                            initCell.RemoveChip(swapChips[i]);
                        }
                    }
                }

                foreach (var item in swapChipList)
                {
                    Cell newCell = item.Key;
                    List<ICellChip> chips = item.Value;
                    for (int i = 0; i < chips.Count; i++)
                    {
                        newCell.AddChip(chips[i]);
                        // EnterState is called once per added chip.
                        newCell.EnterState(eCellState.Filled);
                    }
                }

                Cell[] reshuffleCells = new Cell[swapChipList.Count];
                swapChipList.Keys.CopyTo(reshuffleCells, 0);
                // The grid passed with the event holds the pre-shuffle ids that were built above.
                LevelLogicDelegate.Inst.RaiseReshuffle(this, reshuffleCells, board);
            }
            else if (reshufflResult == -1)
            {
                // A failed reshuffle is only flagged here; the state still advances in Update.
                _stateMachine.IsReshuffleFail = true;
            }
        }

        public void Exit()
        {
        }

        public void Update()
        {
            if (enterNextState)
            {
                _stateMachine.EnterNextState();
            }
        }
    }
}
