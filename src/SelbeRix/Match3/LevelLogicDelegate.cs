/*
 * Publishes level-wide events through Raise methods: setup and start, entry to and exit from level
 * states, goal collection, step use, reshuffles, coins and combo resets. Each Raise method
 * forwards to one event and skips the call when nothing is subscribed. The class stores nothing
 * besides the handler lists. It neither checks nor enforces the order in which states are raised,
 * so any enter-before-exit order comes from the callers.
 */
using SelbeRix.EventSystems;
using System;
using PBConfig = SelbeRix.Config;
namespace SelbeRix.Match3
{
    /// <summary>
    /// 用于处理关卡实例的关卡流程或关卡事件的回调代理。关卡流程、关卡事件以及对应的事件处理函数均从LevelLogic中获取
    /// 单一事件的处理函数应当区分Level的具体派生类
    /// </summary>
    public class LevelLogicDelegate : SingletonDestroyOnLoad<LevelLogicDelegate>
    {
        //------------------------------ 通用事件和回调定义 ------------------------------//
        public event LevelEvent OnLevelSetup;
        /// <summary>
       /// 关卡开始时调用，可以通过FSMManager管理关卡状态
       /// </summary>
        public event LevelEvent OnLevelStart;
        /// <summary>
        /// 关卡状态WaitState进入时调用
        /// </summary>
        public event StateEvent OnWaitStateEnter;
        /// <summary>
        /// 关卡状态WaitState退出时调用
        /// </summary>
        public event StateEvent OnWaitStateExit;
        /// <summary>
        /// These events also use StateEvent and are raised by parameterless methods, so handlers
        /// get no level or state object from this class.
        /// </summary>
        public event StateEvent OnEndingSettlementEnter;
        public event StateEvent OnEndingSettlementExit;
        public event StateEvent OnGameSuccessEnter;
        public event StateEvent OnChessboardStableStateEnter;
        /// <summary>
        /// 关卡进入目标检查状态时调用
        /// </summary>
        public event StateEvent OnCheckObstaclesEnter;
        /// <summary>
        /// 关卡退出目标检查状态时调用
        /// </summary>
        public event StateEvent OnCheckObstaclesExit;

        public event StateEvent OnSwapSuccess;
        /// <summary>
        /// 摄像机预览目标参数，开始游戏之前Camera全局动效是一直播放的，并不需要关卡初始化完后马上响应
        /// </summary>
        public event StateEvent OnCameraPreviewComplete;
        public event LevelGoalCollect OnLevelGoalCollect;
        /// <summary>
        /// The first argument is the number of steps left, and the second is the condition value,
        /// which RaiseUseStep defaults to 0.
        /// </summary>
        public event Action<int,int> OnUseStep;
        public event Action<Cell> OnStepToBonus;
        /// <summary>
        /// Handlers get the reshuffle state, the cells and an int[,] map, all as the caller's own
        /// objects.
        /// </summary>
        public event Action<ReshuffleState, Cell[], int[,]> OnReshuffle;
        public event Action OnEndingCheckGoals;
        public event Action OnSwapTipComplete;
        /// <summary>
        /// Carries the combo count from before the reset, so handlers can still read the old value.
        /// </summary>
        public event Action<int> OnResetMatchCombo;
        public event LevelEvent OnSkipSettlement;


        /// <summary>
        /// The score comes first, then the position passed with it.
        /// </summary>
        public event Action<int, Position> OnAddCoin;
        public void RaiseAddCoin(int score, Position pos)
        {
            OnAddCoin?.Invoke(score, pos);
        }
        public void RaiseGameSuccessEnter()
        {
            OnGameSuccessEnter?.Invoke();
        }
        public void RaiseEndingSettlementEnter()
        {
            OnEndingSettlementEnter?.Invoke();
        }
        public void RaiseEndingSettlementExit()
        {
            OnEndingSettlementExit?.Invoke();
        }

        /// <summary>
        /// Uses LevelEvent like setup and start, so handlers receive the Level instance.
        /// </summary>
        public void RaiseSkipSettlement(Level level)
        {
            OnSkipSettlement?.Invoke(level);
        }

        public void RaiseResetMatchCombo(int comboBeforReset)
        {
            OnResetMatchCombo?.Invoke(comboBeforReset);
        }

        public void RaiseCameraPreviewComplete()
        {
            OnCameraPreviewComplete?.Invoke();
        }

        public void RaiseSwapTipComplete()
        {
            OnSwapTipComplete?.Invoke();
        }

        public void RaiseLevelSetup(Level level)
        {
            OnLevelSetup?.Invoke(level);
        }
        public void RaiseLevelStart(Level level)
        {
            OnLevelStart?.Invoke(level);
        }

        public void RaiseWaitStateEnter()
        {
            OnWaitStateEnter?.Invoke();
        }
        public void RaiseWaitStateExit()
        {
            OnWaitStateExit?.Invoke();
        }

        public void RaiseChessboardStableStateEnter()
        {
            OnChessboardStableStateEnter?.Invoke();
        }

        public void RaiseCheckObstaclesStateEnter()
        {
            OnCheckObstaclesEnter?.Invoke();
        }
        public void RaiseCheckObstaclesStateExit()
        {
            OnCheckObstaclesExit?.Invoke();
        }

        public void RaiseReshuffle(ReshuffleState state, Cell[] cells, int[,] cellsMap)
        {
            OnReshuffle?.Invoke(state, cells, cellsMap);
        }

        public void RaiseSwapSuccess()
        {
            OnSwapSuccess?.Invoke();
        }

        /// <summary>
        /// chipId and num are unsigned, and param stays null when the caller leaves it out.
        /// </summary>
        public void RaiseLevelGoalCollect(ICellChip chip, uint chipId, uint num, ICellDestroyParam param = null)
        {
            OnLevelGoalCollect?.Invoke(chip, chipId, num, param);
        }

        public void RaiseUseStep(int leftStep, int condition = 0)
        {
            OnUseStep?.Invoke(leftStep, condition);
        }

        /// <summary>
        /// Passes a concrete Cell rather than the ICell interface used by the cell events.
        /// </summary>
        public void RaiseStepToBonus(Cell cell)
        {
            OnStepToBonus?.Invoke(cell);
        }

        public void RaiseEndingCheckGoals()
        {
            OnEndingCheckGoals?.Invoke();
        }
    }
}
