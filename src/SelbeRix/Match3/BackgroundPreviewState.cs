/*
 * Runs the opening board preview. Enter points the camera at the first view, opens the level-start
 * UI in normal play and records the current frame. Update then works in two phases. Once enough
 * frames have passed, it closes that UI and keeps the returned yield. On a later update, it waits
 * for that yield to finish, then enables swap tips and moves the state machine on. In editor play
 * mode, Update skips both phases and advances at once.
 */
namespace SelbeRix.Match3
{
	using SelbeRix.Match3.Display;
	using UnityEngine;
    using SelbeRix.Common;

	/// <summary>背景预览</summary>
	public class BackgroundPreviewState : IState<GameStateMachine.eStateType>
	{
		#region Fields

        /// <summary>棋盘对象</summary>
        private readonly ChessBoard _chessBoard;

        private GameStateMachine _stateMachine;

        private int _beginFrame;

        private bool _closeStartUI;

		private UIManager.CloseYield _closeStartUIYield;//关闭UI的yield

		#endregion

        #region Public Methods

        /// <summary>构造</summary>
        /// <param name="chessBoard"></param>
        public BackgroundPreviewState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState
        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
			get{ return GameStateMachine.eStateType.BackgroundPreview; }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return true;
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
			SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.PreviewFirst(SingletonDestroyOnLoad<Spawner>.Inst.Root, SingletonDestroyOnLoad<LevelDisplayController>.Inst.CellSize);
            if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
            {
                SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelStart");
            }

            // Start frame for the countdown that Update compares against
            // Match3Config.UILevelStartShowFrame.
            _beginFrame = FrameSchedule.Inst.FrameCount;
        }

        /// <summary>退出状态</summary>
        public void Exit()
        {}

        /// <summary>更新</summary>
        public void Update()
        {
			if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Editor)
			{
				_stateMachine.EnterNextState();
			}
			else 
			{

            //过了一定帧数以后隐藏关卡开始 UI
            if (_closeStartUI == false)
            {
                // The comparison is strictly greater: with a start frame of 100 and a show length
                // of 60, the UI closes on frame 161, not 160.
                if (_beginFrame + Match3Config.UILevelStartShowFrame < FrameSchedule.Inst.FrameCount)
                {
                    _closeStartUI = true;
                    if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
                    {
						// The yield is only stored in game mode; outside it the field stays null,
						// which the second phase treats as already finished.
						_closeStartUIYield = SelbeRix.Common.MonoBehaviourSingleton<UIManager>.instance.CloseUI("LevelStart");
                    }
                }
            }
            else if (_closeStartUI == true)
            {
				// This branch runs no earlier than the update after the close call, so advancing
				// always waits at least one frame after the UI starts closing.
				if (_closeStartUIYield == null || _closeStartUIYield.keepWaiting == false) {
					SingletonDestroyOnLoad<LevelController>.Inst.SwapTips.Enable = true;
					_stateMachine.EnterNextState();
				}            
			}
			}
        }
        #endregion
    }
}
