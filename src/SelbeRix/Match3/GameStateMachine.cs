/*
 * Drives the core match-3 game loop as a state machine over eStateType. The base class receives
 * the board, the relation table listing which states may follow which, and Initialize as the
 * starting state. NewState builds a fresh state object for each type on request, passing in the
 * board and this machine. The machine also caches whether the player has a possible move (cleared
 * by OnUserInput, refilled by UpdateHasOperableCell) and whether ending settlement is done.
 * AddStepsState offers extra steps when the player runs out and waits for the player's choice
 * before advancing.
 */
namespace SelbeRix.Match3
{
	using System;
	using SelbeRix.BI;
	using SelbeRix.Common;
	using SelbeRix.Common.ClientEvents;
	using SelbeRix.Config;
	using SelbeRix.Match3.Display;
	using UnityEngine;

	/// <summary>核心状态机（第二状态机）</summary>
	public class GameStateMachine : StateMachine<GameStateMachine.eStateType>
	{
		#region Define

		/// <summary>
		/// Every value has a matching case in NewState, so a new value needs a case there plus any
		/// relation pairs that should lead into or out of it.
		/// </summary>
		public enum eStateType
		{
			Initialize,
			BackgroundPreview,
			CheckFallingMatch,
			ExecuteMatch,
			ExecuteBooster,
			CheckObstacles,
			Wait,
			CheckHasOperableCell,
			Reshuffle,
			AddSteps,
			GameFail,
			GameSuccess,
			CameraMovement,
			CameraPreview,
			HeroPower,
			EndingCheckGoals,
			EndingCheckObstacles,
			LevelCompleted,
			EndingSettlement,
			EndingTriggerBonus,
			UseFrontBoosters,
		}

		/// <summary>
		/// Null means not yet computed since the last input; otherwise this holds the result of the
		/// last check. CheckHasOperableCell only runs while it is null.
		/// </summary>
		public bool? HasOperableCell { get; private set; }
		/// <summary>
		/// Written only through UpdateIsSettlementCompleted.
		/// </summary>
		public bool IsSettlementCompleted { get; private set; }
		public bool IsReshuffleFail { set; get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The same static relation array is shared by every machine instance.
        /// </summary>
        public GameStateMachine(ChessBoard chessBoard) : base(chessBoard, GameStateRelations, eStateType.Initialize)
        {}

        /// <summary>
        /// Clearing the cache lets CheckHasOperableCell run again once the board is stable.
        /// </summary>
        public void OnUserInput()
        {
            HasOperableCell = null;
        }

        public void UpdateHasOperableCell()
        {
            // The or short-circuits: if a bonus can be triggered, the swap-match search is not run
            // at all.
            HasOperableCell = _chessBoard.CheckHasTriggerBonus() || _chessBoard.CheckHasSwapMatch();
        }

        public void UpdateIsSettlementCompleted()
        {
			// True only when no steps can be used and no bonus remains on the board; either one
			// still present keeps settlement open.
			IsSettlementCompleted = !SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsCanUseSteps() && !_chessBoard.HasBonusInChessBoard();
        }

        /// <summary>根据状态类型，创建状态实例</summary>
        protected override IState<eStateType> NewState(eStateType type)
        {
            // Each call creates a new object, so the returned state's fields start from their
            // initial values.
            switch (type)
            {
                case eStateType.Initialize:
                    return new InitializeState(_chessBoard, this);
                case eStateType.BackgroundPreview:
                    return new BackgroundPreviewState(_chessBoard, this);
                case eStateType.CheckFallingMatch:
                    return new CheckFallingMatchState(_chessBoard, this);
                case eStateType.ExecuteMatch:
                    return new ExecuteMatchState(_chessBoard, this);
                case eStateType.Wait:
                    // WaitState is the only state built without a reference to this machine.
                    return new WaitState(_chessBoard);
                case eStateType.AddSteps:
                    return new AddStepsState(_chessBoard, this);
                case eStateType.GameFail:
                    return new GameFailState(_chessBoard, this);
                case eStateType.GameSuccess:
                    return new GameSuccessState(_chessBoard, this);
                case eStateType.CheckHasOperableCell:
                    return new CheckHasOperableCell(_chessBoard, this);
                case eStateType.Reshuffle:
                    return new ReshuffleState(_chessBoard, this);
                case eStateType.CameraMovement:
                    return new CameraMovementState(_chessBoard, this);
                case eStateType.CameraPreview:
                    return new CameraPreviewState(_chessBoard, this);
                case eStateType.HeroPower:
                    return new HeroPowerState(_chessBoard, this);
                case eStateType.CheckObstacles:
                    return new CheckObstaclesState(_chessBoard, this);
                case eStateType.ExecuteBooster:
                    return new ExecuteBoosterState(_chessBoard, this);
                case eStateType.EndingCheckGoals:
                    return new EndingCheckGoalsState(_chessBoard,this);
                case eStateType.EndingCheckObstacles:
                    return new EndingCheckObstaclesState(_chessBoard,this);
                case eStateType.LevelCompleted:
                    return new LevelCompletedState(_chessBoard,this);
                case eStateType.EndingSettlement:
                    return new EndingSettlementState(_chessBoard,this);
                case eStateType.EndingTriggerBonus:
                    return new EndingTriggerBonusState(_chessBoard,this);
                case eStateType.UseFrontBoosters:
                    return new UseFrontBoostersState(_chessBoard,this);
                // All 21 enum values are handled above, so this is reached only by a value cast
                // from an integer outside the enum.
                default:
                    throw new Exception("Error State Type: " + type);
            }
        }

        #endregion

		#region Private Methods
        /// <summary>
        /// Pairs read from FromState to ToState. CheckObstacles has the most successors, ten in
        /// all, covering the ending, hero power, win, extra steps, camera move, reshuffle and wait
        /// branches. CameraPreview lists both UseFrontBoosters and CheckFallingMatch, and many
        /// action states lead back to CheckFallingMatch.
        /// </summary>
        private static StateRelation<eStateType>[] GameStateRelations = new StateRelation<eStateType>[]
        {
            // 从Booster状态进入检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.ExecuteBooster,
                ToState = eStateType.CheckFallingMatch
            },

            // 从init状态进入背景预览
            new StateRelation<eStateType>()
            {
                FromState = eStateType.Initialize,
                ToState = eStateType.BackgroundPreview
            },

            // 从背景进入摄像头预览
            new StateRelation<eStateType>()
            {
                FromState = eStateType.BackgroundPreview,
                ToState = eStateType.CameraPreview
            },

            // 摄像头预览后进入使用前置道具
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CameraPreview,
                ToState = eStateType.UseFrontBoosters
            },

