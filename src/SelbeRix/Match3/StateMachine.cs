/*
 * Provides the generic machinery behind the input and game state machines. A relation table lists
 * the allowed edges, states are created lazily through NewState and cached, and the current state
 * receives Update every frame. Transitions run synchronously, so a state that calls EnterNextState
 * from its Enter chains on before its caller continues. SwapMatchConfig is a plain holder for
 * per-direction match counts, corner flags and a bonus type.
 */
namespace SelbeRix.Match3
{
    /// <summary>
    /// T is constrained to struct so it can be an enum; FromState is compared with Equals.
    /// </summary>
    public class StateRelation<T> where T : struct
    {
        public T FromState;
        public T ToState;
    }

    /// <summary>
    /// The counts and corner flags start at 0 and false; the constructor sets only the bonus and
    /// formation types.
    /// </summary>
    public class SwapMatchConfig
    {
        public int LeftMatchCount = 0;
        public int RightMatchCount = 0;
        public int TopMatchCount = 0;
        public int BottomMatchCount = 0;
        public bool HasLeftTop = false;
        public bool HasRightTop = false;
        public bool HasLeftBottom = false;
        public bool HasRightBottom = false;
        
        public SelbeRix.Config.EBonusType BonusType = SelbeRix.Config.EBonusType.Bonus_None;
        public eBonusFormationType BonusFormationType = eBonusFormationType.Match3;

        public SwapMatchConfig(SelbeRix.Config.EBonusType bonusType, eBonusFormationType bonusFormationType)
        {
            BonusType = bonusType;
            BonusFormationType = bonusFormationType;
        }
    }

    /// <summary>
    /// Runs one state at a time. Each state is built once and kept, so an enter-once state's
    /// Entered mark lasts and EnterNextState skips it afterwards.
    /// </summary>
    public abstract class StateMachine<T> where T : struct
    {
        protected ChessBoard _chessBoard;
        private StateRelation<T>[] _relations;
        private T _initialState;
        private IState<T> _currentState;
        private System.Collections.Generic.Dictionary<T, IState<T>> _states = new System.Collections.Generic.Dictionary<T, IState<T>>();

        public bool Paused { get; set; }

        protected StateMachine(ChessBoard chessBoard, StateRelation<T>[] relations, T initialState)
        {
            _chessBoard = chessBoard;
            _relations = relations;
            _initialState = initialState;
        }

        protected abstract IState<T> NewState(T type);

        public void Start()
        {
            Enter(_initialState);
        }

        public void Update()
        {
            // Does nothing before Start has been called.
            if (_currentState != null)
                _currentState.Update();
        }

        public T GetCurrentStateType()
        {
            // Before Start this reports the initial state, so an early EnterNextState follows the
            // initial state's relations.
            return _currentState != null ? _currentState.StateType : _initialState;
        }

        /// <summary>Enters the state without asking its CanEnter.</summary>
        public void Enter(T type)
        {
            SwitchTo(GetState(type));
        }

        /// <summary>Takes the first relation from the current state whose target can be entered.</summary>
        public void EnterNextState()
        {
            T from = GetCurrentStateType();
            foreach (StateRelation<T> relation in _relations)
            {
                // Relations are scanned in array order, so an earlier entry wins whenever more
                // than one target would accept.
                if (!relation.FromState.Equals(from))
                    continue;
                IState<T> state = GetState(relation.ToState);
                ICheckEnterOnceState once = state as ICheckEnterOnceState;
                if (once != null && once.Entered)
                    continue;
                // If no target accepts, the machine silently stays in its current state.
                if (state.CanEnter())
                {
                    SwitchTo(state);
                    return;
                }
            }
        }

        private IState<T> GetState(T type)
        {
            IState<T> state;
            if (_states.TryGetValue(type, out state))
                return state;
            // One instance per state for the machine's life: states keep counts and subscriptions between entries.
            return _states[type] = NewState(type);
        }

        private void SwitchTo(IState<T> state)
        {
            // The old state exits before the new one enters; switching to the current state calls
            // its Exit and then its Enter.
            if (_currentState != null)
                _currentState.Exit();
            _currentState = state;
            ICheckEnterOnceState once = state as ICheckEnterOnceState;
            // Entered is marked before Enter runs, so an EnterNextState call from inside Enter
            // already skips this state.
            if (once != null)
                once.Entered = true;
            state.Enter();
        }
    }
}
