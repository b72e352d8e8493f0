/*
 * Finishes a won level; it can be entered only when every goal is collected. Enter raises the
 * success event, hides the game controls and replaces the "LevelCompleted" UI with
 * "LevelFinished".
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;

    public class GameSuccessState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        public GameSuccessState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.GameSuccess;
            }
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected();
        }

        public void Enter()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseGameSuccessEnter();

            Match3.Match3Game.Instance.GameCtrl.Hide(false);

            // CloseUI is called only when the UI is actually showing.
            if (SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("LevelCompleted"))
            {
                SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("LevelCompleted");
            }
            SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelFinished");
        }

        public void Exit()
        {

        }

        public void Update()
        {
        }
    }
}
