/*
 * Plays the whole-board camera preview at level start. Enter disables input and gives the
 * cameraman the shared chessboard mask if it has none. It then starts PreviewAll with OnComplete
 * as the callback, and shows the mask only when the level has more than one camera rectangle.
 * OnComplete announces the finished preview with the level name, sets the board's active
 * rectangle, raises the preview-complete event and advances.
 */
namespace SelbeRix.Match3
{
    using UnityEngine;
    using SelbeRix.Match3.Display;
    using UnityEngine.UI;
    using SelbeRix.Common;
    using SelbeRix.Common.ClientEvents;

	/// <summary>摄像机预览</summary>
	public class CameraPreviewState : IState<GameStateMachine.eStateType>
	{
		#region Fields
		
		/// <summary>棋盘对象</summary>
		private ChessBoard _chessBoard;
        
		private GameStateMachine _stateMachine;

		#endregion
		
		#region Public Methods


        public CameraPreviewState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState
        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
            get { return GameStateMachine.eStateType.CameraPreview; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return true;
        }


        /// <summary>进入状态</summary>
        public void Enter()
        {
            if(GeneralInput.Inst != null){
                GeneralInput.Inst.Enable = false;
            }

            Cameraman cameraman = SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman;
            if (cameraman.spriteMask == null) {
                // The mask is assigned only when missing; a cameraman that already holds one keeps
                // it.
                cameraman.spriteMask = Match3Game.Instance.chessboardMask;
            }
            // Unlike the move in CameraMovementState, the delay is passed before the duration
            // here.
            cameraman.PreviewAll(SingletonDestroyOnLoad<Spawner>.Inst.Root,
                                    SingletonDestroyOnLoad<LevelDisplayController>.Inst.CellSize,
                                    Match3Config.cameraPreviewDelay, Match3Config.cameraPreviewDuring, OnComplete);


            // This is set right after the preview starts, not in OnComplete; with a single camera
            // rectangle the mask stays hidden.
            Match3Game.Instance.chessboardMask.gameObject.SetActive(cameraman.cameraRects.Length > 1);
        }

        /// <summary>退出状态</summary>
        public void Exit() {
        }

        /// <summary>更新</summary>
        public void Update() {
        }

        private void OnComplete() {
            MonoBehaviourSingleton<ClientEventManager>.instance.PushEvent(NetManagertoLua.GameEventID.E_Game_LevelFinishCameraPreview, false, 0f,
                new object[] { SingletonDestroyOnLoad<LevelController>.Inst.Level.Data.level_name });

            // ActiveRect is set before the preview-complete event is raised, so anything reading
            // the board during that event sees the previewed area.
            _chessBoard.ActiveRect = SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.GetCurrent();
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseCameraPreviewComplete();

            _stateMachine.EnterNextState();
        }

        #endregion
    }
}
