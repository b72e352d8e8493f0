/*
 * A game-machine state that applies the boosters the player brought into the level. It is entered
 * only when Match3PlayData holds at least one booster product. Enter calls
 * Level.Boosters.UseFrontBoosters and advances the game machine in either case.
 */
using UnityEngine;
using SelbeRix.Match3;

namespace SelbeRix.Match3
{
    public class UseFrontBoostersState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        private int _beginFrame;
        
        public UseFrontBoostersState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public GameStateMachine.eStateType StateType => GameStateMachine.eStateType.UseFrontBoosters;

        public void Enter()
        {
            if (LevelController.Inst.Level.Boosters.UseFrontBoosters())
            {
                _stateMachine.EnterNextState();
            }
            else
            {
                _stateMachine.EnterNextState();
            }
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }

        public bool CanEnter()
        {
            // With no booster products, EnterNextState skips this state.
            return SingletonBase<Match3PlayData>.GetInstance().BoostersProducts.Count > 0;
        }
    }
}
