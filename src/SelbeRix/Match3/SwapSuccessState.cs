/*
 * Handles an accepted swap. The outcome is handed to FSMManager: at once for a double-click bonus,
 * and from the swap animation's completion callback for every other case. The swap-success event
 * is then raised and the machine moves on to CheckLeftSteps.
 */
using System.Collections.Generic;
using SelbeRix.Match3;

namespace SelbeRix.Match3
{
    public class SwapSuccessState : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;

        public SwapSuccessState(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.SwapSuccess;

        public bool CanEnter()
        {
            // Each branch mirrors SwapFailState.CanEnter with the opposite result.
            if (_stateMachine.IsSwapBlocked)
            {
                return false;
            }
            
            if (_stateMachine.SwapMatchResultList != null && _stateMachine.SwapMatchResultList.Count > 0)
            {
                return true;
            }

            if (_stateMachine.SwapType != eSwapType.Normal_Normal)
            {
                return true;
            }
            
            return false;
        }

        public void Enter()
        {
            _chessBoard.ActiveOnTouch();
            // A double-click has no swap animation, and both positions hold the same cell.
            if (_stateMachine.SwapType == eSwapType.Bonus_DoubleClick)
            {
                FSMManager.Inst.SwapType = _stateMachine.SwapType;
                FSMManager.Inst.SwapPos1 = _stateMachine.SelectedPos1;
                FSMManager.Inst.SwapPos2 = _stateMachine.SelectedPos2;
            }
            else
            {
                // Copied into locals because CheckSwapState resets the machine's fields once this
                // Enter returns, and the callback can run after that.
                var swapMatchResultList = _stateMachine.SwapMatchResultList;
                var swapType = _stateMachine.SwapType;
                var swapPos1 = _stateMachine.SelectedPos1;
                var swapPos2 = _stateMachine.SelectedPos2;
                _chessBoard.playSwapAnim(_stateMachine.SelectedPos1, _stateMachine.SelectedPos2, true,
                    () =>
                    {
                        if (swapMatchResultList != null && swapMatchResultList.Count > 0)
                        {
                            // Results are appended to FSMManager's list rather than replacing what
                            // is already there.
                            FSMManager.Inst.SwapMatchResultList.AddRange(swapMatchResultList);
                        }

                        if (swapType != eSwapType.Normal_Normal)
                        {
                            FSMManager.Inst.SwapType = swapType;
                            FSMManager.Inst.SwapPos1 = swapPos1;
                            FSMManager.Inst.SwapPos2 = swapPos2;
                        }
                    },
                    _stateMachine.IsSwapBlocked);      
            }
            
            // Raised immediately, before the swap animation finishes.
            LevelLogicDelegate.Inst.RaiseSwapSuccess();
            _stateMachine.EnterNextState();
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }
    }
}
