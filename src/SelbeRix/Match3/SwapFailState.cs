/*
 * Handles a rejected swap. CanEnter accepts when the swap was blocked, or when it produced neither
 * matches nor a bonus type, which is the exact inverse of SwapSuccessState. Enter restores touch,
 * plays the swap animation with success false, and returns to WaitUserInput.
 */
using SelbeRix.Match3.Display;

namespace SelbeRix.Match3
{
    public class SwapFailState : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;

        public SwapFailState(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
          
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.SwapFail;

        public bool CanEnter()
        {
            // A blocked swap counts as a failure even when match results exist.
            if (_stateMachine.IsSwapBlocked)
            {
                return true;
            }
            
            if (_stateMachine.SwapMatchResultList != null && _stateMachine.SwapMatchResultList.Count > 0)
            {
                return false;
            }

            if (_stateMachine.SwapType != eSwapType.Normal_Normal)
            {
                return false;
            }
            
            return true;
        }

        public void Enter()
        {
            _chessBoard.ActiveOnTouch();
            //Swap fail
            _chessBoard.playSwapAnim(_stateMachine.SelectedPos1, _stateMachine.SelectedPos2, false, null, _stateMachine.IsSwapBlocked);
            // Returns to WaitUserInput straight away, without waiting for the animation.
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
