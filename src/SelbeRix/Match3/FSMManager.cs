/*
 * Per-scene owner of the game and input state machines, holding the swap, match and booster data
 * that input code fills in and the game machine consumes. Setup creates and starts both machines
 * and registers Update with FrameSchedule. Each frame, Update first runs the input machine. If a
 * swap result or a non-normal swap type is pending, it forces the game machine into ExecuteMatch;
 * otherwise, when UseBooster is set, it enters ExecuteBooster. It then updates the game machine.
 */
using System.Collections.Generic;
using SelbeRix.Config;
namespace SelbeRix.Match3
{
	public class FSMManager : SingletonDestroyOnLoad<FSMManager>
	{
        GameStateMachine _gameStateMachine;
		public GameStateMachine GameStateMachine { get{ return _gameStateMachine; } }
		InputStateMachine _inputStateMachine;
		public InputStateMachine InputStateMachine { get { return _inputStateMachine; } }
		public List<MatchResult> MatchResultList { get; set; }
		public List<MatchResult> SwapMatchResultList { get; set; }
		public eSwapType SwapType { get; set; }
		public Position SwapPos1 { get; set; }
		public Position SwapPos2 { get; set; }

		public bool HasInSettlement { get; set; }
		public bool NeedCheckWaitToExecuteMatch { get; set; }


		public bool UseBooster{ get; set; }
		public eBoosterType BoosterType{ get; set; }
		public Position BoosterPos1{ get; set; }
		public Position BoosterPos2{ get; set; }

        bool _isChessboardStable = false;
        public bool IsChessboardStable
        {
            get {
                return _isChessboardStable;
            }
            set {
                _isChessboardStable = value;
            }
        }

        /// <summary>
        /// Setup must run before Update or the match helpers, which dereference the lists and
        /// machines created here.
        /// </summary>
        public void Setup(ChessBoard chessBoard)
        {
            SwapType = eSwapType.Normal_Normal;
            SwapMatchResultList = new List<MatchResult>();
			MatchResultList = new List<MatchResult>();
            _gameStateMachine = new GameStateMachine(chessBoard);
            _gameStateMachine.Start();

			_inputStateMachine = new InputStateMachine(chessBoard);
			_inputStateMachine.Start();
			HasInSettlement = false;
        	
			FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Other, Update, -1);
        }

		public bool HasMatchOrBonusSwap()
		{
			// A bonus swap counts as pending even with both lists empty, as long as SwapType is
			// not Normal_Normal.
			return MatchResultList.Count > 0 || SwapMatchResultList.Count > 0 || SwapType != eSwapType.Normal_Normal;
		}

		public void ClearMatchAndBonusSwap()
		{
			MatchResultList.Clear();
			SwapMatchResultList.Clear();
			// Restores the idle state Setup created, so HasMatchOrBonusSwap turns false.
			SwapType = eSwapType.Normal_Normal;
		}

		public bool IsWaitState()
		{
			return _gameStateMachine.GetCurrentStateType() == GameStateMachine.eStateType.Wait;
		}

        public void Update()
		{
			if (!_inputStateMachine.Paused)
			{
				_inputStateMachine.Update();
			}

			if (!_gameStateMachine.Paused) {
				if(SwapMatchResultList.Count > 0 || SwapType != eSwapType.Normal_Normal)
				{
					// Enter is skipped when ExecuteMatch is already current, but OnUserInput is
					// still called for the pending swap.
					if(_gameStateMachine.GetCurrentStateType() != GameStateMachine.eStateType.ExecuteMatch)
						_gameStateMachine.Enter(GameStateMachine.eStateType.ExecuteMatch);
					
					_gameStateMachine.OnUserInput();
                }
                else if (UseBooster)
                {
                    // Checked only when no swap is pending, so a swap takes precedence over a
                    // booster in the same frame.
                    _gameStateMachine.Enter(GameStateMachine.eStateType.ExecuteBooster);
                }
				_gameStateMachine.Update();
			}
        }

        public void Stop()
        {

        }
    }
}
