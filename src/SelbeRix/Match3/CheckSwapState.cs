/*
 * Works out what the two selected positions produce and stores the verdict on the
 * InputStateMachine, where SwapFailState and SwapSuccessState read it in CanEnter to choose
 * between them. The same position twice is treated as a double-click bonus; any other pair goes
 * through ChessBoard.CheckSwapResult. Involved cells are locked against falling and swapping and
 * flagged AnimationLock before leaving. The verdict fields hold their values only while
 * EnterNextState runs, because the next state's CanEnter and Enter run inside that call; they are
 * reset right after, and a step is spent only on the success paths.
 */
using System.Collections.Generic;
using SelbeRix.Match3.Display;
using UnityEngine;
using SelbeRix.Match3;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class CheckSwapState : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;

        public CheckSwapState(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.CheckSwap;
        
        public bool CanEnter()
        {
            // This is the exact complement of CheckUseBooster.CanEnter, so WaitUserInput always
            // resolves to exactly one of the two.
            return !_stateMachine.UseBooster;
        }

        public void Enter()
        {
            List<MatchResult> matchResults;
            eSwapType swapType;
            bool swapBlocked;
            // 双击道具
            if (_stateMachine.SelectedPos1 == _stateMachine.SelectedPos2)
            {
                // A type other than Normal_Normal, with IsSwapBlocked left false by the previous
                // reset, makes SwapFail refuse and SwapSuccess accept.
                _stateMachine.SwapType = eSwapType.Bonus_DoubleClick;
                var cell = _chessBoard.GetCell(_stateMachine.SelectedPos1);
                if (cell != null)
                {
                    // The cell is passed as its own lock owner, so it cannot fall or be swapped
                    // while the effect animates.
                    cell.LockFallingBy(cell);
                    cell.LockSwapBy(cell);
                    cell.SetFlag(eCellFlag.AnimationLock);
                }
                // The transition runs synchronously, so SwapSuccess has already read SwapType by
                // the time it is reset to Normal_Normal on the next line.
                _stateMachine.EnterNextState();
                _stateMachine.SwapType = eSwapType.Normal_Normal;
                _chessBoard.ResetSequenceMatchTimes();
                LevelController.Inst.Level.LevelGoal.UseSteps();
            }
            else if (_chessBoard.CheckSwapResult(_stateMachine.SelectedPos1, _stateMachine.SelectedPos2, out matchResults, out swapType, out swapBlocked))
            {
                // These out values are copied onto the machine so that the CanEnter checks in
                // SwapFail and SwapSuccess can decide, and so that SwapSuccess.Enter can pass them
                // on.
                _stateMachine.SwapMatchResultList = matchResults;
                _stateMachine.SwapType = swapType;
                _stateMachine.IsSwapBlocked = swapBlocked;
                // Every cell of every match is locked, so nothing falls into or swaps with a cell
                // that is about to be cleared.
                for (var i = 0; i < matchResults.Count; i++)
                {
                    var result = matchResults[i];
                    for (int posIndx = 0; posIndx < result.CellPoss.Length; posIndx++)
                    {
                        var pos = result.CellPoss[posIndx];
                        var cell = _chessBoard.GetCell(pos);
                        if (cell != null)
                        {
                            cell.LockFallingBy(cell);
                            cell.LockSwapBy(cell);
                            cell.SetFlag(eCellFlag.AnimationLock);
                        }
                    }
                }
                // For bonus swaps the two swapped cells are locked as well, because they need not
                // appear in any match result.
                if (swapType != eSwapType.Normal_Normal)
                {
                    var cell = _chessBoard.GetCell(_stateMachine.SelectedPos1);
                    if (cell != null)
                    {
                        cell.LockFallingBy(cell);
                        cell.LockSwapBy(cell);
                        cell.SetFlag(eCellFlag.AnimationLock);
                    }

                    var cell1 = _chessBoard.GetCell(_stateMachine.SelectedPos2);
                    if (cell1 != null)
                    {
                        cell1.LockFallingBy(cell1);
                        cell1.LockSwapBy(cell1);
                        cell1.SetFlag(eCellFlag.AnimationLock);
                    }
                }
                // After the next state has consumed the verdict, all three fields return to their
                // neutral values so a later swap starts clean.
                _stateMachine.EnterNextState();
                _stateMachine.SwapMatchResultList = null;
                _stateMachine.SwapType = eSwapType.Normal_Normal;
                _stateMachine.IsSwapBlocked = false;
                _chessBoard.ResetSequenceMatchTimes();
                LevelController.Inst.Level.LevelGoal.UseSteps();
            }
            else
            {
                // Only the blocked flag is set here; SwapMatchResultList is still null and
                // SwapType is Normal_Normal, so SwapFail is chosen. No step is spent.
                _stateMachine.IsSwapBlocked = swapBlocked;
                _stateMachine.EnterNextState();
                _stateMachine.IsSwapBlocked = false;
            }
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }
    }
}
