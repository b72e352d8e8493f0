/*
 * Marks the level as passed and records the end time and the steps left. It then shows the
 * "LevelCompleted" UI and waits UILevelCompletedShowFrame frames before advancing. A skip request
 * clears the steps and jumps to GameSuccess. On exit it hides the main part of the completed UI
 * and closes any pause, lose, message or booster shop window still open.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Common;

    public class LevelCompletedState : IEnterOnceState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        private int settlementFrame;
        private int _endFrame;

        public LevelCompletedState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public bool Entered { get; set; }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.LevelCompleted;
            }
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected();
        }

        public void Enter()
        {
            // Absolute deadline frame; e.g. at frame 1000 with a show time of 90 frames, the state
            // advances on frame 1090 or later.
            this._endFrame = FrameSchedule.Inst.FrameCount + Match3Config.UILevelCompletedShowFrame;
            SingletonDestroyOnLoad<LevelController>.Inst.IsPassed = true;
            SingletonDestroyOnLoad<LevelController>.Inst.EndLevelTime = UnityEngine.Time.realtimeSinceStartup;
            // Taken in Enter, before the skip path in Update can clear the steps.
            SingletonDestroyOnLoad<LevelController>.Inst.FinishLeftSteps= SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;

            Common.MonoBehaviourSingleton<UIManager>.GetInstance().OpenUI("LevelCompleted");
        }

        public void Exit()
        {
            // The completed UI may not be found; it is only hidden here, not closed.
            UILevelCompleted ui = Common.MonoBehaviourSingleton<UIManager>.instance.GetUI<UILevelCompleted>("LevelCompleted");
            if (ui != null)
            {
                ui.HideMain();
            }
            // Each popup is closed only if it is showing.
            if (Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("LevelPause"))
            {
                Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("LevelPause");
            }
            if (Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("LevelLose"))
            {
                Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("LevelLose");
            }
            if (Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("MessageBox"))
            {
                Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("MessageBox");
            }
            if (Common.MonoBehaviourSingleton<UIManager>.instance.IsShow("BuyBoosters"))
            {
                Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("BuyBoosters");
            }
        }

        public void Update()
        {
            // The same skip handling as in the settlement state, so a skip during this pause also
            // ends in GameSuccess.
            if (SingletonDestroyOnLoad<LevelController>.Inst.IsSkipEnding)
            {
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseSkipSettlement(SingletonDestroyOnLoad<LevelController>.Inst.Level);
                SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.ClearSteps();
                this._stateMachine.Enter(GameStateMachine.eStateType.GameSuccess);
                return;
            }

            int nowFrame = FrameSchedule.Inst.FrameCount;
            if (nowFrame>= _endFrame)
            {
                this._stateMachine.EnterNextState();
            }
        }
    }
}
