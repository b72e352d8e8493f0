/*
 * Watches the board for new matches after falling and input. Each update either hands any global
 * matches to the shared FSMManager list and advances, or counts frames of a stable board and
 * advances once the board has stayed stable long enough. Enter re-enables input and resets the
 * countdown.
 */
namespace SelbeRix.Match3
{
	using System.Collections.Generic;
	using SelbeRix.Match3.Display;

	/// <summary>检查掉落消除</summary>
	public class CheckFallingMatchState : IState<GameStateMachine.eStateType>
	{
		#region Fields

        /// <summary>棋盘对象</summary>
        private ChessBoard _chessBoard;

        private GameStateMachine _stateMachine;

        /// <summary>
        /// -1 means no stable frame has been seen yet; otherwise this is the number of stable
        /// updates still to wait for.
        /// </summary>
        private int waitFrames = 0; 


        #endregion

		#region Public Methods

        public CheckFallingMatchState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState
        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
            get { return GameStateMachine.eStateType.CheckFallingMatch; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return true;
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
            if (GeneralInput.Inst != null)
            {
                GeneralInput.Inst.Enable = true;
            }
            waitFrames = -1;
        }

        /// <summary>退出状态</summary>
        public void Exit()
        {
        }


        /// <summary>更新</summary>
        public void Update()
        {
            List<MatchResult> results = null;
            if (_chessBoard.IsActived() && _chessBoard.GetGlobalMatchList(out results))
            {
                // When the match list is found but empty, nothing happens this update and the
                // stability countdown is left as it is.
                if (results.Count > 0)
                {
                    for (int i = 0; i < results.Count; ++i)
                    {
                        MatchResult result = results[i];
                        for (int j = 0; j < result.CellPoss.Length; j++)
                        {
                            // Each matched cell locks itself against falling and swapping before
                            // the results are queued; positions with no cell are skipped.
                            Cell cell = _chessBoard.GetCell(result.CellPoss[j], true);
                            if (cell != null)
                            {
                                cell.LockFallingBy(cell);
                                cell.LockSwapBy(cell);
                            }
                        }
                    }

                    // Results are appended to the list held by FSMManager rather than replacing
                    // it.
                    SingletonDestroyOnLoad<FSMManager>.Inst.MatchResultList.AddRange(results);
                    _stateMachine.EnterNextState();
                }
            }
            else
            {
                bool isStable = _chessBoard.IsChessboardStable();
                if (isStable)
                {
                    // The countdown needs 11 stable updates in a row: the first sets it to 10, the
                    // next ten count it down, and reaching 0 advances.
                    if (waitFrames == -1)
                    {
                        waitFrames = 10;
                    }
                    else 
                    {
                        waitFrames--;
                        if (waitFrames == 0)
                        {
                            _stateMachine.EnterNextState();
                        }
                    }
                }
                else if (waitFrames > -1)
                {
                    // Any unstable update restarts the countdown from scratch.
                    waitFrames = -1;
                }
            }
        }
        #endregion
    }
}
