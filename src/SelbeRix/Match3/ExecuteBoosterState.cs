/*
 * Applies the booster the player used on the cell at FSMManager.BoosterPos1, all within Enter. The
 * hammer hits the cell's first destroyable chip: it triggers the chip if it is a bonus and
 * otherwise destroys the cell, then knocks down walls on the cell and on every cell the chip
 * covers. The heavy hammer walks down the chip stack, schedules staggered destroys for each grade
 * of each chip, triggers the last bonus chip it met, and strips walls repeatedly. Both boosters
 * record their use in LevelBoosters and take the item from the player's inventory during normal
 * play. Afterwards the booster request is cleared and the machine advances, so Update has nothing
 * to do.
 */
namespace SelbeRix.Match3
{
    using System.Collections.Generic;
    using SelbeRix.Config;

    public class ExecuteBoosterState : IState<GameStateMachine.eStateType>
    {
        private ChessBoard _chessBoard;
        private GameStateMachine _stateMachine;

        public ExecuteBoosterState(ChessBoard chessBoard, GameStateMachine stateMachine)
        {
            this._chessBoard = chessBoard;
            this._stateMachine = stateMachine;
        }

        public GameStateMachine.eStateType StateType
        {
            get
            {
                return GameStateMachine.eStateType.ExecuteBooster;
            }
        }

        public bool CanEnter()
        {
            return SingletonDestroyOnLoad<FSMManager>.Inst.UseBooster;
        }

