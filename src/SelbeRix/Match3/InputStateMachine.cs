/*
 * Drives the player-input cycle. The relation table defines the moves: CheckLeftSteps to
 * WaitUserInput, then CheckUseBooster or CheckSwap, then SwapFail or SwapSuccess, and around
 * again. The public properties are the shared fields through which states pass the selection and
 * the swap verdict. NewState builds each state, and the base class caches one instance per type.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{ 
    public class InputStateMachine : StateMachine<InputStateMachine.eStateType>
    {        
        /// <summary>
        /// Order is priority: EnterNextState takes the first listed target whose CanEnter passes.
        /// The pairs that branch from WaitUserInput and from CheckSwap have complementary CanEnter
        /// checks, so exactly one of each pair applies.
        /// </summary>
        public static StateRelation<eStateType>[] Relations = {
            new StateRelation<eStateType>{FromState = eStateType.CheckLeftSteps, ToState = eStateType.WaitUserInput},
            new StateRelation<eStateType>{FromState = eStateType.WaitUserInput, ToState = eStateType.CheckUseBooster},
            new StateRelation<eStateType>{FromState = eStateType.WaitUserInput, ToState = eStateType.CheckSwap},
            new StateRelation<eStateType>{FromState = eStateType.CheckSwap, ToState = eStateType.SwapFail},
            new StateRelation<eStateType>{FromState = eStateType.CheckSwap, ToState = eStateType.SwapSuccess},
            new StateRelation<eStateType>{FromState = eStateType.CheckUseBooster, ToState = eStateType.WaitUserInput},
            new StateRelation<eStateType>{FromState = eStateType.SwapFail, ToState = eStateType.WaitUserInput},
            new StateRelation<eStateType>{FromState = eStateType.SwapSuccess, ToState = eStateType.CheckLeftSteps},
        };

        public enum eStateType
        {
            CheckLeftSteps,
            WaitUserInput,
            CheckUseBooster,
            CheckSwap,
            SwapFail,
            SwapSuccess
        }
        
        /// <summary>
        /// The swap fields start in the same neutral state that CheckSwapState restores after each
        /// use.
        /// </summary>
        public InputStateMachine(ChessBoard chessBoard) : base(chessBoard, Relations, eStateType.CheckLeftSteps)
        {
            SwapMatchResultList = null;
            SwapType = eSwapType.Normal_Normal;
            IsSwapBlocked = false;
        }

        /// <summary>
        /// Read by WaitUserInput and CheckUseBooster; CheckUseBooster clears both this and
        /// SelectedBooster after handling a booster.
        /// </summary>
        public bool UseBooster { get; set; }
        public eBoosterType SelectedBooster { get; set; }
        public Position SelectedPos1 { get; set; }
        public Position SelectedPos2 { get; set; }
        public Position BoosterPos1 { get; set; }
        public Position BoosterPos2 { get; set; }
        /// <summary>
        /// Non-null only while CheckSwapState hands a successful result to SwapSuccess.
        /// </summary>
        public List<MatchResult> SwapMatchResultList { get; set; }
        public eSwapType SwapType { get; set; }
        public bool IsSwapBlocked { get; set; }
        
        protected override IState<eStateType> NewState(eStateType type)
        {
            switch (type)
            {
                case eStateType.CheckLeftSteps:
                    return new CheckLeftStepsState(_chessBoard, this);
                case eStateType.WaitUserInput:
                    return new WaitUserInputState(_chessBoard, this);
                case eStateType.CheckUseBooster:
                    return new CheckUseBooster(_chessBoard, this);
                case eStateType.CheckSwap:
                    return new CheckSwapState(_chessBoard, this);
                case eStateType.SwapSuccess:
                    return new SwapSuccessState(_chessBoard, this);
                case eStateType.SwapFail:
                    return new SwapFailState(_chessBoard, this);
                // Reached only for a value outside the enum.
                default:
                    throw new System.Exception("Error State Type: " + type);
            }
        }
    }
}
