/*
 * Opens a level. Enter disables input, points the camera, hides the game controls, activates the
 * board root and plays the board show tween. The controls reappear when the tween starts, and the
 * machine advances only when it completes, so the length of this state follows the tween.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;
    using SelbeRix.Common;
    using DG.Tweening;
    public class InitializeState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        public InitializeState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.Initialize;
            }
        }

        public void Enter()
        {
            //初始输入信号屏蔽
            if (GeneralInput.Inst != null)
            {
                // Input stays off until a later state turns it back on.
                GeneralInput.Inst.Enable = false;
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.ViewLast(SingletonDestroyOnLoad<Spawner>.Inst.Root, SingletonDestroyOnLoad<LevelDisplayController>.Inst.CellSize);

            Match3Game.Instance.GameCtrl.Hide(true);
            SingletonDestroyOnLoad<Spawner>.Inst.Root.gameObject.SetActive(true);
            var showTween = SingletonDestroyOnLoad<LevelDisplayController>.Inst.ShowChessboard(true);
            showTween.OnStart(()=> {
                Match3Game.Instance.GameCtrl.Show();
            });
            // Update is empty, so the tween's completion callback is the only way out of this
            // state.
            showTween.OnComplete(() => {
                _stateMachine.EnterNextState();
            });

        }

        public void Exit()
        {
            
        }

        public void Update()
        {
        }

        public bool CanEnter()
        {
            return true;
        }
    }
}
