/*
 * Turns the moves left at the end of a won level into bonuses, spread over time. Enter picks up to
 * LeftSteps random cells whose first destroyable chip is a colour chip and works out the frame
 * spacing between them. Each Update then spends one step every settlementFrame frames and turns
 * the next randomly chosen cell, whose bonus is generated after a delay through the _turnedCells
 * queue. If no steps are left at entry, or steps can no longer be used during Update, it starts
 * the board's ending process and advances the state machine. A skip request clears the steps and
 * jumps straight to GameSuccess.
 */
namespace SelbeRix.Match3
{
    using System.Collections.Generic;
    using SelbeRix.Config;
    using UnityEngine;

    public class EndingSettlementState : IEnterOnceState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        /// <summary>
        /// Cells picked in Enter that have not been turned yet; Update removes one each time it
        /// turns a cell.
        /// </summary>
        private List<Cell> _selectedCells = new List<Cell>();
        /// <summary>
        /// Cells already turned whose bonus is still pending; each delayed action registered in
        /// Update dequeues the oldest entry when it fires.
        /// </summary>
        private Queue<Cell> _turnedCells = new Queue<Cell>();
        /// <summary>
        /// Average number of frames between two cell turns, kept as a float so rounding happens
        /// only when a deadline is computed in Update.
        /// </summary>
        private float _generateDeltaFrameF;
        private int _curIndex;
        private int _totalCellCount;
        private int _startFrame;
        private int _leftStepIndex;
        private int _leftSteps;

        /// <summary>
        /// Frames between two spent steps; multiplied by the step count it gives the total
        /// settlement time.
        /// </summary>
        private int settlementFrame = Match3Config.SettlementStepsIntervalFrame;

        public EndingSettlementState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.EndingSettlement;
            }
        }

        public bool Entered { get; set; }

        public bool CanEnter()
        {
            return true;
        }

        public void Enter()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseEndingSettlementEnter();
            // Read once here; Update compares _leftStepIndex against this snapshot, not against
            // the live goal.
            int leftSteps = SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.LeftSteps;
            // With no moves left there is nothing to convert, so the ending starts at once.
            if (leftSteps == 0)
            {
                _chessBoard.StartEndingProcess();
                _stateMachine.EnterNextState();
                return;
            }
            _leftSteps = leftSteps;

            _curIndex = 0;
            _totalCellCount = 0;
            _leftStepIndex = 0;

            // The list is reused each time the state is entered, so old picks are dropped first.
            _selectedCells.Clear();
            List<Cell> colorChipCells = new List<Cell>();
            //筛选出有可销毁颜色块的格子
            RectInt activeRect = _chessBoard.ActiveRect;
            for (int x = _chessBoard.ActiveRect.xMin; x < _chessBoard.ActiveRect.xMax; ++x)
            {
                for (int y = _chessBoard.ActiveRect.yMin; y < _chessBoard.ActiveRect.yMax; ++y)
                {
                    Cell cell = _chessBoard.GetCell(new Position(x, y));
                    if (cell == null)
                    {
                        continue;
                    }
                    if (null == cell.FirstDestroyableChip)
                    {
                        continue;
                    }
                    if (cell.FirstDestroyableChip.ChipType == EChipType.CT_Color)
                    {
                        colorChipCells.Add(cell);
                    }
                }
            }
            //随机挑选leftstep个颜色快，用于产生特效
            for (int i = 0, count = colorChipCells.Count; i < leftSteps && i < count; ++i)
            {
                // Draws without replacement: the picked cell is removed from colorChipCells, so no
                // cell is chosen twice. The loop runs min(leftSteps, count) times, e.g. leftSteps
                // 3 with 10 colour cells gives 3 picks, and leftSteps 8 with 5 colour cells gives
                // 5.
                var index = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)(colorChipCells.Count));
                var cell = colorChipCells[(int)index];

                _selectedCells.Add(cell);
                colorChipCells.RemoveAt((int)index);
            }

            _totalCellCount = _selectedCells.Count;
            // Guarded so an empty selection never divides by zero; _generateDeltaFrameF then stays
            // at its old value and is not used.
            if (_totalCellCount > 0)
            {
                int totalFrame = settlementFrame * leftSteps;
                // Example: if settlementFrame were 10, with 4 steps and 3 cells, totalFrame is 40
                // and the spacing is 13.33, so the cells turn at frames 0, 13 and 26.
                _generateDeltaFrameF = (float)totalFrame / (float)_totalCellCount;
            }
            // Frame origin for every deadline checked in Update.
            _startFrame = FrameSchedule.Inst.FrameCount;
        }

        public void Exit()
        {
            SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseEndingSettlementExit();
        }

        public void Update()
        {
            // Checked before anything else each tick, so a skip takes effect even in the middle of
            // settlement.
            if (SingletonDestroyOnLoad<LevelController>.Inst.IsSkipEnding)
            {
                SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseSkipSettlement(SingletonDestroyOnLoad<LevelController>.Inst.Level);
                SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.ClearSteps();
                this._stateMachine.Enter(GameStateMachine.eStateType.GameSuccess);
                return;
            }
            // Ends settlement as soon as the goal reports that steps can no longer be used;
            // selected cells not yet turned are then left as they are.
            if (!SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsCanUseSteps())
            {
                _chessBoard.StartEndingProcess();
                this._stateMachine.EnterNextState();
                return;
            }
            // Frames elapsed since Enter.
            int nowFrame = FrameSchedule.Inst.FrameCount - _startFrame;
            //step进dobouble之前的结算
            if (_leftStepIndex < _leftSteps)
            {
                // One move is spent per tick at most, every settlementFrame frames, so the counter
                // spans the same total time as the cell conversions.
                int needFrame = settlementFrame * _leftStepIndex;
                // At most one step is spent per Update, even when several deadlines have already
                // passed.
                if (nowFrame >= needFrame)
                {
                    SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.UseSteps(1);
                    _leftStepIndex++;
                }
            }

            if (_selectedCells.Count > 0 && _curIndex < _totalCellCount)
            {
                // The n-th cell is due at floor(spacing × n), so the first cell turns on the first
                // tick.
                int needFrame = Mathf.FloorToInt(_generateDeltaFrameF * _curIndex);
                if (nowFrame >= needFrame)
                {
                    // A second random draw, so the cells also turn in random order.
                    var index = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)(_selectedCells.Count));
                    Cell cell = _selectedCells[(int)index];

                    _selectedCells.RemoveAt((int)index);
                    _turnedCells.Enqueue(cell);
                    // The event fires now, while the bonus itself is generated StepToBonusFrame
                    // frames later by the delayed action below.
                    SingletonDestroyOnLoad<LevelLogicDelegate>.Inst.RaiseStepToBonus(cell);
                    LuaFramework.Util.PlayEffSound("level_leftmoves_fly_to_board");
                    FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.Other, () =>
                    {
                        _chessBoard.SettlementGenerateBonus(_turnedCells.Dequeue());
                    }, Match3Config.StepToBonusFrame);
                    _curIndex++;
                }
            }
        }

        private void GenerateBonus(Cell cell)
        {

        }
    }
}
