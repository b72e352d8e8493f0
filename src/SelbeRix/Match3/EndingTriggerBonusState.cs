/*
 * Waits while the board's ending process runs. The state can be entered only when every level goal
 * is collected and the ending is not finished yet. Update advances the state machine once the
 * board reports ProcessEndingFinished, and Enter and Exit do nothing.
 */
namespace SelbeRix.Match3
{
    public class EndingTriggerBonusState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        public EndingTriggerBonusState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.EndingTriggerBonus;
            }
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected() && !_chessBoard.ProcessEndingFinished;
        }

        public void Enter()
        {
        }

        public void Exit()
        {
        }

        public void Update()
        {
            if (_chessBoard.ProcessEndingFinished)
            {
                this._stateMachine.EnterNextState();
            }
        }
    }
}
