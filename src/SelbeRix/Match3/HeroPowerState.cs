/*
 * Charges and fires the level's hero power. From construction on, the state listens to every chip
 * destroy event and reports qualifying destroys to HeroPower.Collect until all goals are
 * collected. Once the power reports itself active, Enter disables input and calls Trigger, which
 * hands back chip id and count pairs. Bonus ids spawn bonuses on random colour-chip cells, and
 * other ids destroy that many chips of the id, using kite targets for any shortfall. The machine
 * then advances at once.
 */
namespace SelbeRix.Match3
{
    using SelbeRix.Config;
    using SelbeRix.Common;
    using SelbeRix.Match3.Display;

    public class HeroPowerState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        public HeroPowerState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;

            // The handler stays subscribed for the life of this object, so destroys count whatever
            // state is current.
            SingletonDestroyOnLoad<CellLogicDelegate>.Inst.OnCellChipDestroy += OnCellChipDestroy;
        }

        private void OnCellChipDestroy(ICell cell, ICellChip chip, ICellDestroyParam param , ICell fromCell = null)
        {
            // After every goal is collected, destroys no longer charge the power.
            if (SingletonDestroyOnLoad<LevelController>.Inst.Level.LevelGoal.IsAllCollected())
            {
                return;
            }
            if (SingletonDestroyOnLoad<LevelController>.Inst.Level.HeroPower == null)
            {
                return;
            }
            //发现为其他情况销毁，外部触发事件不计入英雄技统计
            if (param.DestroyType == eCellDestroyType.Other || param.DestroyType == eCellDestroyType.Settlement)
            {
                return;
            }
            // The callback scores 1 for the destroyed chip's id and 0 for any other id it is asked
            // about.
            SingletonDestroyOnLoad<LevelController>.Inst.Level.HeroPower.Collect((id) => { return chip.ChipId == id ? 1 : 0; });
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.HeroPower;
            }
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<LevelController>.Inst.Level.HeroPower != null && SingletonDestroyOnLoad<LevelController>.Inst.Level.HeroPower.IsActived();
        }

        public void Enter()
        {
            if (GeneralInput.Inst != null)
            {
                // Input is turned off here and not turned back on in this state.
                GeneralInput.Inst.Enable = false;
            }

            SingletonDestroyOnLoad<LevelController>.Inst.Level.HeroPower.Trigger((uint id, int count) => {

                var chipData = MonoBehaviourSingleton<LevelManager>.instance.GetChipData(id);
                if (chipData.chip_type== EChipType.CT_Bonus)
                {
                    SpawnBonus(id, count);
                }
                else
                {
                    DestructBlock(id, count);
                }
            });
            _stateMachine.EnterNextState();
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }

        private void SpawnBonus(uint chipId, int count)
        {
            var cells = _chessBoard.Cells;
            for (int i = 0; i < count; i++)
            {
                // Circular scan from a random start, e.g. with 50 cells and index 47 it checks 47,
                // 48, 49, 0, 1 and so on. The first cell whose first destroyable chip is a colour
                // chip gets the bonus. If there is none, this round spawns nothing.
                uint index = SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)cells.Length);
                for (int j = 0; j < cells.Length; j++)
                {
                    var cell = cells[(j + index) % cells.Length];

                    if (cell.FirstDestroyableChip != null && cell.FirstDestroyableChip.ChipType == EChipType.CT_Color)
                    {
                        var chipData = Common.MonoBehaviourSingleton<LevelManager>.instance.GetChipData(chipId);  
                        var oldChip = cell.GetChip(EChipType.CT_Color);
                        if (oldChip != null)
                        {
                            // Uses the Other destroy type, which OnCellChipDestroy ignores, so
                            // clearing room for the bonus does not charge the hero power.
                            oldChip.Destroy(new CellDestroyParam(eCellDestroyType.Other));
                            cell.ForeachChip((chip) =>
                            {
                                if (chip.CouldInteractive)
                                {
                                    // Other interactive chips in the cell are destroyed too,
                                    // unless their group is mutually exclusive with the removed
                                    // colour chip's group.
                                    if (!SingletonBase<SelbeRix.Match3.Editor.UtilLayer>.GetInstance().IsMutex(oldChip.Data.group_index, chip.Data.group_index))
                                    {
                                        chip.Destroy(new CellDestroyParam(eCellDestroyType.Other));
                                    }
                                }
                            });
                        }
                        cell.SpawnChip(chipData, 0, eSpawnType.Default);
                        break;
                    }
                }
            }
        }

        private void DestructBlock(uint chipId, int count)
        {
            var cells = _chessBoard.Cells;

            var cellList = new System.Collections.Generic.List<Cell>();

            // Candidates are cells that hold the id anywhere in their chip stack.
            for (int i = 0; i < cells.Length; i++)
            {
                var cell = cells[i];
                if (cell.HasChipId(chipId))
                {
                    cellList.Add(cell);
                }
            }
            if (cellList.Count == 0)
            {
                return;
            }
            var specifiedCellList = new System.Collections.Generic.List<ICell>(count);
            for (int i = 0; i < count; i++)
            {
                // Each round scans the candidates circularly from a random start and destroys the
                // first one whose top destroyable chip has the id and that has not been hit yet.
                // Example: count 3 with 2 candidates destroys 2 chips and leaves 1 to the
                // fallback.
                int index = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)(cellList.Count));
                for (int j = 0; j < cellList.Count; j++)
                {
                    var cell = cellList[(j + index) % cellList.Count];
                    if (cell.FirstDestroyableChip != null)
                    {
                        if (cell.FirstDestroyableChip.ChipId == chipId && !specifiedCellList.Contains(cell))
                        {
                            var chip = cell.GetChipById((int)chipId);
                            chip.Destroy(new CellDestroyParam(eCellDestroyType.Other));
                            specifiedCellList.Add(cell);
                            break;
                        }
                    }
                }
            }
            int remainCount = count - specifiedCellList.Count;
            //从出怪口随机选择格子
            if (remainCount > 0 && specifiedCellList!=null)
            {
                // Destroys the first destroyable chip of each cell returned by GetKiteTarget
                // around a random cell, whatever that chip is.
                int index = (int)SingletonDestroyOnLoad<LevelController>.Inst.Random.NextInt((uint)(cells.Length));
                var cell = cells[index];

                var cellst = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetKiteTarget(cell.Pos, remainCount, BonusTriggerList.New());
                foreach (var c in cellst)
                {
                    if (c.FirstDestroyableChip != null)
                    {
                        c.FirstDestroyableChip.Destroy(new CellDestroyParam(eCellDestroyType.Other));
                    }
                }
            }
        }
    }
}