        public void Enter()
        {
            Cell cell = _chessBoard.GetCell(SingletonDestroyOnLoad<FSMManager>.Inst.BoosterPos1);
            if (cell != null)
            {
                // Releases the falling, match and swap locks the cell holds on itself, and its
                // swiping flag, before the hit.
                cell.UnLockFallingBy(cell);
                cell.UnLockMatchBy(cell);
                cell.UnLockSwapBy(cell);
                cell.RemoveFlag(eCellFlag.InSwiping);

                // One destroy parameter set shared by both boosters: hammer destroy type, both
                // protections off, and no match damage.
                ICellDestroyParam param = new CellDestroyParam(eCellDestroyType.DestroyByHammer)
                {
                    CellDestroyProtect = false,
                    ChipDestroyProtect = false,
                    MatchDamage = false,
                };

                // Cells whose walls are removed later; starts with the target cell, and chips that
                // span several cells add the others.
                var allCells = new HashSet<ICell>() { cell };
                if (SingletonDestroyOnLoad<FSMManager>.Inst.BoosterType == eBoosterType.Hammer)
                {
                    ICellChip chip = cell.FirstDestroyableChip;
                    if (null != chip && chip.CouldDestroyByHammer)
                    {
                        int getValue;
                        // Per-level usage counter under key "31", created at 1 on first use. It is
                        // counted only when the chip can be destroyed by the hammer.
                        if (SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters.TryGetValue("31", out getValue))
                        {
                            SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters["31"] = getValue + 1;
                        }
                        else
                        {
                            SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters.Add("31", 1);
                        }
                        if (chip.AdditionalCells != null && chip.AdditionalCells.Length > 0)
                        {
                            for (int i = 0; i < chip.AdditionalCells.Length; i++)
                            {
                                if (!allCells.Contains(chip.AdditionalCells[i]))
                                {
                                    allCells.Add(chip.AdditionalCells[i]);
                                }
                            }
                        }
                        if (!allCells.Contains(chip.Cell))
                        {
                            allCells.Add(chip.Cell);
                        }
                        // Bonus chips are triggered at the cell's position instead of being
                        // destroyed.
                        if (chip.Data.bonus_type != EBonusType.Bonus_None)
                        {
                            _chessBoard.TriggerBonus(cell.Pos, null);
                        }
                        else
                        {
                            cell.Destroy(param);
                        }
                        // The item is taken from the inventory only in the E_Game play state.
                        if (SingletonBase<SelbeRix.Match3.Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game)
                        {
                            LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.RemoveBooster((uint)eBoosterType.Hammer, 1);
                        }
                    }
                    // Runs even when no chip was hit, so the target cell's walls are always
                    // attacked.
                    foreach (var _cell in allCells)
                    {
                        _cell.DestoryWalls(15, param);

                    }
                }
                else if (SingletonDestroyOnLoad<FSMManager>.Inst.BoosterType == eBoosterType.HeavyHammer)
                {
                    // Walks down from the first destroyable chip and stops at the first chip the
                    // hammer cannot destroy. Bonus chips are skipped and remembered rather than
                    // destroyed.
                    var node = cell.FirstDestroyableChipNode;
                    int delayFrame = 0;
                    int chipCount = 0;
                    //生僻字传送带的特效最后播放
                    ICellChip targetChip = null;
                    while (node != null)
                    {
                        var chip = node.Value;
                        if (!chip.CouldDestroyByHammer)
                        {
                            break;
                        }
                        else if (chip.Data.bonus_type != EBonusType.Bonus_None)//传送带保留，不进行销毁
                        {
                            targetChip = chip;
                            node = node.Next;
                            continue;
                        }
                        // The next node is read before this chip is scheduled.
                        var next = node.Next;

                        if (chip.AdditionalCells != null && chip.AdditionalCells.Length > 0)
                        {
                            for (int i = 0; i < chip.AdditionalCells.Length; i++)
                            {
                                if (!allCells.Contains(chip.AdditionalCells[i]))
                                {
                                    allCells.Add(chip.AdditionalCells[i]);
                                }
                            }
                        }
                        if (!allCells.Contains(chip.Cell))
                        {
                            allCells.Add(chip.Cell);
                        }

                        // The outer action fires delayFrame frames from now for this chip. When it
                        // runs, it schedules Grade+1 destroys of the same chip. Each one uses the
                        // value delayFrame holds at that moment, which it then raises by
                        // heavyHammerDestroyIntervalFrame.
                        FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.CellEndFrame, (x1) => {
                            for (int i = chip.Grade; i >= 0; i--)
                            {
                                FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.CellEndFrame, (x2) => {
                                    (x2 as ICellChip).Destroy(param,null, cell);
                                }, delayFrame, x1, -1);
                                delayFrame += Match3Config.boosters.heavyHammerDestroyIntervalFrame;
                            }
                        }, delayFrame, chip, -1);
                       
                        // Spacing between chips: with delay D and interval I, the first chip is
                        // scheduled at 0, the second at D, the third at D+I, and so on.
                        if (chipCount == 0)
                        {
                            delayFrame = Match3Config.boosters.heavyHammerDestroyIntervalDelayFrame;
                        }
                        else
                        {
                            delayFrame += Match3Config.boosters.heavyHammerDestroyIntervalFrame;
                        }
                        node = next;
                        chipCount++;
                    }

                    //去除生僻字传送带
                    if (targetChip != null)
                    {
                        // Only the last bonus chip met during the walk is triggered.
                        _chessBoard.TriggerBonus(targetChip);
                    }
                    //移除墙
                    foreach (var _cell in allCells)
                    {
                        // Each affected cell goes into JudgeFalling, with destroy protection and a
                        // lock lasting CellDestroyLockFrame.
                        _cell.EnterState(eCellState.JudgeFalling, new CellStateJudgeFallingParam() {
                            LockFrame = Match3Config.CellDestroyLockFrame, DestroyProtect = true});
                        DestroyAllWall(_cell as Cell, Match3Config.boosters.heavyHammerDestroyIntervalDelayFrame);
                    }

                    // allCells always holds the target cell, so in E_Game the heavy hammer is
                    // charged and counted under "32" even when the walk destroyed nothing.
                    if (SingletonBase<SelbeRix.Match3.Match3PlayData>.GetInstance().GameState == Match3PlayData.PlayState.E_Game && allCells.Count>0)
                    {
                        LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.RemoveBooster((uint)eBoosterType.HeavyHammer, 1);
                        //记录锤子统计
                        int getValue;
                        if (SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters.TryGetValue("32", out getValue))
                        {
                            SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters["32"] = getValue + 1;
                        }
                        else
                        {
                            SingletonDestroyOnLoad<LevelController>.Inst.LevelBoosters.Add("32", 1);
                        }
                    }
                }
            }
            // Clearing the request makes CanEnter false until another booster is used.
            SingletonDestroyOnLoad<FSMManager>.Inst.BoosterType = eBoosterType.None;
            SingletonDestroyOnLoad<FSMManager>.Inst.UseBooster = false;
            _stateMachine.EnterNextState();
        }

        public void Exit()
        {
        }

        public void Update()
        {
        }

        /// <summary>
        /// Removes walls in rounds. Each round runs after the given delay, calls DestoryWalls and
        /// schedules the next round heavyHammerDestroyIntervalFrame later. This repeats until
        /// GetHasWall reports no wall at the time of the check. The first round waits
        /// heavyHammerDestroyIntervalDelayFrame, as passed by Enter.
        /// </summary>
        private void DestroyAllWall(Cell cell, int delayFrame)
        {
            //所有墙
            if (!cell.GetHasWall(eWallMask.All))
            {
                return;
            }
            //延迟销毁所有墙
            FrameSchedule.Inst.RegisterDelayAction(eFrameActionPriority.CellEndFrame, ()=> {
                ICellDestroyParam param = new CellDestroyParam(eCellDestroyType.DestroyByHammer)
                {
                    ChipDestroyProtect = false,
                    MatchDamage = false,
                };
                cell.DestoryWalls(15, param);
                DestroyAllWall(cell, Match3Config.boosters.heavyHammerDestroyIntervalFrame);
            }, delayFrame);
        }
    }
}
