/*
 * Clears ending-marked obstacles from the active board area once all goals are collected. For each
 * existing cell inside the active rectangle, Enter removes the drop-point flag. It then removes
 * chips from the first destroyable one onward while their data marks them for ending destruction,
 * reporting each removal as a hammer destroy. Each cell is then put into the falling check, and
 * the state advances in the same call.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;


	/// <summary>棋盘结束时检查障碍</summary>
	public class EndingCheckObstaclesState : IEnterOnceState<GameStateMachine.eStateType>
	{
		#region Fields

        private const int DropPointFlag = 512;

        /// <summary>棋盘对象</summary>
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        private int settlementFrame = 0;

		#endregion




        #region Public Methods


        public EndingCheckObstaclesState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState


        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
            get { return GameStateMachine.eStateType.EndingCheckObstacles; }
        }

        public bool Entered { get; set; }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected();
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
            // xMax and yMax are exclusive: a rectangle with xMin 2 and xMax 5 visits columns 2, 3
            // and 4.
            for (int x = _chessBoard.ActiveRect.xMin; x < _chessBoard.ActiveRect.xMax; ++x)
            {
                for (int y = _chessBoard.ActiveRect.yMin; y < _chessBoard.ActiveRect.yMax; ++y)
                {
                    Cell cell = _chessBoard.GetCell(new Position(x,y), true);
                    if (cell == null) continue;

                    cell.RemoveFlag(DropPointFlag);

                    var chipNode = cell.FirstDestroyableChipNode;
                    while (chipNode != null)
                    {
                        // Removal stops at the first chip not marked ending_destroy, so chips
                        // under it stay even if they are marked.
                        if(chipNode.Value.Data.properties.ending_destroy == false)
                        {
                            break;
                        }

                        // Next is read before RemoveChip so the walk continues from the node that
                        // followed the removed chip.
                        var tempChipNode = chipNode.Next;
                        cell.RemoveChip(chipNode.Value);
                        // The chip is removed from the cell first; the destroy event is raised
                        // afterward with the same chip and the hammer destroy type.
                        SingletonDestroyOnLoad<CellLogicDelegate>.Inst.RaiseCellChipDestroy(cell, chipNode.Value, new CellDestroyParam(eCellDestroyType.DestroyByHammer));

                        chipNode = tempChipNode;
                    }

                    // Every existing cell in the area enters the falling check, whether or not a
                    // chip was removed, with DestroyProtect false.
                    cell.EnterState(eCellState.JudgeFalling, new CellStateJudgeFallingParam()
                    {
                        LockFrame = Match3Config.CellDestroyLockFrame,
                        DestroyProtect = false
                    });


                }
            }

            _stateMachine.EnterNextState();
        }

        /// <summary>退出状态</summary>
        public void Exit()
        {

        }

        /// <summary>更新</summary>
        public void Update()
        {

        }
        #endregion
    }
}
