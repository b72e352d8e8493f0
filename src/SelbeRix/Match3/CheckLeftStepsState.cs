/*
 * Holds the input machine in place until the level goal reports that steps can still be used. It
 * tries once on entry and then polls every frame. When the check passes, it advances to
 * WaitUserInput, which is its only successor in InputStateMachine.Relations.
 */
using UnityEngine;

namespace SelbeRix.Match3
{
    public class CheckLeftStepsState : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;
        
        public CheckLeftStepsState(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.CheckLeftSteps;

        public bool CanEnter()
        {
            return true;
        }

        public void Enter()
        {
            // Checking on entry lets a level that still has steps pass straight to WaitUserInput
            // in the same call; otherwise Update keeps checking every frame.
            if (LevelController.Inst.Level.LevelGoal.IsCanUseSteps())
            {
                _stateMachine.EnterNextState();
            }
        }

        public void Exit()
        {
            
        }

        public void Update()
        {
            if (LevelController.Inst.Level.LevelGoal.IsCanUseSteps())
            {
                _stateMachine.EnterNextState();
            }
        }
    }
}