            // 摄像头预览后进入检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CameraPreview,
                ToState = eStateType.CheckFallingMatch
            },

            // 使用前置道具后进入检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.UseFrontBoosters,
                ToState = eStateType.CheckFallingMatch
            },

            // 从检查消除状态切换至执行消除状态，当有消除时进入
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckFallingMatch,
                ToState = eStateType.ExecuteMatch
            },

            // 从检查消除状态切换至检查障碍状态，当棋盘稳定时进入
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckFallingMatch,
                ToState = eStateType.CheckObstacles
            },

            // 消除完成后进入再检查消除状态
            new StateRelation<eStateType>()
            {
                FromState = eStateType.ExecuteMatch,
                ToState = eStateType.CheckFallingMatch
            },

            // 英雄技能后进入检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.HeroPower,
                ToState = eStateType.CheckFallingMatch
            },
            //摄像机移动后的检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CameraMovement,
                ToState = eStateType.CheckFallingMatch
            },
            //棋盘结束时检查完目标的掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.EndingCheckGoals,
                ToState = eStateType.CheckFallingMatch
            },
            //棋盘结束时检查完障碍的掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.EndingCheckObstacles,
                ToState = eStateType.CheckFallingMatch
            },
            //检查棋盘结束完成后的掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.EndingSettlement,
                ToState = eStateType.CheckFallingMatch
            },
            //检查棋盘结束时点燃炸弹后的掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.EndingTriggerBonus,
                ToState = eStateType.CheckFallingMatch
            },
            // 棋盘结束时检查目标
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.EndingCheckGoals
            },

            // 当有英雄技能时进入
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.HeroPower
            },

            // 棋盘结束时检查障碍
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.EndingCheckObstacles
            },


            // 棋盘通关状态
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.LevelCompleted
            },

            // 棋盘完成时引爆炸弹
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.EndingTriggerBonus
            },

            // 进入游戏胜利状态
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.GameSuccess
            },

            // 胜利条件判断失败的情况下，进入步数加价状态
            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.AddSteps,
            },

            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.CameraMovement
            },

            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.Reshuffle
            },

            new StateRelation<eStateType>()
            {
                FromState = eStateType.CheckObstacles,
                ToState = eStateType.Wait
            },

            // 从通关状态转向结算
            new StateRelation<eStateType>()
            {
                FromState = eStateType.LevelCompleted,
                ToState = eStateType.EndingSettlement
            },

            // 从增加步数状态进入游戏失败
            new StateRelation<eStateType>()
            {
                FromState = eStateType.AddSteps,
                ToState = eStateType.GameFail
            },

            // 从增加步数状态进入检查掉落消除
            new StateRelation<eStateType>()
            {
                FromState = eStateType.AddSteps,
                ToState = eStateType.CheckFallingMatch
            },

            // 从打乱状态进入游戏失败
            new StateRelation<eStateType>()
            {
                FromState = eStateType.Reshuffle,
                ToState = eStateType.GameFail
            },

            // 从打乱状态进入等待状态
            new StateRelation<eStateType>()
            {
                FromState = eStateType.Reshuffle,
                ToState = eStateType.Wait
            }
        };
		#endregion
    }

	/// <summary>
	/// Offers the player extra moves after steps run out. Enter opens the continue UI with the
	/// product for the current purchase count and subscribes to the popup button event. OnSelect
	/// applies the choice once, Update advances after that, and Exit unsubscribes.
	/// </summary>
	public class AddStepsState : IState<GameStateMachine.eStateType>
	{
		/// <summary>
		/// Client event id for the popup's button click, registered in Enter and removed in Exit.
		/// </summary>
		private const int PopupMessageBoxButtonClick = 3000;

		private ChessBoard _chessBoard;

        private GameStateMachine _stateMachine;
        /// <summary>
        /// Set once the player's choice is handled; Update waits for it, and OnSelect ignores later
        /// clicks while it is set.
        /// </summary>
        private bool _executed;

		public AddStepsState(ChessBoard chessBoard, GameStateMachine stateMachine)
		{
			_chessBoard = chessBoard;
            _stateMachine = stateMachine;
            _executed = false;
		}

		public GameStateMachine.eStateType StateType
		{
			get
			{
				return GameStateMachine.eStateType.AddSteps;
			}
		}

		/// <summary>
		/// Entry is allowed only when the level goal reports that no steps can be used.
		/// </summary>
		public bool CanEnter()
		{
			return !SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsCanUseSteps();
		}

		public void Enter()
		{
            // Reset on each entry so a new offer waits for a new choice.
            _executed = false;
            MonoBehaviourSingleton<ClientEventManager>.instance.RegisterEvent(PopupMessageBoxButtonClick, OnSelect);

            // The offered product depends on how many times steps were already added.
            int addStepsTime = SingletonDestroyOnLoad<LevelController>.Inst.Level.Boosters.addStepsTimes;
            PBBoostersProduct product = BoostersConfigManager.Instance.GetAddStepsProducts(addStepsTime);
            MonoBehaviourSingleton<UIManager>.instance.OpenUI("LevelContinue", new object[] { product });
		}

        private void OnSelect(ClientEvent p_eve)
        {
            if (_executed) {
                return;
            }
			// Parameter 0 is the player's choice; false skips straight to marking the choice
			// handled.
			bool flag = p_eve.GetParameter<bool>(0);
			if(flag)
			{
				int addStepsTimes = SingletonDestroyOnLoad<LevelController>.Inst.Level.Boosters.addStepsTimes;
				// The product is looked up again from the current count rather than reused from
				// Enter.
				PBBoostersProduct productById = BoostersConfigManager.Instance.GetAddStepsProducts(addStepsTimes);
				if(productById != null)
				{
					// Only game mode charges coins; any other mode adds the steps for free.
					if (SingletonBase<Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
					{
                        int moneyCount = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
                        // With a price of 900 and 1000 coins, 900 is taken and steps are added;
                        // with 800 coins nothing is charged and no steps are added.
                        if (productById.price <= moneyCount)
                        {
                            LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, -productById.price, eBITokenActionSource.AddStep);
                            SingletonDestroyOnLoad<LevelController>.Inst.Level.Boosters.AddSteps();
                        }
					}
					else
					{
						SingletonDestroyOnLoad<LevelController>.Inst.Level.Boosters.AddSteps();
					}
				}
			}

            // Marked as handled whether or not steps were added, so any choice ends the state on
            // the next update.
            _executed = true;
		}

		public void Exit()
		{
            // Unregistering here keeps OnSelect from firing after the state is left.
            MonoBehaviourSingleton<ClientEventManager>.instance.UnRegisterEvent(PopupMessageBoxButtonClick, OnSelect, true);
		}

		public void Update()
		{
            // From this state the relation table lists GameFail and CheckFallingMatch as
            // followers.
            if (_executed) {
                _stateMachine.EnterNextState();
            }
		}
	}
}
