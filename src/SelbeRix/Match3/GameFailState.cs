/*
 * Handles a lost level. It can be entered when the level goal reports that steps can no longer be
 * used, or when the state machine has flagged a failed reshuffle. Enter opens the "LevelPreview"
 * UI unless it is already showing, and the state does no work per frame.
 */
namespace SelbeRix.Match3
{
    public class GameFailState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        public GameFailState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.GameFail;
            }
        }

        public bool CanEnter()
        {
            bool cantSwap = _stateMachine.IsReshuffleFail == true;
            return !SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsCanUseSteps() || cantSwap;
        }

        public void Enter()
        {
            if (!Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("LevelPreview"))
            {
                Common.MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelPreview", true);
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
