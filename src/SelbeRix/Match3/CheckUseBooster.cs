/*
 * Applies a hammer or heavy hammer booster that the player aimed at a cell. The target cell is
 * checked, a delayed hit is scheduled through FrameSchedule, and the attempt is reported. The
 * booster selection is then cleared and the machine goes back to WaitUserInput. Any other booster
 * type only has its selection cleared.
 */
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class CheckUseBooster : IState<InputStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private InputStateMachine _stateMachine;

        public CheckUseBooster(ChessBoard chessBoard, InputStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        
        public InputStateMachine.eStateType StateType => InputStateMachine.eStateType.CheckUseBooster;

        public bool CanEnter()
        {
            // Taken from WaitUserInput only while a booster is pending; CheckSwapState covers the
            // opposite case.
            return _stateMachine.UseBooster;
        }

        public void Enter()
        {
            if (_stateMachine.SelectedBooster == eBoosterType.Hammer || 
                _stateMachine.SelectedBooster == eBoosterType.HeavyHammer)
            {
                // isUse stays false when the cell is null, in the wrong state, or has no chip a
                // hammer can destroy; the event at the end still fires with that result.
                bool isUse = false;
                var cell = _chessBoard.GetCell(_stateMachine.BoosterPos1);
                if (cell != null)
                {
                    if (cell.State == eCellState.Filled || cell.State == eCellState.Wait)
                    {
                        if (cell.FirstDestroyableChip != null &&
                            cell.FirstDestroyableChip.CouldDestroyByHammer)
                        {
                            isUse = true;
                            // The type and position are copied into locals because the machine's
                            // selection fields are cleared at the end of Enter, before the delayed
                            // action runs.
                            eBoosterType boosterType = _stateMachine.SelectedBooster;
                            var boosterPos = _stateMachine.BoosterPos1;
                            // The hit waits for a configured number of frames, with a separate
                            // value for each hammer type.
                            int delayFrame = (_stateMachine.SelectedBooster == eBoosterType.Hammer)
                                ? Match3Config.hammerHitDelayFrame
                                : Match3Config.heavyHammerHitDelayFrame;
                            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other,
                                () =>
                                {
                                    // The conditions are checked again because the board can
                                    // change during the delay; if the cell no longer qualifies,
                                    // the hit is silently dropped.
                                    if (cell.State == eCellState.Filled || cell.State == eCellState.Wait)
                                    {
                                        if (cell.FirstDestroyableChip != null &&
                                            cell.FirstDestroyableChip.CouldDestroyByHammer)
                                        {
                                            // The hit itself is handed to FSMManager through its
                                            // booster fields.
                                            FSMManager.Inst.UseBooster = true;
                                            FSMManager.Inst.BoosterType = boosterType;
                                            FSMManager.Inst.BoosterPos1 = boosterPos;                                    
                                            
                                            // Unlike the swap locks, matching is also locked here,
                                            // so the target cannot take part in a match before the
                                            // hammer resolves.
                                            cell.LockFallingBy(cell);
                                            cell.LockSwapBy(cell);
                                            cell.LockMatchBy(cell);
                                            cell.SetFlag(eCellFlag.AnimationLock);
                                            // ActiveOnTouch is called only after the hit is handed
                                            // off, inside the delayed action.
                                            _chessBoard.ActiveOnTouch();
                                        }
                                    }
                                },
                                delayFrame,
                                -1);
                        }
                    }
                }
                
                // Raised for every hammer attempt, even when cell is null.
                CellLogicDelegate.Inst.RaiseCellUseBooster(_stateMachine.SelectedBooster, cell, null, isUse);
            }
            // The selection is cleared before the transition so WaitUserInput does not send the
            // machine straight back here.
            _stateMachine.SelectedBooster = eBoosterType.None;
            _stateMachine.UseBooster = false;
            _stateMachine.EnterNextState();
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }
    }
}
