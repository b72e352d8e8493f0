/*
 * Recomputes whether the player has any possible move. CanEnter allows entry only while the
 * machine's cached answer is cleared and the board is stable. Enter fills the cache through
 * UpdateHasOperableCell and advances in the same call, so Update has nothing to do. The check then
 * stays blocked until OnUserInput clears the cache again.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;


	public class CheckHasOperableCell : IState<GameStateMachine.eStateType>
	{
		#region Fields

		/// <summary>棋盘对象</summary>
		private ChessBoard _chessBoard;

		private GameStateMachine _stateMachine;

		#endregion


		#region Implement IState
		public CheckHasOperableCell(ChessBoard chessBoard, GameStateMachine stateMachine)
		{
			_chessBoard = chessBoard;
			_stateMachine = stateMachine;
		}

		/// <summary>状态类型</summary>
		public GameStateMachine.eStateType StateType
        {
			get{ return GameStateMachine.eStateType.CheckHasOperableCell; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return (_stateMachine.HasOperableCell == null && _chessBoard.IsChessboardStable());
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
            _stateMachine.UpdateHasOperableCell();
            _stateMachine.EnterNextState();
        }

        /// <summary>退出状态</summary>
        public void Exit()
        {}

        /// <summary>更新</summary>
        public void Update()
        {}
        #endregion
    }
}
