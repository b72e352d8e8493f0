/*
 * Idle game state, entered only while the board is stable. On entry it re-enables input, resets
 * the sequence match count and raises the wait event; unless a match check is pending, it also
 * marks FSMManager stable and raises the stable event. Update jumps to ExecuteMatch when that
 * check is requested, and Exit clears the stable mark.
 */
using UnityEngine;
using SelbeRix.Match3;
using SelbeRix.Match3.Display;

namespace SelbeRix.Match3
{
    public class WaitState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;

        public WaitState(ChessBoard chessBoard)
        {
            _chessBoard = chessBoard;
        }
        
        public GameStateMachine.eStateType StateType => GameStateMachine.eStateType.Wait;
        
        public bool CanEnter()
        {
            return _chessBoard.IsChessboardStable();
        }
        
        public void Enter()
        {
            if (GeneralInput.Inst != null)
            {
                GeneralInput.Inst.Enable = true;
            }

            _chessBoard.ResetSequenceMatchTimes();
            LevelLogicDelegate.Inst.RaiseWaitStateEnter();
            // When a check is pending, the stable flag and event are skipped because Update will
            // leave for ExecuteMatch.
            if (!FSMManager.Inst.NeedCheckWaitToExecuteMatch)
            {
                FSMManager.Inst.IsChessboardStable = true;
                LevelLogicDelegate.Inst.RaiseChessboardStableStateEnter();
            }
        }
        
        public void Exit()
        {
            FSMManager.Inst.IsChessboardStable = false;
            LevelLogicDelegate.Inst.RaiseWaitStateExit();
        }

        public void Update()
        {
            if (FSMManager.Inst.NeedCheckWaitToExecuteMatch)
            {
                FSMManager.Inst.NeedCheckWaitToExecuteMatch = false;
                // Enter bypasses ExecuteMatch's CanEnter; the flag is cleared first so the jump
                // fires only once.
                FSMManager.Inst.GameStateMachine.Enter(GameStateMachine.eStateType.ExecuteMatch);
            }
        }
    }
}
