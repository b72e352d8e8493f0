/*
 * Executes the matches and bonus swaps queued in FSMManager in a single pass during Enter. A swap
 * that is not Normal_Normal first unlocks the swapped cell or cells and triggers their bonuses.
 * Then MatchResultList and SwapMatchResultList are executed on the board, each after its cells are
 * unlocked. A combo counter kept across entries picks the match sound. Finally the queues are
 * cleared and the machine advances.
 */
namespace SelbeRix.Match3
{
    using System.Collections.Generic;
    using SelbeRix.Config;

    public class ExecuteMatchState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;
        /// <summary>
        /// Survives between entries. It grows by the combo count returned for MatchResultList and
        /// resets to 0 after a bonus swap or a swap match.
        /// </summary>
        private int _comboAutoMatchCount;

        private static string[] _matchSoundList = new string[]
        {
            "level_automatic_match_one",
            "level_automatic_match_two",
            "level_automatic_match_three",
        };
           

        public ExecuteMatchState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
            _comboAutoMatchCount = 0;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.ExecuteMatch;
            }
        }

        /// <summary>
        /// For every position in every result, releases the falling and swap locks the cell holds
        /// on itself and clears its swiping flag.
        /// </summary>
        private void StopSwapStateForCells(List<MatchResult> matchResultList)
        {
            for (int i = 0; i < matchResultList.Count; ++i)
            {
                var matchResult = matchResultList[i];
                for (var j = 0; j < matchResult.CellPoss.Length; j++)
                {
                    var cell = this._chessBoard.GetCell(matchResult.CellPoss[j]);
                    cell.UnLockFallingBy(cell);
                    cell.UnLockSwapBy(cell);
                    cell.RemoveFlag(eCellFlag.InSwiping);
                }
            }
        }

        public void Enter()
        {

            if (SingletonDestroyOnLoad<FSMManager>.Inst.SwapType != eSwapType.Normal_Normal)
            {
                _comboAutoMatchCount = 0;
                // When both positions are equal, only that one cell is unlocked and TriggerBonus
                // gets just that position.
                if (SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos1 == SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos2)
                {
                    var cell = _chessBoard.GetCell(SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos1);
                    if (cell != null)
                    {
                        cell.UnLockFallingBy(cell);
                        cell.UnLockSwapBy(cell);
                        cell.RemoveFlag(eCellFlag.InSwiping);
                    }

                    _chessBoard.TriggerBonus(SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos1);
                }
                else
                {
                    var cell = _chessBoard.GetCell(SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos1);
                    if (cell != null)
                    {
                        cell.UnLockFallingBy(cell);
                        cell.UnLockSwapBy(cell);
                        cell.RemoveFlag(eCellFlag.InSwiping);
                    }

                    var cell2 = _chessBoard.GetCell(SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos2);
                    if (cell2 != null)
                    {
                        cell2.UnLockFallingBy(cell2);
                        cell2.UnLockSwapBy(cell2);
                        cell2.RemoveFlag(eCellFlag.InSwiping);
                    }
                    _chessBoard.TriggerBonus(SingletonDestroyOnLoad<FSMManager>.Inst.SwapType, SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos1, SingletonDestroyOnLoad<FSMManager>.Inst.SwapPos2);
                }
            }

            if (SingletonDestroyOnLoad<FSMManager>.Inst.MatchResultList.Count > 0)
            {
                StopSwapStateForCells(SingletonDestroyOnLoad<FSMManager>.Inst.MatchResultList);
                int nowCombo = this._chessBoard.ExecuteMatchResultList(SingletonDestroyOnLoad<FSMManager>.Inst.MatchResultList, true);
                this._comboAutoMatchCount += nowCombo;

                // The sound is picked by combo count modulo 3; e.g. a count of 4 gives index 1,
                // the second sound.
                LuaFramework.Util.PlayEffSound(_matchSoundList[this._comboAutoMatchCount % _matchSoundList.Length]);
            }
            if (SingletonDestroyOnLoad<FSMManager>.Inst.SwapMatchResultList.Count > 0)
            {
                StopSwapStateForCells(SingletonDestroyOnLoad<FSMManager>.Inst.SwapMatchResultList);
                this._chessBoard.ExecuteMatchResultList(SingletonDestroyOnLoad<FSMManager>.Inst.SwapMatchResultList, false);
                // Runs after the sound above, so a swap match resets the combo for the next entry,
                // not the current one.
                this._comboAutoMatchCount = 0;
            }

            // Clearing the queues makes CanEnter false until new matches or bonus swaps are
            // queued.
            SingletonDestroyOnLoad<FSMManager>.Inst.ClearMatchAndBonusSwap();
            this._stateMachine.EnterNextState();
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<FSMManager>.Inst.HasMatchOrBonusSwap();
        }
    }
}
