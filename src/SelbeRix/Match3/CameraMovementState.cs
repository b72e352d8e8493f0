/*
 * Moves the camera to the next board area when the cameraman reports a move is needed. Before
 * moving, Enter disables input and clears chips that could block the move. In each cell it walks
 * the chips from the first destroyable one, destroying them until it meets one that cannot block
 * movement or counts as a level goal. Every touched cell is then put into the falling check. If
 * anything was destroyed, the state advances straight away without moving the camera; otherwise
 * the camera moves and OnComplete updates the board's active rectangle before advancing.
 */
namespace SelbeRix.Match3
{
    using System.Collections.Generic;
    using SelbeRix.Match3.Display;
    using UnityEngine;


    /// <summary>
    /// 摄像机位移
    /// </summary>
    public class CameraMovementState : IState<GameStateMachine.eStateType>
    {
        #region Fields

        /// <summary>棋盘对象</summary>
        private ChessBoard _chessBoard;
        
        private GameStateMachine _stateMachine;

        #endregion

        #region Public Methods

        /// <summary>构造</summary>
        /// <param name="chessBoard"></param>
        public CameraMovementState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            _chessBoard = chessBoard;
            _stateMachine = stateMachine;
        }
        #endregion

        #region Implement IState
        /// <summary>状态类型</summary>
        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.CameraMovement;
            }
        }

        /// <summary>检查状态的进入条件</summary>
        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.IsNeedToMove();
        }

        /// <summary>进入状态</summary>
        public void Enter()
        {
            if (GeneralInput.Inst != null)
            {
                GeneralInput.Inst.Enable = false;
            }

            bool hasDataLostOwner = false;

            foreach (Cell cell in _chessBoard.Cells)
            {
                // Collects the cells whose contents change for this board cell, including cells
                // covered by multi-cell chips, so each one gets the falling check exactly once.
                HashSet<ICell> affectedCell = new HashSet<ICell>();

                var chipNode = cell.FirstDestroyableChipNode;
                while (chipNode != null)
                {
                    var chip = chipNode.Value;

                    // Clearing stops at the first chip that cannot block movement or is a goal, so
                    // chips beneath it in the same cell are kept.
                    if (!chip.CouldBlockMove)
                        break;

                    if (SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsGoal(chip))
                        break;

                    hasDataLostOwner = true;


                    affectedCell.Add(cell);
                    // Next is saved before the destroy calls so the walk continues from the node
                    // that followed this chip before it was destroyed.
                    var tempChipNode = chipNode.Next;                    

                    if (chip.AdditionalCells != null && chip.AdditionalCells.Length > 0)
                    {
                        for (int i = 0; i < chip.AdditionalCells.Length; ++i)
                        {
                            if (!affectedCell.Contains(chip.AdditionalCells[i]))
                            {
                                affectedCell.Add(chip.AdditionalCells[i]);
                            }
                        }
                    }

                    if (!affectedCell.Contains(chip.Cell))
                    {
                        affectedCell.Add(chip.Cell);
                    }

                    // 销毁碎物
                    var destoryParam = new CellDestroyParam(eCellDestroyType.Other);
                    destoryParam.ChipDestroyProtect = false;
                    destoryParam.MatchDamage = false;
                    // Destroy is called Grade + 1 times, so a chip of grade 2 receives three
                    // calls, one per grade down to 0.
                    for (int i = chip.Grade; i >= 0; i--)
                    {
                        chip.Destroy(destoryParam);
                    }

                    chipNode = tempChipNode;
                }

                foreach (ICell var in affectedCell)
                {
                    // LockFrame uses the same Match3Config.CellDestroyLockFrame as the ending
                    // obstacle pass, but DestroyProtect is true here where that pass sets it
                    // false.
                    var.EnterState(eCellState.JudgeFalling, new CellStateJudgeFallingParam()
                    {
                        LockFrame = Match3Config.CellDestroyLockFrame,
                        DestroyProtect = true
                    });
                }
            }

            // When blockers were destroyed, MoveToNext is skipped, so ActiveRect keeps its old
            // value and the next state starts from the current camera area.
            if (hasDataLostOwner == false)
            {
                SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.MoveToNext(
                                    SingletonDestroyOnLoad<Spawner>.Inst.Root,
                                    SingletonDestroyOnLoad<LevelDisplayController>.Inst.CellSize,
                                    Match3Config.cameraMoveDuring, Match3Config.cameraMoveDelay, OnComplete);
            }
            else
            {
                _stateMachine.EnterNextState();
            }

        }

        /// <summary>退出状态</summary>
        public void Exit()
        {}

        /// <summary>更新</summary>
        public void Update()
        {}

        private void OnComplete()
        {
            // ActiveRect is taken from the cameraman only after the move finishes, so board checks
            // use the new area from the next state onward.
            _chessBoard.ActiveRect = SingletonDestroyOnLoad<LevelController>.Inst.Level.Cameraman.GetCurrent();
            _stateMachine.EnterNextState();
        }
        #endregion
    }
}
