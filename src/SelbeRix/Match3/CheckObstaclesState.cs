/*
 * Waits for the board to settle, raising the level logic's enter and exit events around that wait.
 * Each update advances as soon as the board is stable. Until then, it watches an FSMManager flag
 * and, when the flag is set, jumps directly to executing matches.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;


	/// <summary>检查障碍</summary>
	public class CheckObstaclesState : IState<GameStateMachine.eStateType>
	{
		#region Fields

        /// <summary>棋盘对象</summary>
        private ChessBoard _chessBoard;

        private GameStateMachine _stateMachine;

		#endregion


		#region Public Methods


        public CheckObstaclesState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }

		#endregion


		#region Implement IState
		/// <summary>状态类型</summary>
		public GameStateMachine.eStateType StateType
        {
			get{ return GameStateMachine.eStateType.CheckObstacles; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return _chessBoard.IsChessboardStable();
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseCheckObstaclesStateEnter();
        }

        /// <summary>退出状态</summary>
        public void Exit()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseCheckObstaclesStateExit();
        }

        /// <summary>更新</summary>
        public void Update()
        {
            // CanEnter also requires a stable board, so if nothing has changed since then the
            // first update advances.
            if (_chessBoard.IsChessboardStable())
            {
                _stateMachine.EnterNextState();
                return;
            }

            if(SingletonDestroyOnLoad<FSMManager>.Inst.NeedCheckWaitToExecuteMatch)
            {
                // The flag is cleared before entering, so each request is handled once;
                // ExecuteMatch is not among the states listed after CheckObstacles, so it is
                // entered directly by type.
                SingletonDestroyOnLoad<FSMManager>.Inst.NeedCheckWaitToExecuteMatch = false;
                SingletonDestroyOnLoad<FSMManager>.Inst.GameStateMachine.Enter(GameStateMachine.eStateType.ExecuteMatch);

            }
        }
        #endregion
    }
}
