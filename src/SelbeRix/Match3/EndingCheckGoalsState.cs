/*
 * Switches the level into its ending phase once all goals are collected. CanEnter requires every
 * goal collected, goal animations still running and no earlier entry. The first Enter marks the
 * board touched, pauses the input state machine and raises the ending event. It also switches the
 * level's drop table and every birth point's drop setting to their ending versions. Enter always
 * advances afterward.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Match3.Display;


	/// <summary>棋盘结束时检查目标</summary>
	public class EndingCheckGoalsState : IState<GameStateMachine.eStateType>
	{
		#region Fields

        /// <summary>棋盘对象</summary>
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        private int settlementFrame = 0;
        /// <summary>
        /// Only ever set to true, so the ending setup runs at most once for this instance.
        /// </summary>
        private bool _entered = false;
		#endregion




        #region Public Methods


        public EndingCheckGoalsState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState


        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
            get { return GameStateMachine.eStateType.EndingCheckGoals; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected() && !_entered && !SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllAnimFinished();
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {

            if(_entered == false)
            {
                _chessBoard.ActiveOnTouch();
                _entered = true;
                // This state never resumes the input state machine.
                SingletonDestroyOnLoad<FSMManager>.Inst.InputStateMachine.Paused = true;
			    SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseEndingCheckGoals();
                // The level-wide drop table is switched first, then each birth point on the board
                // changes its own drop setting.
                SingletonDestroyOnLoad<LevelController>.Inst.Level.birthPointSetting.ChangeEndingDropTable();
                for (var i = 0; i < _chessBoard.BirthPoints.Count; ++i)
                {
                    var item = _chessBoard.BirthPoints[i];
                    item.ChangeEndingDropSetting();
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
