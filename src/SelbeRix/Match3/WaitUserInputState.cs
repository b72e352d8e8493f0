/*
 * Polls every frame for the player's next action. A pending hammer or heavy hammer sends the
 * machine to CheckUseBooster. Once two board positions are selected, the move is written to the
 * replay, copied onto the machine, and cleared from the board before CheckSwap runs.
 */
using SelbeRix.NetworkSystem;
using UnityEngine;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class WaitUserInputState : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;

        public WaitUserInputState(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.WaitUserInput;

        public bool CanEnter()
        {
            return true;
        }

        public void Enter()
        {
        }

        public void Exit()
        {
        }

        public void Update()
        {
            // Only the two hammer types are routed here.
            if (_stateMachine.SelectedBooster == eBoosterType.Hammer || 
                _stateMachine.SelectedBooster == eBoosterType.HeavyHammer)
            {
                if (_stateMachine.UseBooster)
                {
                    _stateMachine.EnterNextState();
                    return;
                }
            }
            
            // Both positions are nullable and must be set before a swap is attempted.
            if(_chessBoard.SelectedPos1 != null && _chessBoard.SelectedPos2 != null)
            {
                // The record is stamped with FrameSchedule's frame count and both coordinate
                // pairs, cast to uint.
                SingletonDestroyOnLoad<ReplayWriter>.Inst.AddRecord(FrameSchedule.Inst.FrameCount, EMatch3RecordType.MR_Swap, (uint)_chessBoard.SelectedPos1.Value.X,(uint)_chessBoard.SelectedPos1.Value.Y,
                    (uint)_chessBoard.SelectedPos2.Value.X,(uint)_chessBoard.SelectedPos2.Value.Y, 0);
                _stateMachine.SelectedPos1 = _chessBoard.SelectedPos1.Value;
                _stateMachine.SelectedPos2 = _chessBoard.SelectedPos2.Value;
                // The board's selection is cleared before the transition so the same pair is not
                // submitted again on the next frame.
                _chessBoard.ClearSelectedPos(false);
                // CheckUseBooster comes first in the relations, so this reaches CheckSwap only
                // while UseBooster is false.
                _stateMachine.EnterNextState();
            }
        }
    }
}
